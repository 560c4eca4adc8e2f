/*
 * Groups the image, text and button references of one friend row as public fields, which Unity
 * assigns from the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFriendItem : MonoBehaviour {
	public Image ImgIcon;
	public Text TxtLevel;
	public Image ImgGender;
	public Text TxtName;
	public Text TxtID;
	public Text TxtArea;
	public Text TxtState;
	public Text TxtHistoryL;
	public Text TxtHistoryK;
	public Text TxtFlowers;
	public Button BtnSee;
	public Button BtnAdd;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
