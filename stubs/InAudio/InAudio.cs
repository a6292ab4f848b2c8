// Stand-in for InAudio: plays no sound; keeps the mute and playing state that the code reads back.
using System.Collections.Generic;
using UnityEngine;

public class InAudioNode : MonoBehaviour
{
	public List<InAudioNode> _getChildren = new List<InAudioNode>();
}

public class InMusicGroup : MonoBehaviour
{
	[System.NonSerialized] public bool muted, playing;
}

public class AudioParameters { }

public class InAudioLeanTween
{
	public enum LeanTweenType { easeInOutQuad }
}

public class InAudio
{
	/// <summary>
	/// Plays nothing here, unlike InAudio.
	/// </summary>
	public static void Play(GameObject controllingObject, InAudioNode audioNode, AudioParameters parameters = null) { }

	public static void SetVolumeForAudioFolder(InAudioNode folder, float volume) { }

	public static class Music
	{
		public static bool IsMuted(InMusicGroup musicGroup) => musicGroup.muted;
		public static void Mute(InMusicGroup musicGroup, bool mute) { musicGroup.muted = mute; }
		public static bool IsPlaying(InMusicGroup musicGroup) => musicGroup.playing;
		public static void Play(InMusicGroup musicGroup) { musicGroup.playing = true; }
		public static void Stop(InMusicGroup musicGroup) { musicGroup.playing = false; }
		/// <summary>
		/// No fade here; the state changes at once, as in FadeAndStop.
		/// </summary>
		public static void PlayWithFadeIn(InMusicGroup musicGroup, float duration, InAudioLeanTween.LeanTweenType tweenType) { musicGroup.playing = true; }
		public static void FadeAndStop(InMusicGroup musicGroup, float duration, InAudioLeanTween.LeanTweenType tweenType) { musicGroup.playing = false; }
	}
}
