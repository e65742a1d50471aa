// Stand-in for the Unity engine (UnityEngine): sound. Clips hold real samples, read from 16-bit PCM
// WAV files; the speaker and the microphone are console lines, the microphone's input a WAV file
// named by the environment variable MICROPHONE_INPUT.
using System;
using System.IO;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		float[] data;
		public int samples, channels, frequency;
		public float length => (float)samples / frequency;

		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) =>
			new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

		public bool GetData (float[] buffer, int offsetSamples)
		{
			Array.Copy (data, offsetSamples * channels, buffer, 0, Math.Min (buffer.Length, data.Length - offsetSamples * channels));
			return true;
		}

		public bool SetData (float[] buffer, int offsetSamples)
		{
			Array.Copy (buffer, 0, data, offsetSamples * channels, Math.Min (buffer.Length, data.Length - offsetSamples * channels));
			return true;
		}

		internal static AudioClip FromWav (string file)
		{
			using var reader = new BinaryReader (File.OpenRead (file));
			reader.ReadBytes (12);
			int channels = 1, hz = 44100;
			while (true) {
				var id = new string (reader.ReadChars (4));
				int size = reader.ReadInt32 ();
				if (id == "fmt ") {
					reader.ReadInt16 ();
					channels = reader.ReadInt16 ();
					hz = reader.ReadInt32 ();
					reader.ReadBytes (size - 8);
				} else if (id == "data") {
					var clip = Create (Path.GetFileNameWithoutExtension (file), size / 2 / channels, channels, hz, false, false);
					for (int i = 0; i < clip.data.Length; i++) clip.data[i] = reader.ReadInt16 () / 32768f;
					return clip;
				} else reader.ReadBytes (size);
			}
		}
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop, ignoreListenerPause;
		float _volume = 1, _pitch = 1;
		bool _mute;
		public bool isPlaying { get; private set; }
		public float volume { get => _volume; set => Set (ref _volume, value, "volume " + value); }
		public float pitch { get => _pitch; set => Set (ref _pitch, value, "pitch " + value); }
		public bool mute { get => _mute; set => Set (ref _mute, value, value ? "muted" : "unmuted"); }

		public void Play ()
		{
			isPlaying = true;
			Say ("plays " + clip?.name + (loop ? " in a loop" : ""));
		}

		public void Pause ()
		{
			if (isPlaying) Say ("paused");
			isPlaying = false;
		}

		public void Stop ()
		{
			if (isPlaying) Say ("stopped");
			isPlaying = false;
		}

		/// <summary>
		/// Only prints the clip's name; Unity plays the clip through this source.
		/// </summary>
		public void PlayOneShot (AudioClip clip) => Say ("one-shot " + clip.name);
	}

	public static class AudioListener
	{
		static bool _pause;
		/// <summary>
		/// Only logs the change; in Unity, setting it pauses every AudioSource whose
		/// ignoreListenerPause is false.
		/// </summary>
		public static bool pause {
			get => _pause;
			set {
				if (value != _pause) Debug.Log ("AudioListener: " + (value ? "paused" : "resumed"));
				_pause = value;
			}
		}
	}

	public static class Resources
	{
		// Reads the WAV files in Resources/<path> beside the program.
		public static Object[] LoadAll (string path)
		{
			var dir = Path.Combine (AppContext.BaseDirectory, "Resources", path);
			if (!Directory.Exists (dir)) return new Object[0];
			return Array.ConvertAll (Directory.GetFiles (dir, "*.wav"), f => (Object)AudioClip.FromWav (f));
		}
	}

	public static class Microphone
	{
		static AudioClip recording;
		static float startTime;

		/// <summary>
		/// The stub ignores deviceName and loop and hears no device, unlike Unity, which records
		/// from the device and wraps around the clip when loop is true.
		/// </summary>
		public static AudioClip Start (string deviceName, bool loop, int lengthSec, int frequency)
		{
			Debug.Log ("Microphone: starts");
			var clip = recording = AudioClip.Create ("Microphone", lengthSec * frequency, 1, frequency, false, false);
			startTime = Engine.time;
			var input = Environment.GetEnvironmentVariable ("MICROPHONE_INPUT");
			if (!string.IsNullOrEmpty (input)) {
				var heard = AudioClip.FromWav (input);
				var buffer = new float[heard.samples * heard.channels];
				heard.GetData (buffer, 0);
				clip.SetData (buffer, 0);
			}
			return clip;
		}

		// The samples recorded so far: the frames' time since Start, up to the clip's end.
		public static int GetPosition (string deviceName) =>
			Math.Min ((int)Math.Round ((Engine.time - startTime) * recording.frequency), recording.samples);

		public static void End (string deviceName) => Debug.Log ("Microphone: ends");
	}
}
