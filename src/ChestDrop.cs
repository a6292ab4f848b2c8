/*
 * A chest that drops to the ground at y 0.7 and can be clicked once it lands. A click shows an ad;
 * its callback, Loot, disables the collider and plays the opening animation. GenerateLoot spawns
 * 80 resource items at 0.025-second intervals, then fades the chest out and removes it through the
 * time controller.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ChestDrop : MonoBehaviour {

	Transform myTransform;
	Vector3 ground;

	Animator anim;
	SpriteRenderer sprite;
	BoxCollider2D collider;

	void Awake()
	{
		collider = GetComponent<BoxCollider2D>();
		anim = GetComponent<Animator>();
		myTransform = transform;
		sprite = GetComponent<SpriteRenderer>();
	}
	
	public void Init(Vector3 pos)
	{
		// Instantly restores full opacity, undoing the fade-out that GenerateLoot leaves on the
		// sprite.
		sprite.DOFade(1.0f, 0.0f);

		myTransform.position = pos;
		ground = new Vector3(pos.x, 0.7f, pos.z);

		StartCoroutine( Drop() );
	}

	IEnumerator Drop()
	{
		// Moves 2.5 units per second; a chest starting at y 5.8 reaches 0.8 after about 2 seconds,
		// then snaps to 0.7 and can be clicked.
		while(myTransform.position.y > 0.8f) {
			myTransform.position = Vector3.MoveTowards(myTransform.position, ground, Time.deltaTime * 2.5f);
			yield return null;
		}

		collider.enabled = true;
		myTransform.position = ground;
		GameController.instance.sound.PlaySfx(SFX.chestDrop);
	}

	void OnMouseUp()
	{
		MyAnalytics.LogClick("ChestDropOpen", "Click");
		GameController.instance.ad.ShowAdWithCallback(Loot, true);
	}

	void DropItems()
	{
		StartCoroutine(GenerateLoot());
	}

	IEnumerator GenerateLoot()
	{
		float dayFactor = 0.0f;
		int day = GameController.instance.timeController.Day;

		// Later days shift odds from coins to gems: day 15+ gives gems for val ≥ 0.955, i.e.
		// 4.5% instead of 2.5%.
		if (day >= 15) {
			dayFactor = 0.02f;
		} else if (day >= 11) {
			dayFactor = 0.015f;
		} else if (day >= 7) {
			dayFactor = 0.01f;
		} else {
			dayFactor = 0.0f;
		}
		
		for (int i = 0; i < 80; i++) {
			GameObject go = FastPoolManager.GetPool(Definitions.kResouceItemPoolId, null, false).FastInstantiate(null);
			
			ResourceItem item = go.GetComponent<ResourceItem>();
			GameController.instance.grid.AddResourceItem(go);
			
			GameController.instance.sound.PlaySfx(SFX.chestItems);
			
			float val = Random.value;
			
			// Odds per item: wood 20%, stone 20%, bark 12.5%, gold 12.5%, special 5%, the rest
			// coins or gems.
			if (val < 0.2f) {
				item.Drop(Resource.WOOD, myTransform.position);
			} else if (val < 0.4f) {
				item.Drop(Resource.STONE, myTransform.position);
			} else if (val < 0.525f) {
				item.Drop(Resource.BARK, myTransform.position);
			} else if (val < 0.65f) {
				item.Drop(Resource.GOLD, myTransform.position);
			} else if (val < 0.7f) {
				item.Drop(Resource.SPECIAL, myTransform.position);
			} else if (val < (0.975f - dayFactor)) {
				// Coins take the range from 0.7 up to 0.975 minus dayFactor: 27.5% before day 7
				// and 25.5% from day 15 on.
				item.Drop(Resource.BARK, myTransform.position, coin:true);
			} else {
				item.Drop(Resource.BARK, myTransform.position, gem:true);
			}

			yield return new WaitForSeconds(0.025f);
		}

		// Fades out over one second after the last item, then Remove hands the chest to the time
		// controller.
		sprite.DOFade(0.0f, 1.0f).OnComplete(() => {
			Remove();
		});
	}


	void Loot()
	{
		// Disabled so the chest cannot be clicked again while it opens.
		collider.enabled = false;
		GameController.instance.sound.PlaySfx(SFX.openChest);
		anim.Play("ChestDropOpen");
	}

	public void Remove() 
	{
		StopAllCoroutines();

		GameController.instance.timeController.RemoveChest(gameObject);
	}
}
