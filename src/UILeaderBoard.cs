/*
 * Shows a leaderboard dialog with two panels: a general board picked by a category toggle and a
 * period toggle, and a ranked board picked by a period toggle alone. Toggle handlers store the
 * category in type and the period in lType or m_DwLType, then start a coroutine that reads the
 * matching list held on PlayerSelf and fills row views a few per frame. General rows are a fixed
 * array of UILeaderBoardItem; ranked rows come from a pool and are tracked in m_DwList. A static
 * head-image event pushes downloaded textures into the visible rows that asked for that URL, and
 * m_Valid keeps toggle changes made during show setup from loading anything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using UIFramework;
using EVVONEX.Protocol;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILeaderBoard : UIBase
{
    public Button btnClose;
    public RectTransform leaders;
    public Toggle toggleChampion;
    public Toggle toggleLength;
    public Toggle toggleKill;
    public Toggle toggleScore;
    public Toggle toggleCharm;
    public Toggle toggleDay;
    public Toggle toggleWeek;
    public Toggle toggleSum;
    public Button m_DuanWeiBtn;

    public GameObject m_IngoreTouch;
    public GameObject m_ListObj;
    /// <summary>
    /// Category code 0 to 4 as set by the category handlers; DelayLoad combines it with lType to
    /// pick a list.
    /// </summary>
    private int type;
    /// <summary>
    /// Period code for the general board: 1 day, 2 week, 3 total.
    /// </summary>
    private int lType = 1;
    public UILeaderBoardItem[] m_ItemArray;

    public Image m_Block;
    public GameObject m_Panel;

    #region DuaWeiu
    [Header("段位")]
    public UILeaderBoardDwItem m_DuanWeiItemPrefab;
    [NonSerialized]
    protected UIObjectPool<UILeaderBoardDwItem> m_DuanWeiPools;
    public Toggle m_ToggleDayDw;
    public Toggle m_ToggleWeekDw;
    public Toggle m_ToggleSumDw;
    public GameObject m_DuanWeiPanel;
    public Text m_MyDuanWeiName;
    public Image m_MyDuanWeiFlag;
    public Image m_MyDuanWeiLevel;
    public Text m_MyDuanWeiRank;
    public Text m_MyDuanWeiScore;
    public Button m_DuanWeiDesBtn;
    public Transform m_DwListRoot;
    public RectTransform m_DwListRt;
    public Button m_DwBackBtn;
    public Button m_DwClose;

    public class UI
    {
        public bool showDes;
    }
    #endregion

    [Header("段位说明")]
    public GameObject m_DescribePanel;
    public Button m_DesPanelClose;
    public RectTransform m_RtDes;
    public Text m_DesCurDw;

    /// <summary>
    /// False while OnShowBeforeAni resets toggles, so the handlers those changes fire return early
    /// in both refresh methods; set true again before the real load.
    /// </summary>
    private bool m_Valid = false;

    /// <summary>
    /// 1 while the general panel is showing, 2 while the ranked panel is showing; OnImgLoadComplete
    /// only scans m_DwList when it is 2.
    /// </summary>
    private int m_CurrentPanelType = 0;
    /// <summary>
    /// 0 means no ranked period loaded yet, so the next SetDwToggles call with 1, 2 or 3 is certain
    /// to reload.
    /// </summary>
    private int m_DwLType = 0;
    private List<UILeaderBoardDwItem> m_DwList = new List<UILeaderBoardDwItem>();
    /// <summary>
    /// Handle of the running ranked-list load, kept so a new request can stop it first.
    /// </summary>
    private Coroutine m_LoadDw;
    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake ();

        UIType = UIType.Dialog;
        UIId = UIId.UILeaderBoard;

        EventTriggerListener.Get(btnClose.gameObject).onClick = OnClose;

        EventTriggerListener.Get(m_DuanWeiDesBtn.gameObject).onClick = OnDwDesBtn;
        EventTriggerListener.Get(m_DesPanelClose.gameObject).onClick = OnDwDesCloseClick;  
        EventTriggerListener.Get(m_DwBackBtn.gameObject).onClick = OnDwBackBtn;
        EventTriggerListener.Get(m_DwClose.gameObject).onClick = OnDwCloseClick;

        toggleChampion.onValueChanged.AddListener(OnTypeChampionChanged);
        toggleScore.onValueChanged.AddListener(OnTypeScoreChanged);
        toggleCharm.onValueChanged.AddListener(OnTypeCharmChanged);
        toggleLength.onValueChanged.AddListener(OntypeLengthChange);
        toggleKill.onValueChanged.AddListener(OnTypeKillChange);
        toggleDay.onValueChanged.AddListener(OnDayChange);
        toggleWeek.onValueChanged.AddListener(OnWeedChange);
        toggleSum.onValueChanged.AddListener(OnSumChange);

        m_ToggleDayDw.onValueChanged.AddListener(OnDwDayChanged);
        m_ToggleWeekDw.onValueChanged.AddListener(OnDwWeekChanged);
        m_ToggleSumDw.onValueChanged.AddListener(OnDwSumChanged);

        EventTriggerListener.Get(m_DuanWeiBtn.gameObject).onClick = OnDuanWeiClick;

        // Ranked rows are taken from this pool by DelayLoadDw and all released by DelayLoadDw and
        // OnHide.
        m_DuanWeiPools = new UIObjectPool<UILeaderBoardDwItem>(m_DuanWeiItemPrefab, 20);
    }

    /// <summary>
    /// Category handlers fire on both on and off; only the toggle turning on records its code and
    /// reloads, so switching between two toggles starts one load.
    /// </summary>
    void OntypeLengthChange(bool isOn){
        if (isOn) {
            this.type = 0;
            RefreshLeaderBoard ();
        }
    }

    void OnTypeKillChange(bool isOn){
        if (isOn) {
            this.type = 1;
            RefreshLeaderBoard ();
        }
    }

    void OnTypeChampionChanged(bool isOn){
        if (isOn) {
            this.type = 2;
            RefreshLeaderBoard ();
        }
    }

    void OnTypeScoreChanged(bool isOn){
        if (isOn) {
            this.type = 3;
            RefreshLeaderBoard ();
        }
    }

    void OnTypeCharmChanged(bool isOn){
        if (isOn) {
            this.type = 4;
            RefreshLeaderBoard ();
        }
    }

    /// <summary>
    /// Period handlers follow the same rule: only the toggle turning on changes lType and reloads.
    /// </summary>
    void OnDayChange(bool isOn){
        if (isOn) {
            this.lType = 1;
            RefreshLeaderBoard ();
        }
    }

    void OnWeedChange(bool isOn){
        if (isOn) {
            this.lType = 2;
            RefreshLeaderBoard ();
        }
    }

    void OnSumChange(bool isOn){
        if (isOn) {
            this.lType = 3;
            RefreshLeaderBoard ();
        }
    }

    /// <summary>
    /// Ranked-period handlers go through SetDwToggles, which keeps the three toggles consistent and
    /// reloads only when the period actually changes.
    /// </summary>
    void OnDwDayChanged(bool isOn)
    {
        if (isOn)
        {
            SetDwToggles(1);
        }         
    }

    void OnDwWeekChanged(bool isOn)
    {
        if (isOn)
        {
            SetDwToggles(2);
        }
    }

    void OnDwSumChanged(bool isOn)
    {
        if (isOn)
        {
            SetDwToggles(3);
        }
    }

    public override void OnShowBeforeAni ()
    {
        // Setting the default toggles fires their handlers, which is harmless here because m_Valid
        // is still false.
        m_CurrentPanelType = 0;
        m_Valid = false;
        toggleChampion.isOn = true;
        toggleDay.isOn = true;
        m_IngoreTouch.SetActive (true);
        m_ListObj.SetActive (false);
        m_Panel.SetActive(true);
        m_DuanWeiPanel.SetActive(false);
        m_DescribePanel.SetActive(false);

        m_Valid = true;

        m_CurrentPanelType = 1;

        // Reads the codes back from the toggles rather than relying on values left by earlier
        // handlers.
        type = GetBType ();
        lType = GetLType ();
        m_ListObj.SetActive (true);
        RefreshLeaderBoard ();
        // The ranked panel is entered right after the general board is loaded, so it is what the
        // dialog first shows; its back button returns to the general panel.
        DisplayMyDuanWei();
        DuanWeiLeaderboardEnter();

        // A caller can pass a UI object with showDes set to open the description panel on top
        // straight away.
        var sdata = m_ShowData as ShowUIData;
        if (sdata != null)
        {
            // A direct cast is used, so m_Data must be a UI instance or null here.
            var data = (UI)sdata.m_Data;
            if (data != null)
            {
                if (data.showDes)
                {
                    OnDwDesBtn(null);
                }
            }
        }

        var aniCtrl = UIBaseAni.Get(gameObject);
        aniCtrl.SetBlockAndPanel(m_Block, m_Panel);
        aniCtrl.Play(true);
    }

    public override void OnShowAfterAni()
    {
        // Touches stay blocked by m_IngoreTouch until the show animation has finished.
        m_IngoreTouch.SetActive(false);
    }

    /// <summary>
    /// Example: SetDwToggles(2) turns week on and day and total off, and makes week
    /// non-interactable so tapping it cannot turn it off. Setting isOn fires the other handlers,
    /// but they ignore off events, and a repeat call with the same code skips the reload.
    /// </summary>
    private void SetDwToggles(int type)
    {
        SetToggleStat(m_ToggleDayDw, 1 == type);
        SetToggleStat(m_ToggleWeekDw, 2 == type);
        SetToggleStat(m_ToggleSumDw, 3 == type);
        if (m_DwLType != type)
        {
            m_DwLType = type;
            RefreshLeaderBoardDuanWei();
        }
    }

    private void SetToggleStat(Toggle toggle, bool isOn)
    {
        // Assigning isOn only when it differs avoids firing onValueChanged for no change.
        if (toggle.isOn != isOn)
        {
            toggle.isOn = isOn;
        }
        toggle.interactable = !isOn;
    }

    private void DisplayMyDuanWei()
    {
        int score = PlayerSelf.Instance.m_PlayerInfo.MatchScore;
        m_MyDuanWeiScore.text = score.ToString();
        // If no tier matches the score, the name, icons and rank keep whatever they showed before.
        DataDuanWei dw = DataCache.GetDuanWeiByScore(score);
        if (dw != null)
        {
            m_MyDuanWeiName.text = dw.name;
            m_MyDuanWeiFlag.sprite = GameResMgr.Instance.GetDuanWeiFlag(dw.bType);
            m_MyDuanWeiLevel.sprite = GameResMgr.Instance.GetDuanWeiLevel(dw.sType);

            // Level sprites can differ in size, so the image is resized to match the sprite.
            m_MyDuanWeiLevel.SetNativeSize();

            int rank = PlayerSelf.Instance.m_PlayerInfo.MatchRank;
            // A MatchRank of zero or below shows the not-ranked label instead of a position.
            m_MyDuanWeiRank.text = rank <= 0 ? "未上榜" : string.Format("排行榜第 {0} 位", rank);
        }
    }

    private void DuanWeiLeaderboardEnter()
    {
        m_CurrentPanelType = 2;
        m_Panel.SetActive(false);
        m_DuanWeiPanel.SetActive(true);
        // Resetting to 0 makes SetDwToggles(3) reload even if total was loaded before, so the
        // ranked panel always opens on the total period.
        m_DwLType = 0;
        SetDwToggles(3);
    }

    private void DuanWeiLeaderboardExit()
    {
        m_CurrentPanelType = 1;
        m_DuanWeiPanel.SetActive(false);
        m_Panel.SetActive(true);
    }

    private int GetBType()
    {
        // Checks length, kill, champion and score in that order and returns 0 when none of these
        // is on.
        int _type = 0;
        if (toggleLength.isOn) {
            _type = 0;
        } else if (toggleKill.isOn) {
            _type = 1;
        } else if (toggleChampion.isOn) {
            _type = 2;
        } else if (toggleScore.isOn) {
            _type = 3;
        }
        return _type;
    }

    private int GetLType(){
        // Returns 0 when no period toggle is on.
        int _type = 0;
        if (toggleDay.isOn) {
            _type = 1;
        } else if (toggleWeek.isOn) {
            _type = 2;
        } else if (toggleSum.isOn) {
            _type = 3;
        }
        return _type;
    }

    private int GetDwLType()
    {
        int _type = 0;
        if (m_ToggleDayDw.isOn)
        {
            _type = 1;
        }
        else if (m_ToggleWeekDw.isOn)
        {
            _type = 2;
        }
        else if (m_ToggleSumDw.isOn)
        {
            _type = 3;
        }
        return _type;
    }

    private void RefreshLeaderBoard(){        
        if (!m_Valid) {
            return;
        }
        // Each call starts a new DelayLoad without stopping one already running.
        StartCoroutine (DelayLoad ());
    }

    private IEnumerator DelayLoad(){
        leaders.anchoredPosition = Vector2.zero;

        // Five categories times three periods map to 1 to 15. Example: champion (2) weekly (2)
        // gives 2*3+2 = 8, leaderBoardCWeek; charm (4) total (3) gives 15. Any other index leaves
        // list null and every row hidden.
        int index = this.type * 3 + this.lType;
        List<P_UserScore> list = null;
        switch (index)
        {
            case 1:
                list = PlayerSelf.Instance.leaderBoardLDay;
                break;
            case 2:
                list = PlayerSelf.Instance.leaderBoardLWeek;
                break;
            case 3:
                list = PlayerSelf.Instance.leaderBoardLSum;
                break;
            case 4:
                list = PlayerSelf.Instance.leaderBoardKDay;
                break;
            case 5:
                list = PlayerSelf.Instance.leaderBoardKWeek;
                break;
            case 6:
                list = PlayerSelf.Instance.leaderBoardKSum;
                break;
            case 7:
                list = PlayerSelf.Instance.leaderBoardCDay;
                break;
            case 8:
                list = PlayerSelf.Instance.leaderBoardCWeek;
                break;
            case 9:
                list = PlayerSelf.Instance.leaderBoardCSum;
                break;
            case 10:
                list = PlayerSelf.Instance.leaderBoardSDay;
                break;
            case 11:
                list = PlayerSelf.Instance.leaderBoardSWeek;
                break;
            case 12:
                list = PlayerSelf.Instance.leaderBoardSSum;
                break;
            case 13:
                list = PlayerSelf.Instance.leaderBoardMDay;
                break;
            case 14:
                list = PlayerSelf.Instance.leaderBoardMWeek;
                break;
            case 15:
                list = PlayerSelf.Instance.leaderBoardMSum;
                break;
        }

        // All rows are hidden first so rows past the new list's length never keep old data while
        // the load runs.
        for (int i = 0; i < m_ItemArray.Length; i++) {
            m_ItemArray [i].gameObject.SetActive (false);
        }

        P_UserScore tempData = null;
        for (int i = 0; i < m_ItemArray.Length; i++)
        {
            int score = 0;
            // Positions past the end of the list get UserId 0 and stay hidden.
            if (list == null || list.Count <= i)
            {
                tempData = null;
            }
            else {
                tempData = list[i];
                score = tempData.Score_Val;
            }

            if (tempData != null)
            {
                m_ItemArray[i].gameObject.SetActive(true);
                m_ItemArray[i].SetUserId(tempData.UserId);
                // A zero sex value is logged as an error but the row is still filled.
                if (tempData.Sex == 0)
                {
                    CLogger.LogError(string.Format("[Client]The sex of user [{0}] is 0!", tempData.UserId), true);
                }
                // The rank passed is position plus one, so the list is expected in rank order.
                m_ItemArray[i].init(i + 1, tempData.Name, tempData.Sex, score, type, tempData.OnlineState, tempData.HeadImgIndex, tempData.HeadImg);
            }
            else
            {
                m_ItemArray[i].SetUserId(0);
                m_ItemArray[i].gameObject.SetActive(false);
            }

            // Yields after filling rows 5, 9, 13 and so on (i = 4, 8, 12), spreading the work over
            // frames.
            if (i > 0 && i % 4 == 0)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    private void RefreshLeaderBoardDuanWei()
    {
        if (!m_Valid)
        {
            return;
        }
        // A previous ranked load is stopped so two coroutines never add rows to the same pool and
        // list.
        if (m_LoadDw != null)
        {
            StopCoroutine(m_LoadDw);
        }
        m_LoadDw = StartCoroutine(DelayLoadDw());
    }

    private IEnumerator DelayLoadDw()
    {
        // Old rows are released and tracking emptied, then one frame passes before the new rows
        // are built.
        m_DuanWeiPools.DestroyAll();
        m_DwListRt.anchoredPosition = Vector2.zero;
        m_DwList.Clear();
        yield return null;

        List<P_UserScore> list = null;
        // Only codes 1 to 3 find a list; any other value leaves the ranked panel empty.
        switch (m_DwLType)
        {
            case 1:
                list = PlayerSelf.Instance.leaderBoardDDay;
                break;
            case 2:
                list = PlayerSelf.Instance.leaderBoardDWeek;
                break;
            case 3:
                list = PlayerSelf.Instance.leaderBoardDSum;
                break;
        }

        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var item = m_DuanWeiPools.Get(true);
                // Each pooled row is reparented under m_DwListRoot and its transform reset so it
                // lays out as a fresh child.
                item.transform.SetParent(m_DwListRoot);
                UIObjectPoolUtil.ResetTransform(item.transform);
                item.SetItem(list[i].UserId, i + 1, list[i].Name, list[i].Sex, list[i].Score_Val, list[i].HeadImgIndex, list[i].HeadImg);
                m_DwList.Add(item);

                // Same pacing as DelayLoad: one yield after every four rows once past the first.
                if (i > 0 && i % 4 == 0)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }

    private void OnClose(GameObject go){
        UIManager.Instance.HideUI (UIId.UILeaderBoard, null);
    }

    private void OnDwDesBtn(GameObject go)
    {
        // Opens over the current panel, scrolled to the top; the tier name comes from the player's
        // own score and keeps its old text if no tier matches.
        m_DescribePanel.SetActive(true);
        m_RtDes.anchoredPosition = Vector2.zero;
        DataDuanWei dw = DataCache.GetDuanWeiByScore(PlayerSelf.Instance.m_PlayerInfo.MatchScore);
        if (dw != null)
        {
            m_DesCurDw.text = dw.name;
        }       
    }

    private void OnDwDesCloseClick(GameObject go)
    {
        m_DescribePanel.SetActive(false);
    }

    private void OnDwBackBtn(GameObject go)
    {
        DuanWeiLeaderboardExit();
    }

    private void OnDwCloseClick(GameObject go)
    {
        UIManager.Instance.HideUI(UIId, null);
    }

    private void OnEnable()
    {
        // The subscription follows enable and disable, so a hidden dialog receives no image
        // callbacks.
        RoleHeadImgMgr.onImgLoadComplete += OnImgLoadComplete;
    }

    private void OnDisable()
    {
        RoleHeadImgMgr.onImgLoadComplete -= OnImgLoadComplete;
    }

    private class ImgData
    {
        public string userId;
        public Texture2D texture;
        public ImgData(string _id, Texture2D _texture)
        {
            this.userId = _id;
            this.texture = _texture;
        }
    }

    /// <summary>
    /// In the general rows only the first active row whose URL matches is refreshed before the loop
    /// stops. In the ranked rows, only while that panel is showing, every row with a positive
    /// UserId and a matching URL is refreshed.
    /// </summary>
    private void OnImgLoadComplete(string url, Texture2D texture)
    {
        for (int i = 0; i < m_ItemArray.Length; i++)
        {
            if (m_ItemArray[i].gameObject.activeSelf && !string.IsNullOrEmpty(m_ItemArray[i].m_headImg) && String.Compare(m_ItemArray[i].m_headImg, url) == 0)
            {
                m_ItemArray[i].RefreshImg(texture);
                break;
            }
        }

        if (m_CurrentPanelType == 2)
        {
            for (int i = 0; i < m_DwList.Count; i++)
            {
                if (m_DwList[i].UserId >0 && !string.IsNullOrEmpty(m_DwList[i].m_headImg) && String.Compare(m_DwList[i].m_headImg, url) == 0)
                {
                    m_DwList[i].RefreshImg(texture);
                }
            }
        }
    }

    private void OnDuanWeiClick(GameObject go)
    {
        DuanWeiLeaderboardEnter();
    }

    public override void OnHide()
    {
        // Ranked rows go back to the pool on hide; the fixed general rows stay in place.
        m_DuanWeiPools.DestroyAll();
        m_DwList.Clear();
    }
}
