/*
 * Friend dialog: on every show it registers the four tab toggles and the buttons, then encodes the
 * player's GeneralizeAddr as a QR code whose texture lands in QRImage when the encoder finishes.
 * Each toggle shows its own content panel while on and hides it while off.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class UIFriend : UIBase
{
	public Toggle toggleFriend;
	public Toggle toggleInvitation;
	public Toggle toggleFriendList;
	public Toggle toggleAddFriend;

	public Button btnClose;
	public Button btnCopy;
	public Button btnShare;
	public Text TxtURL;
	public Text TxtInviteTimesDay;
	public Text TxtInviteTimesSum;

	public RectTransform ContentFriend;
	public RectTransform ContentInvitation;
	public RectTransform ContentFriendList;
	public RectTransform ContentAddFriend;

	public  RawImage QRImage;

	public	QRCodeEncodeController	e_qrController;

	public override void InitWindowOnAwake()
	{
		base.InitWindowOnAwake();
		UIId = UIId.UIFriend;
		UIType = UIType.Dialog;
	}
	
	public override void DoShowUI( Callback callback = null, ShowUIData data = null, bool playAni = true )
	{
		// SetListener runs after the base show on every DoShowUI call, so the QR code is encoded
		// again each time the dialog opens.
		base.DoShowUI( callback, data, playAni );
		SetListener();
	}

	void Start()
	{

	}

	// 创建二维码完毕
	private void qrEncodeFinished( Texture2D tex )
	{
		// A null texture or an unassigned image leaves the current texture unchanged.
		if( tex != null && QRImage != null )
		{
			QRImage.texture = tex;
		}
	}

	/// <summary>
	/// 设置监听
	/// </summary>
	void SetListener()
	{
		// Listeners are removed before being added, so repeated shows register each handler only
		// once.
		toggleAddFriend.onValueChanged.RemoveListener(OnToggleAddFriend);
		toggleFriend.onValueChanged.RemoveListener(OnToggleFriend);
		toggleInvitation.onValueChanged.RemoveListener(OnToggleInvitation);
		toggleFriendList.onValueChanged.RemoveListener(OnToggleFriendList);
		toggleAddFriend.onValueChanged.AddListener(OnToggleAddFriend);
		toggleFriend.onValueChanged.AddListener(OnToggleFriend);
		toggleInvitation.onValueChanged.AddListener(OnToggleInvitation);
		toggleFriendList.onValueChanged.AddListener(OnToggleFriendList);

		EventTriggerListener.Get(btnClose.gameObject).onClick = OnClose;
		EventTriggerListener.Get(btnCopy.gameObject).onClick = OnCopy;
		EventTriggerListener.Get(btnShare.gameObject).onClick = OnShare;

		// The same remove-then-add order keeps qrEncodeFinished subscribed only once on the
		// encoder event.
		e_qrController.e_QREncodeFinished -= qrEncodeFinished;
		e_qrController.e_QREncodeFinished += qrEncodeFinished;
        
		string add = PlayerSelf.Instance.m_PlayerInfo.GeneralizeAddr;

		// The address is logged before encoding.
		CLogger.Log("add:" + add, false);
		e_qrController.Encode( add  );
	}

	void OnClose( GameObject go )
	{
		SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIFriend);
	}

	void OnShare( GameObject go )
	{
		
	}

	void OnCopy( GameObject go )
	{

	}

	void OnToggleFriend( bool isOn )
	{
		// The panel simply follows isOn; each toggle controls only its own panel.
		if( isOn )
		{
			ContentFriend.gameObject.SetActive( true );
		}
		else
		{
			ContentFriend.gameObject.SetActive( false );
		}
	}

	void OnToggleInvitation( bool isOn )
	{
		if( isOn )
		{
			ContentInvitation.gameObject.SetActive( true );
		}
		else
		{
			ContentInvitation.gameObject.SetActive( false );
		}
	}

	void OnToggleFriendList( bool isOn )
	{
		if( isOn )
		{
			ContentFriendList.gameObject.SetActive( true );
		}
		else
		{
			ContentFriendList.gameObject.SetActive( false );
		}
	}

	void OnToggleAddFriend( bool isOn )
	{
		if( isOn )
		{
			ContentAddFriend.gameObject.SetActive( true );
		}
		else
		{
			ContentAddFriend.gameObject.SetActive( false );
		}
	}
}
