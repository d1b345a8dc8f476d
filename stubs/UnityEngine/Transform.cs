// Stand-in for Unity's Transform: parent and children, local and world position, scale and euler angles (no rotation maths).
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; }
		public Vector3 localEulerAngles { get; set; }

		internal Transform()
		{
			localScale = Vector3.one;
		}

		public Transform parent {
			get { return m_Parent; }
			set { SetParent(value); }
		}

		// As Unity's parent setter: the world position and scale stay.
		void SetParent(Transform newParent)
		{
			if ((object)newParent != null && newParent.m_Destroyed) {
				newParent = null;
			}
			Vector3 world = position;
			Vector3 scale = lossyScale;
			bool before = gameObject.activeInHierarchy;
			if ((object)m_Parent != null) {
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = newParent;
			if ((object)newParent != null) {
				newParent.m_Children.Add(this);
			}
			position = world;
			Vector3 ps = (object)m_Parent == null ? Vector3.one : m_Parent.lossyScale;
			localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			Player.ActiveChanged(gameObject, before);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		Vector3 lossyScale {
			get {
				if ((object)m_Parent == null) {
					return localScale;
				}
				Vector3 p = m_Parent.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		public Vector3 position {
			get {
				if ((object)m_Parent == null) {
					return localPosition;
				}
				Vector3 s = m_Parent.lossyScale;
				Vector3 l = localPosition;
				return m_Parent.position + new Vector3(s.x * l.x, s.y * l.y, s.z * l.z);
			}
			set {
				if ((object)m_Parent == null) {
					localPosition = value;
					return;
				}
				Vector3 s = m_Parent.lossyScale;
				Vector3 d = value - m_Parent.position;
				localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}

		public Vector3 eulerAngles {
			get { return (object)m_Parent == null ? localEulerAngles : m_Parent.eulerAngles + localEulerAngles; }
			set { localEulerAngles = (object)m_Parent == null ? value : value - m_Parent.eulerAngles; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}
	}
}
