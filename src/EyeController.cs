/*
 * Positions and shows a snake's two pupils: setHeadDirection turns the eyes node to the heading,
 * setAngle slides both pupils the same way inside their eye sprites, and setVisiable and ResetEye
 * set their alpha, with ResetEye also re-enabling the renderers. Every method does nothing while
 * hasEye is false.
 */
using UnityEngine;
/// <summary>
/// 控制蛇眼的类
/// </summary>
public class EyeController : MonoBehaviour{
	
	public Transform centerLeft;//左眼中心
	public Transform centerRight;//右眼中心
	public Transform eyes;//眼睛所在节点。
	public bool hasEye = false;//标志蛇是否有眼睛，主要作用是从暂停界面回到游戏时，蛇需要重新刷新一次眼睛状态
	private float baseSize = 0.11f;//左右眼睛绕中心的半径
	private float baseDistance = 0.25f;
	public void setVisiable (float vis){
		if (hasEye){
			Color color = new Color(1f, 1f, 1f, vis);
			centerLeft.GetComponent<SpriteRenderer> ().color = color;
			centerRight.GetComponent<SpriteRenderer> ().color = color;
			centerLeft.parent.GetComponent<SpriteRenderer> ().color = color;
			centerRight.parent.GetComponent<SpriteRenderer> ().color = color;
		}
	}
	//显示眼睛
	public void ResetEye(){
		if (hasEye){
			Color color =new Color(1f, 1f, 1f, 1f);
			centerLeft.GetComponent<SpriteRenderer> ().enabled = true;
			centerRight.GetComponent<SpriteRenderer> ().enabled = true;
			centerLeft.parent.GetComponent<SpriteRenderer> ().enabled = true;
			centerRight.parent.GetComponent<SpriteRenderer> ().enabled = true;
			centerLeft.GetComponent<SpriteRenderer> ().color = color;
			centerRight.GetComponent<SpriteRenderer> ().color = color;
			centerLeft.parent.GetComponent<SpriteRenderer> ().color = color;
			centerRight.parent.GetComponent<SpriteRenderer> ().color = color;
		}
	}
   //控制左右眼的位置
	public void setAngle (float angle){
		if (hasEye){
			// The angle is in radians; an angle of 0 puts both pupils at (0.11, 0) with z -0.02
			// relative to their parents.
			Vector3 direction = new Vector2 (Mathf.Cos (angle), Mathf.Sin (angle));
			Vector3 offset= direction.normalized * baseSize;
			offset.z=-0.02f;
			// Giving the pupils' parents the opposite of the eyes node's rotation cancels that
			// rotation for the pupils beneath it, so the angle is not turned along with the
			// heading.
			centerLeft.parent.transform.localEulerAngles =eyes.localEulerAngles*-1f;
			centerRight.parent.transform.localEulerAngles = eyes.localEulerAngles*-1f;
			centerLeft.transform.localPosition= offset;
			centerRight.transform.localPosition = offset;
		}
	}
	//绘制眼睛边框用的控制
	public void setHeadDirection(Vector2 direction){
		if (hasEye){
			// Subtracting 90 degrees makes an upward heading (0, 1) give zero rotation, while (1,
			// 0) gives -90.
			eyes.transform.localEulerAngles = new Vector3 (0, 0, Mathf.Atan2 (direction.y, direction.x) * 180.0f/Mathf.PI-90);
		}
	}
}
