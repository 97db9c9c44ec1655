// Stand-in for the HOTween tween engine: the static entry point, its frame driver and its enums.
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseOutQuad, EaseInOutQuad, EaseOutCubic, EaseInOutCubic }

	public enum LoopType { Restart }

	public enum CallbackType { OnUpdate }

	public static class HOTween
	{
		static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
		static HOTweenComponent driver;

		static HOTween()
		{
			EngineHost.OnReset += tweens.Clear;
		}

		public static void Init(bool permanentInstance, bool renameInstance, bool allowEditorDebugging)
		{
		}

		/// <summary>
		/// Empty in this stub, so two tweens of the same property both keep running, unlike
		/// HOTween, whose overwrite manager stops the older tween.
		/// </summary>
		public static void EnableOverwriteManager(bool logWarnings)
		{
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			var t = new Tweener(target, duration, parms);
			Add(t);
			return t;
		}

		internal static void Add(ABSTweenComponent t)
		{
			if (driver == null) {
				var go = new GameObject("HOTween");
				driver = go.AddComponent<HOTweenComponent>();
			}
			tweens.Add(t);
		}

		internal static void Remove(ABSTweenComponent t)
		{
			tweens.Remove(t);
		}

		internal static void Update(float dt)
		{
			foreach (var t in tweens.ToArray())
				t.Step(dt);
			tweens.RemoveAll(t => t.isComplete || t.killed);
		}
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	/// <summary>The hidden live object whose Update advances every playing tween.</summary>
	public class HOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			HOTween.Update(Time.deltaTime);
		}
	}
}
