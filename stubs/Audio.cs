// Stand-in for the engine's sound (not rebuilt): clips are blank placeholders with a name, and a
// source prints the clip it plays.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + clip.name); }
	}
}
