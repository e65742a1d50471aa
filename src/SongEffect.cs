/*
 * Rotates a disc from touches and bends the shared loop source's pitch to match the spin while a
 * touch is active. Update reads the touches through SoundEffect, rotates the disc, then sets the
 * pitch. With no active touch, it resets pitch and volume to 1.
 */
using UnityEngine;

public class SongEffect : MonoBehaviour {
	
	private void Start () {
		moveSpeed = 1f;
		sign = 1;
	}
	
	private void SoundEffect ()
	{
		// Every touch is processed in order, so with several fingers down the last one's phase
		// wins.
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				isMoving = true;
				signTouch = touch;
				CalculateSign ();
				float dist = touch.deltaPosition.magnitude;
				spd = dist / Time.deltaTime;
				moveSpeed = spd * 0.005f;
			} else if (touch.phase == TouchPhase.Moved) {
				isMoving = true;
				moveSpeed = 0f;
			} else if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				isMoving = false;
				moveSpeed = 1f;
				sign = 1;
			}
		}
	}
	
	/// <summary>
	/// Moving down on the right half of the screen gives sign 1 and on the left half -1; upward
	/// motion reverses both.
	/// </summary>
	private void CalculateSign ()
	{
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

	// Update is called once per frame
	private void Update () {
		SoundEffect ();
		float currentSpeed = -sign * speed * moveSpeed * Time.deltaTime;
		transform.RotateAround(Vector3.forward, 2f * (currentSpeed));

		if (isMoving) {
			// Pitch works out to sign x speed x moveSpeed. For example, speed 0.2, moveSpeed 5 and
			// sign -1 give -1. While the finger moves, moveSpeed is 0, so pitch drops to 0.
			SoundPlayerGame2.Instance.loopSoundSource.pitch = (-currentSpeed) / Time.deltaTime;
		} else {
			SoundPlayerGame2.Instance.loopSoundSource.pitch = 1;
			SoundPlayerGame2.Instance.loopSoundSource.volume = 1;
		}
	}
	
	public float speed;
	public float moveSpeed;
	private float spd;
	private int sign;
	public bool isMoving;
	public Touch signTouch;
}
