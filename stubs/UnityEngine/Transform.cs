// Stand-in for the engine (Unity): Transform, the parent/child tree with local and world TRS.
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>
		/// Reparenting always keeps the world pose in this stub, while Unity also offers a public
		/// SetParent(parent, worldPositionStays) to keep the local one.
		/// </summary>
		public Transform parent { get => _parent; set => SetParent(value); }
		void SetParent(Transform p) {
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			position = pos; rotation = rot;
			if ((object)p != null) { var s = p.lossyScale; scale = new Vector3(scale.x / s.x, scale.y / s.y, scale.z / s.z); }
			localScale = scale;
			if (was != gameObject.activeInHierarchy) EngineHost.ActiveChanged(gameObject, !was);
		}

		public Transform root => (object)_parent == null ? this : _parent.root;

		public Matrix4x4 localToWorldMatrix => ((object)_parent == null ? Matrix4x4.identity : _parent.localToWorldMatrix) * Matrix4x4.TRS(localPosition, localRotation, localScale);
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
		public Vector3 lossyScale => (object)_parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
		public Vector3 position {
			get => (object)_parent == null ? localPosition : _parent.localToWorldMatrix.MultiplyPoint3x4(localPosition);
			set => localPosition = (object)_parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint3x4(value);
		}
		public Quaternion rotation {
			get => (object)_parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
	}
}
