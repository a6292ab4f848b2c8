/*
 * An enemy unit that walks toward a player position, stops to strike whatever player or blocking
 * trap it touches, and at zero hit points awards score, drops resources and hands itself back to
 * the enemy controller. Awake caches components, Init or Load resets a pooled instance, and Start
 * fetches the shared controllers. Update then either moves the unit or runs its attack timer,
 * while the trigger callbacks set target and canAttack. In multiplayer the server applies damage
 * and relays hit effects, score and swings to clients through Command and ClientRpc pairs that
 * skip the server's own copy.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using DG.Tweening;

using EnergyBarToolkit;

public class Unit : ObjectEntity
{
	private SpriteRenderer sprite;

	public int monsterId;

	[SerializeField]
	private string title;

	[SerializeField]
	private float attackSpeed = 1.5f;
	/// <summary>
	/// Seconds left until the next strike; Init and Load set it to 0, so the first strike lands on
	/// the first attacking frame.
	/// </summary>
	private float lastAttack;

	[SerializeField]
	private float moveSpeed = 4;

	/// <summary>
	/// True while touching a player or blocking trap; while set, Update runs the attack timer
	/// instead of moving.
	/// </summary>
	[SyncVar]
	private bool canAttack;

	[SerializeField]
	private int damage = 10;

	[SerializeField]
	private bool air = false;

	[SerializeField]
	private bool ghost = false;

	[SerializeField]
	private int hp = 2;

	[SerializeField]
	private int scoreValue;

	[SerializeField]
	private int coinDrop = 1;

	[SerializeField]
	private int gemDrop = 0;

	/// <summary>
	/// Set from hp by Init (doubled in multiplayer) or passed in by Load; TakeDamage clamps it at
	/// 0.
	/// </summary>
	[SyncVar]
	private int currentHP;

	private ObjectEntity target;
	private int id;

	private EnergyBar hpBar;
	private EnergyBarSpawnerUGUI barSpawner;

	private BoxCollider2D myCollider;
	private Transform myTransform;

	/// <summary>
	/// Keeps the server-side Update idle until Start has fetched the controllers it reads.
	/// </summary>
	private bool started = false;

	private EnemyController ec;
	private GridController grid;
	private GameController gc;
	private SoundController sound;
	private ScoreManager score;

	[SerializeField]
	private SFX deathSound = SFX.damage;

	/// <summary>
	/// False for ghost units the player cannot see; hits are then ignored unless forceAttack is set
	/// or a light trigger reveals the unit.
	/// </summary>
	private bool attackable = true;

	private int pool;

	/// <summary>
	/// Resting height for air units; ground units sit at y 1.
	/// </summary>
	private float airY = 2.75f;

	/// <summary>
	/// The hook makes clients run Direction when the server changes this value, so their sprite
	/// flips too.
	/// </summary>
	[SyncVar (hook = "Direction")]
	private int dir;

	public string Title
	{
		get
		{
			return title;
		}
	}

	public string Dmg
	{
		get
		{
			return damage.ToString();
		}
	}

	public string HP
	{
		get
		{
			return hp.ToString();
		}
	}

	public string AtkSpd
	{
		get
		{
			return attackSpeed.ToString();
		}
	}

	// Use this for initialization
	void Start ()
	{
		gc = GameController.instance;
		ec = gc.enemyController;
		grid = gc.grid;
		score = gc.score;
		sound = gc.sound;

		started = true;

		// Init and Load already assign hpBar, so this only runs for a unit that reaches Start
		// without either; the synced currentHP becomes both value and max.
		if (hpBar == null)
		{
			hpBar = barSpawner.instance.GetComponent<EnergyBar>();
			hpBar.valueCurrent = currentHP;
			hpBar.valueMax = currentHP;

			if (gc.multiplayer && !isServer)
				sound.PlaySfx (SFX.spawn);
		}
	}

	void Awake ()
	{
		myTransform = transform;

		// Expects the first child to carry the SpriteRenderer.
		sprite = myTransform.GetChild (0).GetComponent<SpriteRenderer>();
		sprite.sortingOrder = Definitions.kUnitSort;

		barSpawner = GetComponent<EnergyBarSpawnerUGUI>();
		myCollider = GetComponent<BoxCollider2D>();
	}

	/// <summary>
	/// Unlike Init, max HP, air and attackable come from the caller, and the sprite's facing and
	/// fade are left as they were.
	/// </summary>
	public void Load (Vector3 pos, int id, int hp, int maxHp, bool air, bool attackable, int pool)
	{
		myTransform.position = pos;

		currentHP = hp;
		myCollider.enabled = true;

		hpBar = barSpawner.instance.GetComponent<EnergyBar> ();
		hpBar.valueCurrent = currentHP;
		hpBar.valueMax = maxHp;

		this.id = id;

		this.pool = pool;

		canAttack = false;
		lastAttack = 0;
		target =  null;
		this.air = air;
		this.attackable = attackable;
	}

	public void HideBar (bool hide)
	{
		hpBar.gameObject.SetActive (!hide);
	}

	public void Init (int x, int direction, int id, int pool)
	{
		// Ghost units are hittable only if the player can see ghosts; hidden ones drop to 30%
		// alpha at once (zero duration).
		if (ghost)
			attackable = GameController.instance.player.canSeeGhost;
		else
			attackable = true;

		if (!attackable)
			sprite.DOFade (0.3f, 0);
		else
			sprite.DOFade (1, 0);

		Direction (direction);

		myTransform.position = new Vector3(x, air ? airY : 1);
		myCollider.enabled = true;
		// In multiplayer a unit with hp 2 starts at 4.
		currentHP = GameController.instance.multiplayer ? hp * 2 : hp;

		hpBar = barSpawner.instance.GetComponent<EnergyBar>();
		hpBar.valueCurrent = currentHP;
		hpBar.valueMax = currentHP;

		this.id = id;
		this.pool = pool;

		canAttack = false;
		lastAttack = 0;
		target =  null;
	}

	// Update is called once per frame
	void Update ()
	{
		// Non-server clients only move locally and never run the attack timer; they also ignore
		// pause.
		if (!isServer && gc.multiplayer && !gc.IsGameOver())
		{
			if (!canAttack)
				MoveTo();
		}

		else if (!gc.IsGameOver() && started && !gc.IsPaused ())
		{
			if (!canAttack)
				MoveTo();

			else
			{
				// With attackSpeed 1.5, strikes come 1.5 seconds apart after the first.
				lastAttack -= Time.deltaTime;

				if (lastAttack <= 0)
				{
					lastAttack = attackSpeed;

					Attack ();
				}
			}
		}
	}

	public void Direction (int dir)
	{
		// Skips the flip when the facing is unchanged; a positive value leaves the sprite
		// unflipped, zero or negative flips it.
		if (this.dir == dir)
		{
			return;
		}
		else
		{
			this.dir = dir;
		}

		if (dir > 0)
			sprite.flipX = false;
		else
			sprite.flipX = true;
	}

	private void Attack ()
	{
		if (target.gameObject.layer == Definitions.kPlayerLayer)
		{
			// In multiplayer a player is hit through its RPC; an inactive player clears the target
			// so the unit resumes moving.
			if (gc.multiplayer)
			{
				if (target.gameObject.activeInHierarchy)
				{
					((PlayerController) target).RpcTakeDamage (damage);
				}

				else
				{
					canAttack = false;
					target = null;
				}
			}

			else
			{
				target.TakeDamage (damage, this);
			}
		}

		else
		{
			// A false result means the trap was destroyed, so the unit drops it and moves on.
			if (!target.TakeDamage (damage, this))
			{
				canAttack = false;
				target = null;
			}
		}

		if (gc.multiplayer)
			RpcSwing ();
		else
			Swing ();
	}

	public int Id
	{
		get
		{
			return id;
		}
	}

	public int CurrentHP
	{
		get
		{
			return currentHP;
		}
	}

	public int MaxHP
	{
		get
		{
			return hp;
		}
	}

	public bool Air
	{
		get
		{
			return air;
		}
	}

	public bool Attackable
	{
		get
		{
			return attackable;
		}
	}

	public int Pool
	{
		get
		{
			return pool;
		}
	}

	public Vector3 Position
	{
		get
		{
			return myTransform.position;
		}
	}

	/// <summary>
	/// Returns false only when this hit kills the unit; ignored hits and survivable hits return
	/// true.
	/// </summary>
	public override bool TakeDamage (int damage, ObjectEntity attacker, bool forceAttack = false)
	{
		if (!isServer && gc.multiplayer)
			return true;

		if (forceAttack)
			attackable = true;

		if (!attackable)
		{
			return true;
		}

		FastPoolManager.GetPool (Definitions.kDamageTextPoolId, null, false).FastInstantiate<DamageText>().Damage (myTransform.position, damage);
		sound.PlaySfx (SFX.damage);
		// currentHP 3 and damage 5 gives -2, clamped to 0, which runs the death branch.
		currentHP -= damage;

		if (currentHP < 0)
			currentHP = 0;

		hpBar.valueCurrent = currentHP;

		if (gc.multiplayer)
			CmdTakeDamage (damage, currentHP);

		if (currentHP <= 0)
		{
			score.AddScore (scoreValue);

			if (gc.multiplayer)
				CmdAddScore (scoreValue);

			sound.PlaySfx (deathSound);
			DropCoin ();
			Remove ();

			gc.monsterList.Unlock (monsterId);

			if (id == 15)
				GameController.instance.specialManager.UnlockSpecial (4);

			else if (id == 17)
				GameController.instance.specialManager.UnlockSpecial (3);

			return false;
		}

		return true;
	}

	[Command]
	void CmdAddScore (int scoreValue)
	{
		RpcAddScore (scoreValue);
	}

	[ClientRpc]
	void RpcAddScore (int scoreValue)
	{
		// Skips the server's copy, which already added the score in TakeDamage.
		if (isServer)
			return;

		score.AddScore (scoreValue);
	}

	[Command]
	void CmdTakeDamage (int damage, int hp)
	{
		RpcTakeDamage (damage, hp);
	}

	[ClientRpc]
	void RpcTakeDamage (int damage, int hp)
	{
		if (isServer)
			return;

		FastPoolManager.GetPool (Definitions.kDamageTextPoolId, null, false).FastInstantiate<DamageText>().Damage (myTransform.position, damage);
		sound.PlaySfx (SFX.damage);
		hpBar.valueCurrent = hp;
	}

	private void DropCoin ()
	{
		// Random.Range with ints excludes 100, so values 0 to 3 pass: a 4% chance.
		if (GameController.instance.player.dropGem && Random.Range (0, 100) <= 3)
		{
			GameObject resourceItemObj = FastPoolManager.GetPool (Definitions.kResouceItemPoolId, null, false).FastInstantiate();
			ResourceItem resourceItem = resourceItemObj.GetComponent<ResourceItem>();
			grid.AddResourceItem (resourceItemObj);
			resourceItem.Drop (Resource.GOLD, myTransform.position, false, true);

			if (gc.multiplayer)
				CmdDropCoin (resourceItemObj);
		}

		// 30% chance of coinDrop items; with moreGold, coinDrop 1 yields 3.
		if (Random.value < 0.3f)
		{
			int drop = gc.player.moreGold ? coinDrop * 3 : coinDrop;

			for (int i = 0; i < drop; i ++)
			{
				GameObject resourceItemObj = FastPoolManager.GetPool (Definitions.kResouceItemPoolId, null, false).FastInstantiate();
				ResourceItem resourceItem = resourceItemObj.GetComponent<ResourceItem>();
				grid.AddResourceItem (resourceItemObj);
				resourceItem.Drop (Resource.GOLD, myTransform.position, true, false);

				if (gc.multiplayer)
					CmdDropCoin (resourceItemObj);
			}
		}

		// 10% chance, only for units whose gemDrop is above 0.
		if (gemDrop > 0 && Random.value < 0.1f)
		{
			GameObject resourceItemObj = FastPoolManager.GetPool (Definitions.kResouceItemPoolId, null, false).FastInstantiate();
			ResourceItem resourceItem = resourceItemObj.GetComponent<ResourceItem>();
			grid.AddResourceItem (resourceItemObj);
			resourceItem.Drop (Resource.GOLD, myTransform.position, false, true);

			if (gc.multiplayer)
				CmdDropCoin (resourceItemObj);
		}
	}

	[Command]
	void CmdDropCoin (GameObject go)
	{
		// Makes a pooled drop created on one side appear on the other peers.
		NetworkServer.Spawn (go);
	}

	private void Swing ()
	{
		sprite.transform.DOSpiral(0.1f, Vector3.forward, SpiralMode.ExpandThenContract, 2f);
	}

	[ClientRpc]
	void RpcSwing ()
	{
		if (isServer)
			return;
		
		sprite.transform.DOSpiral(0.1f, Vector3.forward, SpiralMode.ExpandThenContract, 2f);
	}

	private void MoveTo ()
	{
		// The server or a single player chases the local player; a non-server client chases the
		// other player's position.
		Vector3 p = !gc.multiplayer || gc.multiplayer && isServer ? gc.player.PlayerPos : gc.player.OtherPlayer.PlayerPos;

		if (myTransform.position.x < p.x)
			Direction (1);
		else
			Direction (-1);

		Vector3 movePos = new Vector3(p.x, myTransform.position.y, myTransform.position.z);

		// Air units climb to the player's height when it is above them, otherwise return to airY;
		// ground units keep their height.
		if (air)
		{
			if (p.y > myTransform.position.y)
				movePos.y = p.y;

			else
				movePos.y = airY;
		}

		// Once parked on its goal, the collider is switched off and back on at the end of the
		// frame, so overlaps still present are reported to OnTriggerEnter2D again.
		if (myTransform.position == movePos)
		{
			myCollider.enabled = false;

			StartCoroutine (EnableCollider());
		}

		myTransform.position = (Vector3.MoveTowards(myTransform.position, movePos, moveSpeed * Time.deltaTime));
	}

	IEnumerator EnableCollider ()
	{
		yield return new WaitForEndOfFrame ();

		myCollider.enabled = true;
	}

	public void Remove ()
	{
		// Parks the unit and its bar at the origin with physics off before returning it to its
		// pool.
		myTransform.position = Vector3.zero;
		hpBar.transform.position = Vector3.zero;
		myCollider.enabled = false;
		GameController.instance.enemyController.Remove (gameObject, id, pool);
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.gameObject.layer == Definitions.kPlayerLayer)
		{
			// A player only replaces a trap target when no target is set, so a trap being attacked
			// keeps priority.
			if (target == null || target.gameObject.layer == Definitions.kPlayerLayer)
				target = other.GetComponent<PlayerController>();

			canAttack = true;
		}
			
		else if (other.gameObject.layer == Definitions.kTrapLayer || other.gameObject.layer == Definitions.kTrapAirBlockLayer)
		{
			target = other.GetComponent<ObjectEntity>();
			canAttack = true;
		}

		else if (other.gameObject.layer == Definitions.kTrapNoBlockLayer && attackable)
		{
			// Traps that don't block take one hit on entry and the unit keeps walking; hidden
			// ghosts skip this.
			other.GetComponent<ObjectEntity>().TakeDamage (damage, this);
		}

		// Light reveals a ghost for good, fading it to full opacity over half a second.
		if (other.gameObject.layer == Definitions.kLightLayer || other.gameObject.layer == Definitions.kLightWeaponLayer)
		{
			attackable = true;
			sprite.DOFade (1, 0.5f);
		}
	}

	void OnTriggerExit2D (Collider2D other)
	{
		if (other.gameObject.layer == Definitions.kPlayerLayer)
		{
			// Leaving a player stops attacks only when the player was the target; leaving a
			// blocking trap always stops them.
			if (target == null || target.gameObject.layer == Definitions.kPlayerLayer)
				canAttack = false;
		}

		else if (other.gameObject.layer == Definitions.kTrapLayer || other.gameObject.layer == Definitions.kTrapAirBlockLayer)
			canAttack = false;
	}
}
