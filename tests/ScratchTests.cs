/*
 * Drives the turntable scene through console commands and checks the printed lines and the disc's
 * angle. The tests cover the picker, the song buttons, how touches turn the disc and pause sound,
 * and how touch position bends the song's pitch.
 */
using UnityEngine;
using Xunit;
using static Screens;

public class ScratchTests
{
	[Fact]
	public void PickerWrapsAndSwapsTheContainers ()
	{
		Program.BuildScratch ();
		// SwitchLeft from Item1 wraps to Item2.
		Assert.Equal ("Item1: hidden\nItem2: shown\n", Say ("Select SwitchLeft"));
		Assert.Equal ("Item2: hidden\nItem1: shown\n", Say ("Select SwitchRight"));
		Assert.Equal ("SelectContainer: hidden\nDeck: shown\n", Say ("Select CloseSelect"));
		Assert.Equal ("SelectContainer: shown\nDeck: hidden\n", Say ("Select ShowSelect"));
	}

	[Fact]
	public void SongClickStartsSwitchesAndStopsItsLoop ()
	{
		Program.BuildScratch ();
		Say ("Select CloseSelect");
		// A click lights the song, shows SongContainer, sets the disc and plays the loop. Clicking
		// the other song first turns the first song off and stops it, and clicking the playing
		// song again stops it.
		Assert.Equal ("Song1: sprite SongOn\nSongContainer: shown\nDisc: sprite FunkDisc\nSoundPlayer: plays Funk in a loop\n", Say ("Song1 OnClick"));
		Assert.Equal ("Song1: sprite SongOff\nSongContainer: hidden\nDisc: sprite DiscoDisc\nSoundPlayer: stopped\n"
			+ "Song2: sprite SongOn\nSongContainer: shown\nSoundPlayer: plays Disco in a loop\n", Say ("Song2 OnClick"));
		Assert.Equal ("Song2: sprite SongOff\nSongContainer: hidden\nSoundPlayer: stopped\n", Say ("Song2 OnClick"));
	}

	[Fact]
	public void TouchScratchesHaltsAndReleasesTheDisc ()
	{
		Program.BuildScratch ();
		var disc = GameScript.Instance.currentDisc.transform;
		float Turn (string command) { var before = disc.eulerAngles.z; Say (command); return disc.eulerAngles.z - before; }
		Say ("Select CloseSelect");
		// Untouched, the disc turns -3.6 degrees per 0.02 s frame; a touch moving 10 down turns it
		// -9 degrees and pauses all sound.
		Assert.Equal (-3.6f, Turn ("frame"), 3);
		Say ("touch began 1000 300 0 -10");
		Assert.Equal (-9f, Turn ("frame"), 3);
		Assert.True (AudioListener.pause);
		// While the touch is held, no scratch sound plays in the next 48 frames but one plays
		// within the 5 after; a touch moving up plays the back sound.
		Assert.DoesNotContain ("one-shot", Say ("frame 48"));
		Assert.Contains ("SoundPlayer: one-shot ScratchForward\n", Say ("frame 5"));
		Assert.Contains ("SoundPlayer: one-shot ScratchBack\n", Say ("touch began 1000 300 0 10", "frame 15"));
		Say ("touch moved 1000 300 0 10");
		// A moved touch with dy 10 stops the disc. A stationary touch lets it turn again and
		// unpauses sound, and lifting the finger with the bare touch command does the same.
		Assert.Equal (0f, Turn ("frame"), 3);
		Say ("touch stationary 1000 300 0 0");
		Assert.Equal (-3.6f, Turn ("frame"), 3);
		Assert.False (AudioListener.pause);
		Say ("touch moved 1000 300 0 10", "frame", "touch");
		Assert.Equal (-3.6f, Turn ("frame"), 3);
		Assert.False (AudioListener.pause);
	}

	[Fact]
	public void TouchBendsTheSongPitch ()
	{
		Program.BuildScratch ();
		Say ("Select CloseSelect", "Song1 OnClick", "SoundPlayer SetLoopVolume 0.5");
		// On the 1280-wide screen, a touch at x 300 sets pitch -2.5 and one at x 1000 sets 2.5,
		// while a moved touch sets 0. A stationary touch restores pitch 1 and raises the 0.5
		// volume to 1, and after the finger lifts the pitch is 1 again.
		Assert.StartsWith ("SoundPlayer: pitch -2.5\n", Say ("touch began 300 300 0 -10", "frame"));
		Assert.StartsWith ("SoundPlayer: pitch 2.5\n", Say ("touch began 1000 300 0 -10", "frame"));
		Assert.StartsWith ("SoundPlayer: pitch 0\n", Say ("touch moved 1000 300 0 -10", "frame"));
		Assert.StartsWith ("SoundPlayer: pitch 1\nSoundPlayer: volume 1\n", Say ("touch stationary 300 300 0 0", "frame"));
		Say ("touch moved 1000 300 0 -10", "frame", "touch");
		Assert.StartsWith ("SoundPlayer: pitch 1\n", Say ("frame"));
	}
}
