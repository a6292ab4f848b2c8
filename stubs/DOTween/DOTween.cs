// Stand-in for DOTween (DG.Tweening): runs the tweens that src/ uses over their duration, driven by the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DG.Tweening
{
	public enum Ease { Linear, InOutSine }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast }
	public enum SpiralMode { Expand, ExpandThenContract }
	public enum ScrambleMode { None, Numerals }
	public delegate void TweenCallback();

	public class TweenParams
	{
		/// <summary>
		/// Ease defaults to Linear in this stub, while DOTween defaults to OutQuad.
		/// </summary>
		internal int loops = 1; internal LoopType loopType; internal Ease ease;
		public TweenParams SetLoops(int loops, LoopType loopType = LoopType.Restart) { this.loops = loops; this.loopType = loopType; return this; }
		public TweenParams SetEase(Ease ease) { this.ease = ease; return this; }
	}

	public class Tween
	{
		internal Component target; internal float duration, time; internal Action<float> set;
		internal TweenParams p = new TweenParams(); TweenCallback onComplete;
		public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
		public Tween SetAs(TweenParams tweenParams) { p.SetLoops(tweenParams.loops, tweenParams.loopType).SetEase(tweenParams.ease); return this; }

		internal void Apply()
		{
			int loop = (int)(time / duration);
			float t = time / duration - loop;
			if (p.loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
			set(p.ease == Ease.InOutSine ? (1 - MathF.Cos(t * MathF.PI)) / 2 : t);
		}

		internal void Complete()
		{
			DOTween.tweens.Remove(this);
			set(p.loopType == LoopType.Yoyo && p.loops % 2 == 0 ? 0 : 1);
			onComplete?.Invoke();
		}
	}

	public class Tweener : Tween { }

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static bool hooked;

		public static int Complete(object target)
		{
			var list = tweens.FindAll(t => t.target == (object)target);
			list.ForEach(t => t.Complete());
			return list.Count;
		}

		internal static Tweener Run(Component target, float duration, Action<float> set)
		{
			if (!hooked) { hooked = true; Engine.OnFrame(Tick); }
			var tw = new Tweener { target = target, duration = duration, set = set };
			// A zero duration sets the end value at once and never calls OnComplete, unlike
			// DOTween, which still completes the tween and fires it.
			if (duration <= 0) set(1); else tweens.Add(tw);
			return tw;
		}

		static void Tick(float dt)
		{
			foreach (var tw in tweens.ToArray())
			{
				if (!tweens.Contains(tw)) continue;
				// Tweens on inactive targets are dropped in this stub, whereas DOTween keeps
				// updating them.
				if (tw.target == null || !tw.target.gameObject.activeInHierarchy) { tweens.Remove(tw); continue; }
				tw.time += dt;
				if (tw.p.loops >= 0 && tw.time >= tw.duration * tw.p.loops) tw.Complete(); else tw.Apply();
			}
		}
	}

	public static class ShortcutExtensions
	{
		public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target);

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			float a = target.color.a;
			return DOTween.Run(target, duration, t => { var c = target.color; c.a = a + (endValue - a) * t; target.color = c; });
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			float a = target.color.a;
			return DOTween.Run(target, duration, t => { var c = target.color; c.a = a + (endValue - a) * t; target.color = c; });
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			Color s = target.color;
			return DOTween.Run(target, duration, t => target.color = Color.Lerp(s, endValue, t));
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			float y = target.position.y;
			return DOTween.Run(target, duration, t => { var v = target.position; v.y = y + (endValue - y) * t; target.position = v; });
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			float y = target.localPosition.y;
			return DOTween.Run(target, duration, t => { var v = target.localPosition; v.y = y + (endValue - y) * t; target.localPosition = v; });
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 s = target.eulerAngles, d = endValue - s;
			if (mode == RotateMode.Fast) d = new Vector3(Short(d.x), Short(d.y), Short(d.z));
			return DOTween.Run(target, duration, t => target.eulerAngles = s + d * t);
		}

		static float Short(float a) => ((a % 360) + 540) % 360 - 180;

		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			Vector3 s = target.localPosition;
			// Shakes along one fixed direction, ignoring randomness and snapping, unlike DOTween's
			// random shake.
			return DOTween.Run(target, duration, t => target.localPosition = s + new Vector3(1, 0.5f) * (strength * (1 - t) * MathF.Sin(t * vibrato * 2 * MathF.PI)));
		}

		public static Tweener DOSpiral(this Transform target, float duration, Vector3? axis = null, SpiralMode mode = SpiralMode.Expand, float speed = 1, float frequency = 10, float depth = 0, bool snapping = false)
		{
			Vector3 s = target.localPosition;
			return DOTween.Run(target, duration, t =>
			{
				// The axis and depth arguments are ignored, so the spiral always stays in the
				// local XY plane.
				float r = t >= 1 ? 0 : speed * duration * (mode == SpiralMode.Expand ? t : 0.5f - MathF.Abs(t - 0.5f)), a = t * frequency * 2 * MathF.PI;
				target.localPosition = s + new Vector3(MathF.Cos(a), MathF.Sin(a)) * r;
			});
		}

		public static Tweener DOText(this TMP_Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
		{
			string s = target.text;
			return DOTween.Run(target, duration, t =>
			{
				// Scramble mode and rich text options are ignored in this stub.
				int n = (int)(endValue.Length * t);
				target.text = t >= 1 ? endValue : endValue.Substring(0, n) + (s.Length > n ? s.Substring(n) : "");
			});
		}
	}
}
