/*
 * A pooled, networked projectile used for both bullets and magic. Shoot and Magic set the damage,
 * pool id and direction, place the projectile, push it with a force chosen by direction and pool
 * id, and start a lifetime coroutine that removes it after a wait taken from Definitions. In
 * multiplayer, pool id and direction are SyncVars, so clients repeat the launch force in Start.
 * Hits and removal are handled only in single-player or on the server, which returns the object to
 * its FastPool and unspawns it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class Ammo : NetworkBehaviour {

	/// <summary>
	/// Synced so clients can reproduce the launch locally. Damage is not synced; only the side that
	/// handles hits uses it.
	/// </summary>
	[SyncVar]
	int ammoPoolId;

	[SyncVar]
	int direction;

	Vector3 dest;
	Rigidbody2D rigid;
	Transform myTransform;

	BoxCollider2D collider;

	int damage;
	SpriteRenderer sprite;


	void Awake()
	{
		myTransform = transform;
		rigid = GetComponent<Rigidbody2D>();
		collider = GetComponent<BoxCollider2D>();
		sprite = GetComponent<SpriteRenderer>();
	}

	void Start()
	{
		if (GameController.instance.multiplayer) {

			// Only clients do this, because on the server Shoot or Magic has already applied the
			// force.
			if (!isServer) {

				// Only pool id 33 plays the machine-gun sound on clients.
				if (ammoPoolId == 33) {
					GameController.instance.sound.PlaySfx(SFX.machineGun);
				}
			
				if (direction > 0) {
					sprite.flipX = false;
				
					// Pool ids of 11 and above fly with the gun force; lower ids take their force
					// from GetMagicSpeed.
					if (ammoPoolId >= 11) {
						rigid.AddForce(Definitions.kGunForceRight);
					} else {
						rigid.AddForce(GetMagicSpeed(ammoPoolId, false));
					}
					
				} 
				else {
					sprite.flipX = true;

					if (ammoPoolId >= 11) {
						rigid.AddForce(Definitions.kGunForceLeft);
					} else {
						rigid.AddForce(GetMagicSpeed(ammoPoolId, true));
					}
				}
				
			}
		} 
	}

	public void Shoot(int direction, Vector3 from, int damage, int poolid)
	{
		collider.enabled = true;
		this.damage = damage;
		ammoPoolId = poolid;
		myTransform.position = from;
		this.direction = direction;

		if (direction > 0) {
			rigid.AddForce(Definitions.kGunForceRight);
			sprite.flipX = false;
		} 
		else {
			sprite.flipX = true;
			// Left-facing shots start 1 unit further left; a shot fired from x = 5 starts at x =
			// 4.
			from.x -= 1.0f;
			myTransform.position = from;
			rigid.AddForce(Definitions.kGunForceLeft);
		}

		StartCoroutine( BulletLife() );
	}

	public void Magic(int direction, Vector3 from, int damage, int poolid)
	{
		collider.enabled = true;
		this.damage = damage;
		ammoPoolId = poolid;
		myTransform.position = from;
		this.direction = direction;

		if (direction > 0) {
			if (poolid >= 11) {
				rigid.AddForce(Definitions.kGunForceRight);
			} else {
				rigid.AddForce( GetMagicSpeed(poolid, false) );
			}
			
			sprite.flipX = false;
		} 
		else {
			sprite.flipX = true;
			from.x -= 1.0f;
			myTransform.position = from;

			if (poolid >= 11) {
				rigid.AddForce(Definitions.kGunForceLeft);
			} else {
				rigid.AddForce( GetMagicSpeed(poolid, true) );
			}
		}

		StartCoroutine( MagicLife() );
	}

	/// <summary>
	/// Pool ids 7 to 10 map to the Ice, Gold, Poi and Fire forces. Any other id falls back to the
	/// Ice force.
	/// </summary>
	private Vector2 GetMagicSpeed(int poolid, bool left)
	{
		switch (poolid) {
		case 7:
			return (left)? Definitions.kMagicIceForceLeft : Definitions.kMagicIceForceRight;

		case 8:
			return (left)? Definitions.kMagicGoldForceLeft : Definitions.kMagicGoldForceRight;

		case 9:
			return (left)? Definitions.kMagicPoiForceLeft : Definitions.kMagicPoiForceRight;

		case 10:
			return (left)? Definitions.kMagicFireForceLeft : Definitions.kMagicFireForceRight;

		default:
			return (left)? Definitions.kMagicIceForceLeft : Definitions.kMagicIceForceRight;
		}
	}

	IEnumerator BulletLife()
	{
		// The loop body runs once: after one wait, Remove is called and yield break ends the
		// coroutine.
		while(true) {

			yield return Definitions.kWait2Seconds;
			
			Remove();
			
			yield break;
		}
	}

	IEnumerator MagicLife()
	{
		while(true) {
			
			yield return Definitions.kWait1Seconds;
			
			Remove();

			yield break;
		}
	}

	void OnTriggerEnter2D( Collider2D other )
	{
		if (other.gameObject.layer == Definitions.kEnemyLayer) {

			if (!GameController.instance.multiplayer || isServer) {
				// The collider is disabled before pooling, so the same projectile cannot hit a
				// second enemy on a later trigger.
				collider.enabled = false;

				// Pool id 11 deals damage with forceAttack false; every other id passes true.
				bool doShock = (ammoPoolId == 11) ? false : true;

				other.GetComponent<ObjectEntity>().TakeDamage(damage, attacker:null, forceAttack:doShock);
				Remove();
			}
		}	
	}

	public void Remove() 
	{
		// Clients skip this block, so only single-player or the server stops the lifetime
		// coroutine, returns the object to its pool and unspawns it.
		if (!GameController.instance.multiplayer || isServer) {
			StopAllCoroutines();

            FastPool poolInstance = FastPoolManager.GetPool(ammoPoolId, go:null, dynamic:false);
            poolInstance.FastDestroy( gameObject );
            
			if (GameController.instance.multiplayer) {
				NetworkServer.UnSpawn(gameObject);
			}
		}
	}
}
