/*
 * Runs the sound-pad screen. A single instance, published in Instance during Awake, maps each
 * ButtonType to an inspector clip array that SoundButton components query, and it can stop the
 * loops of all listed buttons. It also manages one microphone take: StartRecord, then StopRecord,
 * then PlayRecordedClip or StopPlayRecordedClip, and finally SaveRecordedClipToDisk, which hands
 * the clip to SaveWav and clears it. The play and save buttons stay disabled until a take exists.
 * Open sets gameStarted, after which Update waits a few frames and then lays out the button grid
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Game2 : MonoBehaviour {
	
	public static Game2 Instance;
	public AudioClip[] oneshotSounds;
	public AudioClip[] loopSounds;
	/// <summary>
	/// Short and Long take oneshotSounds, LoopToggle and LoopHold take loopSounds.
	/// </summary>
	private SortedList<ButtonType, AudioClip[]> currentSounds = new SortedList<ButtonType, AudioClip[]>();
	public SoundButton[] soundButtonsAll;
	public GameObject helpWindow;
	public GameObject gameWindow;
	public UI2DSprite startRecordButton;
	public UI2DSprite stopRecordButton;
	public UIButton startPlayButton;
	public UIButton stopPlayButton;
	public UIButton saveButton;
	public string fileNamePrefix = string.Empty;
	public GameObject toastPrefab;
	public UIGrid grid;
	public UIWidget setGrid;
	public UIWidget[] gridButtons;
	public bool repoOnFirstFrame;
	public bool gameStarted;
	public int frameCounter;

	private AudioClip recordAudioClip;
	public bool iosFix;
	public GameObject[] deactivateOnIOS;

	private void Awake ()
	{
		Instance = this;
		// The type-to-clips map is filled here rather than in Start, so it is ready before any
		// SoundButton.Start calls GetSoundsByType.
		InitAwake();
		// Disables the screen sleep timeout, so the display stays on while the app runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	private bool isPlayStarted;
	// Use this for initialization
	private void Start () {
		// Play, pause and save stay disabled until StopRecord produces a take.
		ActiveButtons (false);
		
		if (iosFix) {
			foreach (GameObject go in deactivateOnIOS) {
				go.SetActive (false);
			}
		}
	}
	
	// Update is called once per frame
	private void Update () {
		
		if (gameStarted) {
			// The relayout waits until frameCounter exceeds 1. Starting from 0, the first two
			// frames only count up to 2, and the third frame calls GridSetting once and clears
			// repoOnFirstFrame. The counter stops at 10.
			if (repoOnFirstFrame && frameCounter > 1) {
				repoOnFirstFrame = false;
				GridSetting ();
			} else {
				if (frameCounter < 10)
					frameCounter++;
			}
		}
		
	}
	
	private void InitAwake ()
	{
		currentSounds.Add(ButtonType.Short, oneshotSounds);
		currentSounds.Add(ButtonType.Long, oneshotSounds);
		currentSounds.Add(ButtonType.LoopToggle, loopSounds);
		currentSounds.Add(ButtonType.LoopHold, loopSounds);
	}
	
	public AudioClip[] GetSoundsByType(ButtonType type)
	{
		// Only Short, Long, LoopToggle and LoopHold are keys, so any other value makes the
		// SortedList indexer throw KeyNotFoundException. The array returned is the inspector array
		// itself, shared by both types mapped to it.
		return currentSounds[type];
	}
	
	public void StopAllSounds ()
	{
		foreach (SoundButton button in soundButtonsAll) {
			if (button.playLoopFlag) {
				button.StopLoopSound ();
			}
		}
	}
	
	public void GridSetting ()
	{
		// Cells are the template widget's size plus 30 units of spacing. For example, a 200 x 150
		// setGrid gives 230 x 180 cells, and every listed button is resized to 200 x 150.
		grid.cellWidth = setGrid.width + 30;
		grid.cellHeight = setGrid.height + 30;
		foreach (UIWidget button in gridButtons) {
			button.width = setGrid.width;
			button.height = setGrid.height;
		}
		
		// Repositions the children straight away with the new cell sizes.
		grid.repositionNow = true;
		grid.Reposition();
	}
	
	#region Help
	
	public void ShowLevelHelp ()
	{
		// While help is shown, the shared loop source and every named loop object drop to a
		// quarter of full volume; closing help restores 1.
		SoundPlayerGame2.Instance.SetLoopVolume (0.25f);
		helpWindow.SetActive (true);
	}
	
	public void CloseLevelHelp ()
	{
		SoundPlayerGame2.Instance.SetLoopVolume (1);
		helpWindow.SetActive (false);
		gameWindow.SetActive (true);
	}
	
	#endregion
	
	
	#region Record
	
	public void StartRecord ()
	{
		// Clearing first resets playback state, so the new take is assigned and played from its
		// start rather than resuming a paused old one.
		ClearRecordedSound ();
		// Records from the default device (null), without looping, into a buffer holding at most
		// 90 seconds at 44100 Hz.
		recordAudioClip = Microphone.Start (null, false, 90, 44100);
		iPhoneSpeaker.ForceToSpeaker ();
		startRecordButton.gameObject.SetActive (false);
		stopRecordButton.gameObject.SetActive (true);
	}
	
	public void StopRecord ()
	{
		// The take keeps only the samples recorded before the stop, not the whole 90 s clip.
		int recorded = Microphone.GetPosition (null);
		Microphone.End (null);
		if (recorded > 0) {
			// A 2-second mono take ends at position 88200, so 88200 samples are copied into a new
			// clip of exactly that length, keeping the name, channel count and frequency.
			var samples = new float[recorded * recordAudioClip.channels];
			recordAudioClip.GetData (samples, 0);
			recordAudioClip = AudioClip.Create (recordAudioClip.name, recorded, recordAudioClip.channels, recordAudioClip.frequency, false, false);
			recordAudioClip.SetData (samples, 0);
		}
		startRecordButton.gameObject.SetActive (true);
		stopRecordButton.gameObject.SetActive (false);
		// Only now does a take exist, so play and save become usable.
		ActiveButtons (true);
	}
	
	public void PlayRecordedClip ()
	{
		if (recordAudioClip.length > 0) {
			// The first play after a take assigns the clip. Later calls resume from wherever
			// StopPlayRecordedClip paused it.
			if (!isPlayStarted) {
				GetComponent<AudioSource>().clip = recordAudioClip;
				GetComponent<AudioSource>().Play ();
				isPlayStarted = true;
			} else {
				GetComponent<AudioSource>().Play ();
			}
			startPlayButton.gameObject.SetActive (false);
			stopPlayButton.gameObject.SetActive (true);
		}
	}
	
	public void StopPlayRecordedClip ()
	{
		// Pausing rather than stopping lets the next PlayRecordedClip resume from the same
		// position.
		GetComponent<AudioSource>().Pause ();
		startPlayButton.gameObject.SetActive (true);
		stopPlayButton.gameObject.SetActive (false);
	}
	
	public void SaveRecordedClipToDisk ()
	{
		if (recordAudioClip.length > 0) {
			// After SaveWav writes the file, the take is discarded and play and save are disabled
			// again.
			SaveWav.Save (fileNamePrefix, recordAudioClip);	
			ClearRecordedSound ();
		}
	}
	
	private void ActiveButtons (bool value)
	{
		startPlayButton.isEnabled = value;
		stopPlayButton.isEnabled = value;
		saveButton.isEnabled = value;
	}
	
	private void ClearRecordedSound ()
	{
		// Runs before every new recording and after every save. Resetting isPlayStarted makes the
		// next play reassign the clip, and Stop rewinds the source.
		ActiveButtons (false);
		StopPlayRecordedClip ();
		isPlayStarted = false;
		recordAudioClip = null;
		GetComponent<AudioSource>().Stop ();
		startPlayButton.gameObject.SetActive (true);
		stopPlayButton.gameObject.SetActive (false);
	}
	
	#endregion
	
	
	#region Toast
	
	public void MakeToast (string message)
	{
		// Each call spawns a separate toast at the prefab's own position and passes the message to
		// its Toast component.
		GameObject toast = Instantiate (toastPrefab, toastPrefab.transform.position, Quaternion.identity) as GameObject;
		toast.GetComponent<Toast>().SetText (message);
	}
	#endregion
	
	#region Select
	
	public void Open (int index)
	{
		// Setting gameStarted starts the Update frame count that triggers the one-time grid
		// layout.
		gameStarted = true;
	}
	
	#endregion
	
	#region Nav
	public void Close ()
	{
	}
	#endregion
}
