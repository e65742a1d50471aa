using UnityEngine;

/// <summary>
/// Holds the scratch scene's data. discs and sounds are both indexed by SelectSong.songIndex, so
/// their entries must line up.
/// </summary>
public class GameScript : MonoBehaviour {
	
	public static GameScript Instance;
	// Use this for initialization
	private void Awake () {
		Instance = this;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
	
	public GameObject songContainer;
	public Sprite[] discs;
	public UI2DSprite currentDisc;
	public SelectSong[] songScripts;
	public SelectSong currentSong;
	public AudioClip[] sounds;
	public AudioClip[] scratchSounds;
}
