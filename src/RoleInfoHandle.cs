/*
 * Fetches short role info for user ids one at a time and caches the results. ReqInfo queues an id.
 * The ReqLogic coroutine, started in Start, checks every frame and sends the head id to GameLogic
 * when the state is Free. The callback frees the state, removes the head, caches the data and
 * raises onShortInfoComplete. The component survives scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
/// <summary>
///  负责角色简单信息的请求整理
/// </summary>
public class RoleInfoHandle : MonoBehaviour
{
    private static RoleInfoHandle instance;
    public class ShortInfo{
        public int UserId { get; set; }
        public bool IsMale { get; set; }
        public string RoleName { get; set; }
        public int HeadImgIndex { get; set; }
        public string HeadImgUrl { get; set; }
        public int MatchScore { get; set; }
    }

    private Dictionary<int, ShortInfo> RoleInfoPools = new Dictionary<int, ShortInfo>();

    private enum State
    {
        Free,
        Busy,
    }
    private State m_State;
    private List<int> waitingList = new List<int>();

    // event
    public static event Action<int, ShortInfo> onShortInfoComplete; 

    public static RoleInfoHandle Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject().AddComponent<RoleInfoHandle>();
            }
            return instance;
        }
    }

    void Awake()
    {

        // A second copy destroys its own GameObject, so only the first instance stays.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }

        DontDestroyOnLoad(this.gameObject);
    }
    void Start()
    {
        StartCoroutine(ReqLogic());   
    }

    /// <summary>
    /// 处理请求和请求对应回调的逻辑
    /// </summary>
    /// <returns></returns>
    IEnumerator ReqLogic()
    {
        while (true)
        {
            if(m_State == State.Free && waitingList.Count>0)
            {
                // Stays Busy until GameLogic runs the callback, so no other request is sent
                // meanwhile.
                m_State = State.Busy;
                int _id = waitingList[0];
                Action<ShortInfo> OnShortInfoReady = (data) => {
                    m_State = State.Free;
                    // This removes index 0 on the assumption that it is still _id, which holds
                    // because ReqInfo only appends.
                    waitingList.RemoveAt(0);
                    AddToShortInfoMap(_id, data);
                    // Null data still removes the id from the queue but is neither cached nor
                    // announced.
                    if (data != null && onShortInfoComplete != null)
                        onShortInfoComplete(_id, data);           
                };

                GameLogic.Instance.ReqShortInfo(_id, OnShortInfoReady);
            }
            yield return null;
        }
    }

    #region public func

    public ShortInfo GetTargetInfo(int id)
    {
        if (RoleInfoPools.ContainsKey(id))
            return RoleInfoPools[id];
        return null;
    }

    public void ReqInfo(int id)
    {
        // Only pending ids are checked, so an id already cached is requested again.
        int idIndex = waitingList.FindIndex((int s) => { return s == id; });
        if (idIndex < 0)
        {
            waitingList.Add(id);
        }
    }
    #endregion

    private void AddToShortInfoMap(int id,ShortInfo info)
    {
        if (info == null)
            return;
        // The cache is emptied before an insert once it holds 500 entries: with 500 cached, adding
        // one leaves one.
        if(RoleInfoPools.Count >= 500)
        {
            RoleInfoPools.Clear();
        }
        if (RoleInfoPools.ContainsKey(id))
        {
            RoleInfoPools[id] = info;
        }
        else
        {
            RoleInfoPools.Add(id, info);
        }   
    }
}
