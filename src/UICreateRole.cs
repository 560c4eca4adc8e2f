/*
 * Runs the role-creation dialog. It fills in a random name, lets the player reroll it and choose
 * male or female, and on confirm validates the name before asking GameLogic to create the role.
 * Validation rejects, in order, an empty trimmed name, a name that fails the sensitive-word check,
 * and a name whose weighted length exceeds MaxCharLength. In that weighting a character above code
 * 127 counts as two and any other as one. A rejection shows either the fading in-window tip from
 * showTips or a UITips window. The creation callback either hides the window or shows a name-taken
 * tip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class UICreateRole : UIBase
{
    public Button m_ConfirmBtn;
    public Button m_RollBtn;
    public InputField m_InputField;
    public Toggle m_MaleToggle;
    public Toggle m_FemaleToggle;
    public GameObject m_Tips;

    /// <summary>
    /// 是否创建角色后立即进入游戏
    /// </summary>
    private bool quickEnterGame = false;

    //中文字为2个长度 , 英文字为1个长度
    private static int MaxCharLength = 14;
    #region 初始化
    public override void InitWindowOnAwake()
    {
        UIId = UIId.UICreateRole;
        UIType = UIType.Dialog;
        base.InitWindowOnAwake();

        // Listeners are attached once at awake, so they persist across every later show.
        m_MaleToggle.onValueChanged.AddListener(OnMaleToggleChanged);
        m_FemaleToggle.onValueChanged.AddListener(OnFemaleToggleChanged);

        m_InputField.onValueChanged.AddListener(OnNameChanged);

        EventTriggerListener.Get(m_RollBtn.gameObject).onClick = OnRandomClick;
        EventTriggerListener.Get(m_ConfirmBtn.gameObject).onClick = OnConfirmClick;
    }

    public override void ResetUI()
    {
        base.ResetUI();
    }

    #endregion

    #region 显示界面
    public override void OnShowBeforeAni()
    {
        m_MaleToggle.isOn = true;
        m_FemaleToggle.isOn = false;

        // 14 / 2 * 5 = 35 raw characters. This is looser than the weighted limit, which only
        // OnConfirmClick enforces.
        m_InputField.characterLimit = MaxCharLength / 2 * 5;

        // Unlike a reroll, this initial random name is not passed through AdjustNameValid.
        m_InputField.text = DataCache.getRandomName(); ;

        m_Tips.SetActive(false);
        quickEnterGame = false;
        ShowUIData data = m_ShowData as ShowUIData;
        if (data != null)
        {
            // The flag becomes true only when the data's string form equals Global.TrueString. Any
            // other data leaves it false.
            quickEnterGame = data.m_Data.ToString().Equals(Global.TrueString) ? true : false;
        }
    }

    public override void OnShowAfterAni()
    {
        base.OnShowAfterAni();
    }

    #endregion

    void OnNameChanged(string name)
    {
    }

    /// <summary>
    /// 获取字符实际长度
    /// </summary>
    int GetCharLength(string name)
    {
        // Trimming first means leading and trailing spaces do not count toward the length.
        name = name.Trim();
        int realLen = name.Length;
        int resultLen = 0;
        for (int i = 0; i < realLen; i++)
        {
            // For example, two characters above 127 plus "ab" give 2+2+1+1 = 6.
            if (name[i] > 127) // 大于127可理解为双字节字符，中文
            {
                resultLen += 2;
            }
            else
            {
                resultLen += 1;
            }
        }
        return resultLen;
    }

    void AdjustNameValid(string name)
    {
        name = name.Trim();
        int realLen = name.Length;
        string newName = string.Empty;
        int resultLen = 0;
        for (int i = 0; i < realLen; i++)
        {
            if (name[i] > 127)
            {
                resultLen += 2;
            }
            else
            {
                resultLen += 1;
            }

            // The loop stops before the character that would push the total past 14, so a wide
            // character is dropped rather than allowed to overshoot. For example, 13 ASCII
            // characters followed by one wide character would reach 15, so only the 13 are kept.
            if (resultLen > MaxCharLength)
            {
                break;
            }
            newName += name[i];
        }
        m_InputField.text = newName;
    }

    void OnMaleToggleChanged(bool isOn)
    {
    }

    void OnFemaleToggleChanged(bool isOn)
    {
    }

    void OnRandomClick(GameObject go)
    {
        string name = DataCache.getRandomName(); ;

        //根据字符长度再设置名称
        AdjustNameValid(name);
    }

    void OnConfirmClick(GameObject go)
    {
        // The trimmed text is what gets validated and sent, so surrounding spaces never reach
        // CreateRole.
        string name = m_InputField.text.Trim();

        if (string.IsNullOrEmpty(name))
        {
            StartCoroutine(showTips("名字不能为空"));
            return;
        }

        //敏感词检测
        if (!SensitiveCheck(name))
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData() { m_Data = "名字中含有敏感词，请重新命名" });

            return;
        }
        
        // This weighted check is what actually enforces 7 wide or 14 narrow characters. The input
        // field's own limit is looser.
        if (GetCharLength(name) > MaxCharLength)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData() { m_Data = string.Format("名字长度超过了{0}个中文字或{1}个英文字符,请重新命名", MaxCharLength / 2, MaxCharLength) });
            return;
        }

        // Only the male toggle is read. If it is off, sex is 2 regardless of the female toggle.
        int sex = m_MaleToggle.isOn ? 1 : 2;
        GameLogic.Instance.CreateRole(name, OnCreateRoleCallback, sex);
    }

    bool SensitiveCheck(string name)
    {
        return DataCache.SensetiveCheck(name);
    }

    void OnCreateRoleCallback(bool result)
    {
        if (result)
        {
            //创建成功后，隐藏该界面
            SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId);

        }
        else
        {
            StartCoroutine(showTips("这么好的名字已经有人叫了"));
        }
    }

    /// <summary>
    /// The tip fades in over 0.4 s, then fades out over 0.8 s, and stays active at alpha 0
    /// afterwards.
    /// </summary>
    IEnumerator showTips(string content)
    {
        m_Tips.gameObject.SetActive(true);
        Text label = m_Tips.GetComponentInChildren<Text>();
        label.text = content;

        CanvasGroup group = m_Tips.GetComponent<CanvasGroup>();
        group.alpha = 0.0f;
        float sumTime = 0.4f;
        float timer = sumTime;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            // lerpV grows from 0 to 1 while the lerp starts from the current alpha, so the fade
            // speeds up. Once the timer passes 0, lerpV reaches at least 1, which Lerp clamps, so
            // alpha lands exactly on its target.
            float lerpV = 1 - timer / sumTime;
            group.alpha = Mathf.Lerp(group.alpha, 1, lerpV);
            yield return new WaitForEndOfFrame();
        }
        sumTime = 0.8f;
        timer = sumTime;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            float lerpV = 1 - timer / sumTime;
            group.alpha = Mathf.Lerp(group.alpha, 0, lerpV);
            yield return new WaitForEndOfFrame();
        }
    }
}
