// Stand-in for the HOTween tween engine: the time line shared by Tweener and Sequence.
namespace Holoville.HOTween.Core
{
	public abstract class ABSTweenComponent
	{
		internal float _duration, _elapsed, _delay;
		internal int _loops = 1, _done;
		internal bool _paused, _complete, killed;
		internal TweenDelegate.TweenCallback _onUpdate, _onComplete;

		public float duration { get { return _duration; } }
		public bool isPaused { get { return _paused; } }
		public bool isComplete { get { return _complete; } }

		/// <summary>Sets the values for time t of the current loop.</summary>
		internal abstract void Render(float t);

		/// <summary>Back to the start of a loop.</summary>
		internal virtual void Restart()
		{
		}

		internal void Go(float t)
		{
			Render(t);
			if (!killed && _onUpdate != null)
				_onUpdate();
		}

		internal void Step(float dt)
		{
			if (_paused || _complete || killed)
				return;
			_delay -= dt;
			if (_delay > 0)
				return;
			float t = _elapsed - _delay;
			_delay = 0;
			while (t >= _duration && _duration > 0 && (_loops < 0 || _done < _loops - 1)) {
				Go(_duration);
				if (killed)
					return;
				t -= _duration;
				_done++;
				_elapsed = 0;
				Restart();
			}
			if (t >= _duration)
				Complete();
			else {
				_elapsed = t;
				Go(t);
			}
		}

		public void ApplyCallback(CallbackType type, TweenDelegate.TweenCallback callback)
		{
			_onUpdate = callback;
		}

		public void Play()
		{
			_paused = false;
		}

		public void Pause()
		{
			_paused = true;
		}

		/// <summary>Back to time 0, paused.</summary>
		public void Rewind()
		{
			_elapsed = 0;
			_done = 0;
			_complete = false;
			_paused = true;
			Restart();
		}

		/// <summary>Jumps to the end (of the current loop when loops are infinite) and completes.</summary>
		public void Complete()
		{
			if (_complete || killed)
				return;
			Go(_duration);
			if (killed)
				return;
			_elapsed = _duration;
			_complete = true;
			if (_onComplete != null)
				_onComplete();
		}

		public void Kill()
		{
			killed = true;
			HOTween.Remove(this);
		}
	}
}
