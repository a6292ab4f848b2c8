/*
 * Launches homing missiles at nearby enemies in one-second volleys. Each enemy that stays in the
 * trigger is added to a list once. The timer coroutine fires one missile per listed enemy and then
 * clears the list, so each volley only targets enemies seen since the previous one.
 */
using UnityEngine;
using System.Collections.Generic;

public class HousingMissle : MonoBehaviour {

	public GameObject[] offsets;
	
	bool canShoot = false;

	bool canFire;

	WaitForSeconds delay = new WaitForSeconds(1f);
	List<GameObject> enemies = new List<GameObject>();
	
	Transform myTransform;

	Vector3 launchPos;
	
	void Awake()
	{
		myTransform = transform;
	}
	
	// The engine stops the volleys when the pooled launcher is put away, so each use starts them again.
	void OnEnable () {
		StartCoroutine(Timer());
	}

	System.Collections.IEnumerator Timer()
	{

		while (true)
		{
			canFire = false;
			yield return new WaitForSeconds(1f);
			canFire = true;
			

			for (int i = 0; i < enemies.Count; i++)
			{
				FireMissile(enemies[i].gameObject);
			}


			enemies.Clear();
			
			yield return null;


		}

	}

	public void FireMissile(GameObject unit)
	{
		
		// An enemy that was disabled after being listed gets no missile.
		if (unit.gameObject.activeInHierarchy)
		{
			GameObject missle = FastPoolManager.GetPool(13,null, false).FastInstantiate(null);
			launchPos = myTransform.position;
			launchPos.z = 0;
			missle.transform.position = launchPos;
			
			HomingMissle h = missle.GetComponent<HomingMissle>();
			
			h.target = RandomOffset;
			h.mainTarget = unit;
			h.kProportionalConst = 0.55f;
			h.maxSpeed = 0.35f;
			h.initialTargetChangeTimer = 0.5f;
			h.isTrackingInitialTarget = true;
			h.fuelAmount = 5f;
			
		}

	}
	
	GameObject RandomOffset
	{
		get{
			// The integer overload excludes the upper bound, so only offsets 0, 1 and 2 are ever
			// picked.
			return offsets[Random.Range(0,3)];
		}
	}

	public void RemoveUnit(GameObject unit)
	{
		enemies.Remove(unit);
	}
	
	void OnTriggerStay2D(Collider2D other)
	{
		if (other.gameObject.layer == Definitions.kEnemyLayer && !enemies.Contains(other.gameObject))
		{
			
			enemies.Add(other.gameObject);
		}

	}

}
