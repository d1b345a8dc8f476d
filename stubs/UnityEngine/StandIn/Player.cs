// The host's side of the engine stand-in (not Unity API): settings, scene and prefab registration, the input for the
// next frame, and Step(), which plays one frame the way Unity does (Start, Update, coroutines, OnGUI, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
	// Marks a C# class as the stand-in of a Java class that AndroidJavaClass can open by name.
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class JavaClassAttribute : Attribute
	{
		public readonly string ClassName;

		public JavaClassAttribute(string className)
		{
			ClassName = className;
		}
	}

	public static class Player
	{
		// Settings.
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string ServerRoot = Path.Combine(AppContext.BaseDirectory, "server");
		public static string PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static int ScreenWidth = 960;
		public static int ScreenHeight = 640;
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		// Every line that Debug writes; Echo also prints it to standard output.
		public static readonly List<string> Log = new List<string>();
		public static bool Echo = true;

		// The OnGUI controls drawn in the last frame, as "Kind: label".
		public static readonly List<string> GuiControls = new List<string>();

		public static int FrameCount { get; private set; }
		public static string LoadedSceneName { get; private set; }

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<UnityEngine.Object, float>> s_DestroyQueue = new List<KeyValuePair<UnityEngine.Object, float>>();
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, KeyValuePair<Type, Action<GameObject>>> s_Scenes = new Dictionary<string, KeyValuePair<Type, Action<GameObject>>>();
		static readonly List<Action> s_Pending = new List<Action>();
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> s_Methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		static Dictionary<string, Type> s_JavaClasses;
		static List<GameObject> s_LoadingObjects = new List<GameObject>();
		static int s_Loading;
		static bool s_AssetMode;

		internal static List<Touch> s_Touches = new List<Touch>();
		internal static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
		static List<Touch> s_NextTouches = new List<Touch>();
		static HashSet<KeyCode> s_NextKeys = new HashSet<KeyCode>();
		static string s_Click;
		static string s_NextClick;
		static string s_Typed;
		static string s_NextTyped;

		// ---- host API ----

		// A scene: a root GameObject named like the scene, carrying the script, plus what the builder adds.
		public static void RegisterScene(string name, Type rootScript, Action<GameObject> build = null)
		{
			s_Scenes[name] = new KeyValuePair<Type, Action<GameObject>>(rootScript, build);
		}

		// A prefab for Resources.Load(path): built now as an asset, which never runs its scripts itself.
		public static GameObject RegisterPrefab(string path, Action<GameObject> build)
		{
			s_AssetMode = true;
			try {
				GameObject root = new GameObject(Path.GetFileName(path));
				build(root);
				s_Prefabs[path] = root;
				return root;
			}
			finally {
				s_AssetMode = false;
			}
		}

		// Loads the first scene at once, as the player does at start.
		public static void LoadScene(string name)
		{
			LoadSceneNow(name, LoadSceneMode.Single);
		}

		public static void Step()
		{
			FrameCount++;
			s_Touches = s_NextTouches;
			s_NextTouches = new List<Touch>();
			s_KeysUp = s_KeysDown;
			s_KeysDown = s_NextKeys;
			s_NextKeys = new HashSet<KeyCode>();
			s_Click = s_NextClick;
			s_NextClick = null;
			s_Typed = s_NextTyped;
			s_NextTyped = null;

			Action[] pending = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (Action action in pending) {
				action();
			}

			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) {
				if (Runs(mb) && !mb.m_Started) {
					mb.m_Started = true;
					IEnumerator routine = Call(mb, "Start", null) as IEnumerator;
					if (routine != null) {
						StartCoroutine(mb, routine);
					}
				}
			}
			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) {
				if (Runs(mb) && mb.m_Started) {
					Call(mb, "Update", null);
				}
			}
			foreach (Coroutine co in s_Coroutines.ToArray()) {
				if (!co.m_Done && co.m_Wait()) {
					Advance(co);
				}
			}
			s_Coroutines.RemoveAll(co => co.m_Done);

			GuiControls.Clear();
			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) {
				if (Runs(mb) && mb.m_Started) {
					Call(mb, "OnGUI", null);
				}
			}

			foreach (KeyValuePair<UnityEngine.Object, float> item in s_DestroyQueue.ToArray()) {
				if (item.Value <= Time.time) {
					s_DestroyQueue.Remove(item);
					DestroyNow(item.Key);
				}
			}
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++) {
				Step();
			}
		}

		public static void Touch(TouchPhase phase, float x, float y)
		{
			Touch touch = new Touch();
			touch.phase = phase;
			touch.position = new Vector2(x, y);
			s_NextTouches.Add(touch);
		}

		// The key goes down in the next frame and up in the one after.
		public static void Key(KeyCode key)
		{
			s_NextKeys.Add(key);
		}

		// An NGUI tap on the Nth (from 1) active object at that path, delivered by UICamera in the next frame.
		public static void Tap(string path, int n = 1)
		{
			AtPath(path, n, UICamera.HostTap);
		}

		// Text typed into the NGUI input at that path with the on-screen keyboard, ending with Enter, in the next frame.
		public static void Input(string path, string text)
		{
			AtPath(path, 1, go => go.GetComponent<UIInput>().HostKeyboard(text));
		}

		static void AtPath(string path, int n, Action<GameObject> action)
		{
			s_Pending.Add(() => {
				GameObject go = GameObject.FindAll(path).ElementAtOrDefault(n - 1);
				if (go == null) {
					Debug.LogError("no active object " + path);
					return;
				}
				action(go);
			});
		}

		// A click on the OnGUI button or toggle with that label, in the next frame.
		public static void Click(string label)
		{
			s_NextClick = label;
		}

		// Text typed into the first OnGUI text field of the next frame.
		public static void TypeText(string text)
		{
			s_NextTyped = text;
		}

		// What a native plug-in sends to a GameObject, delivered as SendMessage in the next frame.
		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			s_Pending.Add(() => {
				GameObject go = GameObject.Find(objectName);
				if (go == null) {
					Debug.LogError("UnitySendMessage: object " + objectName + " not found");
					return;
				}
				go.SendMessage(methodName, message);
			});
		}

		public static void Pause(bool paused)
		{
			Broadcast("OnApplicationPause", paused);
		}

		// As the player quits: OnApplicationQuit, then every object is destroyed (OnDisable, OnDestroy), then PlayerPrefs saved.
		public static void Quit()
		{
			Broadcast("OnApplicationQuit", null);
			foreach (GameObject go in s_Objects.ToArray()) {
				if (!go.m_Destroyed && (object)go.transform.m_Parent == null) {
					DestroyNow(go);
				}
			}
			PlayerPrefs.Save();
		}

		// A fresh player, as after a restart: every object gone (without callbacks), input, time and caches cleared.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects) {
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) {
					c.m_Destroyed = true;
				}
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_Prefabs.Clear();
			s_Scenes.Clear();
			s_Pending.Clear();
			s_LoadingObjects.Clear();
			s_Loading = 0;
			s_NextTouches.Clear();
			s_NextKeys.Clear();
			s_Touches.Clear();
			s_KeysDown.Clear();
			s_KeysUp.Clear();
			s_Click = s_NextClick = s_Typed = s_NextTyped = null;
			Log.Clear();
			GuiControls.Clear();
			FrameCount = 0;
			LoadedSceneName = null;
			ScreenWidth = 960;
			ScreenHeight = 640;
			UnityEngine.Random.s_Random = new System.Random(0);
			PlayerPrefs.Forget();
			Social.Reset();
		}

		// The inspector: sets a serialized field (or property) of a component, whatever its access.
		public static void SetField(object target, string name, object value)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				FieldInfo field = t.GetField(name, flags);
				if (field != null) {
					field.SetValue(target, value);
					return;
				}
				PropertyInfo property = t.GetProperty(name, flags);
				if (property != null) {
					property.SetValue(target, value);
					return;
				}
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		// ---- engine internals ----

		internal static void Write(string line)
		{
			line = line.Replace("\r", "").Replace("\n", " ");
			Log.Add(line);
			if (Echo) {
				Console.WriteLine(line);
			}
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			return s_Objects.ToArray();
		}

		internal static GameObject FindPrefab(string path)
		{
			GameObject prefab;
			return s_Prefabs.TryGetValue(path, out prefab) ? prefab : null;
		}

		// The file under root whose path without extension is path.
		internal static string FindFile(string root, string path)
		{
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) {
				return null;
			}
			string name = Path.GetFileName(path);
			foreach (string file in Directory.GetFiles(dir)) {
				if (Path.GetFileNameWithoutExtension(file) == name || Path.GetFileName(file) == name) {
					return file;
				}
			}
			return null;
		}

		internal static Type JavaClass(string className)
		{
			if (s_JavaClasses == null) {
				s_JavaClasses = new Dictionary<string, Type>();
				foreach (Type t in typeof(Player).Assembly.GetTypes()) {
					JavaClassAttribute attr = t.GetCustomAttribute<JavaClassAttribute>();
					if (attr != null) {
						s_JavaClasses[attr.ClassName] = t;
					}
				}
			}
			Type type;
			if (!s_JavaClasses.TryGetValue(className, out type)) {
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			}
			return type;
		}

		internal static bool GuiControl(string kind, string label)
		{
			GuiControls.Add(kind + ": " + label);
			return s_Click != null && s_Click == label;
		}

		internal static string GuiTextField(string text)
		{
			if (s_Typed != null) {
				text = s_Typed;
				s_Typed = null;
			}
			GuiControls.Add("TextField: " + text);
			return text;
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Awoken && mb.m_Enabled && mb.gameObject.activeInHierarchy;
		}

		static void Broadcast(string message, object value)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) {
				if (!mb.m_Destroyed && mb.m_Awoken && mb.gameObject.activeInHierarchy) {
					Invoke(mb, message, value);
				}
			}
		}

		internal static void Register(GameObject go)
		{
			if (s_AssetMode) {
				go.m_IsAsset = true;
				return;
			}
			s_Objects.Add(go);
			if (s_Loading > 0) {
				go.m_Dormant = true;
				s_LoadingObjects.Add(go);
			}
		}

		internal static object Create(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}

		internal static void Added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			GameObject go = c.gameObject;
			if (mb == null || go.m_IsAsset) {
				return;
			}
			s_Behaviours.Add(mb);
			if (!go.m_Dormant && go.activeInHierarchy) {
				Awaken(mb);
			}
		}

		static void Awaken(MonoBehaviour mb)
		{
			mb.m_Awoken = true;
			Call(mb, "Awake", null);
			if (mb.m_Enabled && !mb.m_Destroyed && !mb.m_OnEnableCalled && mb.gameObject.activeInHierarchy) {
				mb.m_OnEnableCalled = true;
				Call(mb, "OnEnable", null);
			}
		}

		internal static void ActiveChanged(GameObject go, bool before)
		{
			if (go.m_IsAsset || go.m_Dormant || before == go.activeInHierarchy) {
				return;
			}
			if (before) {
				Deactivate(go);
			}
			else {
				Activate(go);
			}
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed || !go.activeInHierarchy) {
					continue;
				}
				if (!mb.m_Awoken) {
					Awaken(mb);
				}
				else if (mb.m_Enabled && !mb.m_OnEnableCalled) {
					mb.m_OnEnableCalled = true;
					Call(mb, "OnEnable", null);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray()) {
				if (child.gameObject.m_ActiveSelf) {
					Activate(child.gameObject);
				}
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_OnEnableCalled) {
					mb.m_OnEnableCalled = false;
					Call(mb, "OnDisable", null);
				}
				if (mb != null) {
					StopCoroutines(mb);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray()) {
				Deactivate(child.gameObject);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || (object)mb.gameObject == null || !mb.m_Awoken || mb.gameObject.m_Dormant || !mb.gameObject.activeInHierarchy) {
				return;
			}
			if (mb.m_Enabled && !mb.m_OnEnableCalled) {
				mb.m_OnEnableCalled = true;
				Call(mb, "OnEnable", null);
			}
			else if (!mb.m_Enabled && mb.m_OnEnableCalled) {
				mb.m_OnEnableCalled = false;
				Call(mb, "OnDisable", null);
			}
		}

		static void BeginLoading()
		{
			s_Loading++;
		}

		// Scenes and clones wake up as a whole once they are built.
		static void EndLoading()
		{
			if (--s_Loading > 0) {
				return;
			}
			List<GameObject> loaded = s_LoadingObjects;
			s_LoadingObjects = new List<GameObject>();
			foreach (GameObject go in loaded) {
				go.m_Dormant = false;
			}
			foreach (GameObject go in loaded) {
				foreach (Component c in go.m_Components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_Awoken && !mb.m_Destroyed && go.activeInHierarchy) {
						Awaken(mb);
					}
				}
			}
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name)
		{
			Tuple<Type, string> key = Tuple.Create(type, name);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) {
				return found;
			}
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(flags)) {
					if (m.Name == name && m.GetParameters().Length <= 1) {
						found = m;
						break;
					}
				}
			}
			s_Methods[key] = found;
			return found;
		}

		// Calls the named method of a script as Unity does; an exception is logged and play goes on.
		internal static bool Invoke(Component c, string name, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) {
				return false;
			}
			Run(c, m, value);
			return true;
		}

		static object Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			return m == null ? null : Run(mb, m, value);
		}

		static object Run(Component c, MethodInfo m, object value)
		{
			ParameterInfo[] parameters = m.GetParameters();
			object[] args = parameters.Length == 0 ? null : new object[] { value };
			if (parameters.Length == 1 && value == null && parameters[0].ParameterType.IsValueType) {
				args[0] = Activator.CreateInstance(parameters[0].ParameterType);
			}
			try {
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e) {
				Debug.LogException(e);
			}
			return null;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines) {
				if (co.m_Owner == (object)owner) {
					co.m_Done = true;
				}
			}
		}

		static void Advance(Coroutine co)
		{
			try {
				if (!co.m_Routine.MoveNext()) {
					co.m_Done = true;
					return;
				}
			}
			catch (Exception e) {
				Debug.LogException(e);
				co.m_Done = true;
				return;
			}
			object yielded = co.m_Routine.Current;
			int frame = FrameCount;
			if (yielded is WaitForSeconds) {
				float until = Time.time + ((WaitForSeconds)yielded).m_Seconds;
				co.m_Wait = () => FrameCount > frame && Time.time >= until;
			}
			else if (yielded is Coroutine) {
				Coroutine inner = (Coroutine)yielded;
				co.m_Wait = () => inner.m_Done;
			}
			else if (yielded is IEnumerator) {
				Coroutine inner = StartCoroutine(co.m_Owner, (IEnumerator)yielded);
				co.m_Wait = () => inner.m_Done;
			}
			else if (yielded is AsyncOperation) {
				AsyncOperation op = (AsyncOperation)yielded;
				co.m_Wait = () => op.isDone;
			}
			else if (yielded is WWW) {
				WWW www = (WWW)yielded;
				co.m_Wait = () => www.isDone;
			}
			else {
				co.m_Wait = () => FrameCount > frame;
			}
		}

		// ---- destroying ----

		internal static void ScheduleDestroy(UnityEngine.Object obj, float delay)
		{
			s_DestroyQueue.Add(new KeyValuePair<UnityEngine.Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(UnityEngine.Object obj)
		{
			if (obj.m_Destroyed) {
				return;
			}
			GameObject go = obj as GameObject;
			if ((object)go != null) {
				DestroyHierarchy(go);
				Transform parent = go.transform.m_Parent;
				if ((object)parent != null) {
					parent.m_Children.Remove(go.transform);
				}
				return;
			}
			Component c = obj as Component;
			if ((object)c == null) {
				obj.m_Destroyed = true;
			}
			else if (!(c is Transform)) {
				DestroyComponent(c);
				c.gameObject.m_Components.Remove(c);
			}
		}

		static void DestroyHierarchy(GameObject go)
		{
			foreach (Transform child in go.transform.m_Children.ToArray()) {
				DestroyHierarchy(child.gameObject);
			}
			foreach (Component c in go.m_Components.ToArray()) {
				DestroyComponent(c);
			}
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				if (mb.m_OnEnableCalled) {
					mb.m_OnEnableCalled = false;
					Call(mb, "OnDisable", null);
				}
				if (mb.m_Awoken) {
					Call(mb, "OnDestroy", null);
				}
				StopCoroutines(mb);
				s_Behaviours.Remove(mb);
			}
			c.m_Destroyed = true;
		}

		// ---- scenes ----

		internal static AsyncOperation QueueScene(string name, LoadSceneMode mode)
		{
			if (!s_Scenes.ContainsKey(name)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			s_Pending.Add(() => {
				LoadSceneNow(name, mode);
				op.m_Done = true;
			});
			return op;
		}

		static void LoadSceneNow(string name, LoadSceneMode mode)
		{
			KeyValuePair<Type, Action<GameObject>> scene = s_Scenes[name];
			if (mode == LoadSceneMode.Single) {
				foreach (GameObject go in s_Objects.ToArray()) {
					if (!go.m_Destroyed && (object)go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) {
						DestroyNow(go);
					}
				}
				LoadedSceneName = name;
			}
			BeginLoading();
			try {
				GameObject root = new GameObject(name);
				if (scene.Key != null) {
					root.AddComponent(scene.Key);
				}
				if (scene.Value != null) {
					scene.Value(root);
				}
			}
			finally {
				EndLoading();
			}
		}

		// ---- Instantiate ----

		internal static UnityEngine.Object Clone(UnityEngine.Object original, Vector3? position)
		{
			GameObject source = original as GameObject;
			if ((object)source == null) {
				source = ((Component)original).gameObject;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			BeginLoading();
			try {
				root = CloneObject(source, map);
				foreach (KeyValuePair<object, object> pair in map) {
					if (pair.Key is Component && !(pair.Key is Transform)) {
						CopyFields(pair.Key, pair.Value, map, 0);
					}
				}
				root.name = source.name + "(Clone)";
				if (position.HasValue) {
					root.transform.position = position.Value;
				}
			}
			finally {
				EndLoading();
			}
			return original is GameObject ? root : (UnityEngine.Object)map[original];
		}

		static GameObject CloneObject(GameObject src, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name);
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.layer = src.layer;
			dst.hideFlags = src.hideFlags;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localScale = src.transform.localScale;
			dst.transform.localEulerAngles = src.transform.localEulerAngles;
			foreach (Component c in src.m_Components) {
				if (c is Transform) {
					continue;
				}
				Component copy = (Component)Create(c.GetType());
				dst.Attach(copy);
				if (copy is Behaviour) {
					((Behaviour)copy).m_Enabled = ((Behaviour)c).m_Enabled;
				}
				Added(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.m_Children) {
				Transform t = CloneObject(child.gameObject, map).transform;
				t.m_Parent = dst.transform;
				dst.transform.m_Children.Add(t);
			}
			return dst;
		}

		// Copies what Unity serializes: public fields and [SerializeField] ones, references into the clone remapped.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(flags)) {
					if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))) {
						continue;
					}
					object value;
					if (CopyValue(f.GetValue(src), map, depth, out value)) {
						f.SetValue(dst, value);
					}
				}
			}
		}

		static bool CopyValue(object value, Dictionary<object, object> map, int depth, out object result)
		{
			result = value;
			if (value == null || value is string || value.GetType().IsValueType) {
				return true;
			}
			if (value is UnityEngine.Object) {
				object mapped;
				if (map.TryGetValue(value, out mapped)) {
					result = mapped;
				}
				return true;
			}
			Type type = value.GetType();
			if (value is Array) {
				Array src = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) {
					object item;
					if (!CopyValue(src.GetValue(i), map, depth, out item)) {
						return false;
					}
					copy.SetValue(item, i);
				}
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object element in (IList)value) {
					object item;
					if (!CopyValue(element, map, depth, out item)) {
						return false;
					}
					copy.Add(item);
				}
				result = copy;
				return true;
			}
			if (depth < 7 && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type)) {
				object copy = Create(type);
				CopyFields(value, copy, map, depth + 1);
				result = copy;
				return true;
			}
			return false;
		}
	}
}
