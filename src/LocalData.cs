/*
 * loadArchive copies a saved JSON file onto the existing PlayerSelf.Instance, and saveArchive
 * writes that object back to the same file. A failed save is only logged, while errors during a
 * load are not caught.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 本地存档：PlayerSelf 的设置存为 persistentDataPath 下的 JSON 文件
/// </summary>
public class LocalData
{
    private const string ArchiveName = "PlayerSelf.json";
    private static LocalData instance;

    public static LocalData getInstance()
    {
        if (instance == null)
        {
            instance = new LocalData();
        }
        return instance;
    }

    public void loadArchive()
    {
        string path = Path.Combine(Application.persistentDataPath, ArchiveName);
        if (File.Exists(path))
        {
            // PopulateObject fills the existing object, so properties missing from the file keep
            // their current values.
            JsonConvert.PopulateObject(File.ReadAllText(path, System.Text.Encoding.UTF8), PlayerSelf.Instance);
        }
    }

    public void saveArchive()
    {
        try
        {
            string path = Path.Combine(Application.persistentDataPath, ArchiveName);
            File.WriteAllText(path, JsonConvert.SerializeObject(PlayerSelf.Instance), System.Text.Encoding.UTF8);
        }
        catch (Exception e)
        {
            CLogger.LogError("存档失败:" + e.Message);
        }
    }
}
