/*
 * Lets a player pick up the ResourceItem on this trigger's parent by walking into it. The item is
 * looted with the player's netId in multiplayer, or with an empty id in single player.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ResourceTrigger : NetworkBehaviour {

    ResourceItem item;
    private void Awake()
    {
       item = GetComponentInParent<ResourceItem>();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == Definitions.kPlayerLayer)
        {
            if (GameController.instance.multiplayer)
            {
                item.Loot(col.GetComponent<PlayerController>().netId);
            }
            else
            {
                item.Loot(Definitions.EmptyInstanceId);
            }
        }
    }
}
