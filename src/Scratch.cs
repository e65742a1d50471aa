/*
 * Spins a disc object from single-finger touches and plays scratch one-shots when a touch begins.
 * Each frame, Update counts down the sound delay, then MovingDisc reads the touch and rotates the
 * disc, then ScratchSound acts on the isMoving and sign values just set. While a touch begins or
 * moves, the AudioListener is paused. Start makes the one-shot source ignore that pause, so
 * scratch sounds still play.
 */
using UnityEngine;

public class Scratch : MonoBehaviour {
	
	// Use this for initialization
	private void Start () {
		SoundPlayerGame2.Instance.oneShotSoundsSource.ignoreListenerPause = true;
		moveSpeed = 1f;
		sign = 1;
		lastSign = 1;
	}
	
	// Update is called once per frame
	private void Update () {
		if (delay > 0f) delay -= Time.deltaTime;
		MovingDisc();
		ScratchSound();
	}
	
	public void ScratchSound ()
	{
		// Sounds are rate-limited by delay. Starting from lastSign 1 and lastLastSign 0, three
		// touches with sign -1 go like this: the first flips lastSign and plays scratchSounds[2],
		// the second only sets lastLastSign, and the third and later ones play again, each
		// followed by a 0.3 s wait.
		if (isMoving && delay <= 0f) {
			if (sign == 1) {
				if (lastSign != sign) {
					lastSign = sign;
					SoundPlayerGame2.Instance.PlaySound(GameScript.Instance.scratchSounds[0]);
					delay = 0.3f;
				} else if (lastLastSign == lastSign && sign == lastSign) {
					SoundPlayerGame2.Instance.PlaySound(GameScript.Instance.scratchSounds[0]);
					delay = 0.3f;
				} else if (lastSign == sign) {
					lastLastSign = sign;
					// The skipped same-direction touch for sign 1 waits a full second, against 0.3
					// s for sign -1.
					delay = 1f;
				}
			} else if (sign == -1) {
				if (lastSign != sign) {
					lastSign = sign;
					SoundPlayerGame2.Instance.PlaySound(GameScript.Instance.scratchSounds[2]);
					delay = 0.3f;
				} else if (lastLastSign == lastSign && sign == lastSign) {
					SoundPlayerGame2.Instance.PlaySound(GameScript.Instance.scratchSounds[2]);
					delay = 0.3f;
				} else if (lastSign == sign) {
					lastLastSign = sign;
					delay = 0.3f;
				}
			}
		}
	}
	
	private void MovingDisc()
	{
		foreach (Touch touch in Input.touches) {
			// Acts only while exactly one finger is down. With two or more fingers, the disc keeps
			// its last sign and speed.
			if (Input.touches.Length == 1) {
				if (touch.phase == TouchPhase.Began) {
					isMoving = true;
					signTouch = touch;
					CalculateSign();
					float dist = touch.deltaPosition.magnitude;
					spd = dist / Time.deltaTime;
					// Spin speed follows touch speed: 20 pixels in a 0.02 s frame gives 1000 px/s
					// and moveSpeed 5.
					moveSpeed = spd * 0.005f;
					AudioListener.pause = true;
				} else if (touch.phase == TouchPhase.Moved) {
					// A moving finger halts the disc (sign and moveSpeed both 0) and keeps the
					// listener paused.
					isMoving = false;
					sign = 0;
					moveSpeed = 0f;
					AudioListener.pause = true;
				} else if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
					// Resting or lifting the finger returns the disc to the default spin (sign 1,
					// speed 1) and unpauses audio.
					isMoving = false;
					moveSpeed = 1f;
					sign = 1;
					AudioListener.pause = false;
				}
			}
		}
		// Each frame turns the disc by 2 x (-sign x speed x moveSpeed x deltaTime) about the world
		// forward axis, so sign 1 and sign -1 spin opposite ways.
		float currentSpeed = -sign * speed * moveSpeed * Time.deltaTime;
		transform.RotateAround (Vector3.forward, 2f * (currentSpeed));
	}
	
	private void CalculateSign ()
	{
		// remTouchPos is y plus this frame's y delta, so the test below asks whether the finger
		// moved down or not at all. On the right half of the screen that gives sign 1 and upward
		// motion gives -1; on the left half the signs are swapped.
		float remTouchPos = signTouch.position.y + signTouch.deltaPosition.y;
		if (signTouch.position.x - Screen.width / 2 > 0) {
			if (signTouch.position.y >= remTouchPos) {
				sign = 1;
			} else {
				sign = -1;
			}
		} else {
			if (signTouch.position.y >= remTouchPos) {
				sign = -1;
			} else {
				sign = 1;
			}
		}
	}
	
	public float speed;
	public float moveSpeed;
	private float delay;
	private float spd;
	public int sign;
	private int lastSign;
	private int lastLastSign;
	public bool isMoving;
	public Touch signTouch;
	private string direction;
	private string lastDirection;
}
