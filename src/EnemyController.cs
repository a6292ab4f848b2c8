/*
 * Spawns one monster per call. It picks among the kinds the day has unlocked and takes it from
 * that kind's pool at one edge of the world, facing the player. Live units are kept for Save, and
 * Load refills the list from the save. Remove returns a unit to its pool. seen makes the HUD
 * announce each kind once until Reset clears it.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

/// <summary>
/// Spawns the night's monsters from their pools and keeps the live ones for the run save.
/// </summary>
public class EnemyController : MonoBehaviour
{
	/// <summary>
	/// Monster kinds, weakest first: the pool of each kind and the first day it may come.
	/// </summary>
	[SerializeField]
	private int[] poolIds;
	[SerializeField]
	private int[] minDays;

	private List<Unit> units = new List<Unit>();
	private List<int> seen = new List<int>();

	public void Spawn(int day)
	{
		// kinds starts at 1, so the first kind is always possible. It counts on up to the first
		// kind whose day is later: with minDays {0,3,5} and day 4, kinds is 2 and Random.Range
		// picks id 0 or 1.
		int kinds = 1;
		while (kinds < minDays.Length && minDays[kinds] <= day)
			kinds++;
		int id = Random.Range(0, kinds);

		GameObject go = FastPoolManager.GetPool(poolIds[id], null, false).FastInstantiate();
		Unit unit = go.GetComponent<Unit>();
		int x = Random.value < 0.5f ? 0 : GameController.instance.grid.Width - 1;
		// The unit faces inward: spawned at x 39 with the player at 10, its direction is -1.
		unit.Init(x, GameController.instance.player.PlayerPos.x < x ? -1 : 1, id, poolIds[id]);
		units.Add(unit);

		if (!seen.Contains(id))
		{
			seen.Add(id);
			GameController.instance.hud.SpawnText(unit.Title);
		}

		if (GameController.instance.multiplayer)
			NetworkServer.Spawn(go);
	}

	public void Remove(GameObject go, int id, int pool)
	{
		units.Remove(go.GetComponent<Unit>());
		FastPoolManager.GetPool(pool, null, false).FastDestroy(go);
		if (GameController.instance.multiplayer)
			NetworkServer.UnSpawn(go);
	}

	public void Save()
	{
		SaveEnemy[] save = new SaveEnemy[units.Count];
		for (int i = 0; i < units.Count; i++)
		{
			Unit u = units[i];
			// The pool id is saved with each unit so Load can take it from the same pool.
			save[i] = new SaveEnemy { id = u.Id, hp = u.CurrentHP, maxHP = u.MaxHP, pos = u.Position, air = u.Air, attackable = u.Attackable, pool = u.Pool };
		}
		ES2.Save<SaveEnemy>(save, Definitions.kSavePath + "&tag=enemies");
	}

	public void Load()
	{
		if (!ES2.Exists(Definitions.kSavePath + "&tag=enemies"))
			return;

		foreach (SaveEnemy s in ES2.LoadArray<SaveEnemy>(Definitions.kSavePath + "&tag=enemies"))
		{
			Unit unit = FastPoolManager.GetPool(s.pool, null, false).FastInstantiate().GetComponent<Unit>();
			unit.Load(s.pos, s.id, s.hp, s.maxHP, s.air, s.attackable, s.pool);
			units.Add(unit);
		}
	}

	public void Reset()
	{
		// The loop walks from the end, so it still visits every unit if each Remove takes its unit
		// out of the list.
		for (int i = units.Count - 1; i >= 0; i--)
			units[i].Remove();
		seen.Clear();
	}
}
