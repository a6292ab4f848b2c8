/*
 * While enabled, heals the player standing in this trigger by healing points every 6 seconds; in
 * multiplayer only the local player is tracked.
 */
using UnityEngine;
using System.Collections;

public class Level1Healing : MonoBehaviour
{
    PlayerController player;
	readonly WaitForSeconds wait = new WaitForSeconds(6f);
	public int healing = 1;

    void OnEnable()
    {
        // Restarting on each enable resets the timer, so the first heal comes a full 6 seconds
        // after enabling.
        StopAllCoroutines();
        StartCoroutine(Healing());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

	IEnumerator Healing()
    {
        while (true)
        {
            yield return wait;
            Heal();
        }
    }

    void Heal()
    {
        if (player != null && healing > 0)
        {
            player.Heal(healing);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == Definitions.kPlayerLayer)
        {
            player = other.GetComponent<PlayerController>();
            if (GameController.instance.multiplayer && !player.isLocalPlayer)
            {
                player = null;
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.layer == Definitions.kPlayerLayer)
        {
            // A remote player leaving does not clear the tracked local player.
            if (!GameController.instance.multiplayer || other.GetComponent<PlayerController>().isLocalPlayer)
            {
                player = null;
            }   
        }
    }
}
