/*
 * Loads advertising and social-login settings for each platform from a bundled JSON text resource
 * into AdConfig records, and serves the one for the running platform. getInstance creates a
 * GameObject holding the manager on first use and runs init once. init parses the resource as a
 * list: the first entry becomes the default and the second, if present, the Android one. getConfig
 * then picks between the two by platform.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// AdConfig
/// </summary>
[System.Serializable]
public class AdConfig
{
	public string bundleIdentifier;

	public string ktAppKey;
	public string ktAppSecret;
	public string qjAppKey;
	public string ssAppKey;

	public bool qqEnable;
	public string qqAppId;
	public string qqAppKey;
	public string qqAuthType;

	public bool wechatEnable;
	public string wechatAppId;
	public string wechatAppSecret;

	public string tdAppId;
	public string tdChannelId;

	public int yvGameId;

	public bool adUseAdmob;
	public bool adUseInmobi;
	public bool adUseGdt;
	public bool adUseCrazy;
	public bool adUseUnity;
	public bool adUseBaidu;

	public string adInmobiAccountId;
	public string adGdtAppKey;
	public string adUnityGameId;
	public string adBaiduAppId;

	/// <summary>
	/// 隐私政策
	/// </summary>
	public string[] adPolicyContent;

	/// <summary>
	/// 视频优先级列表
	/// </summary>
	public string[] adVideoPriority;

	/// <summary>
	/// 插屏优先级列表
	/// </summary>
	public string[] adIntertitialPriority;

	/// <summary>
	/// banner优先级列表
	/// </summary>
	public string[] adBannerPriority;

	/// <summary>
	/// 开屏优先级列表
	/// </summary>
	public string[] adSplashPriority;

	/// <summary>
	/// 每次打开这次游戏展示的广告个数
	/// </summary>
	public int adCount;

	public string[] admobRequest;
	public string[] inmobiRequest;
	public string[] gdtRequest;
	public string[] unityadsRequest;
    public string[] baiduRequest;
}

public class BF_AllInOneMgr : MonoBehaviour {

	private AdConfig m_config;
	private AdConfig m_configAndroid;

	// 总配置
	public TextAsset m_adConfigText;

	private static BF_AllInOneMgr s_instance = null;
	/// <summary>
	/// Double-checked locking: the outer null test skips the lock once the instance exists, and the
	/// inner test stops two racing callers from each creating a GameObject.
	/// </summary>
	private static readonly object lockHelper = new object();
	public static BF_AllInOneMgr getInstance()
	{
		if (s_instance == null) {
			lock (lockHelper) {
				if (s_instance == null) {
					GameObject go = new GameObject ("BF_AllInOneMgr");
					s_instance = go.AddComponent<BF_AllInOneMgr>();

					// 初始化对象
					s_instance.init();
				}
			}
		}
		return s_instance;
	}

	// 目前只有android和ios
	public AdConfig getConfig()
	{
		if (Application.platform == RuntimePlatform.Android) {
			// Null when the resource held only one entry, so Android callers then get null rather
			// than the first entry.
			return this.m_configAndroid;
		} else {
			return this.m_config;
		}
		
	}

	public void Awake ()
	{
	}

	/// <summary>
	/// 初始化方法
	/// </summary>
	void init()
	{
		// Replaces any TextAsset assigned in the inspector with the resource named AdConfig.
		m_adConfigText = (TextAsset)Resources.Load("AdConfig", typeof(TextAsset));
		Debug.Log ("crazy aio init:" + m_adConfigText.text);
		// The JSON must be an array, and element position alone decides which record is the
		// default and which is the Android one.
		List<AdConfig> configList = JsonConvert.DeserializeObject<List<AdConfig>>(m_adConfigText.text);

		m_config = configList [0];
		if (configList.Count > 1) {
			m_configAndroid = configList [1];
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
