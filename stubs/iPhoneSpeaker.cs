// Stand-in for the native iOS plug-in that routes sound to the loudspeaker.
using UnityEngine;

public static class iPhoneSpeaker
{
	public static void ForceToSpeaker () => Debug.Log ("iPhoneSpeaker: sound goes to the loudspeaker");
}
