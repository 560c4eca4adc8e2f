/*
 * One pooled row of the invite list. SetItem copies a SimpleUser's name, level, gender and rank
 * into the row and picks a head image. The head is either a local sprite chosen by index or a URL
 * image from RoleHeadImgMgr. A URL image is loaded on demand and arrives through the static
 * onImgLoadComplete event, which the row listens to only while enabled. The invite button passes
 * the row to the parent hierarchy through SendMessageUpwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EVVONEX.Protocol;
using UIFramework;

public class UITzSelectionItem : MonoBehaviour, IPoolableObject
{
    public Button m_InviteBtn;

    public Image m_HeadIcon;
    public RawImage m_HeadIcon2;

    public Text m_UserName;
    public Text m_DuanweiName;
    public GameObject m_MaleIcon;
    public GameObject m_FemaleIcon;
    public Text m_UserLevel;

    public Image m_DuanweiFlag;
    public Image m_DuanweiLevel;
    public int UserId { get; private set; }

    private GameObject m_ParentObj;
    private string m_HeadImgUrl;

    void Awake()
    {
        EventTriggerListener.Get(m_InviteBtn.gameObject).onClick = OnInviteClick;
    }

    /// <summary>
    /// Clears the parent, URL and user id, so OnInviteClick does nothing and no image load matches
    /// until SetItem runs again.
    /// </summary>
    public void Reset()
    {
        m_ParentObj = null;
        m_HeadImgUrl = string.Empty;
        UserId = 0;
    }

    void OnEnable()
    {
        RoleHeadImgMgr.onImgLoadComplete += OnImgLoadComplete;
    }

    void OnDisable()
    {
        RoleHeadImgMgr.onImgLoadComplete -= OnImgLoadComplete;
    }

    public void SetItem(GameObject go, SimpleUser info)
    {
        m_ParentObj = go;
        UserId = info.userid;

        m_HeadImgUrl = info.icon;

        m_UserName.text = info.name;        
        m_UserLevel.text = string.Format("等级：{0}", info.LvNum);
        // A sex value of 1 shows the male icon; any other value shows the female icon.
        m_MaleIcon.SetActive(info.sex == 1);
        m_FemaleIcon.SetActive(info.sex != 1);

        DataDuanWei duan = DataCache.GetDuanWeiByScore(info.matchScore);
        if (duan != null)
        {
            m_DuanweiName.text = duan.name;
            m_DuanweiFlag.sprite = GameResMgr.Instance.GetDuanWeiFlag(duan.bType);
            m_DuanweiLevel.sprite = GameResMgr.Instance.GetDuanWeiLevel(duan.sType);
            m_DuanweiLevel.SetNativeSize();
        }

        // The URL is cleared here and set again only in the URL branch, so a row that uses a local
        // sprite, or has no icon, matches no image load.
        m_HeadImgUrl = string.Empty;

        if (info.iconIndex > -1)
        {           
            m_HeadIcon.sprite = RoleHeadImgMgr.Instance.GetLocalImg(info.iconIndex);
            m_HeadIcon.gameObject.SetActive(true);
            m_HeadIcon2.gameObject.SetActive(false);
        }
        else if (!string.IsNullOrEmpty(info.icon))
        {
            m_HeadIcon.gameObject.SetActive(false);
            m_HeadIcon2.gameObject.SetActive(false);
            m_HeadImgUrl = info.icon;
            RoleHeadImgMgr.ImgData imgData = RoleHeadImgMgr.Instance.GetImgData(m_HeadImgUrl);
            if (imgData != null)
            {
                SetHeadImg(imgData.texture);
            }
            else
            {
                // The raw image stays hidden until OnImgLoadComplete delivers the texture.
                SetHeadImg(null);
                RoleHeadImgMgr.Instance.LoadImgRequest(m_HeadImgUrl, false);
            }
        }       
    }

    private void OnImgLoadComplete(string url, Texture2D texture)
    {
        if (string.Compare(url, m_HeadImgUrl) == 0)
        {
            // Stopping the coroutines drops any pending ReplaceTexture, so only the latest texture
            // for this URL is applied.
            StopAllCoroutines();
            SetHeadImg(texture);
        }
    }

    /// <summary>
    /// A null texture hides the raw image. A real texture is assigned at the end of the frame by
    /// ReplaceTexture.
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
        yield return new WaitForEndOfFrame();
        if (texture != null)
        {
            m_HeadIcon2.texture = texture;
            m_HeadIcon2.gameObject.SetActive(true);
        }
    }

    private void OnInviteClick(GameObject go)
    {
        // Only a row filled by SetItem with a positive id sends the click.
        // UITzSelection.UITzSelectionItemClick receives it.
        if (m_ParentObj != null && UserId > 0)
        {
            m_ParentObj.SendMessageUpwards("UITzSelectionItemClick", this);
        }
    }
}
