/*
 * Runs a placed, crafted item that keeps one synced counter, currentHP, which serves as remaining
 * life, ammo or hit points depending on the item's Craftable recipe. LoadTrap restores an item
 * from saved values and InitTrap builds a new one from recipe stats. Both pick a mode and may
 * start the StartLife coroutine, which either fires the gun when a trigger has armed canShoot or
 * ticks life down each second and calls Action on every interval. Trigger callbacks, Action and
 * TakeDamage branch on id. In multiplayer, server-side effects are repeated on clients through
 * ClientRpc methods that skip the server. Remove returns the object to a pool chosen by id.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using EnergyBarToolkit;
using DG.Tweening;

public class TrapItem : ObjectEntity {
	
	private SpriteRenderer sprite;
	
	[SerializeField] protected int damage;
	/// <summary>
	/// Only values above zero spawn a death effect, so the default of -1 (and also 0) means none.
	/// </summary>
	[SerializeField] protected int deathAnimPoolId = -1;
	/// <summary>
	/// The hook only refreshes the bar on clients; the meaning of the value depends on which mode
	/// LoadTrap or InitTrap chose.
	/// </summary>
	[SyncVar(hook = "SyncCurrentHP")] [SerializeField]protected int currentHP;
	private int id;
	private int interval;
	private int maxhp;
	private EnergyBar hpBar;
	private EnergyBarSpawnerUGUI barSpawner;
	private bool playerOnMe;
	private bool showDamageText;
	/// <summary>
	/// InitTrap stores only +1 or -1, while LoadTrap stores the saved value as given; only its sign
	/// is used, for sprite flip, collider side and shot direction.
	/// </summary>
	[SyncVar] private int direction; 
	private BoxCollider2D collider;
	private WaitForSeconds lifeWait = new WaitForSeconds(1);
	/// <summary>
	/// Guns shift their collider 5 units toward the side they face, so the range trigger sits in
	/// front of the barrel.
	/// </summary>
	private Vector3 gunLeft = new Vector3(-5, 0);
	private Vector3 gunRight = new Vector3(5, 0);
	private WaitForSeconds machineGunWait = new WaitForSeconds(.3f);
	private Animator anim;
	private Transform myTransform;
	private bool dead;
	private GameController gc;
	private PlayerController pc;
	private SoundController sound;
	private CraftController craft;
	private bool isMissile;
	private bool isGun;
	private bool canShoot;
	private int ammoPoolId;
	private bool outOfAmmo;
	/// <summary>
	/// Index 0 is set while the local player is inside the trigger, and index 1 while another
	/// player is.
	/// </summary>
	private bool[] fireplaceHeal = new bool[2];

	[SerializeField]private GameObject reloadButton;

	public int Id {
		get {
			return id;
		}
	}

	public int Interval {
		get {
			return interval;
		}
	}

	public int MaxHP {
		get {
			return maxhp;
		}
	}

	public int Direction {
		get {
			return direction;
		}
	}

	public int Damage {
		get {
			return damage;
		}
	}
	
	public int CurrentHP {
		get {
			return currentHP;
		}
	}

	void Awake() {
		gc = GameController.instance;
		sound = gc.sound;
		craft = gc.craft;
		myTransform = transform;
		barSpawner = GetComponent<EnergyBarSpawnerUGUI>();
		sprite = myTransform.GetChild(0).GetComponent<SpriteRenderer>();
		collider = GetComponent<BoxCollider2D>();
		// Damage numbers are shown only for objects tagged "Trap".
		showDamageText = tag == "Trap";
		anim = sprite.GetComponent<Animator>();
	}

	/// <summary>
	/// Fills the bar only if neither LoadTrap nor InitTrap assigned it first, using currentHP as
	/// both the current and the max value.
	/// </summary>
	void Start() {
		if (hpBar == null) {
			hpBar = barSpawner.instance.GetComponent<EnergyBar>();
			hpBar.valueCurrent = currentHP;
			hpBar.valueMax = currentHP;
			sprite.flipX = direction < 0;
		}
	}

	/// <summary>
	/// Unlike InitTrap, the stats come from arguments and maxHp is kept apart from currentHp, so a
	/// partly used item shows a partial bar. The missile branch leaves damage and interval at
	/// whatever the pooled object last held.
	/// </summary>
	public void LoadTrap(int id, Vector3 pos, int direction, int maxHp, int currentHp, int interval, int damage) {
		hpBar = barSpawner.instance.GetComponent<EnergyBar>();
		playerOnMe = false;
		this.id = id;
		this.direction = direction;
		myTransform.position = pos;
		sprite.flipX = direction < 0;
		Craftable trap = craft.Trap(id);
		sprite.sprite = trap.icon;
		
		// Pooled objects are reused, so any StartLife from an earlier use is stopped before the
		// state is reset.
		StopAllCoroutines();
		maxhp = maxHp;
		isGun = false;
		canShoot = false;
		dead = false;
		outOfAmmo = false;
		isMissile = false;
		// Mode choice: a nonzero lifeHour with no ammo gives a timed item, ammoPoolId 33 a gun, 13
		// a missile flag, and anything else a static item with hit points and no coroutine.
		if (trap.lifeHour != 0 && trap.ammo == 0) {
			this.damage = damage;
			currentHP = currentHp;
			this.interval = interval;
			StartCoroutine(StartLife());
		}
		else if (trap.ammoPoolId == 33) {
			isGun = true;
			this.damage = damage;
			ammoPoolId = trap.ammoPoolId;
			currentHP = currentHp;
			this.interval = 1;
			// A gun restored with no ammo starts out of ammo, but its loop still runs so it can
			// fire after ReloadGun.
			if (currentHP <= 0) {
				outOfAmmo = true;
			}
			if (direction > 0) {
				collider.offset = gunRight;
			} else {
				collider.offset = gunLeft;
			}
			StartCoroutine(StartLife());
		}
		else if (trap.ammoPoolId == 13) {
			isMissile = true;
			currentHP = currentHp;
		} else {
			this.interval = 0;
			currentHP = currentHp;
			this.damage = damage;
		}
		hpBar.valueCurrent = currentHp;
		hpBar.valueMax = maxhp;
	}

	/// <summary>
	/// Places the item at pos offset by direction and takes every stat from the recipe; maxhp is
	/// set equal to the starting value.
	/// </summary>
	public void InitTrap(int id, Vector3 pos, Vector3 direction) {
		hpBar = barSpawner.instance.GetComponent<EnergyBar>();
		playerOnMe = false;
		outOfAmmo = false;
		this.id = id;
		// Every id except 3 is snapped to the player ground height.
		if (id != 3)
			pos.y = Definitions.kPlayerGround;
		myTransform.position = pos + direction;
		sprite.flipX = direction.x < 0;
		this.direction = direction.x > 0 ? 1 : -1;
		Craftable trap = craft.Trap(id);
		sprite.sprite = trap.icon;
		
		StopAllCoroutines();
		isGun = false;
		canShoot = false;
		dead = false;
		isMissile = false;
		if (trap.lifeHour != 0 && trap.ammo == 0) {
			damage = trap.Damage;
			currentHP = trap.LifeHour;
			interval = trap.Interval;
			StartCoroutine(StartLife());
		}
		else if (trap.ammoPoolId == 33) {
			isGun = true;
			damage = trap.Damage;
			ammoPoolId = trap.ammoPoolId;
			currentHP = trap.Ammo;
			interval = 1;
			if (direction.x > 0) {
				collider.offset = gunRight;
			} else {
				collider.offset = gunLeft;
			}
			StartCoroutine(StartLife());
		}
		else if (trap.ammoPoolId == 13) {
			isMissile = true;
			currentHP = trap.Ammo;
		} else {
			interval = 0;
			currentHP = trap.Hp;
			damage = trap.Damage;
		}
		hpBar.valueCurrent = currentHP;
		hpBar.valueMax = currentHP;
		maxhp = currentHP;
	}

	/// <summary>
	/// Refreshes damage and interval from the recipe after its stats change; currentHP and maxhp
	/// stay as they are.
	/// </summary>
	public void Upgraded() {
		Craftable trap = craft.Trap(id);
		damage = trap.Damage;
		if (trap.lifeHour != 0 && trap.ammo == 0) {
			interval = trap.Interval;
		} else if (isGun) {
			interval = 1;
		} else {
			interval = 0;
		}
	}

	/// <summary>
	/// Loops until the object's coroutines are stopped, waiting one frame at a time while the game
	/// is not playing. A gun fires at most once per 0.3 s, and only if OnTriggerStay2D set canShoot
	/// since the last shot. Otherwise life drops once a second. With HP 20 and interval 5, Action
	/// runs at 15, 10 and 5, but not at 0, because DecreaseLife has already removed the item by
	/// then.
	/// </summary>
	private IEnumerator StartLife() {
		while (true) {
			if (gc.IsPlaying()) {
				if (gc.IsPlaying()) {
					if (isGun) {
						if (canShoot) {
							Action();
							canShoot = false;
						}
						yield return machineGunWait;
					} else {
						DecreaseLife();
						if (currentHP != 0 && currentHP % interval == 0) {
							Action();
						}
						yield return lifeWait;
					}
				} else {
					yield return null;
				}
			} else {
				yield return null;
			}
		}
	}

	/// <summary>
	/// Clamps at zero. An empty gun stays in place and is marked out of ammo, while any other item
	/// is removed.
	/// </summary>
	private void DecreaseLife() {
		currentHP = currentHP - 1;
		if (currentHP < 0) {
			currentHP = 0;
		}
		hpBar.valueCurrent = currentHP;
		if (currentHP <= 0) {
			if (isGun) {
				outOfAmmo = true;
			} else {
				Remove();
			}
		}
	}

	/// <summary>
	/// For id 0 with a player on it, heals by 3. In multiplayer the local player is healed directly
	/// and a remote player through RpcHealPlayer. A loaded gun spends one point of currentHP per
	/// pooled shot and spawns the shot on the network. Id 8 spawns the Tesla effect and pulses the
	/// collider so OnTriggerEnter2D hits enemies.
	/// </summary>
	private void Action() {
		if (id == 0 && playerOnMe) {
			if (!gc.multiplayer) {
				GameController.instance.player.Heal(3);
			} else {
				if (fireplaceHeal[0]) {
					GameController.instance.player.Heal(3);
				}
				if (fireplaceHeal[1]) {
					RpcHealPlayer(3);
				}
			}
		} else if (isGun && !outOfAmmo) {
			if (ammoPoolId == 13) {
				
			} else {
				sound.PlaySfx(SFX.machineGun);
				GameObject obj = FastPoolManager.GetPool(ammoPoolId).FastInstantiate();
				obj.GetComponent<Ammo>().Shoot(direction, myTransform.position, damage, ammoPoolId);
				DecreaseLife();
				if (gc.multiplayer) {
					NetworkServer.Spawn(obj);
					RpcGunAnim();
				}
				GunAnime();
			}
		} else {
			if (id == 8) {
				GameObject obj = FastPoolManager.GetPool(Definitions.kTeslaPoolId).FastInstantiate();
				obj.transform.position = myTransform.position + Vector3.up * 2;
				sound.PlaySfx(SFX.lightning);
				StartCoroutine(DoAttack());
				if (gc.multiplayer) {
					RpcTesla(myTransform.position);
				}
			}
		}
	}

	/// <summary>
	/// Restarting StopGun by name makes the return to Idle count from the latest shot; the string
	/// form is needed for StopCoroutine to find the running instance.
	/// </summary>
	private void GunAnime() {
		anim.Play("Attack");
		StopCoroutine("StopGun");
		StartCoroutine("StopGun");
	}

	/// <summary>
	/// This Rpc and the others below return early on the server, since the server already ran the
	/// effect locally.
	/// </summary>
	[ClientRpc]
	private void RpcTesla(Vector3 pos) {
		if (!isServer) {
			GameObject obj = FastPoolManager.GetPool(Definitions.kTeslaPoolId).FastInstantiate();
			obj.transform.position = pos + Vector3.up * 2;
			sound.PlaySfx(SFX.lightning);
		}
	}

	[ClientRpc]
	private void RpcGunAnim() {
		if (!isServer) {
			GunAnime();
		}
	}

	[ClientRpc]
	private void RpcHealPlayer(int hp) {
		if (!isServer) {
			GameController.instance.player.Heal(hp);
		}
	}

	private IEnumerator StopGun() {
		yield return lifeWait;
		if (anim != null) {
			anim.Play("Idle");
		}
	}

	/// <summary>
	/// Only the server, or the single-player game, applies damage. The attacker is hit back with
	/// this item's own damage. The method returns false once the item is dead: HP 10 hit by 15
	/// clamps to 0, plays the death effect, removes the item and returns false.
	/// </summary>
	public override bool TakeDamage(int damage, ObjectEntity attacker, bool forceAttack = false) {
		if (dead) {
			return false;
		}
		if (gc.multiplayer && !isServer) {
			return false;
		}
		if (showDamageText)
			FastPoolManager.GetPool(Definitions.kDamageTextPoolId).FastInstantiate<DamageText>().Damage(myTransform.position, damage);
		sound.PlaySfx(SFX.damage);
		currentHP = currentHP - damage;
		if (currentHP < 0) {
			currentHP = 0;
		}
		attacker.TakeDamage(this.damage, this);
		hpBar.valueCurrent = currentHP;
		if (gc.multiplayer) {
			// The relay sends the remaining HP so clients can show the hit and update their bar.
			CmdTakeDamage(damage, currentHP);
		}
		if (currentHP <= 0) {
			DeathAnimation();
			Remove();
			return false;
		}
		return true;
	}

	/// <summary>
	/// Plays the effect locally, then on clients when this is the server in multiplayer.
	/// </summary>
	public void DeathAnimation() {
		if (deathAnimPoolId > 0) {
			FastPoolManager.GetPool(deathAnimPoolId).FastInstantiate().transform.position = myTransform.position;
			sound.PlaySfx(SFX.explode);
			if (gc.multiplayer && isServer) {
				RpcDeathAnimation(deathAnimPoolId);
			}
		}
	}

	[ClientRpc]
	private void RpcDeathAnimation(int pool) {
		if (!isServer) {
			FastPoolManager.GetPool(pool).FastInstantiate().transform.position = myTransform.position;
			sound.PlaySfx(SFX.explode);
		}
	}

	void SyncCurrentHP(int hp) {
		if (hpBar != null) {
			hpBar.valueCurrent = hp;
		}
	}

	/// <summary>
	/// Enables the collider for exactly one frame, long enough for one round of trigger contacts.
	/// </summary>
	IEnumerator DoAttack() {
		collider.enabled = true;
		yield return null;
		collider.enabled = false;
	}

	/// <summary>
	/// With destroyOnly set, the item stays in the craft registry. Each id has its own pool at
	/// kTrapItemPoolId + id. Id 9 also hides the ShowFuranceCraft panel in case a player was
	/// standing on it.
	/// </summary>
	public void Remove(bool destroyOnly = false) {
		dead = true;
		if (!destroyOnly)
			craft.RemoveCraftedItem(gameObject);
		if (id == 9) {
			GameController.instance.hud.ShowFuranceCraft(false);
		}
		FastPoolManager.GetPool(Definitions.kTrapItemPoolId + id).FastDestroy(gameObject);
		if (isServer)
			NetworkServer.UnSpawn(gameObject);
	}

	/// <summary>
	/// Hiding always goes through for guns, but showing happens only when out of ammo; items that
	/// are not guns are ignored.
	/// </summary>
	public void ShowReload(bool show) {
		if (!isGun || (show && !outOfAmmo)) {
			return;
		}
		reloadButton.SetActive(show);
	}

	/// <summary>
	/// Costs 4 gold, refills to the recipe's Ammo value and resets the bar's maximum to match.
	/// </summary>
	public void ReloadGun() {
		if (outOfAmmo && gc.resource.GetResource(Resource.GOLD) >= 4) {
			gc.resource.ConsumeResource(Resource.GOLD, 4);
			currentHP = craft.Trap(id).Ammo;
			outOfAmmo = false;
			hpBar.valueMax = currentHP;
			hpBar.valueCurrent = currentHP;
			GameController.instance.sound.PlaySfx(SFX.craft);
			ShowReload(false);
		} else {
			GameController.instance.sound.PlaySfx(SFX.shakeChestOnce);
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (id == 0 && !isGun && other.gameObject.layer == Definitions.kPlayerLayer) {
			playerOnMe = true;
			if (gc.multiplayer) {
				if (other.GetComponent<PlayerController>().netId == gc.player.netId) {
					fireplaceHeal[0] = true;
				} else {
					fireplaceHeal[1] = true;
				}
			}
		} else if (id == 8 && other.gameObject.layer == Definitions.kEnemyLayer) {
			// Damage is applied only on the server or in single player, so a hit is not counted
			// twice.
			if (!gc.multiplayer || isServer)
				other.GetComponent<ObjectEntity>().TakeDamage(damage, null, true);
		} else if (id == 9 && other.gameObject.layer == Definitions.kPlayerLayer) {
			if (gc.multiplayer) {
				if (other.GetComponent<PlayerController>().netId == gc.player.netId) {
					GameController.instance.hud.ShowFuranceCraft(true);
				} else {
					// A remote player entered, so clients are told to show the panel, and the
					// server skips it.
					RpcShowFurance(true);
				}
			} else {
				GameController.instance.hud.ShowFuranceCraft(true);
			}
		} else if (id == 12 && other.gameObject.layer == Definitions.kEnemyLayer) {
			// Id 12 fires its HousingMissle at each enemy that enters the trigger.
			GetComponent<HousingMissle>().FireMissile(other.gameObject);
		}
	}

	/// <summary>
	/// Reverses what OnTriggerEnter2D set for ids 0 and 9.
	/// </summary>
	void OnTriggerExit2D(Collider2D other) {
		if (id == 0 && !isGun && other.gameObject.layer == Definitions.kPlayerLayer) {
			playerOnMe = false;
			if (gc.multiplayer) {
				if (other.GetComponent<PlayerController>().netId == gc.player.netId) {
					fireplaceHeal[0] = false;
				} else {
					fireplaceHeal[1] = false;
				}
			}
		} else if (id == 9 && other.gameObject.layer == Definitions.kPlayerLayer) {
			if (gc.multiplayer) {
				if (other.GetComponent<PlayerController>().netId == gc.player.netId) {
					GameController.instance.hud.ShowFuranceCraft(false);
				} else {
					RpcShowFurance(false);
				}
			} else {
				GameController.instance.hud.ShowFuranceCraft(false);
			}
		}
	}

	void OnTriggerStay2D(Collider2D other) {
		// Set on every physics step while an enemy is in range; StartLife clears it after each
		// shot.
		if (isGun && other.gameObject.layer == Definitions.kEnemyLayer) {
			canShoot = true;
		}
	}

	[ClientRpc]
	void RpcShowFurance(bool show) {
		if (!isServer) {
			GameController.instance.hud.ShowFuranceCraft(show);
		}
	}

	[Command]
	void CmdTakeDamage(int damage, int hp) {
		// Only non-lethal hits are relayed; a killing hit reaches clients through
		// RpcDeathAnimation instead.
		if (hp > 0) {
			RpcTakeDamage(damage, hp);
		}
	}

	[ClientRpc]
	void RpcTakeDamage(int damage, int hp) {
		if (isServer) {
			return;
		}
		FastPoolManager.GetPool(Definitions.kDamageTextPoolId).FastInstantiate<DamageText>().Damage(myTransform.position, damage);
		sound.PlaySfx(SFX.damage);
		hpBar.valueCurrent = hp;
	}
}
