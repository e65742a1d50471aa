using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Runs the screens as the start builds them and returns what they print.
static class Screens
{
	public static string Printed (Action action)
	{
		var printed = new StringWriter ();
		Console.SetOut (printed);
		action ();
		return printed.ToString ();
	}

	public static string Say (params string[] commands) => Printed (() => Array.ForEach (commands, Program.Command));

	public static void OpenMixer ()
	{
		Program.BuildMixer ();
		Say ("Select Load", "frame 3");
	}
}
