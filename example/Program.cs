// The start: builds the mixer or the turntable screen in code, wired as the inspector would wire
// the scene, and does the engine host's part: it runs frames and delivers the taps and touches
// typed on standard input, one command a line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Set by Build; when true, each frame command also prints the disc's angle, which only the
	/// turntable scene has.
	/// </summary>
	static bool scratchScreen;

	public static void Main (string[] args)
	{
		// Exactly one argument picks the scene; any other arguments print the usage line and end
		// the program without running a frame.
		if (args.Length == 1 && args[0] == "mixer") BuildMixer ();
		else if (args.Length == 1 && args[0] == "scratch") BuildScratch ();
		else {
			Console.WriteLine ("usage: dotnet run -- mixer|scratch");
			return;
		}
		// Each line from standard input runs inside Engine.Run, so a bad command, such as an
		// unparsable number or a touch with too few words, prints its exception and the loop reads
		// the next line; end of input ends the program.
		string line;
		while ((line = Console.ReadLine ()) != null) Engine.Run (() => Command (line));
	}

	/// <summary>
	/// OBJECT MESSAGE [VALUE], touch PHASE X Y DX DY, touch (lifts the finger: Ended for the next frame), or frame [N].
	/// </summary>
	public static void Command (string line)
	{
		// Runs of spaces give no empty words, and a blank line does nothing.
		var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		if (words[0] == "frame") {
			// The count defaults to 1; "frame 48" runs 48 frames of 0.02 s, which is 0.96 s of
			// engine time, and the angle is printed once, after the last frame.
			int frames = words.Length > 1 ? int.Parse (words[1]) : 1;
			for (int i = 0; i < frames; i++) Engine.Frame (0.02f);
			if (scratchScreen) Console.WriteLine ("Disc: angle " + GameScript.Instance.currentDisc.transform.eulerAngles.z);
		} else if (words[0] == "touch") {
			// A bare touch turns every current touch into Ended at the same position, and
			// Engine.Frame drops Ended touches after the next frame. With arguments, the array is
			// replaced by one touch whose phase name is matched case-insensitively, so "began"
			// gives Began.
			Input.touches = words.Length == 1 ? Array.ConvertAll (Input.touches, t => new Touch { phase = TouchPhase.Ended, position = t.position }) : new[] { new Touch {
				phase = Enum.Parse<TouchPhase> (words[1], true),
				position = new Vector2 (Number (words[2]), Number (words[3])),
				deltaPosition = new Vector2 (Number (words[4]), Number (words[5])) } };
		} else {
			// Find sees only objects that are active in the hierarchy, so a message to a hidden
			// object prints the not-found line.
			var target = GameObject.Find (words[0]);
			if (target) {
				// Scripts on objects shown since the last frame get Awake and Start before the
				// message reaches them.
				Engine.StartScripts ();
				// A missing message name becomes empty. The value travels as a string that
				// SendMessage converts to the method's parameter type, so "true" reaches OnPress
				// (bool).
				target.SendMessage (words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : null);
			} else Console.WriteLine ("No object named " + words[0]);
		}
	}

	public static void BuildMixer () => Build (false, () => {
		var picker = Make<Select> ("Select", null);
		picker.selectContainer = Make ("SelectContainer");
		picker.gameContainer = Make ("GameContainer");
		picker.items = Items (picker.selectContainer);
		var game = picker.gameContainer;
		var game2 = Make<Game2> ("Game2", game);
		game2.gameObject.AddComponent<AudioSource> ();
		game2.oneshotSounds = Clips ("Kick", "Snare");
		game2.loopSounds = Clips ("Drums", "Bass");
		game2.grid = Make<UIGrid> ("Grid", game);
		game2.soundButtonsAll = new SoundButton[8];
		game2.gridButtons = new UIWidget[8];
		for (int i = 0; i < 8; i++) {
			var sprite = Make<UI2DSprite> ("Pad" + (i + 1), game2.grid.gameObject);
			sprite.width = sprite.height = 150;
			sprite.sprite2D = Sprite ("PadOff");
			var pad = sprite.gameObject.AddComponent<SoundButton> ();
			// Pad i gets type i / 2 and slot i % 2. For example, Pad5 (i = 4) is LoopToggle with
			// slot Pad1, and Pad8 (i = 7) is LoopHold with slot Pad2.
			pad.type = (ButtonType)(i / 2);
			pad.value = (ButtonValue)(i % 2);
			// Even pads light by swapping to the PadOn sprite. Odd pads have no active sprite and
			// start grey at 0.5, and the tests see them turn white while pressed.
			if (i % 2 == 0) pad.activeSprite = Sprite ("PadOn");
			else sprite.color = new Color (0.5f, 0.5f, 0.5f);
			game2.soundButtonsAll[i] = pad;
			game2.gridButtons[i] = sprite;
		}
		game2.setGrid = Make<UIWidget> ("SetGrid", game);
		game2.setGrid.width = game2.setGrid.height = 200;
		game2.helpWindow = Make ("Help", game, false);
		game2.gameWindow = Make ("GameWindow", game);
		game2.startRecordButton = Make<UI2DSprite> ("RecordButton", game);
		game2.stopRecordButton = Make<UI2DSprite> ("StopRecordButton", game, false);
		game2.startPlayButton = Make<UIButton> ("PlayButton", game);
		game2.stopPlayButton = Make<UIButton> ("StopPlayButton", game, false);
		game2.saveButton = Make<UIButton> ("SaveButton", game);
		game2.repoOnFirstFrame = true;
		game2.fileNamePrefix = "Mixer";
		// The toast prefab sits under a hidden Prefabs object, so StartScripts never starts its
		// Toast and Find never reaches it. A clone made by Instantiate has no parent and keeps the
		// prefab's own active flag, so the clone does run.
		game2.toastPrefab = Make ("Toast", Make ("Prefabs", game, false));
		game2.toastPrefab.AddComponent<UILabel> ();
		game2.toastPrefab.AddComponent<Toast> ();
		SoundPlayer ();
	});

	public static void BuildScratch () => Build (true, () => {
		var picker = Make<SelectManager> ("Select", null);
		picker.selectContainer = Make ("SelectContainer");
		picker.gameContainer = Make ("Deck");
		picker.items = Items (picker.selectContainer);
		var deck = picker.gameContainer;
		var gs = Make<GameScript> ("GameScript", null);
		gs.sounds = Clips ("Funk", "Disco");
		gs.discs = new[] { Sprite ("FunkDisc"), Sprite ("DiscoDisc") };
		gs.scratchSounds = Clips ("ScratchForward", "ScratchHold", "ScratchBack");
		gs.songContainer = Make ("SongContainer", deck, false);
		Make<SongEffect> ("Effect", gs.songContainer).speed = 1;
		gs.currentDisc = Make<UI2DSprite> ("Disc", deck);
		gs.currentDisc.gameObject.AddComponent<Scratch> ().speed = 90;
		gs.songScripts = new SelectSong[2];
		for (int i = 0; i < 2; i++) {
			var song = gs.songScripts[i] = Make<SelectSong> ("Song" + (i + 1), deck);
			// The same Sprite object is shown first and stored as songOff; because Set compares
			// sprites by reference, showing songOff again prints nothing.
			song.gameObject.AddComponent<UI2DSprite> ().sprite2D = song.songOff = Sprite ("SongOff");
			song.songOn = Sprite ("SongOn");
			song.songIndex = i;
		}
		SoundPlayer ();
	});

	// A new scene built without screen lines, then its first frame.
	static void Build (bool scratch, Action build)
	{
		var console = Console.Out;
		// Output is muted while the scene is built, so the setup's shown, width and sprite lines
		// are not printed. It is restored before the first frame, so that frame's Awake, Start and
		// Update lines do appear.
		Console.SetOut (TextWriter.Null);
		Engine.NewScene ();
		// Scripts that read the screen width see 1280; the touch tests at x 300 and x 1000 depend
		// on it.
		Screen.width = 1280;
		scratchScreen = scratch;
		build ();
		Console.SetOut (console);
		Engine.Frame (0.02f);
	}

	static void SoundPlayer ()
	{
		var player = Make<SoundPlayerGame2> ("SoundPlayer", null);
		// GetComponent returns the first AudioSource already on the object, and a second one is
		// added for loops; sources lists the one-shot source first.
		player.oneShotSoundsSource = player.GetComponent<AudioSource> ();
		player.loopSoundSource = player.gameObject.AddComponent<AudioSource> ();
		player.sources = new[] { player.oneShotSoundsSource, player.loopSoundSource };
	}

	/// <summary>
	/// The second item starts hidden, so the picker opens on Item1.
	/// </summary>
	static GameObject[] Items (GameObject container) => new[] { Make ("Item1", container), Make ("Item2", container, false) };

	static GameObject Make (string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject (name);
		if (parent) go.transform.parent = parent.transform;
		// SetActive is called even for true, but Set prints only a change.
		go.SetActive (active);
		return go;
	}

	static T Make<T> (string name, GameObject parent, bool active = true) where T : Component, new() => Make (name, parent, active).AddComponent<T> ();

	static Sprite Sprite (string name) => new Sprite { name = name };

	static AudioClip[] Clips (params string[] names)
	{
		var all = Resources.LoadAll ("Sounds");
		// Every call reads all WAV files in Resources/Sounds again and picks clips by file name; a
		// name with no matching file leaves null in its slot.
		return Array.ConvertAll (names, n => (AudioClip)Array.Find (all, clip => clip.name == n));
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same under any system locale.
	/// </summary>
	static float Number (string word) => float.Parse (word, CultureInfo.InvariantCulture);
}
