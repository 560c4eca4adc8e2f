/*
 * Displays one chat message: sender name, text, send time and a head image taken from a local
 * sprite index, a downloaded texture or a default sprite. SetItem fills the item, and a null
 * message marks it invalid so its touch area ignores clicks. While enabled, the item listens for
 * finished downloads and accepts only the one whose URL it currently expects. A valid click is
 * forwarded to the owning window by SendMessage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game;
using UIFramework;

public class UITalkViewItem : MonoBehaviour
{
    public Text m_TxtName;
    public Text m_TxtContent;
    public Text m_TxtTime;
    public Image m_HeadIcon1;
    public RawImage m_HeadIcon2;
    public GameObject m_MaleIcon;
    public GameObject m_FemaleIcon;
    public Image m_Touch;
    public Transform m_PopupPoint;
    public int UserId { get; private set; }

    private GameObject m_ParentObj;
    private bool m_Valid;
    private string m_HeadImgUrl;
    private static Dictionary<int, UserRole> RoleMap = new Dictionary<int, UserRole>();

    void Awake()
    {
        EventTriggerListener.Get(m_Touch.gameObject).onClick = OnTouchClick;
    }

    public void SetItem(GameObject belong, TalkData data)
    {
        m_ParentObj = belong;
        // m_Valid gates OnTouchClick; with null data, the earlier text and images stay as they
        // were.
        m_Valid = data != null;
        if (!m_Valid)
        {
            return;
        }

        UserId = data.UserId;
        m_TxtName.text = data.RoleName;
        m_TxtContent.text = data.Content;
        // For example, 9:05:03 shows as "09:05:03".
        m_TxtTime.text = string.Format("{0:00}:{1:00}:{2:00}", data.SendTime.Hour,
            data.SendTime.Minute, data.SendTime.Second);
        m_MaleIcon.SetActive(false);
        m_FemaleIcon.SetActive(false);
        m_HeadIcon2.texture = null;
        // Clearing the expected URL first means a recycled item ignores a download still pending
        // for its previous message.
        m_HeadImgUrl = string.Empty;
        if (data.HeadImgIndex >= 0)
        {
            m_HeadIcon1.sprite = RoleHeadImgMgr.Instance.GetLocalImg(data.HeadImgIndex);
            m_HeadIcon1.gameObject.SetActive(true);
            m_HeadIcon2.gameObject.SetActive(false);
        }
        else if (!string.IsNullOrEmpty(data.HeadImg))
        {
            //需要下载
            m_HeadImgUrl = data.HeadImg;
            m_HeadIcon1.gameObject.SetActive(false);
            RoleHeadImgMgr.ImgData imgData = RoleHeadImgMgr.Instance.GetImgData(m_HeadImgUrl);
            if (imgData != null)
            {
                SetHeadImg(imgData.texture);
            }
            else
            {
                // On a cache miss the image stays hidden until OnImgLoadComplete delivers the
                // matching texture.
                SetHeadImg(null);
                RoleHeadImgMgr.Instance.LoadImgRequest(m_HeadImgUrl, (PlayerSelf.Instance.m_PlayerInfo.UserId == UserId));
            }
        }
        else
        {
            m_HeadIcon1.sprite = RoleHeadImgMgr.Instance.GetLocalImg(0);
            m_HeadIcon1.gameObject.SetActive(true);
            m_HeadIcon2.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        RoleHeadImgMgr.onImgLoadComplete += OnImgLoadComplete;
    }

    private void OnDisable()
    {
        RoleHeadImgMgr.onImgLoadComplete -= OnImgLoadComplete;
    }

    /// <summary>
    /// 头像下载完成
    /// </summary>
    private void OnImgLoadComplete(string url, Texture2D texture)
    {
        // Every enabled item receives every finished download; only the URL set by the latest
        // SetItem is taken.
        if (string.Compare(url, m_HeadImgUrl) == 0)
        {
            SetHeadImg(texture);
        }
    }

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

    /// <summary>
    /// 解决MaterialPropertyBlock绑定问题
    /// </summary>
    private System.Collections.IEnumerator ReplaceTexture(Texture2D texture)
    {
        yield return new WaitForEndOfFrame();
        if (texture != null)
        {
            m_HeadIcon2.gameObject.SetActive(true);
            m_HeadIcon2.texture = texture;
        }
    }

    #region OnClick

    private void OnTouchClick(GameObject go)
    {
        if (!m_Valid)
        {
            return;
        }

        // Calls a method named OnTalkViewItemClick on any component of the owner, private ones
        // included, and passes this item; if no such method exists, nothing happens.
        m_ParentObj.SendMessage("OnTalkViewItemClick", this, SendMessageOptions.DontRequireReceiver);
    }

    #endregion
}
