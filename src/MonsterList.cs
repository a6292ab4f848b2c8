/*
 * Builds the monster catalogue. Awake loads the saved unlock flags, Start creates one card per
 * monster prefab under the list transform, and Unlock reveals a card by monster id and saves the
 * flags. The card's child index, the monsters index and the unlocks index all line up.
 */
using UnityEngine;

public class MonsterList : MonoBehaviour
{

    public GameObject cardPrefab;
    public GameObject[] monsters;
    public Transform list;

    bool[] unlocks;
    public int[] monsterIdIndex;


    void Awake()
    {
        unlocks = new bool[monsters.Length];
        monsterIdIndex = new int[monsters.Length];

        if (ES2.Exists(Definitions.kPersistSavePath + "&tag=monsterlocks"))
        {
            bool[] locks = ES2.LoadArray<bool>(Definitions.kPersistSavePath + "&tag=monsterlocks");

            // If the save is shorter than the current roster, the extra monsters stay locked. With
            // 5 monsters and 3 saved flags, indexes 3 and 4 become false.
            for (int i = 0; i < unlocks.Length; i++)
            {
                if (i >= locks.Length)
                    unlocks[i] = false;
                else
                    unlocks[i] = locks[i];
            }
        }
        else
        {
            for (int i = 0; i < unlocks.Length; i++)
            {
                unlocks[i] = false;
            }
        }
    }


    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < monsters.Length; i++)
        {
            var card = Instantiate(cardPrefab);

            card.transform.SetParent(list, false);

            Unit mUnit = monsters[i].GetComponent<Unit>();
            monsterIdIndex[i] = mUnit.monsterId;

            Sprite sprite = monsters[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;

            card.GetComponent<MonsterCard>().Init(mUnit.Title, mUnit.HP, mUnit.Dmg, mUnit.AtkSpd, sprite, unlocks[i]);
        }
    }


    void Save()
    {
        ES2.Save<bool>(unlocks, Definitions.kPersistSavePath + "&tag=monsterlocks");
    }

    public void Unlock(int monsterId)
    {
        for (int i = 0; i < monsterIdIndex.Length; i++)
        {
            if (monsterIdIndex[i] == monsterId)
            {
                // Relies on the list's i-th child being the card created for monsters[i]. Only the
                // first matching id is unlocked, and the save is written even when no id matched.
                list.GetChild(i).GetComponent<MonsterCard>().Unlock(true);
                unlocks[i] = true;
                break;
            }
        }

        Save();
    }
}
