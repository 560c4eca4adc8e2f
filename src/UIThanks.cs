/*
 * Shows a scrollable list of credited names in a dialog with an opening animation. The entries are
 * created from Names the first time the window is shown. Later shows find children under
 * m_ItemRoot and only scroll the content back to its start.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class UIThanks : UIBase
{
    public GameObject m_UITextPrefab;
    public Button m_CloseBtn;
    public RectTransform m_ItemRoot;
    public ScrollRect m_Sr;
    public Image m_Block;
    public GameObject m_Panel;
    private readonly string[] Names = new string[]
    {
        "玩家甲",
        "玩家乙",
        "玩家丙          ♜",
        "玩家丁",
        "玩家戊",
        "10*****000"
    };

    public override void InitWindowOnAwake()
    {
        UIId = UIId.UIThanks;
        UIType = UIType.Dialog;
        EventTriggerListener.Get(m_CloseBtn.gameObject).onClick = OnCloseClick;
    }

    public override void OnShowBeforeAni()
    {
        UIBaseAni ani = UIBaseAni.Get(gameObject);
        ani.SetBlockAndPanel(m_Block, m_Panel);
        ani.Play(true);

        // Existing children mean the entries were built earlier, so they are not created twice.
        int count = m_ItemRoot.childCount;
        if (count > 0)
        {
            m_Sr.content.anchoredPosition = Vector2.zero;
        }
        else
        {
            count = Names.Length;
            for (int i = 0; i < count; i++)
            {
                GameObject go = GameObject.Instantiate(m_UITextPrefab);
                RectTransform rt = go.GetComponent<RectTransform>();
                rt.SetParent(m_ItemRoot);
                rt.anchoredPosition3D = Vector3.zero;
                rt.localScale = Vector3.one;
                rt.localEulerAngles = Vector3.zero;

                // An entry whose prefab has no Text child stays blank.
                Text text = go.transform.GetComponentInChildren<Text>();
                if (text != null)
                {
                    text.text = Names[i];
                }
            }
        }
    }
    #region OnClick
    private void OnCloseClick(GameObject go)
    {
        UIManager.Instance.HideUI(UIId.UIThanks);
    }
    #endregion
}
