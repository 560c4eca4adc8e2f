/*
 * Shows an invite from another user and reports whether it was accepted. The inviter's id comes
 * from the show data; after the opening animation their short info is taken from RoleInfoHandle's
 * cache or requested, and the reply arrives through a static event subscribed while the object is
 * enabled. RefreshInfo fills the name, rank, gender and head picture, which is either a local
 * sprite chosen by index or a remote texture loaded by URL through RoleHeadImgMgr. Ok and Cancel
 * both hide the window, and DealCallback passes the chosen bool to the caller.
 */
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 受邀方对话框
/// </summary>
public class UIInvite:UIBase
{
    public Button m_BtnOk;
    public Button m_BtnCancel;
    public Image m_HeadIcon;
    public RawImage m_HeadIcon2;
    public Text m_TxtName;
    public Text m_TxtDuanwei;
    public GameObject m_MaleIcon;
    public GameObject m_FemaleIcon;
    public GameObject m_InfoPanel;

    bool m_IsOk = false;
    int m_InviteUserId = 0;
    /// <summary>
    /// URL of the head picture this dialog is waiting for; it is empty when a local picture is
    /// used, so unrelated load events are ignored.
    /// </summary>
    string m_HeadUrl = string.Empty;  // 玩家图片

    public override void InitWindowOnAwake() 
    {
        UIId = UIId.UIInvite;
        UIType = UIType.SystemDlg;
        EventTriggerListener.Get(m_BtnOk.gameObject).onClick = OnOk;
        EventTriggerListener.Get(m_BtnCancel.gameObject).onClick = OnCancel;
    }

    /// <summary>
    /// 显示之前
    /// </summary>
    public override void OnShowBeforeAni()
    {
        m_IsOk = false;
        m_InfoPanel.SetActive(false);

        ShowUIData showData = m_ShowData as ShowUIData;
        if (showData != null)
        {
            // The show data must hold the inviter's id as an int; without data the id is 0 and
            // nothing is loaded.
            m_InviteUserId = (int)showData.m_Data;
        }
        else
        {
            m_InviteUserId = 0;
        }

        m_HeadUrl = string.Empty;
    }

    /// <summary>
    /// 显示之后
    /// </summary>
    public override void OnShowAfterAni()
    {
        // With id 0 no info is looked up, so the info panel stays hidden.
        if (m_InviteUserId > 0)
        {
            RoleInfoHandle.ShortInfo info = RoleInfoHandle.Instance.GetTargetInfo(m_InviteUserId);
            if (info != null)
            {
                RefreshInfo(info);
            }
            else
            {
                // The reply comes back through OnInfoLoadComplete.
                RoleInfoHandle.Instance.ReqInfo(m_InviteUserId);
            }
        }
    }

    /// <summary>
    /// 图片读取完成
    /// </summary>
    private void OnImgLoadComplete(string url, Texture2D texture)
    {
        // Only a load for the URL currently awaited is applied; an empty URL never matches.
        if (string.Compare(url, m_HeadUrl) == 0 && !string.IsNullOrEmpty(url))
        {
            SetHeadImg(texture);
        }
    }

    /// <summary>
    /// 简短信息读取完成
    /// </summary>
    /// <param name="info"></param>
    private void OnInfoLoadComplete(int id, RoleInfoHandle.ShortInfo info)
    {
        // Replies for other users, which may arrive for any request, are ignored.
        if (id == m_InviteUserId && info != null)
        {
            RefreshInfo(info);
        }
    }

    /// <summary>
    /// 刷新玩家信息
    /// </summary>
    /// <param name="info"></param>
    private void RefreshInfo(RoleInfoHandle.ShortInfo info)
    {
        m_TxtName.text = info.RoleName;
        DataDuanWei data = DataCache.GetDuanWeiByScore(info.MatchScore);
        if (data != null)
        {
            // If no rank matches the score, the rank text keeps its previous value.
            m_TxtDuanwei.text = data.name;
        }

        m_MaleIcon.SetActive(info.IsMale);
        m_FemaleIcon.SetActive(!info.IsMale);

        m_HeadUrl = string.Empty;
        // Both pictures start hidden so only the one chosen below is shown.
        m_HeadIcon.gameObject.SetActive(false);
        m_HeadIcon2.gameObject.SetActive(false);
        if (info.HeadImgIndex >= 0)
        {
            m_HeadIcon.sprite = RoleHeadImgMgr.Instance.GetLocalImg(info.HeadImgIndex);
            m_HeadIcon.gameObject.SetActive(true);
        }
        else
        {
            m_HeadUrl = info.HeadImgUrl;
            RoleHeadImgMgr.ImgData imgData = RoleHeadImgMgr.Instance.GetImgData(m_HeadUrl);
            if (imgData != null)
            {
                SetHeadImg(imgData.texture);
            }
            else
            {
                // Until the remote texture arrives the raw image stays hidden; OnImgLoadComplete
                // shows it later.
                SetHeadImg(null);
                RoleHeadImgMgr.Instance.LoadImgRequest(m_HeadUrl, false);
            }
        }

        m_InfoPanel.SetActive(true);
    }

    /// <summary>
    /// 替换图片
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

    /// <summary>
    /// 替换图片
    /// </summary>
    private System.Collections.IEnumerator ReplaceTexture(Texture2D texture)
    {
        yield return new WaitForEndOfFrame();  // 先等待渲染结束，后设置图片(此处为解决图片偶尔不现实的问题)
        if (texture != null)
        {
            m_HeadIcon2.texture = texture;
            m_HeadIcon2.gameObject.SetActive(true);
        }
    }

    void OnEnable()
    {
        // Static events are subscribed only while enabled, so a hidden dialog does not react to
        // replies.
        RoleInfoHandle.onShortInfoComplete += OnInfoLoadComplete;
        RoleHeadImgMgr.onImgLoadComplete += OnImgLoadComplete;
    }

    void OnDisable()
    {
        RoleInfoHandle.onShortInfoComplete -= OnInfoLoadComplete;
        RoleHeadImgMgr.onImgLoadComplete -= OnImgLoadComplete;
    }

    private void OnOk(GameObject go)
    {
        m_IsOk = true;
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId);
    }

    private void OnCancel(GameObject go)
    {
        m_IsOk = false;
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId);
    }

    public override void DealCallback()
    {
        if (m_Callback != null)
        {
            // The caller receives true only when Ok was pressed; Cancel or any other close leaves
            // it false.
            CallbackData data = new CallbackData() { m_UIId = base.UIId, m_Data = m_IsOk };
            m_Callback(data);
        }
    }
}
