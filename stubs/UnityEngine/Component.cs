// Stand-in for the engine (Unity): Component, Behaviour and MonoBehaviour (life cycle state, coroutines).
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Collider collider => gameObject.collider;
		public Renderer renderer => gameObject.renderer;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			gameObject.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, null, options);
	}

	public class Behaviour : Component {
		internal bool _enabled = true;
		public bool enabled {
			get => _enabled;
			set { if (_enabled == value) return; _enabled = value; EngineHost.EnabledChanged(this); }
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool live, awoken, started, onEnabled;

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
		public void StopAllCoroutines() { foreach (var c in EngineHost.coroutines) if (c.owner == this) c.done = true; }
	}
}
