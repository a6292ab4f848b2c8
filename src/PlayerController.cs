/*
 * Runs the player's input, HP and gear stats, the run save and the network messages. Update only
 * acts for the local copy while a game is playing. RefreshStats rebuilds every derived stat from
 * the worn gear and upgrades, and NewGame and Load call it after Enter has fetched the HP bar. In
 * a network game the server fills the SyncVar fields, and OnSerialize sends them once. A joining
 * client reads them in OnStartLocalPlayer.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using EnergyBarToolkit;

/// <summary>
/// The player: input, HP, the stats of the worn gear, the run save and the network commands. The
/// body (Player) walks, jumps, swings and mines.
/// </summary>
public class PlayerController : ObjectEntity
{
	/// <summary>
	/// Read by Update for walking, and zeroed by Enter and Reset.
	/// </summary>
	public int direction;
	public bool canSeeGhost, moreGold, dropGem;
	public Transform myTransform;

	[SerializeField]
	private Vector3 startPosition = new Vector3(10, 1);
	[SerializeField]
	private float moveSpeed = 5;

	private Player body;
	private EnergyBar hpBar;
	private Item weapon;
	private List<Item> worn = new List<Item>();
	/// <summary>
	/// hp stays between 0 and maxHP: Heal, TakeDamage and RefreshStats each clamp it.
	/// </summary>
	private int hp, maxHP, damage, defence, regen;
	/// <summary>
	/// woodTime and rockTime are the mining times RefreshStats derives. swingTimer and regenTimer
	/// count down to the next swing and the next heal.
	/// </summary>
	private float woodTime, rockTime, swingTimer, regenTimer;
	private bool attacking, fullHpPromo, networkGame;

	[SyncVar]
	private int houseLevel, day, nightHour;
	[SyncVar]
	private bool night;
	[SyncVar]
	private Vector3 hourHandle;
	/// <summary>
	/// Night and clock hand last sent by the server, for the clients that join later.
	/// </summary>
	private static bool lastNight;
	/// <summary>
	/// Static, so the last night state and clock hand outlive any one player object.
	/// </summary>
	private static Vector3 lastHourHandle;

	void Awake()
	{
		myTransform = transform;
		body = GetComponent<Player>();
	}

	public Vector3 PlayerPos
	{
		get { return myTransform.position; }
	}

	public PlayerController OtherPlayer
	{
		get
		{
			// Returns the first network player that is not this one, or null when it is alone.
			foreach (NetworkPlayerController p in FindObjectsOfType<NetworkPlayerController>())
				if (p != this)
					return p;
			return null;
		}
	}

	bool Local
	{
		// In single player every call counts; in a network game only the owner's copy acts on
		// input.
		get { return !GameController.instance.multiplayer || isLocalPlayer; }
	}

	void Update()
	{
		// Grounding runs for every copy, even remote or paused ones.
		body.Ground();
		if (!Local || !GameController.instance.IsPlaying())
			return;

		body.Walk(direction, moveSpeed);
		body.Mine(woodTime, rockTime);

		// swingTimer keeps counting while not attacking, so a press after a pause swings at once.
		swingTimer -= Time.deltaTime;
		if (attacking && swingTimer <= 0)
		{
			swingTimer = body.AttackSpeed;
			Swing();
		}

		regenTimer -= Time.deltaTime;
		if (regen > 0 && regenTimer <= 0)
		{
			// Heals regen HP every 5 seconds: regen 2 gives 2 HP each time.
			regenTimer = 5;
			Heal(regen);
		}
	}

	public void MovePlayer(int x, int y)
	{
		if (!Local || !GameController.instance.IsPlaying())
			return;
		if (x != 0)
			body.Step(x);
		if (y > 0)
			body.Jump();
	}

	public void Jump()
	{
		body.Jump();
	}

	public void Attack(bool attack)
	{
		attacking = attack;
	}

	void Swing()
	{
		// bulletId 0 is a melee weapon. Otherwise a bullet is fired as well, and only the server
		// or a single-player game makes it.
		GameController.instance.sound.PlaySfx(weapon.attackSound);
		StartCoroutine(body.Swing(damage, weapon.bulletId == 0));
		if (weapon.bulletId > 0 && (!GameController.instance.multiplayer || isServer))
		{
			GameObject go = body.Fire(weapon.bulletId, damage);
			if (GameController.instance.multiplayer)
				NetworkServer.Spawn(go);
		}
	}

	public void Heal(int amount)
	{
		// With hp 90, maxHP 100 and amount 20, hp becomes 100.
		hp = Mathf.Min(hp + amount, maxHP);
		hpBar.valueCurrent = hp;
	}

	public override bool TakeDamage(int damage, ObjectEntity attacker, bool forceAttack = false)
	{
		// A dead player ignores further hits.
		if (hp <= 0)
			return false;

		// Defence is taken off each hit, floored at 0: damage 15 against defence 5 takes hp 30
		// down to 20, while damage 3 does nothing.
		hp = Mathf.Max(hp - Mathf.Max(damage - defence, 0), 0);
		hpBar.valueCurrent = hp;
		GameController.instance.sound.PlaySfx(SFX.damage);

		// Once a run, low HP offers a rewarded ad that fills it.
		if (!fullHpPromo && hp > 0 && hp < maxHP / 4)
		{
			// maxHP / 4 is integer division, so with maxHP 100 the offer comes below 25 HP.
			fullHpPromo = true;
			GameController.instance.hud.ShowFullHPPromo(true);
		}

		// true while alive; the killing hit calls GameOver and returns false.
		if (hp > 0)
			return true;

		GameController.instance.GameOver();
		return false;
	}

	/// <summary>
	/// Reaches every copy of this player; the owner's copy takes the hit.
	/// </summary>
	[ClientRpc]
	public void RpcTakeDamage(int damage)
	{
		// Only the owning side applies the damage, so it is counted once.
		if (isLocalPlayer)
			TakeDamage(damage, null);
	}

	public void FullHPPromo()
	{
		GameController.instance.hud.ShowFullHPPromo(false);
		GameController.instance.ad.ShowAdWithCallback(() => Heal(maxHP), false);
	}

	public void NewGame()
	{
		// Enter comes first because it fetches the hpBar that RefreshStats writes to.
		Enter();
		fullHpPromo = false;
		RefreshStats();
		hp = maxHP;
		hpBar.valueCurrent = hp;
		myTransform.position = startPosition;
	}

	void Enter()
	{
		gameObject.SetActive(true);
		// The bar is fetched again on each entry.
		hpBar = GetComponent<EnergyBarSpawnerUGUI>().instance.GetComponent<EnergyBar>();
		direction = 0;
		attacking = false;
	}

	public void Reset()
	{
		direction = 0;
		attacking = false;
		// An inactive player makes GameController.IsGameOver true.
		gameObject.SetActive(false);
	}

	public void Save()
	{
		string tag = Definitions.kSavePath + "&tag=player_";
		GameController gc = GameController.instance;
		// Direction and attacking are not saved; Enter zeroes them on load.
		ES2.Save(hp, tag + "currentHP");
		ES2.Save(damage, tag + "damage");
		ES2.Save(myTransform.position, tag + "position");
		ES2.Save(gc.weaponId, tag + "weaponId");
		ES2.Save(gc.hatId, tag + "hatId");
		ES2.Save(gc.armorId, tag + "armorId");
		ES2.Save(fullHpPromo, tag + "fullHpPromo");
	}

	/// <summary>
	/// The run keeps the gear it was started with.
	/// </summary>
	public void Load()
	{
		string tag = Definitions.kSavePath + "&tag=player_";
		GameController gc = GameController.instance;
		Enter();
		// The saved gear ids replace the ones read from PlayerPrefs before RefreshStats runs, so
		// the stats come from the run's gear.
		gc.weaponId = ES2.Load<int>(tag + "weaponId");
		gc.hatId = ES2.Load<int>(tag + "hatId");
		gc.armorId = ES2.Load<int>(tag + "armorId");
		RefreshStats();
		// Clamped in case the saved HP exceeds the rebuilt maximum.
		hp = Mathf.Min(ES2.Load<int>(tag + "currentHP"), maxHP);
		hpBar.valueCurrent = hp;
		// The saved damage replaces the value RefreshStats just computed.
		damage = ES2.Load<int>(tag + "damage");
		fullHpPromo = ES2.Load<bool>(tag + "fullHpPromo");
		myTransform.position = ES2.Load<Vector3>(tag + "position");
	}

	/// <summary>
	/// Worn weapon, armor and hat plus every unlocked special, and the HP, weapon and tool upgrades.
	/// </summary>
	public void RefreshStats()
	{
		GameController gc = GameController.instance;
		UpgradeController up = gc.upgrade;
		weapon = gc.weaponManager.items[gc.weaponId];
		Item armor = gc.armorManager.items[gc.armorId];
		Item hat = gc.hatManager.items[gc.hatId];
		worn.Clear();
		worn.Add(weapon);
		worn.Add(armor);
		worn.Add(hat);
		for (int i = 0; i < gc.specialManager.items.Length; i++)
			if (gc.specialManager.IsUnlocked(i))
				worn.Add(gc.specialManager.items[i]);

		// Floats are summed and then truncated: weapon level 2 with Attack 3 gives 1 + 2 + 3 = 6.
		damage = 1 + up.PlayerLevel(1) + (int)(Stat(ItemProperties.Attack) + Stat(ItemProperties.MagicAttack) + Stat(ItemProperties.DAMAGE));
		defence = (int)(Stat(ItemProperties.Defense) + Stat(ItemProperties.Shield) + Stat(ItemProperties.ARMOR));
		// HP level 2 with MaxHealth 10 gives 100 + 40 + 10 = 150.
		maxHP = 100 + 20 * up.PlayerLevel(0) + (int)Stat(ItemProperties.MaxHealth);
		// Any one of the regen flags adds 1 on top of the summed Healing.
		regen = (int)Stat(ItemProperties.Healing) + (Has(ItemProperties.Regen, ItemProperties.Regeneration, ItemProperties.BONUSHPREGEN) ? 1 : 0);
		canSeeGhost = Has(ItemProperties.GhostSight, ItemProperties.ShowGhost, ItemProperties.BONUSGHOST);
		moreGold = Has(ItemProperties.Luck, ItemProperties.DropMoreGold, ItemProperties.BONUSGOLD);
		dropGem = Has(ItemProperties.DropGem, ItemProperties.DropGemEnemy);
		// Tool level 2 and WOODSPD 0.5 give 1 / (1 + 0.5 + 0.5) = 0.5.
		woodTime = 1 / (1 + 0.25f * up.ToolLevel(0) + Stat(ItemProperties.WOODSPD));
		rockTime = 1 / (1 + 0.25f * up.ToolLevel(1) + Stat(ItemProperties.MINESPD));

		// Keeps hp within a lowered maximum.
		hp = Mathf.Min(hp, maxHP);
		hpBar.valueMax = maxHP;
		hpBar.valueCurrent = hp;
		body.Wear(gc.weaponId, hat.sprite, armor.item.GetComponent<Armor>());
	}

	float Stat(ItemProperties property)
	{
		float value = 0;
		// Sums the property over every worn item.
		foreach (Item item in worn)
			value += item.GetValue<float>(property);
		return value;
	}

	bool Has(params ItemProperties[] properties)
	{
		// Checks only whether the property is present, not its value.
		foreach (Item item in worn)
			foreach (Item.ItemProperty p in item.properties)
				if (System.Array.IndexOf(properties, p.property) >= 0)
					return true;
		return false;
	}

	// Network: the local player of each side starts the game; a joining client gets the house and
	// the clock from the state the server put in its player (SyncVars, sent when it spawns).

	public override void OnStartServer()
	{
		TimeController time = GameController.instance.timeController;
		// Taken from the server's current world when this player object starts on it.
		houseLevel = FindObjectOfType<House>().Level;
		day = time.Day;
		nightHour = time.NightHour();
		night = lastNight;
		hourHandle = lastHourHandle;
	}

	public override void OnStartLocalPlayer()
	{
		GameController gc = GameController.instance;
		// From here on GameController.player is this copy and Local depends on isLocalPlayer.
		gc.player = this;
		gc.multiplayer = true;
		networkGame = true;
		gc.hud.ShowMenu(false);
		NewGame();
		gc.hud.ShowDisconnectButton(true);
		gc.hud.ShowEmoticonsButton(true);
		// The host already has this state; only a joining client applies what it received.
		if (!isServer)
		{
			TimeController time = gc.timeController;
			FindObjectOfType<House>().SyncHouse(houseLevel);
			time.LoadTime(day, night, hourHandle, nightHour);
			time.SyncNightHour(nightHour);
			if (night)
				time.SyncNightTime(true, day);
		}
	}

	void OnDestroy()
	{
		// Only the copy that became the local player turns multiplayer back off.
		if (networkGame)
			GameController.instance.multiplayer = false;
	}

	public override bool OnSerialize(NetworkWriter writer, bool initialState)
	{
		// Only the initial state is sent. Later calls report nothing changed. OnDeserialize must
		// read the fields in this same order.
		if (!initialState)
			return false;
		writer.Write(houseLevel);
		writer.Write(day);
		writer.Write(night);
		writer.Write(hourHandle);
		writer.Write(nightHour);
		return true;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		if (!initialState)
			return;
		houseLevel = reader.ReadInt32();
		day = reader.ReadInt32();
		night = reader.ReadBoolean();
		hourHandle = reader.ReadVector3();
		nightHour = reader.ReadInt32();
	}

	// CallCmdX stands for what UNet generates for [Command] CmdX: the server runs it at once (the
	// stand-in has no client connection to send it over).

	public void CallCmdMine(GameObject node)
	{
		if (isServer)
			CmdMine(node);
	}

	[Command]
	void CmdMine(GameObject node)
	{
		node.GetComponent<ResourceNode>().ServerMine();
	}

	public void CallCmdChat(string text)
	{
		if (isServer)
			CmdChat(text);
	}

	[Command]
	void CmdChat(string text)
	{
		// The server relays the line to every client's chat log.
		RpcChat(text);
	}

	[ClientRpc]
	void RpcChat(string text)
	{
		GameController.instance.chat.AddToLog(text);
	}

	public void CallCmdNightTime(bool night, int day)
	{
		if (isServer)
			CmdNightTime(night, day);
	}

	[Command]
	void CmdNightTime(bool night, int day)
	{
		// Kept so a player who joins later gets it in OnStartServer.
		lastNight = night;
		RpcNightTime(night, day);
	}

	[ClientRpc]
	void RpcNightTime(bool night, int day)
	{
		GameController.instance.timeController.SyncNightTime(night, day);
	}

	public void CallCmdHourHandle(Vector3 rotation)
	{
		if (isServer)
			CmdHourHandle(rotation);
	}

	[Command]
	void CmdHourHandle(Vector3 rotation)
	{
		// Kept for later joiners, like lastNight.
		lastHourHandle = rotation;
		RpcHourHandle(rotation);
	}

	[ClientRpc]
	void RpcHourHandle(Vector3 rotation)
	{
		// The server turned its own clock already.
		if (!isServer)
			GameController.instance.timeController.SyncHourHandle(rotation);
	}
}
