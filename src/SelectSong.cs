/*
 * A toggle for one song in a list. It tracks the selected song in GameScript.currentSong, shows
 * its on-sprite and disc image, and plays its clip on SoundPlayerGame2's shared loop source. Song
 * handles three cases: no song selected, this song pressed again (turn it off), or another song
 * selected (turn that one off, then this one on).
 */
using UnityEngine;

public class SelectSong : MonoBehaviour {
	GameScript gs;
	
	private UI2DSprite toggleButton;
	public Sprite songOn;
	public Sprite songOff;
	public int songIndex;
	
	private void Awake()
	{
		toggleButton = GetComponent<UI2DSprite> ();
	}
	
	// Use this for initialization
	private void Start () {
		// Fetched in Start because GameScript sets Instance in its Awake.
		gs = GameScript.Instance;
	}
	
	public void Song ()
	{
		if (gs.currentSong == null) {
			gs.currentSong = this;
			gs.currentSong.toggleButton.sprite2D = songOn;
			gs.songContainer.SetActive (true);
			gs.currentDisc.sprite2D = gs.discs [songIndex];
			SoundPlayerGame2.Instance.PlayLoopSound (gs.sounds [songIndex], 0, string.Empty);
		} else if (gs.currentSong == this) {
			gs.currentSong.toggleButton.sprite2D = gs.currentSong.songOff;
			gs.songContainer.SetActive (false);
			gs.currentDisc.sprite2D = gs.discs [songIndex];
			SoundPlayerGame2.Instance.StopLoopSound (string.Empty);
			gs.currentSong = null;
		} else {
			gs.currentSong.toggleButton.sprite2D = gs.currentSong.songOff;
			gs.songContainer.SetActive (false);
			gs.currentDisc.sprite2D = gs.discs [songIndex];
			// Stopping first matters: the shared loop source ignores a new clip while it is still
			// playing, so without this the previous song would keep running.
			SoundPlayerGame2.Instance.StopLoopSound (string.Empty);
			gs.currentSong = this;
			gs.currentSong.toggleButton.sprite2D = songOn;
			gs.songContainer.SetActive (true);
			gs.currentDisc.sprite2D = gs.discs [songIndex];
			SoundPlayerGame2.Instance.PlayLoopSound (gs.sounds [songIndex], 0, string.Empty);
		}
	}
	
	public void OnClick ()
	{
		Song ();
	}
}
