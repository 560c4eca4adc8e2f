/*
 * Hands a URL string to a native iOS function linked into the app binary, and keeps a static
 * instance that survives scene loads.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class BF_OtherMgr : MonoBehaviour {

	[DllImport("__Internal")]
	private static extern void BF_OC_Other_GoToUrl(string url);


	private static BF_OtherMgr s_instance = null;
	public static BF_OtherMgr instance
	{
		get { 
			// Stays null until some instance's Start has run; gotoUrl is static and does not need
			// it.
			return s_instance;
		}
	}


	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (this.gameObject);
		s_instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static void gotoUrl(string url)
	{
		BF_OC_Other_GoToUrl (url);
	}
}
