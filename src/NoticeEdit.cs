/*
 * Loads the Notice text resource on Refresh and shows it in the assigned Text field; if the
 * resource is missing, the display stays unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeEdit : MonoBehaviour
{ 
    public Text m_NoticeDisplay;

	// Use this for initialization
	void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
        
	}

    public void Refresh()
    {
        Debug.Log("Refresh");
        TextAsset notice = Resources.Load<TextAsset>("Notice");
        if (notice != null)
        {
            string s = notice.text;
            // Turns each literal backslash-n pair into a real line break, so the resource text can
            // hold breaks as escapes.
            s = s.Replace("\\n", "\n");
            m_NoticeDisplay.text = s;
        }
    }
}
