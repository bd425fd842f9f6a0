/*
 * Keeps one set of object pools that survives scene loads: one pool per PrefabKey, held in a
 * static dictionary keyed by the key's name, plus "BIT_<n>" aliases that point monster bit flags
 * at the same pool objects. Only the first instance's Awake builds the dictionary, and Pool stays
 * null until then, so every static Get or Flag call must come after it. GetFreeItem hands out an
 * activated object from the matching pool, and the FlagFreeItem overloads give it back; only the
 * bit overload also deactivates it. CleanPools destroys the pooled objects and empties each pool.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class GamePlayPool : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Each member's numeric value is used as the index into allPrefabs, so the inspector array
    /// must list prefabs in exactly this order. Reordering or inserting members changes which
    /// prefab every pool instantiates.
    /// </summary>
    public enum PrefabKey
    {
        BLUE = 0,
        GREEN = 1,
        VIOLET = 2,
        RED = 3,
        YELLOW = 4,
        DOREMI = 5,
        TOBOGGAN = 6,
        SPIDER = 7,
        BUZZY = 8,
        ICE = 9,
        DROOLER = 10,
        DREAMCRACKER = 11,
        TURNTABLE = 12,
        METRONOME = 13,
        MONOTONY = 14,
        CHORUS_GLOW = 15,
        DREAMCRACKER_SMOKE = 16,
        VFX_CHORUS = 17,
        VFX_MUSIC_SHEET = 18,
        VFX_NOT_REQUIRED = 19,
        VFX_REQUIRED = 20,
        VFX_SUPER_CHORUS = 21,
        VFX_TOP_CHAR = 22,
        VFX_UP_NOTE = 23,
        COLLECTED_TILE = 24,
        MELODY = 25,
        X2 = 26,
        X4 = 27,
        TILE_DEFAULT = 28,
        TILE_METRONOME = 29,
        TILE_BOSS = 30,
        TILE_BG = 31,
        TILE_MONOTONY = 32,
        FIREWORKS = 33,
        MODAL = 34,
        MUSICAL_AURA = 35
    }

    /// <summary>
    /// Passed to every GOPool as its second constructor argument; it puts the object back on the
    /// "Default" layer.
    /// </summary>
    public static Action<UnityEngine.GameObject> PostFreeAction = (go) =>
    {
        var layer = UnityEngine.LayerMask.NameToLayer("Default");
        go.layer = layer;
    };

    [Serializable]
    public class PrefabName
    {
        public PrefabKey name;
        public UnityEngine.GameObject gameObject;
    }

    private const string PREFIX_BIT = "BIT_";
    static GamePlayPool instance = null;

    static System.Collections.Generic.Dictionary<string, GOPool> Pool;
    /// <summary>
    /// Filled in the inspector. Pools read only gameObject, by array position, and never consult
    /// the name field.
    /// </summary>
    public PrefabName[] allPrefabs;

    public static void CleanPools()
    {
        if (Pool == null) return;

        foreach (GOPool o in Pool.Values)
        {
            foreach (UnityEngine.GameObject go in o.Items)
                UnityEngine.Object.Destroy(go);
            o.Clear();
        }
    }

    static Action<UnityEngine.GameObject> dg;

    public static bool FlagFreeItem(PrefabKey asset, UnityEngine.GameObject go)
    {
        GOPool pool = null;
        // Returns whatever GOPool.FlagFreeItem reports and leaves the object's active state alone,
        // unlike the bit overload.
        return Pool.TryGetValue(asset.ToString(), out pool) && pool.FlagFreeItem(go);
    }

    public static bool FlagFreeItem(int bit, UnityEngine.GameObject go)
    {
        GOPool pool = null;

        // Aliases share pool objects, so freeing under "BIT_16" returns the item to the YELLOW
        // pool. The pool's own result is ignored: true means only that the alias exists.
        if (Pool.TryGetValue(PREFIX_BIT + bit.ToString(), out pool))
        {
            pool.FlagFreeItem(go);
            go.SetActive(false);
            return true;
        }

        return false;
    }

    public static UnityEngine.GameObject GetFreeItem(int bit)
    {
        var id = PREFIX_BIT + bit.ToString();
        GOPool pool = null;
        UnityEngine.GameObject go = null;

        if (Pool.TryGetValue(id, out pool))
        {
            go = pool.GetFreeItem();
            go.SetActive(true);
        }
        else
        {
            UnityEngine.Debug.LogError("Missing bit=" + bit);
        }
        return go;
    }

    public static UnityEngine.GameObject GetFreeItem(PrefabKey asset)
    {
        GOPool pool;
        // An unknown key logs an error and yields null, so callers must check the result before
        // using it.
        if (!Pool.TryGetValue(asset.ToString(), out pool))
        {
            UnityEngine.Debug.LogError("No pool found with id " + asset.ToString());
            return null;
        }

        var go = pool.GetFreeItem();

        go.SetActive(true);
        return go;
    }

    void Awake()
    {
        // A later instance destroys itself before touching the static dictionary, so the first
        // instance's pools are kept.
        if (instance != null && instance != this)
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }

        instance = this;
        UnityEngine.Object.DontDestroyOnLoad(gameObject);

        initialize();
    }

    void initialize()
    {
        var cs = System.Enum.GetValues(typeof(PrefabKey)).Cast<PrefabKey>();
        var count = MapperUtils.Count(cs) + 15;

        Pool = new Dictionary<string, GOPool>(count);

        GOPool gOPool = null;

        // Init prefab pools.
        foreach (PrefabKey key in cs)
        {
            int index = (int)(key);
            var id = key.ToString();
            // index is a fresh variable on each iteration, so each factory closure instantiates
            // its own prefab, and only when its pool needs a new object.
            gOPool = new GOPool(() => UnityEngine.Object.Instantiate(allPrefabs[index].gameObject), PostFreeAction);
            Pool.Add(id, gOPool);
        }

        // Init reference pool, use same asset with different id.
        // Monsters need to add reference keys by bit.
        AddReferenceByBit(1 << 4, Pool[PrefabKey.YELLOW.ToString()]);
        // Each alias string is the bit's decimal value: 1 << 0 gives "BIT_1" and 1 << 13 gives
        // "BIT_8192". A repeated bit would make Dictionary.Add throw.
        AddReferenceByBit(1 << 0, Pool[PrefabKey.GREEN.ToString()]);
        AddReferenceByBit(1 << 1, Pool[PrefabKey.RED.ToString()]);
        AddReferenceByBit(1 << 2, Pool[PrefabKey.VIOLET.ToString()]);
        AddReferenceByBit(1 << 3, Pool[PrefabKey.BLUE.ToString()]);
        AddReferenceByBit(1 << 10, Pool[PrefabKey.DOREMI.ToString()]);
        AddReferenceByBit(1 << 6, Pool[PrefabKey.SPIDER.ToString()]);
        AddReferenceByBit(1 << 8, Pool[PrefabKey.BUZZY.ToString()]);
        AddReferenceByBit(1 << 16, Pool[PrefabKey.DROOLER.ToString()]);
        AddReferenceByBit(1 << 18, Pool[PrefabKey.TOBOGGAN.ToString()]);
        AddReferenceByBit(1 << 5, Pool[PrefabKey.ICE.ToString()]);
        AddReferenceByBit(1 << 7, Pool[PrefabKey.DREAMCRACKER.ToString()]);
        AddReferenceByBit(1 << 12, Pool[PrefabKey.TURNTABLE.ToString()]);
        AddReferenceByBit(1 << 15, Pool[PrefabKey.METRONOME.ToString()]);
        AddReferenceByBit(1 << 14, Pool[PrefabKey.MONOTONY.ToString()]);
        AddReferenceByBit(1 << 13, Pool[PrefabKey.MUSICAL_AURA.ToString()]);
    }

    void AddReferenceByBit(int bit, GOPool pool)
    {
        // Sets queueLimit on the shared pool object itself, so the plain PrefabKey entry for the
        // same prefab gets the same limit.
        pool.queueLimit = 0;
        Pool.Add(PREFIX_BIT + bit.ToString(), pool);
    }
}
