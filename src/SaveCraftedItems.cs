/*
 * Plain data holder for one crafted item's position and stats.
 */
using UnityEngine;

public class SaveCraftedItems {
    public Vector3 position;
    public int id;
    public int interval;
    public int currentHp;
    public int maxhp;
    public int damage;
    public int direction;
}
