/*
 * Writes and reads a SaveEnemy as seven values in a fixed order: id, hp, maxHP, pos, the air and
 * attackable flags, and pool. The parameterless Read builds a new SaveEnemy and fills it through
 * the two-argument Read.
 */
using System;
using UnityEngine;

public class ES2UserType_SaveEnemy : ES2Type
{
    public ES2UserType_SaveEnemy() : base(typeof(SaveEnemy)){}

    public override void Write(System.Object obj, ES2Writer writer)
    {
        SaveEnemy data = (SaveEnemy)obj;
         writer.Write(data.id);
         writer.Write(data.hp);
         writer.Write(data.maxHP);
         writer.Write(data.pos);
         writer.Write(data.air);
         writer.Write(data.attackable);
         writer.Write(data.pool);
    }

    public override System.Object Read(ES2Reader reader)
    {
        SaveEnemy data = new SaveEnemy();
        Read(reader, data);
        return data;
    }

    // You probably don't want to call Read directly, but this method can be used as an helper for another user types
    public override void Read(ES2Reader reader, System.Object c)
    {
        // The cast throws InvalidCastException if c is not a SaveEnemy. The reads are positional,
        // so they must follow the same order as Write.
        SaveEnemy data = (SaveEnemy)c;
         data.id = reader.Read<System.Int32>();
         data.hp = reader.Read<System.Int32>();
         data.maxHP = reader.Read<System.Int32>();
         data.pos = reader.Read<UnityEngine.Vector3>();
         data.air = reader.Read<System.Boolean>();
         data.attackable = reader.Read<System.Boolean>();
         data.pool = reader.Read<System.Int32>();
    }
}
