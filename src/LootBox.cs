/*
 * A loot chest paid for in coins. Start builds one weighted table from every weapon, armor and hat
 * item using their dropChance, plus a gem entry with weight 5, so the managers must already hold
 * their items. RollItem charges coins and shakes the chest; two seconds later OpenChest draws one
 * result, unlocks it and shows its sprite, and GrabItem hides the prize. The opening and opened
 * flags keep rolls from overlapping and keep the idle shake off while a roll or prize is showing.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LootBox : MonoBehaviour
{
    public enum Drop { weapon, hat, armor, special, gem}

    [SerializeField]
    private Animator anim;
    [SerializeField]
    private Image chestImage;
    [SerializeField]
    private Image item;
    [SerializeField]
    private Sprite gemSprite;

    // Loots
	rds.RDSTable armorTable;
	rds.RDSTable hatTable;
	rds.RDSTable weaponTable;
    rds.RDSTable lootTable;

    bool opening = false;
    TweenParams tweens;
    bool opened = false;
    bool isGem = false;

    private readonly WaitForSeconds TwoSeconds = new WaitForSeconds(2f);
    private readonly WaitForSeconds BoxLoopTime = new WaitForSeconds(4f);

    void Start()
    {
		armorTable = new rds.RDSTable();
		hatTable = new rds.RDSTable();
		weaponTable = new rds.RDSTable();
        lootTable = new rds.RDSTable();
        // The prize sprite bobs toward local Y 20 and back with this in-out yoyo for 100 loops.
        tweens = new TweenParams().SetLoops(100, LoopType.Yoyo)
                                            .SetEase(Ease.InOutSine);

        for (int i = 0; i < GameController.instance.weaponManager.items.Length; i++)
		{
            lootTable.AddEntry(new RDSItem(i, (int)Drop.weapon), GameController.instance.weaponManager.items[i].dropChance);
		}

		for (int i = 0; i < GameController.instance.armorManager.items.Length; i++)
		{
            lootTable.AddEntry(new RDSItem(i, (int)Drop.armor), GameController.instance.armorManager.items[i].dropChance);
        }

		for (int i = 0; i < GameController.instance.hatManager.items.Length; i++)
		{
            lootTable.AddEntry(new RDSItem(i, (int)Drop.hat), GameController.instance.hatManager.items[i].dropChance);
        }

        // Gem id 1 is never read on opening; only the category matters.
        lootTable.AddEntry(new RDSItem(1, (int)Drop.gem), 5);
    }

    void OnEnable()
    {
        StartCoroutine(BoxLoop());
    }

    private void OnDisable()
    {
        // The shake coroutine is stopped here, so a roll already paid for opens at once and the
        // chest can be rolled again after re-enabling.
        if (opening) OpenChest();
        StopAllCoroutines();
    }

    IEnumerator BoxLoop()
    {
        while(true) 
        {
            if (!opening && !opened) transform.DOShakePosition(2f, 5, 10, 90);
            yield return BoxLoopTime;
        } 
    }

	public void RollItem()
    {
		// The && keeps AddCoin from running while a roll is under way, so a busy chest or too few
		// coins only gets a refusal shake and no charge.
		if (!opening && GameController.instance.resource.AddCoin(-Definitions.kGambleCost))
		{
			GameController.instance.resource.SaveCoins();
			// An unclaimed previous prize is claimed first, so a pending gem is paid before isGem
			// is reset.
			if (opened)
			{
				GrabItem();
			}
			MyAnalytics.LogClick("RollItem", "Click");
			GameController.instance.sound.PlaySfx(SFX.gambleLoot);
			opening = true;
			// Completes the idle shake so it stops before the roll shake starts.
			transform.DOComplete();
			StartCoroutine(ShakeBox());
		}
		else
		{
			chestImage.transform.DOShakePosition(0.55f, 5f, 10, 90);
			GameController.instance.sound.PlaySfx(SFX.shakeChestOnce);
		}
	}

    IEnumerator ShakeBox() { 
        GameController.instance.sound.PlaySfx(SFX.shakeChest);
        chestImage.transform.DOShakePosition(2.5f, 10f, 20, 90);
        yield return TwoSeconds;  
        OpenChest();
    }

    void OpenChest()
    {
        anim.Play("ChestOpen");
        GameController.instance.sound.PlaySfx(SFX.openChest);
        lootTable.rdsCount = 1;
        isGem = false;

        foreach (RDSItem drop in lootTable.rdsResult)
        {                   
            // drop.id indexes the items array of the manager named by the category, in the same
            // order the entries were added in Start.
            switch (drop.category)
            {
				case (int)LootBox.Drop.weapon:
					item.sprite = GameController.instance.weaponManager.items[drop.id].sprite;
					GameController.instance.weaponManager.Unlock(drop.id);
					break;
				case (int)LootBox.Drop.hat:
					item.sprite = GameController.instance.hatManager.items[drop.id].sprite;
					GameController.instance.hatManager.Unlock(drop.id);
					break;
				case (int)LootBox.Drop.armor:
					item.sprite = GameController.instance.armorManager.items[drop.id].sprite;
					GameController.instance.armorManager.Unlock(drop.id);
					break;
                case (int)LootBox.Drop.gem:
                    item.sprite = gemSprite;
                    isGem = true;
                    break;
            }
        }

        item.enabled = true;
        item.DOFade(1, 2.5f);
        item.transform.DOLocalMoveY(20, 1).SetAs(tweens);

        opening = false;
        opened = true;
    }
	 
    public void GrabItem()
    {
        if (opened)
        {
			GameController.instance.sound.PlaySfx(SFX.gambleLoot);
			anim.Play("ChestClosed");
			item.DOFade(0, 0);
			item.enabled = false;
			item.transform.DOComplete();
			opened = false;

            if (isGem)
            {
                isGem = false;
                // One gem per gem prize, paid only here, so a gem that is shown but never grabbed
                // is paid by the next roll.
                GameController.instance.resource.AddGems(1);
            }
        }
    }
}
