/*
 * Loads prefabs from Resources on demand and caches them by name in one dictionary, then maps game
 * values (country, rank tier, rank level, currency) to sprite names and returns the sprite of the
 * cached prefab's SpriteRenderer. Callers that go through Instance share one cache. Sprites come
 * from Prefabs/Images/ and plain objects from Prefabs/Objects/, but the cache key is the bare
 * name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GameResMgr
{
    private const string DynamicSpritePath = "Prefabs/Images/";
    private const string ObjectsPath = "Prefabs/Objects/";

    /// <summary>
    /// Shared by GetDynamicSprite, PreLoadDynamicSprite and GetObject; once a name is cached, all
    /// three return that prefab regardless of which folder it was loaded from. Failed loads are
    /// never stored.
    /// </summary>
    private Dictionary<string,GameObject> m_DynimicObjMap = new Dictionary<string,GameObject>();

    private static GameResMgr instance;
    public static GameResMgr Instance
    {
        get{
            // Created on first access; later calls return the same object.
            if (instance == null)
            {
                instance = new GameResMgr();
            }
            return instance;
        }
    }

    public GameResMgr()
    {
    }

    public void ClearCache()
    {
        // Unloads only assets that nothing references; prefabs held in the cache are still
        // referenced, so they stay loaded.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Runs as a coroutine but loads synchronously, so it completes in its first step; a name that
    /// is already cached or cannot be found adds nothing.
    /// </summary>
    public IEnumerator PreLoadDynamicSprite(string name)
    {
        if (m_DynimicObjMap.ContainsKey(name))
            yield break;

        string path = DynamicSpritePath + name;
        GameObject go = Resources.Load(path) as GameObject;
        if(go != null)
        {
            m_DynimicObjMap.Add(name,go);
        }
    }

    /// <summary>
    /// 读取动态精灵
    /// </summary>
    public Sprite GetDynamicSprite(string name)
    {
        //如果缓存中已存在则直接取
        if (m_DynimicObjMap.ContainsKey(name))
        {
            // Expects the prefab to carry a SpriteRenderer; the sprite comes from that component,
            // not from the GameObject itself.
            SpriteRenderer sr = m_DynimicObjMap[name].GetComponent<SpriteRenderer>();
            return sr.sprite;
        }

        string path = DynamicSpritePath + name;
        GameObject go = Resources.Load(path) as GameObject;
        if(go != null)
        {
            m_DynimicObjMap.Add(name,go);
            SpriteRenderer sr = m_DynimicObjMap[name].GetComponent<SpriteRenderer>();
            return sr.sprite;
        }
        
        // Reached only when the load fails; nothing is cached, so the next call tries
        // Resources.Load again.
        return null;
    }

    public GameObject GetObject(string name)
    {
        if (m_DynimicObjMap.ContainsKey(name))
        {
            return m_DynimicObjMap[name];
        }

        string path = ObjectsPath + name;
        GameObject go = Resources.Load(path) as GameObject;
        if (go != null)
        {
            m_DynimicObjMap.Add(name, go);
            return go;
        }

        return null;
    }

    /// <summary>
    /// 读取国家对应的ICON
    /// </summary>
    public Sprite GetFlag(Country c)
    {
        string name = string.Empty;
        switch (c)
        {
            case Country.China:
                name = "flag_china";
                break;
            case Country.America:
                name = "flag_america";
                break;
            case Country.Korea:
                name = "flag_korea";
                break;
            case Country.Russian:
                name = "flag_russian";
                break;
            case Country.Japan:
                name = "flag_japan";
                break;
        }

        return GetDynamicSprite(name);
    }

    /// <summary>
    /// 读取各段位标识
    /// </summary>
    public Sprite GetDuanWeiFlag(int bType)
    {
        string name = string.Empty;
        // bType is compared with DuanWeiType values cast to int, so callers pass the enum's
        // integer value.
        switch(bType)
        {
            case (int)DuanWeiType.QingTong:
                name = "dw_qingtong";
                break;
            case (int)DuanWeiType.BaiYin:
                name = "dw_baiying";
                break;
            case (int)DuanWeiType.HuangJin:
                name = "dw_huangjin";
                break;
            case (int)DuanWeiType.ZuanShi:
                name = "dw_zuanshi";
                break;
            case (int)DuanWeiType.WangZhe:
                name = "dw_wangzhe";
                break;
        }

        return GetDynamicSprite(name);
    }

    public Sprite GetDuanWeiLevel(int sType)
    {
        string name = string.Empty;
        // Levels 1 to 3 map to dw_level1 to dw_level3; for example, sType 2 loads dw_level2.
        switch (sType)
        {
            case 1:
                name = "dw_level1";
                break;
            case 2:
                name = "dw_level2";
                break;
            case 3:
                name = "dw_level3";
                break;
        }

        return GetDynamicSprite(name);
    }

    /// <summary>
    /// 读取金币钻石图标识
    /// </summary>
    public Sprite GetCoinIcon(int type)
    {
        string name = string.Empty;
        // 0 selects the gold icon and 1 the diamond icon.
        switch (type)
        {
            case (int)SignRewardType.Coin:
                name = "gold";
                break;
            case (int)SignRewardType.Diamond:
                name = "diamond";
                break;
        }

        return GetDynamicSprite(name);
    }


}
