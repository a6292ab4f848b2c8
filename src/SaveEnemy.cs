/*
 * Plain data holder for one enemy's stats, position and pool index.
 */
using UnityEngine;

public class SaveEnemy
{
    public int id;
    public int hp;
    public int maxHP;
    public Vector3 pos;
    public bool air;
    public bool attackable;
    public int pool;
}
