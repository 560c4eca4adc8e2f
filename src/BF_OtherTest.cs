/*
 * Gives a public method that opens one fixed address through BF_OtherMgr's native URL call.
 */
using UnityEngine;

public class BF_OtherTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void gotourl()
	{
		BF_OtherMgr.gotoUrl ("www.baidu.com");
	}
}
