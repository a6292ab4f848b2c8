using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Shared game constants: save files, layers, pool ids, sort orders, forces, costs.
/// </summary>
public static class Definitions
{
	// ES2 files, relative to Application.persistentDataPath: this run, kept across runs, hack flag.
	public const string kSavePath = "run.es2";
	public const string kPersistSavePath = "persist.es2";
	public const string kSavePathH = "h.es2";

	public const int kPlayerLayer = 8;
	public const int kEnemyLayer = 9;
	public const int kTrapLayer = 10;
	public const int kTrapAirBlockLayer = 11;
	public const int kTrapNoBlockLayer = 12;
	public const int kLightLayer = 13;
	public const int kLightWeaponLayer = 14;

	public const int kOneHourInSecs = 10;
	public const int kPlayerGround = 1;

	// Pool ids; 7 to 12 are ammo, 13 the missile, 33 the gun bullet.
	public const int kResouceItemPoolId = 1;
	public const int kResourceNodePoolId = 2;
	public const int kDamageTextPoolId = 3;
	public const int kChestDrop = 4;
	public const int kOnlineGameRow = 5;
	public const int kTeslaPoolId = 6;
	public const int kSpecialLootPoolId = 40;
	public const int kTrapItemPoolId = 60;

	public const int kTileSort = 0;
	public const int kResourceNodeSort = 1;
	public const int kUnitSort = 5;

	public const int kGambleCost = 100;
	public const int kAdRewardCoin = 50;
	public const int kOnlinePlayCost = 50;

	// AddForce adds force * 0.02 to the velocity, so 500 flies 10 units a second.
	public static readonly Vector2 kGunForceRight = new Vector2(500, 0);
	public static readonly Vector2 kGunForceLeft = new Vector2(-500, 0);
	public static readonly Vector2 kMagicIceForceRight = new Vector2(450, 0);
	public static readonly Vector2 kMagicIceForceLeft = new Vector2(-450, 0);
	public static readonly Vector2 kMagicGoldForceRight = new Vector2(500, 0);
	public static readonly Vector2 kMagicGoldForceLeft = new Vector2(-500, 0);
	public static readonly Vector2 kMagicPoiForceRight = new Vector2(450, 0);
	public static readonly Vector2 kMagicPoiForceLeft = new Vector2(-450, 0);
	public static readonly Vector2 kMagicFireForceRight = new Vector2(550, 0);
	public static readonly Vector2 kMagicFireForceLeft = new Vector2(-550, 0);

	public static readonly Vector2 kTreeOffset = new Vector2(0, 0.5f);
	public static readonly Vector2 kTreeSize = new Vector2(1, 2);
	public static readonly Vector2 kRockOffset = new Vector2(0, 0);
	public static readonly Vector2 kRockSize = new Vector2(1, 1);

	public static readonly WaitForSeconds kWait1Seconds = new WaitForSeconds(1f);
	public static readonly WaitForSeconds kWait2Seconds = new WaitForSeconds(2f);

	// The netId that means a local (single player) pickup.
	public static readonly NetworkInstanceId EmptyInstanceId = NetworkInstanceId.Invalid;
}
