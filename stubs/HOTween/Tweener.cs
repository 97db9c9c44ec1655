// Stand-in for the HOTween tween engine: a tween of named fields or properties and its parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<(string name, object value, bool relative)> props = new List<(string, object, bool)>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay;
		internal TweenDelegate.TweenCallback onUpdate, onComplete;

		/// <summary>Forgets the properties set so far and tweens this one.</summary>
		public TweenParms NewProp(string propName, object endValue, bool isRelative = false)
		{
			props.Clear();
			return Prop(propName, endValue, isRelative);
		}

		public TweenParms Prop(string propName, object endValue, bool isRelative = false)
		{
			props.Add((propName, endValue, isRelative));
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			ease = easeType;
			return this;
		}

		public TweenParms Delay(float seconds)
		{
			delay = seconds;
			return this;
		}

		public TweenParms OnUpdate(TweenDelegate.TweenCallback callback)
		{
			onUpdate = callback;
			return this;
		}

		/// <summary>As HOTween, the last callback set wins.</summary>
		public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}
	}

	public class Tweener : ABSTweenComponent
	{
		readonly object target;
		readonly EaseType ease;
		readonly List<(string name, object value, bool relative)> defs;
		// Per property: member, start, change, end, and whether a Quaternion is driven by Euler angles.
		List<(MemberInfo m, object s, object c, object e, bool rot)> props;

		internal Tweener(object target, float duration, TweenParms p)
		{
			this.target = target;
			_duration = duration;
			_delay = p.delay;
			_onUpdate = p.onUpdate;
			_onComplete = p.onComplete;
			ease = p.ease;
			defs = new List<(string, object, bool)>(p.props);
		}

		/// <summary>Reads the start values; runs once, when the tween first renders (after its delay).</summary>
		void Startup()
		{
			props = new List<(MemberInfo, object, object, object, bool)>();
			foreach (var (name, value, relative) in defs) {
				var type = target.GetType();
				var m = (MemberInfo)type.GetField(name) ?? type.GetProperty(name);
				if (m == null) {
					Debug.LogWarning("HOTween: " + type.Name + " has no field or property " + name);
					continue;
				}
				object s = m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target), v = value;
				bool rot = s is Quaternion;
				if (rot)
					s = ((Quaternion)s).eulerAngles;
				else if (s is float)
					v = Convert.ToSingle(v);
				object e = relative ? Add(s, v, 1) : v;
				props.Add((m, s, Add(e, s, -1), e, rot));
			}
		}

		/// <summary>
		/// Only float, Vector2, Vector3 and Color can be tweened in this stub, plus Quaternion
		/// through its Euler angles, and any other type throws; HOTween's plugins also tween types
		/// such as int, Rect and string.
		/// </summary>
		static object Add(object a, object b, float k) => a switch {
			float x => x + (float)b * k,
			Vector2 x => x + (Vector2)b * k,
			Vector3 x => x + (Vector3)b * k,
			Color x => x + (Color)b * k,
			_ => throw new NotSupportedException("HOTween stand-in cannot tween " + a.GetType().Name)
		};

		static float Ease(EaseType e, float t) => e switch {
			EaseType.Linear => t,
			EaseType.EaseOutQuad => t * (2 - t),
			EaseType.EaseInOutQuad => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t),
			EaseType.EaseOutCubic => 1 - (1 - t) * (1 - t) * (1 - t),
			_ => t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t)
		};

		internal override void Render(float t)
		{
			if (target is UnityEngine.Object o && o == null) {
				Kill();
				return;
			}
			if (props == null)
				Startup();
			float k = t >= _duration ? 1 : Ease(ease, t / _duration);
			foreach (var (m, s, c, e, rot) in props) {
				object v = k == 1 ? e : Add(s, c, k);
				if (rot)
					v = Quaternion.Euler((Vector3)v);
				if (m is FieldInfo f)
					f.SetValue(target, v);
				else
					((PropertyInfo)m).SetValue(target, v);
			}
		}
	}
}
