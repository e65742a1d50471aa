/*
 * Writes an AudioClip as a 16-bit PCM WAV file and trims silence from sample data. Save reserves a
 * 44-byte header with CreateEmpty, appends the converted samples, then seeks back and fills in the
 * header. That order matters because the RIFF size field depends on the final stream length. The
 * finished file is moved from the persistent data folder into a per-prefix folder under
 * /sdcard/music and reported through Game2's toast. The TrimSilence overloads chain down to one
 * that strips quiet samples from both ends and builds a new clip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public static class SaveWav {
	
	const int HEADER_SIZE = 44;
	
	public static bool Save (string filenamePrefix, AudioClip clip)
	{

		// Name is prefix_MM-dd-yy_HH-mm-ss.wav; HH is the 24-hour clock.
		var filename = filenamePrefix + "_" + DateTime.Now.ToString ("MM-dd-yy_HH-mm-ss") + ".wav";
		var filepath = Path.Combine (Application.persistentDataPath, filename);
		Directory.CreateDirectory (Path.GetDirectoryName (filepath));
		using (var fileStream = CreateEmpty (filepath)) {
			ConvertAndWrite (fileStream, clip);
			WriteHeader (fileStream, clip);
		}
		
		// The file keeps its name but moves into a folder named after the prefix.
		string destinationPath = "/sdcard/music/" + filenamePrefix + "/" + filename;
		Directory.CreateDirectory ( Path.GetDirectoryName (destinationPath) );
		// Move runs only if the file was written, but Save reports the path and returns true
		// either way.
		if (File.Exists (filepath))
			File.Move (filepath, destinationPath);			
		
		Game2.Instance.MakeToast ("Save sound clip at " + destinationPath);
		
		return true;
	}

	private static void ConvertAndWrite (FileStream fileStream, AudioClip clip)
	{
		
		// Samples are interleaved, so the buffer holds the per-channel sample count times the
		// channel count.
		var samples = new float[clip.samples * clip.channels];
		
		clip.GetData(samples, 0);
		
		var intData = new Int16[samples.Length];
		//converting in 2 float[] steps to Int16[], //then Int16[] to Byte[]
		
		var bytesData = new Byte[samples.Length * 2];
		//bytesData array is twice the size of
		//dataSource array because a float converted in Int16 is 2 bytes.
		
		float rescaleFactor = 32767f; //to convert float to Int16
		
		for (int i = 0; i<samples.Length; i++) {
			// Scales floats in [-1, 1] to 16-bit values. The cast truncates toward zero, so 0.5
			// becomes 16383 and -1 becomes -32767. Each short then takes two bytes at offset i *
			// 2.
			intData[i] = (short)(samples[i] * rescaleFactor);
			Byte[] byteArr = BitConverter.GetBytes(intData[i]);
			byteArr.CopyTo(bytesData, i * 2);
		}
		
		fileStream.Write (bytesData, 0, bytesData.Length);
	}
	
	public static AudioClip TrimSilence (AudioClip clip, float min)
	{
		var samples = new float[clip.samples];

		clip.GetData (samples, 0);
		
		return TrimSilence(new List<float>(samples), min, clip.channels, clip.frequency);
	}
	
	public static AudioClip TrimSilence(List<float> samples, float min, int channels, int hz)
	{	
		return TrimSilence(samples, min, channels, hz, false, false);
	}

	public static AudioClip TrimSilence(List<float> samples, float min, int channels, int hz, bool _3D, bool stream)
	{
		int i;
		
		// The first pass finds the first sample louder than min and drops everything before it. If
		// no sample is louder, i ends at Count and the whole list is removed.
		for(i=0; i<samples.Count; i++) {
			if(Mathf.Abs(samples[i]) > min) {
				break;
			}
		}
		
		samples.RemoveRange(0, i);
		
		// The second pass scans back from the end, stopping at index 0 at the latest, and drops
		// everything after the last loud sample. With min 0.1, [0, 0, 0.5, 0.2, 0, 0] becomes
		// [0.5, 0.2, 0, 0] after the first pass and [0.5, 0.2] after the second.
		for(i=samples.Count - 1; i>0; i--) {
			if(Mathf.Abs(samples[i]) > min) {
				break;
			}
		}
		
		samples.RemoveRange(i + 1, samples.Count - (i + 1));
		
		// Channel count and rate pass through unchanged; the clip length is the number of samples
		// left.
		var clip = AudioClip.Create("TempClip", samples.Count, channels, hz, _3D, stream);
		
		clip.SetData(samples.ToArray(), 0);
		
		return clip;
	}
	
	private static FileStream CreateEmpty (string filepath)
	{
		// FileMode.Create overwrites an existing file of the same name. The 44 zero bytes hold the
		// header's place until WriteHeader fills them in.
		var fileStream = new FileStream (filepath, FileMode.Create);
		byte emptyByte = new byte ();
		
		for (int i = 0; i<HEADER_SIZE; i++) //preparing the header
		{
			fileStream.WriteByte (emptyByte);
		}

		return fileStream;
	}
	
	private static void WriteHeader (FileStream fileStream, AudioClip clip)
	{
		var hz = clip.frequency;
		var channels = clip.channels;
		var samples = clip.samples;		
		
		fileStream.Seek (0, SeekOrigin.Begin);
		
		Byte[] riff = System.Text.Encoding.UTF8.GetBytes ("RIFF");
		fileStream.Write (riff, 0, 4);
		
		// The RIFF size excludes the 8 bytes of the RIFF id and this field. GetBytes on the long
		// length yields 8 bytes, of which the first four are written.
		Byte[] chunkSize = BitConverter.GetBytes (fileStream.Length - 8);
		fileStream.Write (chunkSize, 0, 4);
		
		Byte[] wave = System.Text.Encoding.UTF8.GetBytes ("WAVE");
		fileStream.Write (wave, 0, 4);
		
		Byte[] fmt = System.Text.Encoding.UTF8.GetBytes ("fmt ");
		fileStream.Write (fmt, 0, 4);
		
		Byte[] subChunk1 = BitConverter.GetBytes (16);
		fileStream.Write (subChunk1, 0, 4);
		
		UInt16 one = 1;
		
		Byte[] audioFormat = BitConverter.GetBytes (one);
		fileStream.Write (audioFormat, 0, 2);
		
		// channels is an int, so GetBytes gives four bytes and only the first two go into this
		// 16-bit field.
		Byte[] numChannels = BitConverter.GetBytes (channels);
		fileStream.Write (numChannels, 0, 2);
		
		Byte[] sampleRate = BitConverter.GetBytes (hz);
		fileStream.Write (sampleRate, 0, 4);
		
		// Byte rate is rate x channels x 2 bytes, so 44100 Hz stereo gives 176400.
		Byte[] byteRate = BitConverter.GetBytes (hz * channels * 2); // sampleRate * bytesPerSample*number of channels, here 44100*2*2
		fileStream.Write (byteRate, 0, 4);
		
		UInt16 blockAlign = (ushort) (channels * 2);
		fileStream.Write (BitConverter.GetBytes(blockAlign), 0, 2);
		
		UInt16 bps = 16;
		Byte[] bitsPerSample = BitConverter.GetBytes (bps);
		fileStream.Write (bitsPerSample, 0, 2);
		
		Byte[] datastring = System.Text.Encoding.UTF8.GetBytes ("data");
		fileStream.Write (datastring, 0, 4);
		
		// Data size in bytes: a 2-second mono clip at 44100 Hz has 88200 samples and 176400 bytes.
		Byte[] subChunk2 = BitConverter.GetBytes (samples * channels * 2);
		fileStream.Write (subChunk2, 0, 4);
	}
}
