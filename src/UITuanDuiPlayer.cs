/*
 * Shows one team slot, either as an add button for an empty seat or as a player's name, rank,
 * gender and head image. SetItem picks the mode and draws cached short info, or requests it if
 * none is cached. Late data arrives through the static onShortInfoComplete and onImgLoadComplete
 * events, which are subscribed only while the slot is enabled and filtered by UserId and
 * HeadImgUrl. The add click goes to the parent hierarchy through SendMessageUpwards, and the info
 * click opens the role info window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UIFramework;
using UnityEngine.UI;


public class UITuanDuiPlayer : MonoBehaviour
{
    public Button m_BtnAdd;
    public Image m_InfoTouch;
	public GameObject m_AddFrameObj;
	public GameObject m_AddIconObj;
	public Text m_TxtAddTip;


    public GameObject m_InfoObj;
    public GameObject m_InfoPanel;

    //昵称
    public Text m_TxtName;

    //段位
    public Text m_TxtDuanwei;

    //性别图标
    public GameObject m_MaleIcon;
    public GameObject m_FemaleIcon;

    //自定义头像
    public Image m_HeadIcon;
    public RawImage m_HeadIcon2;

    //段位图标
    public Image m_DuanWeiFlag;
    public Image m_DuanWeiLevel;

    private GameObject m_ParentObj;
    /// <summary>
    /// A value of 0 marks an empty slot. It is set only by SetItem and Reset.
    /// </summary>
    public int UserId { get; private set; }
    public int HeadIndex { get; private set; }
    public string HeadImgUrl { get; private set; }


    void Awake()
    {
        EventTriggerListener.Get(m_BtnAdd.gameObject).onClick = OnAddClick;
        EventTriggerListener.Get(m_InfoTouch.gameObject).onClick = OnInfoTouchClick;
    }

    void OnEnable()
    {
        RoleInfoHandle.onShortInfoComplete += OnInfoLoadComplete;
        RoleHeadImgMgr.onImgLoadComplete += OnImgLoadComplete;
    }

    void OnDisable()
    {
        RoleInfoHandle.onShortInfoComplete -= OnInfoLoadComplete;
        RoleHeadImgMgr.onImgLoadComplete -= OnImgLoadComplete;
    }

    /// <summary>
    /// Returns the slot to the empty state. StopAllCoroutines cancels a pending ReplaceTexture, so
    /// an image meant for the previous player cannot appear afterwards.
    /// </summary>
    public void Reset()
    {
        UserId = 0;
        HeadIndex = 0;
        HeadImgUrl = string.Empty;
        m_BtnAdd.gameObject.SetActive(true);
        m_InfoPanel.SetActive(false);
        StopAllCoroutines();
    }

    public void SetItem(GameObject belongTo,int userId)
    {
        // Skips repeat calls for the same nonzero user, so a slot already showing that player is
        // not reset and sends no new request. A userId of 0 always passes, so empty slots are
        // redrawn on every call.
        if (UserId == userId && userId != 0)
        {
            return;
        }

        m_ParentObj = belongTo;
        // A userId of 0 or less means an empty slot. The tip colour and the "_Grey" material value
        // show whether this client is host, which is the only case where OnAddClick acts.
        m_BtnAdd.gameObject.SetActive(userId <= 0);

        if (userId <= 0)
        {
            bool notHost = !TuanZhanMgr.Instance.IsHost;
			m_TxtAddTip.color = notHost ? Color.grey : Color.green;
			m_AddFrameObj.GetComponent<Image> ().material.SetFloat ("_Grey", notHost ? 1 : 0);
			m_AddIconObj.GetComponent<Image> ().material.SetFloat ("_Grey", notHost ? 1 : 0);
        }
        

        m_InfoPanel.SetActive(userId > 0);
        // m_InfoObj stays hidden until RefreshInfo fills it, so a slot still waiting for a reply
        // shows only the bare panel.
        m_InfoObj.SetActive(false);
        UserId = userId;

        if (UserId > 0)
        {
            RoleInfoHandle.ShortInfo info = RoleInfoHandle.Instance.GetTargetInfo(UserId);
			if (info != null) {
				RefreshInfo (info);
			} else {
				// When no info is cached, the reply comes back through onShortInfoComplete.
				// OnInfoLoadComplete applies it only if this slot still holds the same UserId.
				RoleInfoHandle.Instance.ReqInfo (UserId);
			}
                       
        }

    }

    /// <summary>
    /// Rank text and icons are left unchanged when no rank matches the score. A HeadImgIndex of 0
    /// or more selects a local sprite. A negative index uses HeadImgUrl instead: the image is drawn
    /// at once if RoleHeadImgMgr already holds its texture, and otherwise it is requested and
    /// applied later by OnImgLoadComplete.
    /// </summary>
    private void RefreshInfo(RoleInfoHandle.ShortInfo info)
    {
        m_TxtName.text = info.RoleName;
        
        DataDuanWei duanWei = DataCache.GetDuanWeiByScore(info.MatchScore);
        if (duanWei != null)
        {
            m_TxtDuanwei.text = duanWei.name;
            m_DuanWeiFlag.sprite = GameResMgr.Instance.GetDuanWeiFlag(duanWei.bType);
            m_DuanWeiLevel.sprite = GameResMgr.Instance.GetDuanWeiLevel(duanWei.sType);
            m_DuanWeiLevel.SetNativeSize();
        }

        m_MaleIcon.SetActive(info.IsMale);
        m_FemaleIcon.SetActive(!info.IsMale);

        // Clearing the URL first means a late image load for a previous player, or for a
        // local-sprite head, no longer matches in OnImgLoadComplete.
        HeadImgUrl = string.Empty;
        m_HeadIcon.gameObject.SetActive(false);
        m_HeadIcon2.gameObject.SetActive(false);
        if (info.HeadImgIndex >= 0)
        {
            m_HeadIcon.sprite = RoleHeadImgMgr.Instance.GetLocalImg(info.HeadImgIndex);
            m_HeadIcon.gameObject.SetActive(true);
        }        
        else
        {
            HeadImgUrl = info.HeadImgUrl;
            RoleHeadImgMgr.ImgData imgData = RoleHeadImgMgr.Instance.GetImgData(HeadImgUrl);
            if (imgData != null)
            {
                SetHeadImg(imgData.texture);
            }
            else
            {
                SetHeadImg(null);
                RoleHeadImgMgr.Instance.LoadImgRequest(HeadImgUrl, false);
            }
        }
        
        
        m_InfoObj.SetActive(true);
    }

    /// <summary>
    /// A null texture hides the raw image instead of leaving an older picture on it. A real texture
    /// is assigned at the end of the frame by ReplaceTexture.
    /// </summary>
    private void SetHeadImg(Texture2D texture)
    {
        if (texture != null)
        {
            StartCoroutine(ReplaceTexture(texture));
        }
        else
        {
            m_HeadIcon2.gameObject.SetActive(false);
        }
    }

    IEnumerator ReplaceTexture(Texture2D texture)
    {
        // The texture is assigned and the raw image shown only after the current frame ends.
        yield return new WaitForEndOfFrame();
        if (texture != null)
        {
            m_HeadIcon2.texture = texture;
            m_HeadIcon2.gameObject.SetActive(true);
        }
    }

    private void OnImgLoadComplete(string url, Texture2D texture)
    {
        // Matches only the URL this slot is waiting for. The empty check stops a load with an
        // empty URL from applying while the slot uses a local sprite.
        if (string.Compare(url, HeadImgUrl) == 0 && !string.IsNullOrEmpty(url))
        {
            SetHeadImg(texture);
        }
    }

    private void OnInfoLoadComplete(int id, RoleInfoHandle.ShortInfo info)
    {
        // The event is static and every enabled slot receives every reply, so replies for other
        // users are ignored, as is null info.
        if (id == UserId && info != null)
        {
            RefreshInfo(info);
        }
    }

    private void OnAddClick(GameObject go)
    {
        // Only the host can add a player. The parent hierarchy receives OnItemAddClick with this
        // slot as the argument.
        if (m_ParentObj != null && TuanZhanMgr.Instance.IsHost)
        {
            m_ParentObj.SendMessageUpwards("OnItemAddClick", this);
        }
    }

    private void OnInfoTouchClick(GameObject go)
    {
        // Opens the role info window on tab 1 for a filled slot, but never for the local player's
        // own slot.
        if (m_ParentObj != null && UserId > 0 && UserId != PlayerSelf.Instance.m_PlayerInfo.UserId)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIRoleInfo, null,
                new ShowUIData() 
                { 
                    m_Data = new UIRoleInfo.RoleInfoShow() 
                    { 
                        targetId = UserId, 
                        targetTab = 1, 
                        fade = false 
                    } 
                }, false, true, true);
        }
    }
}
