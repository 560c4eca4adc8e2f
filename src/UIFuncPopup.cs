/*
 * Shows a small action popup for one user id and closes itself after any action. Show activates
 * it, records the id and moves the content to the point's y. The GuanZhu button shows a tip when
 * HasGuanzhu already reports the id, and otherwise sends SocialFocusOperate with operation 0 and a
 * one-element id list.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class UIFuncPopup : MonoBehaviour
{
    public Button m_BtnGuanZhu;
    public Button m_BtnSiLiao;
    public Image m_Block;
    public Transform m_ContentTr;
    /// <summary>
    /// Static, so all instances share the id from the most recent Show call.
    /// </summary>
    private static int UserId;

    void Awake()
    {
        EventTriggerListener.Get(m_BtnGuanZhu.gameObject).onClick = OnBtnGuanZhuClick;
        EventTriggerListener.Get(m_BtnSiLiao.gameObject).onClick = OnBtnSiLiaoClick;
        // Hooking press as well as click lets a touch on the block dismiss the popup as soon as it
        // goes down.
        EventTriggerListener.Get(m_Block.gameObject).onDown = OnBlockEnter;
        EventTriggerListener.Get(m_Block.gameObject).onClick = OnBlockEnter;
    }

    public void Show(int userId, Vector2 point)
    {
        gameObject.SetActive(true);
        UserId = userId;
        m_ContentTr.position = new Vector3(m_ContentTr.position.x, point.y, m_ContentTr.position.z);
    }

    private void OnBtnSiLiaoClick(GameObject go)
    {

        UIManager.Instance.ShowUI(UIId.UITips, null, new ShowUIData { m_Data = "功能暂未开放" }, false, true, true, 0f);
        gameObject.SetActive(false);
    }

    private void OnBtnGuanZhuClick(GameObject go)
    {
        if (PlayerSelf.Instance.m_PlayerInfo.Social.HasGuanzhu(UserId))
        {
            UIManager.Instance.ShowUI(UIId.UITips, null, new ShowUIData { m_Data = "已关注该玩家" }, false, true, true, 0f);
        }
        else
        {
            var uids = new System.Collections.Generic.List<int>();
            uids.Add(UserId);
            GameLogic.Instance.SocialFocusOperate(0, uids);
        }
        gameObject.SetActive(false);
    }

    private void OnBlockEnter(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
