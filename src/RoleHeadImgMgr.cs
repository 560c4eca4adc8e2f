/*
 * Loads head images from URLs one at a time and caches them on disk and in memory. LoadImgRequest
 * queues a URL. Update starts the Load coroutine for the head of the queue whenever the state is
 * Free. Load first reads a file in the UserImgs folder, named after the last path segment of the
 * URL. If that file is missing, it downloads the URL and saves a PNG copy. It then stores the
 * texture, raises onImgLoadComplete, removes the entry and sets the state back to Free. A failed
 * load is removed from the queue too, so it is not retried unless requested again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// 角色头像图片加载管理，提供角色头像的查找获取
/// </summary>
public class RoleHeadImgMgr : MonoBehaviour
{
    private static RoleHeadImgMgr instance;

    public class ImgData
    {
        public string url;
        public Texture2D texture;
        public ImgData(string _url,Texture2D _texture)
        {
            url = _url;
            texture = _texture;
        }
    }    
    //内置图片列表
    private static readonly string FolderName ="UserImgs";
    /// <summary>
    /// GetLocalImg indexes these names, and LocalHeadImgCount is their count.
    /// </summary>
    private static readonly string[] LocalHeadImgNames = new string[] { "snake1", "snake2", "snake3", "snake4", "snake5", "snake6"};

    //加载过的图片
    private Dictionary<string, ImgData> ImgDatas = new Dictionary<string, ImgData>();
    //其它图片
    private Dictionary<string, ImgData> OtherImgDatas = new Dictionary<string, ImgData>();

    //当前状态
    private enum OptionState
    {
        Free,
        LoadingImg,
    }
    /// <summary>
    /// Stays LoadingImg while a coroutine runs, so at most one load happens at a time.
    /// </summary>
    private OptionState m_State;
    /// <summary>
    /// The entry at index 0 is the one being loaded.
    /// </summary>
    private List<ImgResource> waitingList = new List<ImgResource>();
    private class ImgResource{
        public string imgUrl;
        public string imgName;
        public bool isPlayerSelf;
    }
    public static event Action<string,Texture2D> onImgLoadComplete; 
    /// <summary>
    /// On first access with no instance, a new GameObject gets this component. Its Awake then
    /// assigns instance and creates the image folder.
    /// </summary>
    public static RoleHeadImgMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject().AddComponent<RoleHeadImgMgr>();
            }
            return instance;
        }
    }
    public static int LocalHeadImgCount { get { return LocalHeadImgNames.Length; } }

    void Awake()
    {
        // A later component does not replace an existing instance, but it still creates the folder
        // and resets its own state.
        if (instance == null)
        {
            instance = this;
        }
        string folder = GetFolderPath(FolderName);
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }

        m_State = OptionState.Free;
    }

    #region public func
    /// <summary>
    /// 取得内置头像
    /// </summary>
    /// <param name="index">索引从0开始</param>
    /// <returns></returns>
    public Sprite GetLocalImg(int index)
    {
        // The index must lie from 0 to LocalHeadImgCount − 1, or the array access throws.
        return GameResMgr.Instance.GetDynamicSprite(LocalHeadImgNames[index]);
    }

    /// <summary>
    /// 获取头像
    /// </summary>
    /// <param name="url"></param>
    public ImgData GetImgData(string url)
    {
        // Images loaded for the player are looked up before those of other players.
        if (string.IsNullOrEmpty(url)) return null;
        if (ImgDatas.ContainsKey(url))
        {
            return ImgDatas[url];
        }
        else if(OtherImgDatas.ContainsKey(url))
        {
            return OtherImgDatas[url];
        }
        return null;
    }

    public void LoadImgRequest(string url,bool isPlayerSelf = true)
    {
        if (string.IsNullOrEmpty(url)) return;
        LoadImg(url , isPlayerSelf);
    }
    #endregion

    private void LoadImg(string url,bool isPlayerSelf)
    {
        // Duplicates are refused only while a URL is still queued. An already-loaded URL can be
        // queued again and will be read again from the disk cache.
        if (waitingList.Find((ImgResource s) => { return s.imgUrl.Equals(url); }) == null)
        {
            string name = GetImgNameFormUrl(url);
            // A URL ending in '/' yields an empty name and is dropped without loading.
            if (string.IsNullOrEmpty(name)) return;
            ImgResource res = new ImgResource();
            res.imgUrl = url;
            res.imgName = name;
            res.isPlayerSelf = isPlayerSelf;
            waitingList.Add(res);
        }
    }

    void Update()
    {
        if (m_State == OptionState.Free && waitingList.Count > 0)
        {
            m_State = OptionState.LoadingImg;
            StartCoroutine(Load(waitingList[0]));
        }
    }

    private System.Collections.IEnumerator Load(ImgResource res)
    {
        // The cache file is keyed only by the name taken from the URL, so two URLs ending in the
        // same segment share one file.
        string filePath = GetFilePath(FolderName, res.imgName);
        if (File.Exists(filePath))
        {
            WWW www = new WWW("file:///" + filePath);
            yield return www;
            if (string.IsNullOrEmpty(www.error) && www.isDone)
            {
                Texture2D texture = www.texture;
                if (texture != null)
                {
                    AddToImgPool(res.imgUrl, texture, res.isPlayerSelf);
                    if (onImgLoadComplete != null)
                    {
                        onImgLoadComplete(res.imgUrl, texture);
                    }
                }
            }
            // Runs whether or not the texture loaded, so a failed URL leaves the queue.
            RemoveWaiting(res);
            www.Dispose();
            m_State = OptionState.Free;
        }
        else
        {
            WWW www = new WWW(res.imgUrl);
            yield return www;
            if (string.IsNullOrEmpty(www.error) && www.isDone)
            {
                Texture2D texture = www.texture;
                if (texture != null)
                {
                    // Saved before caching, so the next request finds the local file.
                    SaveImg(filePath, texture);
                    AddToImgPool(res.imgUrl, texture, res.isPlayerSelf);
                    if (onImgLoadComplete != null)
                    {
                        onImgLoadComplete(res.imgUrl, texture);
                    }
                }
            }
            RemoveWaiting(res);
            www.Dispose();
            m_State = OptionState.Free;
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Write failures are swallowed, and the texture is still used from memory.
    /// </summary>
    private void SaveImg(string filePath,Texture2D texture)
    {
        try
        {
            File.WriteAllBytes(filePath, texture.EncodeToPNG());
        }
        catch (Exception)
        {
        }
    }

    private void RemoveWaiting(ImgResource res)
    {
        if (waitingList.Contains(res))
        {
            waitingList.Remove(res);
        }
    }

    private void AddToImgPool(string url, Texture2D texture, bool isPlayerSelf)
    {
        if (isPlayerSelf)
        {
            ImgData data = null;
            if (ImgDatas.TryGetValue(url, out data))
            {
                data.texture = texture;
            }
            else
            {
                data = new ImgData(url, texture);
                ImgDatas.Add(url, data);
            }
            // The check runs after the insert. When the 51st URL is added the count becomes 51 and
            // everything is cleared, including that new entry, so GetImgData returns null for it
            // even though the event has already fired.
            if (ImgDatas.Count > 50)
            {
                ImgDatas.Clear();
            }
        }
        else
        {
            ImgData data = null;
            if (OtherImgDatas.TryGetValue(url, out data))
            {
                data.texture = texture;
            }
            else
            {
                data = new ImgData(url, texture);
                OtherImgDatas.Add(url, data);
            }
            // Images of other players follow the same rule with a limit of 150.
            if (OtherImgDatas.Count > 150)
            {
                OtherImgDatas.Clear();
            }
        }     
    }

    #region Get file path/folder path
    private string GetFilePath(string folderName, string fileName)
    {
        string folder = GetFolderPath(folderName);
        return Path.Combine(folder, fileName);
    }

    private string GetFolderPath(string folderName)
    {
        return System.IO.Path.Combine(Toolkit.persistentDataPath, folderName);
    }

    private string GetImgNameFormUrl(string url)
    {
        // For a URL ending in "/img/42.png" this gives "42.png". Without any '/', LastIndexOf
        // returns -1 and the whole string is used.
        return url.Substring(url.LastIndexOf('/') + 1);
    }
    #endregion
}
