// Stand-in for the HOTween tween engine: a sequence of tweens, intervals and callbacks on one time line.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class SequenceParms
	{
		internal int loops = 1;

		/// <summary>-1 loops forever; every loop restarts from time 0.</summary>
		public SequenceParms Loops(int count, LoopType loopType = LoopType.Restart)
		{
			loops = count;
			return this;
		}
	}

	/// <summary>Created paused, as in HOTween: Play starts it. Its tweens are driven by it alone.</summary>
	public class Sequence : ABSTweenComponent
	{
		class Item
		{
			public float at;
			public ABSTweenComponent tween;
			public TweenDelegate.TweenCallback callback;
			public bool done;
		}

		readonly List<Item> items = new List<Item>();
		bool started;

		public Sequence(SequenceParms parms)
		{
			_loops = parms.loops;
			_paused = true;
			HOTween.Add(this);
		}

		public float Insert(float time, ABSTweenComponent tween)
		{
			HOTween.Remove(tween);
			items.Add(new Item { at = time, tween = tween });
			_duration = System.Math.Max(_duration, time + tween._duration);
			return _duration;
		}

		public float Append(ABSTweenComponent tween)
		{
			return Insert(_duration, tween);
		}

		public float AppendInterval(float duration)
		{
			return _duration += duration;
		}

		public float InsertCallback(float time, TweenDelegate.TweenCallback callback)
		{
			items.Add(new Item { at = time, callback = callback });
			_duration = System.Math.Max(_duration, time);
			return _duration;
		}

		public float AppendCallback(TweenDelegate.TweenCallback callback)
		{
			return InsertCallback(_duration, callback);
		}

		/// <summary>Puts every started tween back to its start, last inserted first.</summary>
		internal override void Restart()
		{
			for (int i = items.Count - 1; i >= 0; i--) {
				items[i].done = false;
				if (started && items[i].tween != null)
					items[i].tween.Render(0);
			}
		}

		internal override void Render(float t)
		{
			if (!started) {
				// As HOTween: each tween reads its start values in insertion order, ending where
				// the tweens before it end, then all go back to their start.
				started = true;
				foreach (var it in items)
					if (it.tween != null)
						it.tween.Render(it.tween._duration);
				Restart();
			}
			foreach (var it in items) {
				if (it.done || it.at > t)
					continue;
				if (it.tween == null) {
					it.done = true;
					it.callback();
					continue;
				}
				float local = System.Math.Min(t - it.at, it.tween._duration);
				it.tween.Go(local);
				if (local >= it.tween._duration) {
					it.done = true;
					if (it.tween._onComplete != null)
						it.tween._onComplete();
				}
			}
		}
	}
}
