/*
 * Test component that opens the ShareSDK platform list with a fixed text-only share and prints the
 * result for success, failure or cancel.
 */
using UnityEngine;
using System.Collections;
using cn.sharesdk.unity3d;

public class BF_Sharesdk_test : MonoBehaviour {

    public ShareSDK ssdk;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void share()
    {
        Debug.Log("crazy share");
        ShareContent content = new ShareContent();
        content.SetText("this is a test string.");
        content.SetTitle("test title");
        content.SetShareType(ContentType.Text);
        // The handler is assigned before the list is shown so that the result of this share
        // reaches ShareResultHandler. The list is then shown with x and y of 100.
        ssdk.shareHandler = ShareResultHandler;

        ssdk.ShowPlatformList(null, content, 100, 100);
    }

    void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // On success, prints the result table as JSON. On failure, prints its error_code and
        // error_msg entries. On cancel, prints a notice.
        if (state == ResponseState.Success)
        {
            print("share result :");
            print(MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
}
