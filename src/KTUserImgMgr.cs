/*
 * Loads player avatar textures one at a time and keeps them in memory for lookup by user id.
 * LoadImgRequest queues a load when a URL for the user is already in Urls, and otherwise only
 * records the id in seekingList. Update starts the Load coroutine for the head of waitingList
 * whenever m_State is Free. Load reads the image from the cache folder under persistentDataPath
 * when a file of that name exists, otherwise from the URL plus a size suffix, then stores it in
 * ImgDatas and raises OnKTUserImgLoadComplete. The Instance getter creates a hosting GameObject on
 * first use.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// 用户头像管理器
/// </summary>
public class KTUserImgMgr : MonoBehaviour
{
    private static KTUserImgMgr instance = null;
    public static KTUserImgMgr Instance
    {
        get 
        {
            if (instance == null)
            {
                // AddComponent runs Awake, which also sets instance to this same component.
                instance = new GameObject().AddComponent<KTUserImgMgr>();
            }
            return instance;
        }
    }

    private class ImgResource
    {
        public string userId;
        public string imgName;
        public string imgUrl;
        //长宽规格后缀
        public string resolution;
    }

    ///头像后缀
    private readonly string DefaultResolution = "_120x120";

    /// 本地文件夹
    private readonly string folderName = "KTUserImgs";
    private string folderPath;

    /// 用户头像地址字典
    private Dictionary<string, string> Urls = new Dictionary<string, string>();

    //用户头像列表
    public class ImgData
    {
        public string userId;
        public Texture2D texture;

        public ImgData(string _id, Texture2D _texture)
        {
            userId = _id;
            texture = _texture;
        }
    }
    private List<ImgData> ImgDatas = new List<ImgData>();

    enum OptionState
    {
        Free,       //什么都不做
        SeekingUser,    //加载url
        LoadingImg,
    }
    OptionState m_State;
    //待加载列表
    private List<ImgResource> waitingList = new List<ImgResource>();
    private List<string> seekingList = new List<string>();
    
    void Awake()
    {
        // A second component leaves the existing instance in place but still makes sure the cache
        // folder exists.
        if (instance == null)
        {
            instance = this;
        }

        string folder = GetFolderPath(folderName);
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        m_State = OptionState.Free;
    }
     
    /// <summary>
    /// 加载头像
    /// </summary>
    /// <param name="userId"></param>
    public void LoadImgRequest(string userId)
    {
        if (String.IsNullOrEmpty(userId))
        {
            return;
        }

        // Only a non-empty known URL starts a load; otherwise the id is added once to seekingList
        // and no load begins.
        if (Urls.ContainsKey(userId) && !String.IsNullOrEmpty(Urls[userId]))
        {
            CLogger.Log(String.Format("[Client]userId={0}的HeadimgUrl=[{1}]已经存在", userId, Urls[userId]), true);
            LoadImg(userId, Urls[userId], DefaultResolution);
        }
        else
        {
            CLogger.Log(String.Format("[Client]HeadingUrl不存在查询KT用户{0}信息操作加入队列", userId), true);
            if (!seekingList.Contains(userId))
            {
                seekingList.Add(userId);
            }
        }
    }

    ///加载头像由下载url操作
    private void LoadImg(string userId, string url, string resolution)
    {
        // A user already in waitingList is not queued again, so repeated requests add one entry;
        // the count is logged either way.
        if (waitingList.Find(s => s.userId.Equals(userId)) == null)
        {
            string fileName = GetImgNameFormUrl(url);
            // A URL ending in '/' gives an empty name, and that request is dropped.
            if (String.IsNullOrEmpty(fileName))
            {
                CLogger.LogError(String.Format("[Client]UserId=[{0}] url=[{1}] fileName 为空", userId, url), false);
                return;
            }
            ImgResource res = new ImgResource();
            res.userId = userId;
            res.imgUrl = url;
            res.resolution = resolution;
            res.imgName = fileName;
            waitingList.Add(res);
        }
        CLogger.Log(String.Format("当前waitingList数量为"+waitingList.Count), true);
    }

    /// <summary>
    /// 用户头像ImgData
    /// </summary>
    public ImgData GetImgData(string userId)
    {
        if (String.IsNullOrEmpty(userId))
        {
            return null;
        }
        return ImgDatas.Find(s => s.userId.Equals(userId));
    }

    /// <summary>
    /// 从下载url解析文件名
    /// </summary>
    private string GetImgNameFormUrl(string url)
    {
        // Takes the text after the last '/', so "a/b/c.png" gives "c.png". With no '/',
        // LastIndexOf returns -1 and the whole URL is returned.
        return url.Substring(url.LastIndexOf('/') + 1);
    }

    /// <summary>
    /// 缓存目录
    /// </summary>
    private string GetFolderPath(string folderName)
    {
        return Path.Combine(Toolkit.persistentDataPath, folderName);
    }

    /// <summary>
    /// 缓存文件目录
    /// </summary>
    private string GetFilePath(String folderName, string fileName)
    {
        string folderPath = GetFolderPath(folderName);
        return Path.Combine(folderPath, fileName);
    }

    private void AddToImgPool(string userId, Texture2D texture)
    {
        // A known user gets the texture replaced. Once more than 100 users are held the whole pool
        // is emptied rather than trimmed, so GetImgData returns null until each avatar is loaded
        // again.
        ImgData dt = ImgDatas.Find(s => s.userId.Equals(userId));
        if (dt != null)
        {
            dt.texture = texture;
        }
        else
        {
            ImgData data = new ImgData(userId, texture);
            ImgDatas.Add(data);
        }

        if (ImgDatas.Count > 100)
        {
            ImgDatas.Clear();
        }
    }

    void Update()
    {
        // Only one load runs at a time, because m_State stays LoadingImg until Load sets it back.
        // Taking index 0 each time processes requests in the order they were queued.
        if (m_State == OptionState.Free && waitingList.Count > 0)
        {
            m_State = OptionState.LoadingImg;
            StartCoroutine(Load(waitingList[0]));
        }
    }

    private IEnumerator Load(ImgResource res)
    {
        string filePath = GetFilePath(folderName, res.imgName);
        if (File.Exists(filePath))
        {
            // The cache file is found by the URL's last segment only, without the resolution
            // suffix.
            WWW www = new WWW("file:///" + filePath);
            yield return www;
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                CLogger.Log(String.Format("[Client]自本地加载了KT用户[{0}]的headImg",res.userId), true);
                
                Texture2D texture = www.texture;
                AddToImgPool(res.userId, texture);
                DelegateEventHandler.OnKTUserImgLoadComplete(res.userId, texture);
            }
            //更新
            RemoveWaiting(res);
            www.Dispose();
            m_State = OptionState.Free;
        }
        else
        {
            // The request URL is imgUrl with the resolution appended, for example ".../abc" plus
            // "_120x120".
            WWW www = new WWW(res.imgUrl + res.resolution);
            yield return www;
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                CLogger.Log(String.Format("[Client]自网络加载了KT用户[{0}]的headImg", res.userId), true);
                
                //保存mData数据
                Texture2D texture = www.texture;
                AddToImgPool(res.userId, texture);
                DelegateEventHandler.OnKTUserImgLoadComplete(res.userId, texture);
            }
            //更新
            RemoveWaiting(res);
            www.Dispose();
            m_State = OptionState.Free;
        }
        // Runs after every load to free assets that nothing references any more, such as textures
        // dropped when the pool was cleared.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 将头像保存为文件
    /// </summary>
    private void SaveImg(string filePath, Texture2D texture)
    {
        try
        {
            // Writes the texture as PNG bytes; any exception is logged and not rethrown.
            File.WriteAllBytes(filePath, texture.EncodeToPNG());
            CLogger.Log(String.Format("[Client]保存图片到文件{0} 成功", filePath), true);
        }
        catch (Exception e)
        {
            CLogger.LogException(e.ToString(), true);
            CLogger.Log(String.Format("[Client]保存图片到文件{0} 失败", filePath), true);
        }

    }

    private void RemoveWaiting(ImgResource res)
    {
        if (waitingList.Contains(res))
        {
            waitingList.Remove(res);
        }
    }

    #region 用户列表
    
    List<string> m_KTFriends = new List<string>();
    public List<string> GetKTFriends()
    {
        return m_KTFriends;
    }

    public void LoadKTFriends()
    {
        // Only empties the list.
        m_KTFriends.Clear();
    }

    private void AddFriend(string id)
    {
        if (!String.IsNullOrEmpty(id) && !m_KTFriends.Contains(id))
        {
            m_KTFriends.Add(id);
        }
    }

    public bool CheckFriendExist(string id)
    {
        bool isExist = false;
        if (m_KTFriends.Contains(id))
        {
            isExist = true;
        }
        return isExist;
    }
    #endregion
}
