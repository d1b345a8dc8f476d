// Stand-in for Unity's GameObject: components, activation, lookup by name and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	internal enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_Dormant;
		internal bool m_DontDestroyOnLoad;
		readonly Transform m_Transform;

		public int layer { get; set; }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			Player.Register(this);
		}

		public Transform transform {
			get { return m_Transform; }
		}

		public bool activeSelf {
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy {
			get {
				if (m_Destroyed || !m_ActiveSelf) {
					return false;
				}
				Transform parent = m_Transform.parent;
				return (object)parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) {
				return;
			}
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			Player.ActiveChanged(this, before);
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Player.Create(type);
			Attach(c);
			Player.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components) {
				if (c is T) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		internal Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list);
			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; i++) {
				result[i] = (T)(object)list[i];
			}
			return result;
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) {
				return;
			}
			foreach (Component c in m_Components) {
				if (type.IsInstanceOfType(c)) {
					list.Add(c);
				}
			}
			foreach (Transform child in m_Transform.m_Children) {
				child.gameObject.CollectInChildren(type, includeInactive, list);
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		internal void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy) {
				foreach (Component c in m_Components.ToArray()) {
					if (c is MonoBehaviour && !c.m_Destroyed) {
						received |= Player.Invoke(c, methodName, value);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			return FindAll(name).FirstOrDefault();
		}

		// Every active object at that path, oldest first (the host taps the Nth of them).
		internal static IEnumerable<GameObject> FindAll(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			return Player.LiveObjects().Where(go => go.activeInHierarchy && Matches(go, path, name.StartsWith("/")));
		}

		static bool Matches(GameObject go, string[] path, bool fromRoot)
		{
			Transform t = go.transform;
			for (int i = path.Length - 1; i >= 0; i--) {
				if ((object)t == null || t.gameObject.name != path[i]) {
					return false;
				}
				t = t.parent;
			}
			return !fromRoot || (object)t == null;
		}
	}
}
