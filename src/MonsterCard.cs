/*
 * Shows one monster's stats on a UI card and keeps the real text, so the card can switch between
 * the revealed values and a "???" placeholder with a blacked-out sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MonsterCard : MonoBehaviour 
{
    public TMPro.TextMeshProUGUI title;
    public TMPro.TextMeshProUGUI hp;
    public TMPro.TextMeshProUGUI dmg;
    public TMPro.TextMeshProUGUI atkSpeed;
    public Image sprite;
    public bool unlocked;

    string _title;
    string _hp;
    string _dmg;
    string _atkSpeed;



    /// <summary>
    /// Caches the text before calling Unlock, because Unlock reads these fields. The sprite is set
    /// whatever the lock state, so a locked card still shows a black silhouette.
    /// </summary>
    public void Init(string title, string hp, string dmg, string atkSpeed, Sprite sprite, bool unlock)
    {
        _title = title;
        _hp = hp;
        _dmg = dmg;
        _atkSpeed = atkSpeed;
        unlocked = unlock;

        this.sprite.sprite = sprite;

        Unlock(unlock);
    }

    public void Unlock(bool unlock = true)
    {
        if (unlock)
        {
            title.text = _title;
            hp.text = _hp;
            dmg.text = _dmg;
            atkSpeed.text = _atkSpeed;

            sprite.color = Color.white;
        }
        else
        {
            title.text = "???";
            hp.text = "???";
            dmg.text = "???";
            atkSpeed.text = "???";

            sprite.color = Color.black;
        }
    }
}
