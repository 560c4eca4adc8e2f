/*
 * Loads configuration tables from JSON text assets under Resources/Data when the class is first
 * used, and answers lookups over them. A missing asset or a null result gives an empty list, so
 * every lookup copes with empty tables: props lookup gives null, experience gives 0, rank gives
 * null, names become empty and sensitive checks pass. The static constructor runs after the field
 * initializers and splits the skin table into all skins and colour-only skins.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 配置表缓存：Resources/Data 下的 JSON 数组文件，第一次使用时读取；文件不存在时为空表
/// </summary>
public class DataCache
{
    private const string DataPath = "Data/";
    private const string PrefabPath = "Prefabs/";
    private const string SoundPath = "Sounds/";

    /// <summary>
    /// The tables load in declaration order as the class initializes.
    /// </summary>
    public static List<DataProps> propsList = LoadTable<DataProps>("props");
    private static List<DataDuanWei> duanWeiList = LoadTable<DataDuanWei>("duanwei");
    private static List<DataName> nameList = LoadTable<DataName>("name");
    public static List<DataTips> tipsList = LoadTable<DataTips>("tips");
    private static List<DataRoleExp> roleExpList = LoadTable<DataRoleExp>("roleexp");
    private static List<string> sensitiveList = LoadTable<string>("sensitive");

    /// <summary>
    /// 全部皮肤，按 skinid
    /// </summary>
    public static Dictionary<int, SnakeSkin> skinMap = new Dictionary<int, SnakeSkin>();
    /// <summary>
    /// 普通皮肤：只用颜色、不用图片的皮肤
    /// </summary>
    public static Dictionary<int, SnakeSkin> skinNormalMap = new Dictionary<int, SnakeSkin>();

    static DataCache()
    {
        foreach (SnakeSkin skin in LoadTable<SnakeSkin>("snakeskin"))
        {
            // A later row with the same skinid replaces the earlier one in both maps.
            skinMap[skin.skinid] = skin;
            // A skin counts as colour-only only when all five picture fields are null or empty.
            if (string.IsNullOrEmpty(skin.picture_head) && string.IsNullOrEmpty(skin.picture_Body)
                && string.IsNullOrEmpty(skin.picture_one) && string.IsNullOrEmpty(skin.picture_two)
                && string.IsNullOrEmpty(skin.picture_three))
            {
                skinNormalMap[skin.skinid] = skin;
            }
        }
    }

    private static List<T> LoadTable<T>(string name)
    {
        TextAsset asset = Resources.Load<TextAsset>(DataPath + name);
        if (asset == null)
        {
            CLogger.LogWarning("配置表不存在:" + name);
            return new List<T>();
        }
        // DeserializeObject returns null for JSON text that is just null, and that case also
        // becomes an empty list.
        List<T> list = JsonConvert.DeserializeObject<List<T>>(asset.text);
        return list != null ? list : new List<T>();
    }

    public static DataProps GetPropsById(int id)
    {
        // Find returns the first row with this id, or null when no row matches.
        return propsList.Find(p => p.id == id);
    }

    /// <summary>
    /// 积分所在的段位；高于最高段位取最高段位，低于最低段位取最低段位
    /// </summary>
    public static DataDuanWei GetDuanWeiByScore(int score)
    {
        // An empty table has no ranks at all, so the result is null.
        if (duanWeiList.Count == 0)
        {
            return null;
        }
        DataDuanWei lowest = duanWeiList[0];
        DataDuanWei highest = duanWeiList[0];
        // The first range containing the score wins; the loop also tracks the row with the lowest
        // minimum and the row with the highest maximum.
        for (int i = 0; i < duanWeiList.Count; i++)
        {
            DataDuanWei dw = duanWeiList[i];
            if (score >= dw.jifenMin && score <= dw.jifenMax)
            {
                return dw;
            }
            if (dw.jifenMin < lowest.jifenMin)
            {
                lowest = dw;
            }
            if (dw.jifenMax > highest.jifenMax)
            {
                highest = dw;
            }
        }
        // For ranges 0-99 and 100-199, a score of 250 gives the 100-199 row and -5 gives the 0-99
        // row; a score that falls in a gap between ranges is not below the lowest, so it also
        // gives the highest.
        return score < lowest.jifenMin ? lowest : highest;
    }

    /// <summary>
    /// 该等级升级所需经验
    /// </summary>
    public static int GetRoleExpUpgrade(int level)
    {
        // An unknown level needs 0 experience.
        DataRoleExp exp = roleExpList.Find(e => e.level == level);
        return exp != null ? exp.expMax : 0;
    }

    /// <summary>
    /// 随机名字：前缀 + 中缀 + 后缀，各取自名字表的任意一行
    /// </summary>
    public static string getRandomName()
    {
        List<string> prefixes = new List<string>();
        List<string> middles = new List<string>();
        List<string> suffixes = new List<string>();
        // Each column is collected separately and empty cells are skipped, so one name can combine
        // parts from different rows.
        for (int i = 0; i < nameList.Count; i++)
        {
            if (!string.IsNullOrEmpty(nameList[i].prefix)) prefixes.Add(nameList[i].prefix);
            if (!string.IsNullOrEmpty(nameList[i].middle)) middles.Add(nameList[i].middle);
            if (!string.IsNullOrEmpty(nameList[i].suffix)) suffixes.Add(nameList[i].suffix);
        }
        return RandomPart(prefixes) + RandomPart(middles) + RandomPart(suffixes);
    }

    private static string RandomPart(List<string> parts)
    {
        if (parts.Count == 0)
        {
            return string.Empty;
        }
        // Range has an exclusive upper bound for ints, so every part can be chosen.
        return parts[UnityEngine.Random.Range(0, parts.Count)];
    }

    /// <summary>
    /// 不含敏感词时返回 true
    /// </summary>
    public static bool SensetiveCheck(string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            return true;
        }
        for (int i = 0; i < sensitiveList.Count; i++)
        {
            // Empty words are skipped because IndexOf of an empty string returns 0 and would flag
            // every text; matching is an ordinal, case-insensitive substring search.
            if (!string.IsNullOrEmpty(sensitiveList[i]) && content.IndexOf(sensitiveList[i], StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return false;
            }
        }
        return true;
    }

    public static void SensetiveReplace(ref string content, string replace)
    {
        if (string.IsNullOrEmpty(content))
        {
            return;
        }
        for (int i = 0; i < sensitiveList.Count; i++)
        {
            string word = sensitiveList[i];
            if (string.IsNullOrEmpty(word))
            {
                continue;
            }
            // Words are applied in list order, so a later word searches text that earlier words
            // have already changed.
            int index = content.IndexOf(word, StringComparison.OrdinalIgnoreCase);
            while (index >= 0)
            {
                content = content.Substring(0, index) + replace + content.Substring(index + word.Length);
                // The search resumes after the inserted text, so a replacement that contains the
                // word cannot loop; with word "ab" and "**", "xabab" becomes "x**ab" and then
                // "x****".
                index = content.IndexOf(word, index + replace.Length, StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    public static GameObject loadPrefab(string name)
    {
        // Resources.Load returns null when no prefab or sound exists at that path.
        return Resources.Load<GameObject>(PrefabPath + name);
    }

    public static AudioClip loadSound(string name)
    {
        return Resources.Load<AudioClip>(SoundPath + name);
    }
}
