/*
 * Per-frame colour effects over a snake's segments: each method takes a SnakeController and writes
 * colours to the sprites of its non-null bodyList entries. The fields keep phase and timer state
 * between calls, so one SnakeEffect instance serves one snake and must be called every frame for
 * an effect to animate. Most methods cover the first Min(lastCount, clientList.Count) segments.
 * The flowing effects start a phase at the head and shift it segment by segment, giving a wave
 * that travels down the body.
 */
using UnityEngine;

namespace Game
{
	public class SnakeEffect
	{
		/// <summary>
		/// Phase of the current segment's flow and background waves, kept in [-1, 1) and handed
		/// from each segment to the next.
		/// </summary>
		public float preEffectAlpha;
		public float preBGEffectAlpha;
		public float headEffectAlpha;
		public float headBGEffectAlpha;
		public float defenceTimer;
		public float HunluanAlpha;
		public bool isFirstAcc = true;			// 第一次进入加速
		public void EffDefenceUpdate(SnakeController sc){
			float dt = Time.deltaTime;
			if (sc.isDefenceClient) {
				defenceTimer += dt;
				for (int i = 0; i < sc.clientList.Count; i++) {
					if (sc.bodyList [i] == null) {
						continue;
					}
					SnakeBody b = sc.bodyList [i];
					float onEffectIntervalSeconds = 0.6f;
					// Blink period is 1.2 s: a timer of 1.3 wraps to 0.1 and shows white, and
					// anything above 0.6 shows black.
					if (defenceTimer > (onEffectIntervalSeconds * 2)) {
						defenceTimer -= (onEffectIntervalSeconds * 2);
					}
					if (defenceTimer > onEffectIntervalSeconds) {
						b.bgSp.color = Color.black;
					} else {
						b.bgSp.color = Color.white;
					}
				}
			}
		}

		public void EffWudi(SnakeController sc){
			int count = Mathf.Min (sc.lastCount, sc.clientList.Count);
			Color stuckColor = new Color (255 / 255f, 183 / 255f, 0);
			for (int i = 0; i < count; i++) {
				if (sc.bodyList [i] == null) {
					continue;
				}
				SnakeBody b = sc.bodyList [i];
				b.bgSp.enabled = true;
				b.bgSp.color = stuckColor;
			}
		}

		public void EffHunluan(SnakeController sc){			
			int count = Mathf.Min (sc.lastCount, sc.clientList.Count);
			Color stuckColor = new Color (0 / 255f, 176 / 255f, 38 / 255f);
			float addInterval = 2.5f;
			// Advances by a fixed 2.5 per call, not scaled by frame time, cycling between 40 and
			// 360.
			HunluanAlpha += addInterval;
			if (HunluanAlpha > 360) {
				HunluanAlpha = 40;
			}
			// Alpha climbs from 40/255 to just under 200/255, then falls from 160/255 toward zero
			// before the reset to 40.
			float curAlpha = HunluanAlpha < 200 ? HunluanAlpha / 255 : (360 - HunluanAlpha) / 255;
			for (int i = 0; i < count; i++) {
				if (sc.bodyList [i] == null) {
					continue;
				}
				SnakeBody b = sc.bodyList [i];
				stuckColor.a = curAlpha;
				b.body.color = stuckColor;
			}
		}

		public void EffQizi(SnakeController sc){
			float dt = Time.deltaTime;
			float effectSpeed = 5f;
			int count = Mathf.Min (sc.lastCount, sc.clientList.Count);
			for (int i = 0; i < count; i++) {
				if (sc.bodyList [i] == null) {
					continue;
				}
				SnakeBody b = sc.bodyList [i];
				if (i == 0) {
					headEffectAlpha += dt * effectSpeed;
					headBGEffectAlpha = headEffectAlpha + 0.8f;
					// Wraps into [-1, 1): for example, 0.9 plus 0.2 becomes 1.1, then -0.9.
					if (headEffectAlpha >= 1) {
						headEffectAlpha -= 2.0f;
					}
					if (headBGEffectAlpha >= 1) {
						headBGEffectAlpha -= 2.0f;
					}
					preEffectAlpha = headEffectAlpha;
					preBGEffectAlpha = headBGEffectAlpha;
				} else {
					// A step of 2/14 makes one full wave span 14 segments; the background uses
					// 2/20, so its wave spans 20.
					preEffectAlpha -= 2.0f / 14.0f;
					preBGEffectAlpha -= 2.0f / 20.0f;
					if (preEffectAlpha <= -1) {
						preEffectAlpha += 2.0f;
					}
					if (preBGEffectAlpha <= -1) {
						preBGEffectAlpha += 2.0f;
					}
				}

				Color col = Color.yellow, bgCol = Color.yellow;
				// Triangle wave: alpha peaks at phase 0 and reaches zero at ±1, scaled by the
				// segment's own body alpha so that a fading body fades the glow too.
				bgCol.a = (1 - Mathf.Abs( preBGEffectAlpha)) * b.body.color.a;
				col.a = (1 - Mathf.Abs (preEffectAlpha)) * b.body.color.a;

				b.bgSp.enabled = true;
				b.bgSp.color = bgCol;
				b.flowSp.enabled = true;
				b.flowSp.color = col;
			}
		}

		public void EffClientUpdateTest(SnakeController sc,bool slow = false){
			float dt = Time.deltaTime;
			// Same wave as EffQizi, at half speed when slow, with a white flow and the fourth body
			// colour behind it.
			float effectSpeed = slow ?  2.5f : 5f;
			int count = Mathf.Min (sc.lastCount, sc.clientList.Count);
			for (int i = 0; i < count; i++) {
				if (sc.bodyList [i] == null) {
					continue;
				}
				SnakeBody b = sc.bodyList [i];
				if (i == 0) {
					headEffectAlpha += dt * effectSpeed;
					headBGEffectAlpha = headEffectAlpha + 0.8f;
					if (headEffectAlpha >= 1) {
						headEffectAlpha -= 2.0f;
					}
					if (headBGEffectAlpha >= 1) {
						headBGEffectAlpha -= 2.0f;
					}
					preEffectAlpha = headEffectAlpha;
					preBGEffectAlpha = headBGEffectAlpha;
				} else {
					preEffectAlpha -= 2.0f / 14.0f;
					preBGEffectAlpha -= 2.0f / 20.0f;
					if (preEffectAlpha <= -1) {
						preEffectAlpha += 2.0f;
					}
					if (preBGEffectAlpha <= -1) {
						preBGEffectAlpha += 2.0f;
					}
				}

              
                Color col = Color.white, bgCol = sc.snakeBodyColors[3];
				bgCol.a = (1-Mathf.Abs( preBGEffectAlpha)) * b.body.color.a;
				col.a = (1 - Mathf.Abs (preEffectAlpha)) * b.body.color.a;

				b.bgSp.enabled = true;
				b.bgSp.color = bgCol;
				b.flowSp.enabled = true;
				b.flowSp.color = col;
			}
		}


	}
}
