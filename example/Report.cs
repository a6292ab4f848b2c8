// What the screen shows, printed by the host's "print" line: the active texts with their objects,
// the shop's preview, the sound, and the world (the player with its HP, nodes, items, monsters, traps,
// the house with its shown upgrades, the traps' missiles, lightning and explosions, the chest).
using System;
using System.Linq;
using UnityEngine;
using EnergyBarToolkit;
using TMPro;

public static class Report
{
	public static void Print()
	{
		foreach (var t in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
			if (t.text.Length > 0)
				Console.WriteLine("text " + t.name + ": " + t.text.Replace("\n", " | "));
		foreach (var t in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
			if (t.text.Length > 0)
				Console.WriteLine("text " + t.name + ": " + t.text);
		foreach (var i in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Image>())
			if (i.name.StartsWith("Preview"))
				Console.WriteLine("image " + i.name + ": " + i.sprite.name);
		var gc = GameController.instance;
		Console.WriteLine("sound " + (gc.sound.SoundOn ? "on" : "off") + ", music " + string.Join(" ",
			UnityEngine.Object.FindObjectsOfType<InMusicGroup>().Where(InAudio.Music.IsPlaying).Select(m => m.name)) + ", quality " + QualitySettings.GetQualityLevel());
		Console.WriteLine("state " + (gc.IsPlaying() ? "playing" : gc.IsPaused() ? "paused" : "menu") + (gc.multiplayer ? " multiplayer" : ""));
		var player = gc.player;
		if (player != null && player.gameObject.activeInHierarchy)
		{
			var bar = player.GetComponent<EnergyBarSpawnerUGUI>().instance;
			Console.WriteLine("player hp " + bar.valueCurrent + "/" + bar.valueMax + " at " + Position(player.transform));
		}
		foreach (var node in UnityEngine.Object.FindObjectsOfType<ResourceNode>())
			Console.WriteLine("node " + node.Type + " at " + Position(node.transform) + (node.HasResources ? "" : " spent"));
		foreach (var item in UnityEngine.Object.FindObjectsOfType<ResourceItem>())
			Console.WriteLine("item " + item.GetComponent<SpriteRenderer>().sprite.name + " at " + Position(item.transform));
		foreach (var unit in UnityEngine.Object.FindObjectsOfType<Unit>())
			Console.WriteLine("monster " + unit.Title + " hp " + unit.CurrentHP + " at " + Position(unit.transform));
		foreach (var trap in UnityEngine.Object.FindObjectsOfType<TrapItem>())
			Console.WriteLine("trap " + gc.craft.Trap(trap.Id).name + " hp " + trap.CurrentHP + " at " + Position(trap.transform));
		var house = UnityEngine.Object.FindObjectOfType<House>();
		Console.WriteLine("house at " + Position(house.transform) + string.Concat(house.upgrades.Where(u => u.activeSelf).Select(u => ", " + u.name)));
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "Missile(Clone)" || t.name == "Lightning(Clone)" || t.name == "Explosion(Clone)"))
			Console.WriteLine("effect " + t.name.Replace("(Clone)", "") + " at " + Position(t));
		foreach (var chest in UnityEngine.Object.FindObjectsOfType<ChestDrop>())
			Console.WriteLine("chest " + chest.GetComponent<Animator>().state + " at " + Position(chest.transform));
	}

	static string Position(Transform t)
	{
		return t.position.x.ToString("0.0") + " " + t.position.y.ToString("0.0");
	}
}
