using UnityEngine;
using SmartLocalization;

public class Player : MonoBehaviour
{
    [SerializeField]
    Sprite[] weaponSprites;
    Sprite baseWeaponSprite;

    PlayerController pc;

    /// <summary>
    /// Offsets here are mirrored by facing: sides are ±0.75, swing and mining angles flip sign, and
    /// the weapon x moves between 0 and 0.19.
    /// </summary>
    Vector2 leftSide = new Vector2(-0.75f, 0.5f);
    Vector2 rightSide = new Vector2(0.75f, 0.5f);
    Vector3 weaponLeft = new Vector3(0f, -0.9f);
    Vector3 weaponRight = new Vector3(0.19f, -0.9f);
    /// <summary>
    /// Upward force only, 700 on the y axis.
    /// </summary>
    Vector2 jumpForce = new Vector2(0f, 700f);

    Vector3 leftSwingAngle = new Vector3(0f, 0f, 65f);
    Vector3 rightSwingAngle = new Vector3(0f, 0f, -65f);
    Vector3 leftBeginMine = new Vector3(0f, 0f, -25f);
    Vector3 rightBeginMine = new Vector3(0f, 0f, 25f);

    Vector3 leftHitCollider = new Vector3(0f, 0f);
    Vector3 rightHitCollider = new Vector3(0.25f, 0f);

    SpriteRenderer weaponSprite;
    SpriteRenderer hatSprite;

    SpriteRenderer bodySprite;
    SpriteRenderer armSprite;
    SpriteRenderer lLegSprite;
    SpriteRenderer rLegSprite;

    Sprite theWeaponSprite;
    Transform weapon;
    float attackSpeed;

    BoxCollider2D weaponTrigger;
    ResourceNode resource;

    Rigidbody2D rigidbody;

    Animator anim;
    BoxCollider2D hitCollider;

    bool started = false;

    Transform myTransform;
}
