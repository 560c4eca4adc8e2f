/*
 * Holds the current interface language as static state and notifies listeners when it changes.
 * RegistLanguages must add a language before ChangeToLanguage accepts it. Switching to an
 * unregistered language, or to the one already current, does nothing and raises no event. The
 * starting language is Language.Ch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 提供了一个本地化管理器
/// </summary>
public class LocalizationManager
{
    #region delegate
    public delegate void OnLocalizeCallback();
    #endregion

    #region static
    private static List<string> SupportLanguages = new List<string>();
    private static string currentLanguage = Language.Ch;
    #region implementation
    /// <summary>
    /// 提供需要支持的语言列表
    /// </summary>
    /// <param name="languages"></param>
    public static void RegistLanguages(string[] languages)
    {
        if (languages == null || languages.Length <= 0)
        {
            return;
        }
        for (int i = 0; i < languages.Length; i++)
        {
            // Names are added without a duplicate check; Contains in ChangeToLanguage works the
            // same either way.
            SupportLanguages.Add(languages[i]);
        }
    }
    /// <summary>
    /// 语言切换
    /// </summary>
    /// <param name="language"></param>
    public static void ChangeToLanguage(string language)
    {
        // For example, moving from Chinese to a registered English raises OnLocalizeEvent once,
        // and asking for Chinese while it is already current raises nothing.
        if (SupportLanguages.Contains(language) && string.Compare(currentLanguage, language) != 0)
        {
            currentLanguage = language;

            //通知所有的
            if (OnLocalizeEvent != null)
            {
                OnLocalizeEvent.Invoke();
            }
        }
    }



    /// <summary>
    /// 当前语言
    /// </summary>
    public static string CurrentLanguage { get { return currentLanguage; } }

    #endregion
    #endregion
    #region event
    public static event OnLocalizeCallback OnLocalizeEvent;
    #endregion

}

/// <summary>
/// String keys for the languages, used as values of currentLanguage.
/// </summary>
public class Language
{
    /// <summary>
    /// 中文
    /// </summary>
    public const string Ch = "Chinese";

    /// <summary>
    /// 英文
    /// </summary>
    public const string En = "English";
}
