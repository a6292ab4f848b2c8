/*
 * Serializes a SaveCraftedItems record field by field through an ES2Writer and rebuilds it from an
 * ES2Reader. The one-argument Read creates a new object and hands it to the two-argument Read to
 * fill. Reads take no field names, so Write and Read must list the fields in the same order.
 */
using System;
using UnityEngine;

public class ES2UserType_SaveCraftedItems : ES2Type
{
    public ES2UserType_SaveCraftedItems() : base(typeof(SaveCraftedItems)){}

    public override void Write(System.Object obj, ES2Writer writer)
    {
        SaveCraftedItems data = (SaveCraftedItems)obj;
        writer.Write(data.position);
        writer.Write(data.id);
        writer.Write(data.interval);
        writer.Write(data.currentHp);
        writer.Write(data.maxhp);
        writer.Write(data.damage);
        writer.Write(data.direction);
    }

    public override System.Object Read(ES2Reader reader)
    {
        SaveCraftedItems data = new SaveCraftedItems();
        // Delegating here keeps a single field list for both the create-and-read path and the
        // fill-existing path.
        Read(reader, data);
        return data;
    }

    // You probably don't want to call Read directly, but this method can be used as an helper for another user types
    public override void Read(ES2Reader reader, System.Object c)
    {
        // The seven reads mirror Write exactly; adding, removing or reordering a field in only one
        // method shifts every later value.
        SaveCraftedItems data = (SaveCraftedItems)c;
        data.position = reader.Read<UnityEngine.Vector3>();
        data.id = reader.Read<System.Int32>();
        data.interval = reader.Read<System.Int32>();
        data.currentHp = reader.Read<System.Int32>();
        data.maxhp = reader.Read<System.Int32>();
        data.damage = reader.Read<System.Int32>();
        data.direction = reader.Read<System.Int32>();
    }
}
