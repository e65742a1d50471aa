/*
 * Drives the mixer scene with the console commands the host reads and compares the console lines
 * the stub engine prints. The tests cover the picker, each pad type, help, stopping all loops,
 * recording and saving a take, the sound player and silence trimming. Most tests start from
 * Program.BuildMixer or OpenMixer; the one-item picker is built by hand and its scripts are called
 * directly. Because Set prints only changes, the expected text holds just the values that differ.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Screens;

public class MixerTests
{
	[Fact]
	public void PickerWrapsAndLoadOpensTheGame ()
	{
		Program.BuildMixer ();
		// With two items the picker wraps both ways: right from Item1 gives Item2, right again
		// gives Item1, and left from Item1 gives Item2.
		Assert.Equal ("Item1: hidden\nItem2: shown\n", Say ("Select SwitchRight"));
		Assert.Equal ("Item2: hidden\nItem1: shown\n", Say ("Select SwitchRight"));
		Assert.Equal ("Item1: hidden\nItem2: shown\n", Say ("Select SwitchLeft"));
		Assert.Equal ("SelectContainer: hidden\nGameContainer: shown\n", Say ("Select Load"));
		Assert.True (Game2.Instance.gameStarted);
		// Only the closing lines are fixed; Close may print other lines before them.
		Assert.EndsWith ("SelectContainer: shown\nGameContainer: hidden\n", Say ("Select Close"));
	}

	[Fact]
	public void PickerWithOneItemKeepsItShown ()
	{
		Engine.NewScene ();
		var select = new GameObject ().AddComponent<Select> ();
		select.selectContainer = new GameObject ();
		select.gameContainer = new GameObject ();
		select.items = new[] { new GameObject () };
		// The frame runs Awake and Start before the switches. With one item, switching either way
		// keeps that item shown.
		Engine.Frame (0.02f);
		select.SwitchLeft ();
		Assert.True (select.items[0].activeSelf);
		select.SwitchRight ();
		Assert.True (select.items[0].activeSelf);
	}

	[Fact]
	public void GridIsLaidOutOnTheThirdFrameAfterLoad ()
	{
		Program.BuildMixer ();
		// Two frames after Load lay nothing out. The third frame sizes Pad8 to 200 and places the
		// pads 230 apart, which is also the grid's cell height.
		Assert.DoesNotContain ("Pad1: at", Say ("Select Load", "frame 2"));
		var laidOut = Say ("frame");
		Assert.Contains ("Pad8: width 200\nPad8: height 200\n", laidOut);
		Assert.Contains ("Pad1: at (0, 0, 0)\nPad2: at (230, 0, 0)\n", laidOut);
		Assert.Equal (230, Game2.Instance.grid.cellHeight);
	}

	[Fact]
	public void ShortAndLongPadsPlayTheirOneShotAndLightWhileHeld ()
	{
		OpenMixer ();
		// Pad2 (i = 1) is Short with slot Pad2, so it plays oneshotSounds[1], Snare, and its grey
		// turns white while held. Pad3 (i = 2) is Long with slot Pad1, so it plays Kick and lights
		// by sprite.
		Assert.Equal ("SoundPlayer: one-shot Snare\nPad2: colour RGBA(1, 1, 1, 1)\n", Say ("Pad2 OnPress true"));
		Assert.Equal ("Pad2: colour RGBA(0.5, 0.5, 0.5, 1)\n", Say ("Pad2 OnPress false"));
		Assert.Equal ("SoundPlayer: one-shot Kick\nPad3: sprite PadOn\n", Say ("Pad3 OnPress true"));
		Assert.Equal ("Pad3: sprite PadOff\n", Say ("Pad3 OnPress false"));
	}

	[Fact]
	public void LoopTogglePadsSwitchTheirLoopAndStopEachOther ()
	{
		OpenMixer ();
		// A toggle loop's object is named by type and slot index. Pressing Pad6 first destroys
		// Pad5's loop and turns Pad5 off, so one toggle loop plays at a time. A second press on
		// Pad6 stops its own loop.
		Assert.Equal ("LoopSoundObject_LoopToggle_0: plays Drums in a loop\nPad5: sprite PadOn\n", Say ("Pad5 OnPress true", "Pad5 OnPress false"));
		Assert.Equal ("LoopSoundObject_LoopToggle_0: destroyed\nPad5: sprite PadOff\n"
			+ "LoopSoundObject_LoopToggle_1: plays Bass in a loop\nPad6: colour RGBA(1, 1, 1, 1)\n", Say ("Pad6 OnPress true", "Pad6 OnPress false"));
		Assert.Equal ("LoopSoundObject_LoopToggle_1: destroyed\nPad6: colour RGBA(0.5, 0.5, 0.5, 1)\n", Say ("Pad6 OnPress true"));
	}

	[Fact]
	public void LoopHoldPadLoopsWhileHeld ()
	{
		OpenMixer ();
		// Pad8 (i = 7) is LoopHold with slot Pad2, so Bass loops only between press and release.
		Assert.Equal ("LoopSoundObject_LoopHold_1: plays Bass in a loop\nPad8: colour RGBA(1, 1, 1, 1)\n", Say ("Pad8 OnPress true"));
		Assert.Equal ("LoopSoundObject_LoopHold_1: destroyed\nPad8: colour RGBA(0.5, 0.5, 0.5, 1)\n", Say ("Pad8 OnPress false"));
	}

	[Fact]
	public void HelpLowersTheLoopsAndClosingRestoresThem ()
	{
		OpenMixer ();
		Say ("Pad7 OnPress true");
		// Help lowers both the player and the running hold loop to 0.25. The game window is hidden
		// first so that closing help prints its shown line.
		Assert.Equal ("SoundPlayer: volume 0.25\nLoopSoundObject_LoopHold_0: volume 0.25\nHelp: shown\n", Say ("Game2 ShowLevelHelp"));
		Game2.Instance.gameWindow.SetActive (false);
		Assert.Equal ("SoundPlayer: volume 1\nLoopSoundObject_LoopHold_0: volume 1\nHelp: hidden\nGameWindow: shown\n", Say ("Game2 CloseLevelHelp"));
	}

	[Fact]
	public void StopAllSoundsStopsEveryRunningLoop ()
	{
		OpenMixer ();
		// Both loops are running before StopAllSounds destroys each one and turns its pad off.
		Say ("Pad5 OnPress true", "Pad7 OnPress true");
		Assert.Equal ("LoopSoundObject_LoopToggle_0: destroyed\nPad5: sprite PadOff\nLoopSoundObject_LoopHold_0: destroyed\nPad7: sprite PadOff\n",
			Say ("Game2 StopAllSounds"));
	}

	[Fact]
	public void TakeIsRecordedPlayedAndSavedAsWav ()
	{
		var input = Path.GetTempFileName ();
		// Writes a minimal 48-byte mono 16-bit WAV at 44100 Hz. The RIFF size 40 is the file
		// length less 8. The value 0x10001 packs format 1 and one channel as two little-endian
		// shorts, and 0x100002 packs block align 2 and 16 bits. The data chunk holds two samples,
		// 16384 and -8192, which FromWav reads as 0.5 and -0.25.
		using (var wav = new BinaryWriter (File.Create (input))) {
			wav.Write ("RIFF"u8);
			wav.Write (40);
			wav.Write ("WAVEfmt "u8);
			foreach (var word in new[] { 16, 0x10001, 44100, 88200, 0x100002 }) wav.Write (word);
			wav.Write ("data"u8);
			wav.Write (4);
			wav.Write ((short)16384);
			wav.Write ((short)-8192);
		}
		// With this variable set, Microphone.Start fills its clip from the file.
		Environment.SetEnvironmentVariable ("MICROPHONE_INPUT", input);
		OpenMixer ();
		Assert.Equal ("Microphone: starts\niPhoneSpeaker: sound goes to the loudspeaker\nRecordButton: hidden\nStopRecordButton: shown\n", Say ("Game2 StartRecord"));
		// One 0.02 s frame between start and stop makes GetPosition round(0.02 * 44100) = 882
		// samples. That is the take length checked below as a data size of 882 * 2 bytes.
		Assert.Equal ("Microphone: ends\nRecordButton: shown\nStopRecordButton: hidden\nPlayButton: enabled\nStopPlayButton: enabled\nSaveButton: enabled\n", Say ("frame", "Game2 StopRecord"));
		Assert.Equal ("Game2: plays Microphone\nPlayButton: hidden\nStopPlayButton: shown\n", Say ("Game2 PlayRecordedClip"));
		Assert.Equal ("Game2: paused\nPlayButton: shown\nStopPlayButton: hidden\n", Say ("Game2 StopPlayRecordedClip"));
		Assert.StartsWith ("Game2: plays Microphone\n", Say ("Game2 PlayRecordedClip"));
		var saved = Say ("Game2 SaveRecordedClipToDisk");
		Environment.SetEnvironmentVariable ("MICROPHONE_INPUT", null);
		File.Delete (input);
		// The saved path is read from the text of the toast clone.
		var path = Regex.Match (saved, "Toast\\(Clone\\): text \"Save sound clip at (/sdcard/music/Mixer/Mixer_.*\\.wav)\"").Groups[1].Value;
		var bytes = File.ReadAllBytes (path);
		File.Delete (path);
		Assert.Contains ("PlayButton: disabled\n", saved);
		Assert.Equal ("RIFF", Encoding.ASCII.GetString (bytes, 0, 4));
		Assert.Equal (bytes.Length - 8, BitConverter.ToInt32 (bytes, 4));
		// These are header fields at their standard offsets: format 1, one channel, 44100 Hz,
		// 88200 bytes a second, block align 2 and 16 bits.
		Assert.Equal (new[] { 1, 1, 44100, 88200, 2, 16 }, new[] { BitConverter.ToInt16 (bytes, 20), BitConverter.ToInt16 (bytes, 22),
			BitConverter.ToInt32 (bytes, 24), BitConverter.ToInt32 (bytes, 28), BitConverter.ToInt16 (bytes, 32), BitConverter.ToInt16 (bytes, 34) });
		Assert.Equal (882 * 2, BitConverter.ToInt32 (bytes, 40));
		// The samples 0.5 and -0.25 come back as 16383 and -8191, which is scaling by 32767 and
		// cutting toward zero; the third sample, past the input, is silence.
		Assert.Equal (new short[] { 16383, -8191, 0 }, new[] { BitConverter.ToInt16 (bytes, 44), BitConverter.ToInt16 (bytes, 46), BitConverter.ToInt16 (bytes, 48) });
	}

	[Fact]
	public void SoundPlayerPlaysClipsByName ()
	{
		Program.BuildMixer ();
		var player = SoundPlayerGame2.Instance;
		AudioClip Clip (string name) => AudioClip.Create (name, 1, 1, 44100, false, false);
		Assert.Equal ("SoundPlayer: one-shot Kick\nWarning: Can't find audioclip with name : Nope\n",
			Printed (() => { player.PlaySound (Clip ("Kick")); player.PlaySound (Clip ("Nope")); }));
		// With a 0.03 s delay, the loop stays silent after one 0.02 s frame and starts on the
		// second frame, 0.04 s after the call.
		Assert.Equal ("", Printed (() => { player.PlayLoopSound (Clip ("Bass"), 0.03f); Program.Command ("frame"); }));
		Assert.Equal ("SoundPlayer: plays Bass in a loop\n", Say ("frame"));
		// Mute prints twice because both of the player's sources sit on the SoundPlayer object and
		// each one changes.
		Assert.Equal ("SoundPlayer: pitch 0.5\nSoundPlayer: volume 0.5\nSoundPlayer: muted\nSoundPlayer: muted\n",
			Printed (() => { player.SetLoopPitch (0.5f); player.SetLoopVolume (0.5f); player.MuteSounds (true); }));
	}

	[Fact]
	public void TrimSilenceDropsTheQuietEnds ()
	{
		var clip = AudioClip.Create ("Take", 6, 1, 44100, false, false);
		// With threshold 0.1, the leading 0 and 0.05 and the trailing 0.1 are dropped, while the
		// inner 0 between loud samples stays. An all-silent clip trims to no samples.
		clip.SetData (new[] { 0f, 0.05f, 0.5f, 0f, -0.7f, 0.1f }, 0);
		var trimmed = SaveWav.TrimSilence (clip, 0.1f);
		var samples = new float[trimmed.samples];
		trimmed.GetData (samples, 0);
		Assert.Equal (new[] { 0.5f, 0f, -0.7f }, samples);
		Assert.Equal (0, SaveWav.TrimSilence (AudioClip.Create ("Quiet", 3, 1, 44100, false, false), 0.1f).samples);
	}
}
