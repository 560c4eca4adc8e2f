/*
 * Acts as an on-screen log on the same object's Text. Log appends each message on a new line, and
 * the text is emptied whenever the object is enabled or the clean button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestPrint : MonoBehaviour {
	
	public Button m_CleanBtn;
	
	private Text m_TestPrint;
	private string m_Content;

    void Awake() 
    {
		// Awake runs before the first OnEnable, so m_TestPrint is set before OnEnable writes to
		// it.
		m_TestPrint = this.GetComponent<Text>();
	}
	
	void OnEnable()
    {
		m_Content = string.Empty;
		m_TestPrint.text = m_Content;
	}

	public void Log(string content)
    {
		m_Content = string.Format("{0}\n{1}", m_Content, content); 
		m_TestPrint.text = m_Content;
	}
	
	public void OnCleanBtn()
    {
		m_Content = string.Empty;
		m_TestPrint.text = m_Content;
	}
}
