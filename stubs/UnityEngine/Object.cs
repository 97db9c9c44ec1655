// Stand-in for the engine (Unity): Object (null semantics, Destroy, Instantiate, Find), ScriptableObject, attributes.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace UnityEngine {
	public class Object {
		string _name = "";
		internal bool destroyed, pendingDestroy;

		[XmlIgnore] public string name {
			get { var c = this as Component; return c != null && (object)c.gameObject != null ? c.gameObject.name : _name; }
			set { var c = this as Component; if (c != null && (object)c.gameObject != null) c.gameObject.name = value; else _name = value; }
		}

		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => (o == null || o is Object) && this == (Object)o;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		internal Object Copy() => (Object)MemberwiseClone();

		public static void Destroy(Object obj) => EngineHost.Destroy(obj);
		public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original);

		public static Object FindObjectOfType(Type type) { var a = EngineHost.Find(type, false); return a.Count > 0 ? a[0] : null; }
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.Find(typeof(T), false).ConvertAll(o => (T)o).ToArray();
	}

	public class ScriptableObject : Object {
		/// <summary>
		/// Only the constructor runs here, while Unity also calls Awake and OnEnable on a
		/// ScriptableObject it creates.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
