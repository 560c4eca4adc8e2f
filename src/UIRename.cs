/*
 * Rename dialog. When editing ends, the trimmed name is clipped to a width budget. Confirm checks
 * for an empty name, sensitive words and that budget, sends the new name with the player's current
 * sex and description, and closes.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 改名
/// </summary>
public class UIRename : UIBase
{
    public InputField m_NameInput;      // 名字输入框
    public Button m_ConfirmBtn;         // 确定按钮
    public Image m_BlockCancel;         // 取消按钮
    /// <summary>
    /// Width budget: each non-ASCII char counts 2 and each ASCII char counts 1, so the limit is 7
    /// Chinese or 14 English characters.
    /// </summary>
    private static int MaxCharLength = 14;  //最大中文长度

    public override void InitWindowOnAwake()
    {
        UIId = UIId.UIRename;
        UIType = UIType.Dialog;
        m_NameInput.onEndEdit.AddListener(OnNameEndEdit);
        EventTriggerListener.Get(m_ConfirmBtn.gameObject).onClick = OnConfirmClick;
        EventTriggerListener.Get(m_BlockCancel.gameObject).onClick = OnCancelClick;
    }

    public override void OnShowBeforeAni()
    {
        m_NameInput.text = string.Empty;
    }

    /// <summary>
    /// Keeps characters until the next one would pass the budget. For example, seven Chinese
    /// characters cost 14 and are all kept. An eighth would make 16, so it is cut, as would one
    /// more ASCII letter.
    /// </summary>
    private void AdjustNameValid(string name)
    {
        name = name.Trim();
        int length = name.Length;
        string adjust = string.Empty;
        int charLength = 0;
        for (int i = 0; i < length; i++)
        {
            if (name[i] > 127)
            {
                charLength += 2;
            }
            else
            {
                charLength++;
            }
            if (charLength > MaxCharLength)
                break;
            adjust += name[i];
        }
        m_NameInput.text = adjust;
    }

    private int GetCharLength(string name)
    {
        name = name.Trim();
        int length = name.Length;
        int charLength = 0;
        for (int i = 0; i < length; i++)
        {
            if (name[i] > 127)
            {
                charLength += 2;
            }
            else
            {
                charLength++;
            }
        }
        return charLength;
    }
    private void OnNameEndEdit(string content)
    {
       AdjustNameValid(content);
    }

    private bool SensitiveCheck(string name)
    {
       return DataCache.SensetiveCheck(name);
    }

    /// <summary>
    /// The length is checked again here because the field's text may not have passed through the
    /// end-edit clipping.
    /// </summary>
    private void OnConfirmClick(GameObject go)
    {
        string name = m_NameInput.text.Trim();
        if (string.IsNullOrEmpty(name))
        {
            UIManager.Instance.ShowUI(UIId.UITips, null, new ShowUIData { m_Data = "名字不能为空" }, false, true, true, 0f);
        }
        else if (!SensitiveCheck(name))
        {
            UIManager.Instance.ShowUI(UIId.UITips, null, new ShowUIData { m_Data = "名字中含有敏感词，请重新命名" }, false, true, true, 0f);
        }
        else if (GetCharLength(name) > MaxCharLength)
        {
            UIManager.Instance.ShowUI(UIId.UITips, null, new ShowUIData { m_Data = string.Format(@"名字长度超过了{0}个中文字或{1}个英文字符,请重新命名", MaxCharLength / 2, MaxCharLength)}, false, true, true, 0f);
        }
        else
        {
            GameLogic.Instance.SetBaseInfo(0, name, PlayerSelf.Instance.m_PlayerInfo.Sex, PlayerSelf.Instance.m_PlayerInfo.Describe);
            UIManager.Instance.HideUI(UIId, null);
        }
    }

    private void OnCancelClick(GameObject go)
    {
        UIManager.Instance.HideUI(UIId, null);
    }
}
