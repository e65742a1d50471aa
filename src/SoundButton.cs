/*
 * A pad button that plays its clip according to its type. Short and Long fire a one-shot per
 * press, LoopToggle starts or stops a loop on each press, and LoopHold loops only while held.
 * Start picks the clip from Game2's array for the type. Loops run as named objects in
 * SoundPlayerGame2, keyed by loopPostfix. Highlighting uses the renderer's material if there is
 * one, else a sprite swap when activeSprite is set, else a white tint. Toggles stay lit while
 * looping; other types stay lit while pressed.
 */
using UnityEngine;


public class SoundButton : MonoBehaviour {
	
	public ButtonType type;
	public ButtonValue value;
	public AudioClip currentClip;
	public bool playLoopFlag;
	public Material defaultMaterial;
	public Material activeMaterial;
	public bool activeButton;
	public Sprite defaultSprite;
	public Sprite activeSprite;
	private AudioClip[] soundsList;
	private Color startColor;
	private UI2DSprite curSprite;
	private string loopPostfix;
	private Game2 game;
	private SoundPlayerGame2 soundPlayer;
	private bool clicked;
	
	private void Start () {
		game = Game2.Instance;
		soundPlayer = SoundPlayerGame2.Instance;
		// value indexes the array for this type.
		soundsList = game.GetSoundsByType (type);
		currentClip = soundsList [(int)value];
		curSprite = GetComponent<UI2DSprite> ();
		// The default look is captured once so release and stop can restore it; a defaultMaterial
		// set in the inspector is kept.
		if (GetComponent<Renderer>()) {
			if (!defaultMaterial) {
				defaultMaterial = GetComponent<Renderer>().material;
			}
		} else if (curSprite) {
			
			if (activeSprite) {
				defaultSprite = curSprite.sprite2D;
			} else {
				startColor = curSprite.color;
			}
			
		}
		
		// Key for this button's loop object; LoopToggle with value 2 gives LoopToggle_2. Buttons
		// that may loop at the same time need different keys, because the player adds one entry
		// per key and a duplicate Add throws.
		loopPostfix = type.ToString () + "_" + (int)value;
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
	
	public void OnPress (bool isPress)
	{
		
		#region Short and Long and LoopToggle
		// clicked makes a press act once until the matching release, so repeated press events do
		// not retrigger the sound or the toggle.
		if (!clicked && isPress) {
			clicked = true;
			
			if (type == ButtonType.Short || type == ButtonType.Long) {
				soundPlayer.PlaySound (currentClip);
			}
			else if (type == ButtonType.LoopToggle) {
				if (!playLoopFlag) {
					// Only one toggle loop plays at a time: every button with a running loop is
					// stopped before this one starts.
					game.StopAllSounds ();
					soundPlayer.PlayLoopSound (currentClip, 0f, loopPostfix);
					playLoopFlag = true;
					
					if (GetComponent<Renderer>()) {
						GetComponent<Renderer>().material = activeMaterial;
					} else if (curSprite) {
						if (activeSprite) {
							curSprite.sprite2D = activeSprite;	
						} else {
							curSprite.color = Color.white;
						}
					}
				
				} else if (playLoopFlag) {
				// A second press of a toggle stops its loop and restores the default look.
				soundPlayer.StopLoopSound (loopPostfix);
					playLoopFlag = false;
				
					if (GetComponent<Renderer>()) {
						GetComponent<Renderer>().material = defaultMaterial;
					} else if (curSprite) {
						if (activeSprite) {
							curSprite.sprite2D = defaultSprite;
						} else {
							curSprite.color = startColor;
						}
					} 
				}
			}
		} else if (clicked && !isPress) {
			clicked = false;
		}
		#endregion
		
		#region LoopHold
		if (type == ButtonType.LoopHold) {
			// playLoopFlag guards both directions, so a second press or a release without a press
			// does nothing.
			if (isPress && !playLoopFlag) {
				soundPlayer.PlayLoopSound (currentClip, 0f, loopPostfix);
				playLoopFlag = true;
			} else if (!isPress && playLoopFlag) {
				soundPlayer.StopLoopSound (loopPostfix);
				playLoopFlag = false;
			}
		}
		#endregion
		
		// Toggles are left out here because their highlight follows the loop state, not the
		// finger.
		if (type != ButtonType.LoopToggle) {
			if (isPress && !activeButton) {
				activeButton = true;
				
				if (GetComponent<Renderer>()) {
					GetComponent<Renderer>().material = activeMaterial;
				} else if (curSprite) {
					if (activeSprite) {
						curSprite.sprite2D = activeSprite;	
					} else {
						curSprite.color = Color.white;
					}
				} 
				
			} else if (!isPress && activeButton) {
				activeButton = false;
				
				if (GetComponent<Renderer>()) {
					GetComponent<Renderer>().material = defaultMaterial;
				} else if (curSprite) {
					if (activeSprite) {
						curSprite.sprite2D = defaultSprite;
					} else {
						curSprite.color = startColor;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Called by Game2.StopAllSounds. A button with no running loop is left unchanged.
	/// </summary>
	public void StopLoopSound ()
	{
		if (playLoopFlag) {
			soundPlayer.StopLoopSound (loopPostfix);
			playLoopFlag = false;
			
			if (GetComponent<Renderer>()) {
				GetComponent<Renderer>().material = defaultMaterial;
			} else if (curSprite) {
				if (activeSprite) {
					curSprite.sprite2D = defaultSprite;
				} else {
					curSprite.color = startColor;
				}
			}
		}
	}
}
