/*
 * A pickup that is launched upward with a random force, falls until it nears ground height,
 * becomes lootable, and when looted credits the item, rises and fades before going back to the
 * pool. Drop sets the item up on the authority side (single player or server). The synced type,
 * force and flags let clients replay the same launch in Start and pick the matching sprite through
 * SyncDrop. GroundCheck polls the height each frame and calls Dropped, which on the authority
 * enables the trigger and sets the synced lootable flag that SyncLootable mirrors to clients. Loot
 * on the server forwards to RpcLoot so clients play the same effect and credit only the matching
 * local player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using DG.Tweening;

public class ResourceItem : NetworkBehaviour 
{
	[SerializeField] private Sprite coinSprite;
	[SerializeField] private Sprite gemSprite;
	[SyncVar(hook = "SyncDrop")] private Resource type;
	private SpriteRenderer sprite;
	private BoxCollider2D trigger;
	private Rigidbody2D rigid;
	private Transform myTransform;
	/// <summary>
	/// Synced so clients can apply the same impulse the server used.
	/// </summary>
	[SyncVar] private Vector2 dropForce;
	[SyncVar] private bool coin;
	[SyncVar] private bool gem;
	private GridController grid;
	private SoundController sound;
	private ResourceManager resource;
    [SyncVar(hook ="SyncLootable")] private bool lootable;

	void Awake()
	{
		myTransform = transform;
		sprite = GetComponent<SpriteRenderer>();
		// The pickup trigger sits on the first child and stays off until the item has landed.
		trigger = transform.GetChild(0).GetComponent<BoxCollider2D>();
		trigger.enabled = false;
		rigid = GetComponent<Rigidbody2D>();
		// Cached from GameController.instance, so that instance must exist before any item wakes.
		grid = GameController.instance.grid;
		sound = GameController.instance.sound;
		resource = GameController.instance.resource;
	}

	void Start()
	{
        // Applies the sprite for the values already present at spawn, since the hook itself only
        // runs on later changes.
        SyncDrop(type);
		// The server has already run Drop, so a client replays the launch locally with the synced
		// force.
		if (GameController.instance.multiplayer && !isServer)
		{
			rigid.isKinematic = false;
			rigid.AddForce(dropForce);
			StartCoroutine(GroundCheck());
		}
	}

	IEnumerator LoadInit()
	{
		bool done = true;
		while (true)
		{
			if (GameController.instance.grid == null)
			{
				done = false;
			}
			else
			{
				grid = GameController.instance.grid;
			}
			if (GameController.instance.sound == null)
			{
				done = false;
			}
			else
			{
				sound = GameController.instance.sound;
			}
			if (GameController.instance.resource == null)
			{
				done = false;
			}
			else
			{
				resource = GameController.instance.resource;
			}
			if (done)
			{
				yield break;
			}
			yield return null;
		}
	}

    public void Drop( Resource type, Vector3 trans, bool coin = false, bool gem = false )
	{
		this.coin = coin;
		this.gem = gem;
        // Starts the item half a unit above the given point.
        trans.y += 0.5f;
        this.type = type;
		rigid.isKinematic = false;
		trigger.enabled = false;
        // Pooled items can come back after an earlier loot, so the lootable flag, the trigger and
        // the faded alpha are all reset here.
        lootable = false;
        sprite.color = Color.white;
		if ( coin )
		{
			sprite.sprite = coinSprite;
		}
		else if ( gem )
		{
			sprite.sprite = gemSprite;
		}
		else
		{
			sprite.sprite = resource.ResourceIcon(type);
		}
		myTransform.position = trans;
		// The integer overload excludes the maximum, so x falls in -150..149 and y in 200..249,
		// which always pushes the item upward.
		dropForce.x = Random.Range(-150,150);
		dropForce.y = Random.Range(200,250);
		rigid.AddForce(dropForce);
		StartCoroutine(GroundCheck());
    }

	IEnumerator GroundCheck()
	{
		while ( true )
		{
			// A height of 0.6 or lower counts as having reached the ground.
			if ( myTransform.position.y <= 0.6f )
			{
				Dropped();
				yield break;
			}
			yield return null;
		}
	}

    public void Loot(NetworkInstanceId playerId)
    {
        // A client ignores calls that carry a real player id. Only the server, or a call with the
        // empty id, goes on.
        if (playerId != Definitions.EmptyInstanceId && !isServer)
        {
            return;
        }
        // The empty id marks a local pickup, so it credits this player just as a match with the
        // local player's netId does.
        bool mine = playerId == GameController.instance.player.netId || playerId == Definitions.EmptyInstanceId;
        // Turning the trigger off first stops a second pickup while the item rises and fades.
        trigger.enabled = false;
        if (coin)
		{
			if (mine)
			{
                resource.AddCoin(1);
			}
			sound.PlaySfx(SFX.coin);
		}
		else if ( gem )
		{
			if (mine)
			{
                resource.AddGems(1);
			}
			sound.PlaySfx(SFX.gem);
		}
		else
		{
			if (mine)
			{
				resource.AddResource(type, 1 );
			}
			sound.PlaySfx(SFX.pickup);
		}
        // Rises to y=2 in half a second, fades out over one second, then Remove runs.
        myTransform.DOMoveY(2, .5f);
        sprite.DOFade(0, 1f).OnComplete( Remove );
        // Only networked loots carry a real id and need the client RPC.
        if (playerId != Definitions.EmptyInstanceId)
        {
            RpcLoot(playerId);
        }
    }

    [ClientRpc]
    private void RpcLoot(NetworkInstanceId playerId)
    {
        // A host is server and client at once and has already run Loot, so it skips this to avoid
        // crediting twice.
        if (isServer)
        {
            return;
        }
        bool mine = playerId == GameController.instance.player.netId || playerId == Definitions.EmptyInstanceId;
        if (coin)
        {
            if (mine)
            {
                resource.AddCoin(1);
            }
            sound.PlaySfx(SFX.coin);
        }
        else if (gem)
        {
            if (mine)
            {
                resource.AddGems(1);
            }
            sound.PlaySfx(SFX.gem);
        }
        else
        {
            if (mine)
            {
                resource.AddResource(type, 1);
            }
            sound.PlaySfx(SFX.pickup);
        }
        myTransform.DOMoveY(2, .5f);
        sprite.DOFade(0, 1f).OnComplete(Remove);
    }

    /// <summary>
    /// Runs when the fade completes. It drops the grid entry, returns the object to the pool and
    /// unspawns it on the server in multiplayer.
    /// </summary>
    void Remove()
	{
        grid.RemoveResourceItem(gameObject);
        FastPoolManager.GetPool(Definitions.kResouceItemPoolId).FastDestroy(gameObject);
        if (GameController.instance.multiplayer && isServer)
        {
            NetworkServer.UnSpawn(gameObject);
        }
	}

	void Dropped()
	{
		// Kinematic mode stops physics so the item stays where it landed.
		rigid.isKinematic = true;
        if (!GameController.instance.multiplayer || isServer)
        {
            trigger.enabled = true;
            lootable = true;
        }
        // An item that sank below 0.5 is lifted to a random height between 0.5 and 0.6. For
        // example, one at 0.3 ends up near 0.55.
        if (myTransform.position.y <= 0.5f)
		{
			myTransform.position = new Vector2(myTransform.position.x, Random.Range(.5f, .6f));
		}
	}

    private void SyncLootable(bool loot)
    {
        // Clients follow the server's lootable flag by turning their trigger on or off.
        trigger.enabled = loot;
    }

    private void SyncDrop(Resource type)
    {
        // A hook takes the place of the assignment, so it keeps the value itself.
        this.type = type;
        // Only a networked client repaints here, because Drop already set the sprite on the
        // authority side.
        if (GameController.instance.multiplayer && !isServer)
        {
            sprite.color = Color.white;
            if (coin)
            {
                sprite.sprite = coinSprite;
            }
            else if (gem)
            {
                sprite.sprite = gemSprite;
            }
            else
            {
                sprite.sprite = resource.ResourceIcon(type);
            }
        }
    }

}
