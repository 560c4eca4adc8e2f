/*
 * Holds one scrolling message's text. SetItem sets its content, size and color. Length reports the
 * text's preferred width, which UIDanMu uses to tell when the item has left the frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 单条弹幕
/// </summary>
public class UIDanMuItem : MonoBehaviour
{
    public Text m_TxtContent;

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetItem(string content, int fontSize, Color fontColor)
    {
        m_TxtContent.text = content;
        m_TxtContent.fontSize = fontSize;
        m_TxtContent.color = fontColor;
    }

    public float Length
    {
        get { return m_TxtContent.preferredWidth; }
    }
}
