/*
 * Plain data holder for the player's health, damage, position and equipped item ids.
 */
using UnityEngine;

public class SavePlayer {
    public int currentHP;
    public int maxHP;
    public int damage;
    public int baseDamage;
    public Vector3 position;
    public int characterId;
    public int weaponId;
    public int hatId;
    public int armorId;
    public bool fullHpPromo;
}
