/*
 * Lets the user pan and pinch-zoom a locally stored picture behind a fixed square frame, then
 * saves the framed part of the screen as a JPEG and reports its path. Showing resets all state
 * and, if the screen is not portrait, forces portrait and lets Update wait for the rotation before
 * DoRealStart sizes the frame and mask bars and starts the SetContent load. Gestures and Confirm
 * work only in FreeAction, which a successful load enters. Every exit goes through
 * ExitAfterOrient, which restores the game orientation before hiding, and DealCallback passes
 * m_SavedFile to the caller.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UIFramework;


/// <summary>
/// 剪切图片
/// </summary>
public class UIImageClip : UIBase
{
	/// <summary>
	/// Window phase: Rotate waits for portrait, Loading covers frame setup and image load,
	/// FreeAction accepts gestures, and ClipAndSave and Exit block further input and button
	/// handling.
	/// </summary>
	private enum UIState {
		None = 0,
		Rotate,
		Loading,
		FreeAction,
		ClipAndSave,
		Exit,
	}
	
	/// <summary>
	/// Gesture phase for Update: None ignores input, TouchIn means the pointer is inside the touch
	/// area but no positions are recorded yet, and One or Two mean the last-touch fields hold the
	/// previous frame's finger positions.
	/// </summary>
	private enum TouchState {
		None = 0,
		TouchIn,
		One,
		Two,
	}
		
	public RawImage m_ContentImg;  // 图片
	public Image m_FrameMask;
	public RectTransform m_FrameLeft;
	public RectTransform m_FrameTop;
	public RectTransform m_FrameRight; 
	public RectTransform m_FrameBottom;
	public Image m_Touch;
	public Button m_CancelBtn;
	public Button m_ConfirmBtn;
	public GameObject m_Cover;
	
	/// <summary>
	/// Path of the written JPEG, returned by DealCallback; it stays empty when the user cancels,
	/// the load fails or the write throws.
	/// </summary>
	private string m_SavedFile = string.Empty;
	
	private RectTransform m_ContentRt;
	/// <summary>
	/// Uniform scale of the content, kept equal to its localScale, because rect sizes used for
	/// clamping are unscaled.
	/// </summary>
	private float m_ContentScale;
	
	private string m_ImagePath;
		
	private float m_CanvasWidth;
	private float m_CanvasHeight;
	
	private RectTransform m_FrameRt;
	/// <summary>
	/// Side of the square frame in canvas units, also the divisor that turns a change in pinch
	/// distance into a change in scale.
	/// </summary>
	private int m_FrameSize;
	
	/// <summary>
	/// Upper bound for m_ContentScale; the lower bound is 1, so an image sized by AdjustContent to
	/// cover the frame can never shrink inside it.
	/// </summary>
	private static float MAX_SCALE = 4.0f;

	private UIState m_CurrentState = UIState.None;	
	private ScreenOrientation m_OldOrientation;
	
	public override void InitWindowOnAwake() {
		UIId = UIId.UIImageClip;
		UIType = UIType.SystemDlg;
	}
	
	public override void OnShowAfterAni ()
	{
		// Clears what a previous show left behind, so an old saved path, state or texture does not
		// carry into this session.
		m_SavedFile = string.Empty;
		m_CurrentState = UIState.None;
		m_State = TouchState.None;
		m_Cover.SetActive(false);
		SetComponentsVisible(false);
		m_ContentImg.texture = null;
		if (Screen.orientation == ScreenOrientation.Portrait || 
			Screen.orientation == ScreenOrientation.PortraitUpsideDown)
		{
			m_CurrentState = UIState.Loading;
			DoRealStart();
		}
		else
		{
			// Rotation does not take effect at once, so startup is deferred: Update polls in the
			// Rotate state until the screen is taller than wide.
			Screen.orientation = ScreenOrientation.Portrait;
			m_CurrentState = UIState.Rotate;
		}
	}
	
	private void SetComponentsVisible(bool visible)
	{
		m_FrameMask.gameObject.SetActive(visible);
		m_FrameLeft.gameObject.SetActive(visible);
		m_FrameTop.gameObject.SetActive(visible);
		m_FrameRight.gameObject.SetActive(visible);
		m_FrameBottom.gameObject.SetActive(visible);
		m_ContentImg.gameObject.SetActive(visible);
	}
	
	public override void OnShowBeforeAni ()
	{
		// Handlers are assigned rather than added, so showing again replaces them instead of
		// stacking duplicates.
		EventTriggerListener.Get(m_ConfirmBtn.gameObject).onClick = OnConfirmClick;
		EventTriggerListener.Get(m_CancelBtn.gameObject).onClick = OnCancelClick;
		// Entering and leaving the touch area toggles m_State between TouchIn and None, which
		// gates all gesture handling in Update.
		EventTriggerListener.Get(m_Touch.gameObject).onEnter = OnTouchEnter;  // 拖动
		EventTriggerListener.Get(m_Touch.gameObject).onExit = OnTouchExit;
	}
	
	private void DoRealStart()
	{
		SetComponentsVisible(true);
		// Canvas size in canvas units, used by SetFrame for the mask bars and by DoScreenShot to
		// convert frame size into screen pixels.
		RectTransform rt = SingletonMonoAllScene<UIManager>.Instance.RootCanvas.GetComponent<RectTransform>();
		m_CanvasWidth = rt.rect.width;
		m_CanvasHeight = rt.rect.height;

		m_FrameRt = m_FrameMask.GetComponent<RectTransform>();
		float sizeFactor = Mathf.Min(m_CanvasWidth,m_CanvasHeight);
		// Square frame a little smaller than the shorter canvas side, capped at 800: a 720x1280
		// canvas gives 710, a 1080x1920 canvas gives 1070 clamped to 800.
		m_FrameSize = Mathf.FloorToInt(sizeFactor - 10);
		m_FrameSize = Mathf.Clamp(m_FrameSize, 0, 800);
		m_FrameRt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_FrameSize);
		m_FrameRt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_FrameSize);
		SetFrame();

		// The show data must carry the image path as a string; without data the window exits at
		// once.
		ShowUIData data = m_ShowData as ShowUIData;
		if (data != null)
		{
			m_ImagePath = (string)data.m_Data;
		}
		else
		{
			m_ImagePath = string.Empty;
			StartCoroutine(ExitAfterOrient());
			return;
		}

		m_ContentRt = m_ContentImg.GetComponent<RectTransform>();
		// Kept hidden until SetContent has assigned the texture and sized it.
		m_ContentImg.gameObject.SetActive(false);
		StartCoroutine(SetContent(m_ImagePath));
	}
	
	private void SetFrame()
	{
		// Each bar covers the canvas between a frame edge and the canvas edge; with a 1080x1920
		// canvas and an 800 frame at the centre, left and right are 140 wide, top and bottom 560
		// tall, the side bars match the frame height and the top and bottom bars span the full
		// width.
		float left = m_CanvasWidth * 0.5f  + m_FrameRt.anchoredPosition.x - m_FrameRt.rect.width * 0.5f;
		float right = m_CanvasWidth * 0.5f - m_FrameRt.anchoredPosition.x - m_FrameRt.rect.width * 0.5f;
		float top = m_CanvasHeight * 0.5f - m_FrameRt.anchoredPosition.y - m_FrameRt.rect.height * 0.5f;
		float bottom = m_CanvasHeight * 0.5f + m_FrameRt.anchoredPosition.y - m_FrameRt.rect.height * 0.5f;

		m_FrameLeft.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, left);
		m_FrameLeft.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_FrameRt.rect.height);
		m_FrameLeft.anchoredPosition = Vector2.zero;
		
		m_FrameTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_CanvasWidth);
		m_FrameTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, top);
		m_FrameTop.anchoredPosition = Vector2.zero;

		m_FrameBottom.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_CanvasWidth);
		m_FrameBottom.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, bottom);
		m_FrameBottom.anchoredPosition = Vector2.zero;

		m_FrameRight.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, right);
		m_FrameRight.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_FrameRt.rect.height);
		m_FrameRight.anchoredPosition = Vector2.zero;		
	}
	
	private IEnumerator SetContent(string path)
	{
		// WWW with a file URL reads the local file; on error the window exits with m_SavedFile
		// still empty.
		string fullpath = "file://"+path;
		WWW www = new WWW(fullpath);
		yield return www;
		if(null==www||!string.IsNullOrEmpty(www.error))
		{
			CLogger.Log("获取图片失败" + path, true);
			www.Dispose();
			Resources.UnloadUnusedAssets();
			StartCoroutine(ExitAfterOrient());
			yield break;
		}
		
		CLogger.Log("获取成功", true);
		// A new image starts at scale 1 and, through AdjustContent, covers the frame exactly along
		// its shorter side.
		m_ContentScale = 1;
		m_ContentRt.localScale = Vector3.one;
		m_ContentImg.texture = www.texture;
		www.Dispose();
		m_ContentImg.gameObject.SetActive(true);
		AdjustContent();
		Resources.UnloadUnusedAssets();
		m_CurrentState = UIState.FreeAction;
	}
	
	private void AdjustContent()
	{
		// Starts from the texture's pixel size and scales so the shorter side equals the frame
		// size, keeping aspect: a 1600x1200 texture with an 800 frame becomes about 1067x800.
		m_ContentImg.SetNativeSize();
		float height = 0;
		float width = 0;
		if(m_ContentRt.rect.width > m_ContentRt.rect.height)
		{
			height = m_FrameSize;
			width = m_ContentRt.rect.width * (height / m_ContentRt.rect.height) ;
		}
		else
		{
			width = m_FrameSize;
			height = m_ContentRt.rect.height * (width / m_ContentRt.rect.width) ;
		}
			
		m_ContentRt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
		m_ContentRt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

	}
	
	/// <summary>
	/// Moves the content by the drag delta but keeps the scaled image covering the frame: each edge
	/// that would move inside the frame snaps the centre back. For example, with the frame centred
	/// at 0 and 800 wide and the content 800 wide at scale 1.5 (half-width 600), a move to x 300
	/// gives a left edge of -300 inside -400, so x becomes -400 + 600 = 200.
	/// </summary>
	private void OnImageMove(float deltaX, float deltaY)
	{
		float left = m_ContentRt.anchoredPosition.x - m_ContentRt.rect.width * m_ContentScale * 0.5f + deltaX;
		float right = m_ContentRt.anchoredPosition.x + m_ContentRt.rect.width  * m_ContentScale * 0.5f + deltaX;
		float top = m_ContentRt.anchoredPosition.y + m_ContentRt.rect.height * m_ContentScale * 0.5f+ deltaY;
		float bottom = m_ContentRt.anchoredPosition.y - m_ContentRt.rect.height * m_ContentScale * 0.5f + deltaY;
		
		float leftBorder = m_FrameRt.anchoredPosition.x - m_FrameRt.rect.width * 0.5f;
		float rightBorder = m_FrameRt.anchoredPosition.x + m_FrameRt.rect.width * 0.5f;
		float topBorder = m_FrameRt.anchoredPosition.y + m_FrameRt.rect.height * 0.5f;
		float bottomBorder = m_FrameRt.anchoredPosition.y - m_FrameRt.rect.height * 0.5f;

		float posX = m_ContentRt.anchoredPosition.x + deltaX;
		float posY = m_ContentRt.anchoredPosition.y + deltaY;
		
		if( left > leftBorder)
		{
			posX = leftBorder + m_ContentRt.rect.width * m_ContentScale * 0.5f;
		}
		if( right < rightBorder)
		{
			posX = rightBorder - m_ContentRt.rect.width * m_ContentScale * 0.5f;
		}
		if( top < topBorder)
		{
			posY = topBorder - m_ContentRt.rect.height * m_ContentScale * 0.5f;
		}
		if( bottom > bottomBorder)
		{
			posY = bottomBorder + m_ContentRt.rect.height * m_ContentScale * 0.5f;
		}										
		
		m_ContentRt.anchoredPosition = new Vector2(posX , posY);
	}
	
	private void OnImageZoom(float deltaScale)
	{
		// Clamped to 1..MAX_SCALE; scaling happens about the content's pivot, and the OnImageMove
		// call in the same Update re-clamps the position afterwards.
		float scale = m_ContentScale + deltaScale;
		m_ContentScale =  Mathf.Clamp(scale, 1.0f, MAX_SCALE);
		m_ContentRt.localScale = new Vector3(m_ContentScale, m_ContentScale,1);
	}
	
	/// <summary>
	/// Current gesture phase, separate from the window phase; both must allow input before Update
	/// acts.
	/// </summary>
	private TouchState m_State = TouchState.None;
	
	private Vector2 m_LastTouchPoint1 = Vector2.zero;
	private Vector2 m_LastTouchPoint2 = Vector2.zero;

	float lastDis,curDis ; 
	float deltaScale ;
	Vector2 deltaMove ;
	
	private void OnTouchEnter(GameObject go)
	{
		m_State = TouchState.TouchIn;
	}
	
	private void OnTouchExit(GameObject go)
	{
		m_State = TouchState.None;
	}
	
	private void Update()
	{
		// Leaves the Rotate wait once the screen is taller than wide and runs the deferred
		// startup.
		if (m_CurrentState == UIState.Rotate &&
			Screen.width < Screen.height)
		{
			m_CurrentState = UIState.Loading;
			DoRealStart();
			return;
		}
		
		if (m_State == TouchState.None || m_CurrentState != UIState.FreeAction)
		{
			return;
		}
		
		deltaMove = Vector2.zero;
		if(m_State == TouchState.Two && Input.touchCount > 1)
		{
			lastDis = Vector2.Distance(m_LastTouchPoint1,m_LastTouchPoint2);
			curDis = Vector2.Distance(Input.touches[0].position,Input.touches[1].position);
			// Pinch scale is the change in finger distance over the frame size: distances going
			// from 200 to 300 with an 800 frame add 0.125, so a scale of 1 becomes 1.125.
			deltaScale = (curDis - lastDis) / m_FrameSize ;
			OnImageZoom(deltaScale);
			// With two fingers the pan is the sum of both fingers' movements since the last frame.
			deltaMove = (Input.touches[0].position - m_LastTouchPoint1 + Input.touches[1].position - m_LastTouchPoint2);
			m_LastTouchPoint1 = Input.touches[0].position;
			m_LastTouchPoint2 = Input.touches[1].position;
		}
		
		if(m_State == TouchState.One)
		{
			deltaMove = Input.touches[0].position - m_LastTouchPoint1;
			m_LastTouchPoint1 = Input.touches[0].position;
		}
		
		OnImageMove(deltaMove.x ,deltaMove.y);

		// Finger-count changes are handled after moving, so the frame where the count changes only
		// records new start points and the next frame measures deltas from them, avoiding a jump.
		if(Input.touchCount >1 && m_State != TouchState.Two)
		{
			m_State = TouchState.Two;
			m_LastTouchPoint1 = Input.touches[0].position;
			m_LastTouchPoint2 = Input.touches[1].position;
		}
		
		if(Input.touchCount == 1 && m_State != TouchState.One)
		{
			m_State = TouchState.One;
			m_LastTouchPoint1 = Input.touches[0].position;
		}		
	}
	
	private IEnumerator DoScreenShot()
	{
		// Frame centre in screen pixels; the frame size is converted from canvas units to pixels
		// with the screen-to-canvas ratio on each axis.
		Vector3 pos = RectTransformUtility.WorldToScreenPoint(SingletonMonoAllScene<UIManager>.Instance.RootCanvas.worldCamera , m_FrameMask.transform.position);
		
		float h = m_FrameRt.rect.height * Screen.height / m_CanvasHeight;
		float w = m_FrameRt.rect.width * Screen.width / m_CanvasWidth;
		

		float x = pos.x - w * 0.5f;
		float y = Screen.height - pos.y - h * 0.5f;
	
		Rect rect = new Rect(x, y, w, h);
		Texture2D screenShot = new Texture2D((int)w, (int)h,TextureFormat.RGB24, false);
		
		// ReadPixels copies from the rendered frame, so the read waits until this frame has
		// finished rendering.
		yield return new WaitForEndOfFrame();

		screenShot.ReadPixels(rect, 0, 0);
		screenShot.Apply();

		JPGEncoder encoder = new JPGEncoder(screenShot,20);
		encoder.doEncoding();
		// Encoding is polled once per frame until the encoder reports done.
		while(!encoder.isDone)
			yield return null;
		
		try
		{
			byte[] bytes = encoder.GetBytes();
			// Fixed file name in the persistent data folder, so each save overwrites the previous
			// one.
			string filename = GetDataPath() + "/headclip.jpg";
			System.IO.File.WriteAllBytes(filename, bytes);
			m_SavedFile = filename;
			Debug.Log("保存截图成功"+ filename);
		}
		catch(System.Exception e)
		{
			Debug.Log(e.ToString());
		}
		
		// Exit runs whether or not the write succeeded; only a successful write sets m_SavedFile.
		StartCoroutine(ExitAfterOrient());
	}
	
	private void OnConfirmClick(GameObject go)
	{
		// Only acts in FreeAction and leaves it at once, so repeated taps start a single capture.
		if (m_CurrentState == UIState.FreeAction)
		{
			m_CurrentState = UIState.ClipAndSave;
			StartCoroutine(DoScreenShot());
		}
	}
	
	private void OnCancelClick(GameObject go)
	{
		// Cancel works only while loading or editing, not once saving or exiting has begun.
		if (m_CurrentState == UIState.Loading ||
			m_CurrentState == UIState.FreeAction)
		{
			StartCoroutine(ExitAfterOrient());
		}
	}
	
	private IEnumerator ExitAfterOrient1()
	{
		yield return null;
		SetComponentsVisible(false);
		m_ContentImg.texture = null;
		Resources.UnloadUnusedAssets();
		SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIImageClip);
	}
	
	/// <summary>
	/// Setting Exit first blocks Update, Confirm and Cancel; the cover hides the view while the
	/// orientation returns to Global.GameOrient, and the window is hidden two seconds after that
	/// switch.
	/// </summary>
	private IEnumerator ExitAfterOrient()
	{
		m_CurrentState = UIState.Exit;
		m_ContentImg.texture = null;
		m_Cover.SetActive(true);
		Resources.UnloadUnusedAssets();
		
		yield return new WaitForEndOfFrame();
		Screen.orientation = Global.GameOrient;
		
		yield return new WaitForSeconds(2);

		SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIImageClip);
	}
	
	private string GetDataPath() {
		return Application.persistentDataPath;       
	}
	
	public override void DealCallback() 
	{
		if (m_Callback != null) 
		{
			// The caller receives the saved file path, or an empty string when nothing was saved.
			CallbackData data = new CallbackData() {m_UIId = base.UIId, m_Data = m_SavedFile};
			m_Callback(data);
		}
	}
}
