/*
 * Runs one minable tree or rock on the grid, both in single player and over UNet. CreateNode
 * readies a pooled object and links it with its grid Node. Mine or ServerMine then drop one
 * ResourceItem per hit until HP runs out, while Update counts down a lifetime that also ends the
 * node. Die, Dead and RpcDie unlink the Node and fade the sprite, and Remove returns the object to
 * its pool. The type and HP fields sync to clients, where the TypeSet hook rebuilds the sprite and
 * collider.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Networking;

public class ResourceNode : NetworkBehaviour
{
    /// <summary>
    /// On clients TypeSet runs as the hook and keeps the value, so client visuals follow the
    /// server's type.
    /// </summary>
    [SerializeField]
    [SyncVar(hook = "TypeSet")]
    private ResourceNodeType type;
    [SerializeField]
    private Sprite[] sprites;
    [SerializeField]
    private float lifeTime = 60;

    private BoxCollider2D myCollider;
    private SpriteRenderer sprite;
    [SyncVar]
    private int HP;
    private Node node;
    public Vector3 position;
    float elapsed;
    Transform myTransform;
    GameController gc;
    GridController grid;
    /// <summary>
    /// Starts true so Update and Mine do nothing until CreateNode runs, or until TypeSet gets a
    /// non-NONE type on a client.
    /// </summary>
    bool dead = true;

    private void Awake()
    {
        gc = GameController.instance;
        grid = gc.grid;
        myTransform = transform;
        myCollider = GetComponent<BoxCollider2D>();
        sprite = GetComponent<SpriteRenderer>();
        sprite.sortingOrder = Definitions.kResourceNodeSort;
    }

    private void Start()
    {
        // Applies the type already held when the object starts, so a client that got its value
        // before Start still shows the right sprite.
        TypeSet(type);
    }

    /// <summary>
    /// HP is drawn from 7 to 12, because Random.Range with ints leaves out the upper bound. The
    /// lifetime is 55 or 85 seconds with even odds, and elapsed counts it down from there.
    /// </summary>
    public void CreateNode(ResourceNodeType type, Vector3 pos, Node node)
    {
        Networktype = type;
        sprite.color = Color.white;
        myTransform.position = pos;
        position = pos;
        sprite.sprite = sprites[(int)type];
        NetworkHP = Random.Range(7, 13);

        this.node = node;
        // This back link lets the grid Node find its resource; Die and Dead clear it again.
        this.node.resourceNode = this;
        // Trees get their own collider shape; every other type uses the rock one.
        if (type == ResourceNodeType.TREE)
        {
            myCollider.offset = Definitions.kTreeOffset;
            myCollider.size = Definitions.kTreeSize;
        }
        else
        {

            myCollider.offset = Definitions.kRockOffset;
            myCollider.size = Definitions.kRockSize;
        }

        lifeTime = Random.value < .5f? 55 : 85;
        elapsed = lifeTime;
        dead = false;

    }

    public int GetNodeX
    {
        get
        {
            // The int cast truncates toward zero, so an x of 4.9 gives 4.
            return (int)myTransform.position.x;
        }
    }

    private void Update()
    {
        // In multiplayer only the server runs the countdown.
        if (gc.multiplayer && !isServer) return;
        if (dead || !gc.IsPlaying())
        {
            return;
        }
        elapsed -= Time.deltaTime;
        if (elapsed <= 0)
        {
            Die();
        }
    }

    /// <summary>
    /// Returns true while the node still has HP after this hit. Returns false when the node was
    /// already dead or this hit emptied it. With HP 7, the seventh call drops the last item and
    /// returns false.
    /// </summary>
    public bool Mine()
    {
        if (dead)
        {
            return false;
        }
        NetworkHP--;
        GameObject item = FastPoolManager.GetPool(Definitions.kResouceItemPoolId, null).FastInstantiate();
        ResourceItem resouceItem = item.GetComponent<ResourceItem>();
        grid.AddResourceItem(item);
        resouceItem.Drop(GetResourceType(), position, false);
        myTransform.DOShakePosition(.1f, .1f, 5);
        // In single player an emptied node fades and goes back to the pool; in multiplayer it is
        // only marked dead here.
        if (HP == 0)
        {
            if (!gc.multiplayer)
            {
                Die();
            }
            else
            {
                dead = true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Server side of mining: it works like Mine, but the dropped item is spawned to clients and an
    /// emptied node goes through Dead at once instead of fading first.
    /// </summary>
    public void ServerMine()
    {
        if (dead)
        {
            return;
        }
        NetworkHP--;
        GameObject item = FastPoolManager.GetPool(Definitions.kResouceItemPoolId, null).FastInstantiate();
        ResourceItem resouceItem = item.GetComponent<ResourceItem>();
        grid.AddResourceItem(item);
        resouceItem.Drop(GetResourceType(), position, false);
        NetworkServer.Spawn(item);
        if (HP == 0)
        {
            dead = true;
            Dead();
        }
    }

    public bool HasResources
    {
        get
        {
            return gameObject.activeInHierarchy && HP > 0 && !dead;
        }
    }

    public ResourceNodeType Type
    {
        get
        {
            return type;
        }
    }

    /// <summary>
    /// Rock gives stone 99% of the time and gold otherwise. Tree gives wood, or bark 1% of the
    /// time. A GOLD node gives stone 75% of the time and gold 25%. Any other type gives wood.
    /// </summary>
    private Resource GetResourceType()
    {
        float r = Random.value;
        switch (type)
        {
            case ResourceNodeType.ROCK:
                if (r < .99f)
                    return Resource.STONE;
                else
                    return Resource.GOLD;
            case ResourceNodeType.TREE:
                if (r < .99f)
                    return Resource.WOOD;
                else
                    return Resource.BARK;
            case ResourceNodeType.GOLD:
                if (r < .75f)
                    return Resource.STONE;
                else
                    return Resource.GOLD;
            default:
                return Resource.WOOD;
        }
    }

    /// <summary>
    /// The node is unlinked from its Node at once but only returned to the pool after the 1 second
    /// fade has finished.
    /// </summary>
    private void Die()
    {
        dead = true;
        NetworkHP = 0;
        node.resourceNode = null;
        node.resourceType = ResourceNodeType.NONE;
        sprite.DOFade(0, 1f).OnComplete(() =>
        {
            Remove();
        });
    }

    /// <summary>
    /// Clients fade through RpcDie while the server unlinks and removes the object straight away.
    /// </summary>
    public void Dead(){
        node.resourceNode = null;
        node.resourceType = ResourceNodeType.NONE;
        RpcDie();
        Remove();
    }
    [ClientRpc]
    private void RpcDie()
    {
        dead = true;
        sprite.DOFade(0, 1f).OnComplete(() =>
        {
        });
    }

    /// <summary>
    /// With destroyOnly the object stays in grid.resources and is only marked dead before going
    /// back to the pool.
    /// </summary>
    public void Remove(bool destroyOnly = false)
    {
        if (!destroyOnly)
        {
            grid.resources.Remove(gameObject);
        }
        else
        {
            dead = true;
        }
        FastPoolManager.GetPool(Definitions.kResourceNodePoolId, null).FastDestroy(gameObject);
        if(gc.multiplayer)
        {
            NetworkServer.UnSpawn(gameObject);
        }
    }

    // The setters UNet generates for the [SyncVar] fields; a client runs the hook itself.
    public ResourceNodeType Networktype
    {
        get { return type; }
        set
        {
            if (!isServer && !syncVarHookGuard) { syncVarHookGuard = true; TypeSet(value); syncVarHookGuard = false; }
            // Dirty bit 1 marks type and bit 2 marks HP for the next sync.
            SetSyncVar(value, ref type, 1u);
        }
    }

    public int NetworkHP { get { return HP; } set { SetSyncVar(value, ref HP, 2u); } }

    void TypeSet(ResourceNodeType type)
    {
        // A hook takes the place of the assignment, so it keeps the value itself.
        this.type = type;
        // Only clients rebuild visuals here, since the server already did so in CreateNode; a NONE
        // type leaves a client node dead.
        if (gc.multiplayer && !isServer)
        {
            if (type != ResourceNodeType.NONE)
            {
                dead = false;
            }
            sprite.color = Color.white;
            sprite.sprite = sprites[(int)type];
            if (type == ResourceNodeType.TREE)
            {
                myCollider.offset = Definitions.kTreeOffset;
                myCollider.size = Definitions.kTreeSize;
            }
            else
            {

                myCollider.offset = Definitions.kRockOffset;
                myCollider.size = Definitions.kRockSize;
            }
        }
    }
}
