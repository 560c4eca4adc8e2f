/*
 * Wraps calls into the current Android activity through Unity's Java bridge and turns the
 * activity's replies into C# callbacks. Start fetches the activity, registers this object's name
 * and the _Callback method with it, then raises onInitComplete. Every other method needs Start to
 * have run first, because until then the activity field is null. The observer and picture methods
 * each store one callback and ask the activity to start; replies arrive later as JSON strings in
 * _Callback, which picks the stored callback by the message's type code.
 */
using UnityEngine;
using System;
using System.Collections;

public class SampleTools : MonoBehaviour {
    private Action<bool, string> onPictureSelected;
    private Action<ScreenState> onScreenStateChanged;
    private Action<NetworkState> onNetworkStateChanged;
    public static SampleTools Instance = null;
    public static event Action onInitComplete;
    private AndroidJavaObject tools;

    void Awake() 
    {
        // Keeping the object across scene loads lets native replies keep reaching _Callback after
        // a scene change.
        DontDestroyOnLoad(this);
        Instance = this;
    }

    void Start () 
    {
        if (tools == null) {
            AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            tools = jc.GetStatic<AndroidJavaObject> ("currentActivity");
        }
        // The native side gets the game object name and method name so it can send messages back
        // by name; renaming either stops all callbacks.
        tools.Call ("Init", gameObject.name, "_Callback");
        if (onInitComplete != null) {
            onInitComplete ();
        }
    }

    public string GetTDChannelId() {
        return tools.Call<string>("GetTDChannelID");
    }

    public void Vibrate(int time) {
        tools.Call("Vibrate", time.ToString());
    }

    public long GetMobileRxBytes() {
        return tools.Call<long>("GetMobileRxBytes");
    }

    public long GetMobileTxBytes() {
        return tools.Call<long>("GetMobileTxBytes");
    }

    public void OpenWeb(string url) {
        tools.Call("OpenWeb", url);
    }

    public void SelectPic(Action<bool, string> callback = null) {
        // Replaces any earlier callback rather than adding to it; the two observer starters behave
        // the same way.
        onPictureSelected = callback;
        tools.Call("SelectPic");
    }

    public void CopyToClipboard(string content) {
        tools.Call("copyTextToClipboard", content);
    }

    public string ParseFromClipboard() {
        return tools.Call<string>("getTextFromClipboard");
    }

    public bool JoinQQGroup(string key) {
        return tools.Call<bool>("JoinQQGroup", key);
    }

    public void StartScreenObserver(Action<ScreenState> callback) {
        onScreenStateChanged = callback;
        tools.Call("StartScreenObserver");
    }

    public void EndScreenObserver() {
        onScreenStateChanged = null;
        tools.Call("EndScreenObserver");
    }

    public void StartNetworkObserver(Action<NetworkState> callback) {
        onNetworkStateChanged = callback;
        tools.Call("StartNetworkObserver");
    }

    public void EndNetworkObserver() {
        onNetworkStateChanged = null;
        tools.Call("EndNetworkObserver");
    }

    public void _Callback(string msg) {
        Debug.Log("Received msg = " + msg);
        Hashtable msgData = (Hashtable)MiniJSON.jsonDecode (msg);
        if (msgData == null || msgData.Count <= 0) {
            return;
        }
        Hashtable data = (Hashtable)msgData ["data"];
        if (data == null || data.Count <= 0) {
            return;
        }
        // A message needs a non-empty data table and a type code: 101 goes to the screen callback,
        // 102 to the network callback and 103 to the picture callback with the path; other codes
        // are ignored.
        int type = Convert.ToInt32(msgData ["type"]);
        switch (type) {
            case 101:
                if (onScreenStateChanged != null) {
                    int state = Convert.ToInt32(data ["state"]);
                    onScreenStateChanged (((ScreenState)state));
                }
                break;
            case 102:
                if (onNetworkStateChanged != null) {
                    int state = Convert.ToInt32(data ["state"]);
                    onNetworkStateChanged (((NetworkState)state));
                }
                break;
            case 103:
                if (onPictureSelected != null) {
                    string path = Convert.ToString(data ["path"]);
                    onPictureSelected (true, path);
                }
                break;
        }

    }
}
