// Stand-in for the Unity player loop: keeps the scene's objects, calls Awake, Start, FixedUpdate,
// Update, coroutines, LateUpdate and OnGUI each frame, sends messages, clones and destroys objects
// and loads scenes through the loader that the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool building;
		static int pendingLevel = -1;
		static AsyncOperation pendingOp;
		public static Action<int> SceneLoader;
		public static Action<string> Output = Console.WriteLine;
		public static readonly List<string> Errors = new List<string>();
		public static bool QuitRequested;
		public static int LoadedLevel = -1;
		public static int FrameCount;

		public static void Log(string line) { if (Output != null) Output(line); }

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void Added(Component c)
		{
			if (building || !c.go.activeInHierarchy) { pendingAwake.Add(c); return; }
			AwakeOne(c);
		}
		static void AwakeOne(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.awoken || !mb.Alive) return;
			mb.awoken = true;
			Call(mb, "Awake");
		}
		internal static void AwakeTree(GameObject go)
		{
			if (building) return;
			foreach (Transform t in go.transform.All())
				if (t.go.activeInHierarchy)
					foreach (Component c in t.go.components.ToArray()) AwakeOne(c);
		}

		// Reset the world and build scene `index` with the host's loader.
		public static void LoadLevel(int index)
		{
			// Every object is destroyed here, with no exception for objects marked
			// DontDestroyOnLoad, which Unity keeps across a scene load.
			foreach (GameObject go in objects.ToArray()) Kill(go);
			objects.Clear();
			pendingAwake.Clear();
			destroyQueue.Clear();
			building = true;
			try { SceneLoader(index); }
			finally { building = false; }
			LoadedLevel = index;
			foreach (Component c in pendingAwake.ToArray())
				if (c.Alive && c.go.activeInHierarchy) AwakeOne(c);
			pendingAwake.RemoveAll(c => (c as MonoBehaviour) == null || ((MonoBehaviour)c).awoken);
		}
		internal static AsyncOperation RequestLevel(int index)
		{
			pendingLevel = index;
			pendingOp = new AsyncOperation();
			return pendingOp;
		}

		// Make `go` a prefab: kept out of the scene (not found, not run), only cloned by Instantiate.
		public static GameObject MakePrefab(GameObject go) { go.isPrefab = true; return go; }

		public static void Step(float dt)
		{
			FrameCount++;
			Time.deltaTime = dt;
			Time.time += dt;
			foreach (MonoBehaviour mb in Running())
				if (!mb.started)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			// FixedUpdate runs exactly once per Step with the frame's dt, while Unity runs it zero
			// or more times per frame on its own fixed timestep.
			Each("FixedUpdate");
			Each("Update");
			foreach (Animation a in objects.ToArray().Where(o => o.activeInHierarchy).Select(o => o.animation).Where(a => a != null)) a.Tick();
			foreach (MonoBehaviour mb in Scripts().Where(m => m.go.activeInHierarchy))
				foreach (Coroutine co in mb.coroutines.ToArray())
					if (co.lastFrame != FrameCount && Ready(co)) Advance(co);
			Each("LateUpdate");
			GUI.BeginFrame();
			Each("OnGUI");
			EndFrame();
			Input.EndFrame();
		}

		static void EndFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o is GameObject) Kill((GameObject)o);
				else if (o is Component)
				{
					Component c = (Component)o;
					c.destroyed = true;
					if (c.go != null) c.go.components.Remove(c);
				}
			}
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				AsyncOperation op = pendingOp;
				pendingLevel = -1;
				LoadLevel(level);
				op.isDone = true;
			}
		}

		/// <summary>
		/// Destroying sends no OnDisable or OnDestroy, which Unity calls on destroyed scripts; here
		/// the objects and components are only flagged destroyed and their coroutines dropped.
		/// </summary>
		static void Kill(GameObject go)
		{
			if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
			foreach (Transform t in go.transform.All())
			{
				t.go.destroyed = true;
				foreach (Component c in t.go.components)
				{
					c.destroyed = true;
					if (c is MonoBehaviour) ((MonoBehaviour)c).coroutines.Clear();
				}
				objects.Remove(t.go);
			}
		}

		static IEnumerable<MonoBehaviour> Scripts()
		{
			return objects.ToArray().SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>();
		}
		static IEnumerable<MonoBehaviour> Running()
		{
			return Scripts().Where(mb => mb.Alive && mb.awoken && mb.enabled && mb.go.activeInHierarchy).ToArray();
		}
		static void Each(string method)
		{
			foreach (MonoBehaviour mb in Running())
				if (mb.started && mb.Alive && mb.enabled && mb.go.activeInHierarchy) Call(mb, method);
		}

		internal static MethodInfo Method(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
				methods[key] = m;
			}
			return m;
		}

		static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Method(mb.GetType(), name, 0);
			if (m != null) Invoke(mb, m, null);
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(mb, args);
				if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
		}

		public static void LogException(Exception e)
		{
			string line = "Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
			Errors.Add(line);
			Log(line);
		}

		// SendMessage: the method of that name, with no or one parameter, on every script of `go`.
		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool found = false;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (!mb.Alive) continue;
				MethodInfo m = Method(mb.GetType(), name, 1);
				if (m != null)
				{
					Type p = m.GetParameters()[0].ParameterType;
					object arg = value;
					if (arg != null && !p.IsInstanceOfType(arg))
						arg = p.IsEnum ? Enum.ToObject(p, arg) : Convert.ChangeType(arg, p);
					found = true;
					Invoke(mb, m, new object[] { arg });
					continue;
				}
				m = Method(mb.GetType(), name, 0);
				if (m != null)
				{
					found = true;
					Invoke(mb, m, null);
				}
			}
			// A message that no script takes only gives false here; Unity's SendMessage, by
			// default, logs an error when there is no receiver.
			return found;
		}

		internal static GameObject Find(string path)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in objects)
			{
				if (go.name != parts[0] || !go.activeInHierarchy || (rooted && go.transform.parentT != null)) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(parts[1]);
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			throw new ArgumentException("no component type " + name);
		}

		// Coroutines: run until the next yield; the yielded value says when to go on.
		internal static void Advance(Coroutine co)
		{
			co.lastFrame = FrameCount;
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { LogException(e); moved = false; co.stack.Clear(); co.stack.Push(top); }
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						co.done = true;
						co.owner.coroutines.Remove(co);
					}
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator) { co.stack.Push((IEnumerator)cur); continue; }
				co.waitFor = cur;
				if (cur is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)cur).seconds;
				return;
			}
		}
		static bool Ready(Coroutine co)
		{
			if (co.waitFor is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
			if (co.waitFor is Coroutine) return ((Coroutine)co.waitFor).done;
			if (co.waitFor is AsyncOperation) return ((AsyncOperation)co.waitFor).isDone;
			return true;
		}

		// Instantiate: clone the object tree, with fields pointing inside it pointed at the clone.
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			GameObject src = original is Component ? ((Component)original).go : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool wasBuilding = building;
			building = true;
			GameObject clone = CloneTree(src, map);
			building = wasBuilding;
			clone.name = src.name + "(Clone)";
			clone.isPrefab = false;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			if (pos.HasValue)
			{
				clone.transform.position = pos.Value;
				clone.transform.rotation = rot.Value;
			}
			foreach (Component c in map.Values.OfType<Component>()) pendingAwake.Remove(c);
			if (building) pendingAwake.AddRange(map.Values.OfType<Component>());
			else AwakeTree(clone);
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.activeSelf = src.activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components.Skip(1))
			{
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				cc.go = go;
				go.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.transform.children)
				CloneTree(child.go, map).transform.SetParent(go.transform);
			return go;
		}
		// As Unity's serializer leaves a new script: serialized fields hold empty arrays and strings
		// and new instances of serializable classes, not null.
		internal static void Deserialize(Component c)
		{
			if (c.GetType().Assembly == engineAssembly) return;
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.GetValue(c) != null || f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
						f.SetValue(c, Activator.CreateInstance(ft));
				}
		}
		static readonly Assembly engineAssembly = typeof(Engine).Assembly;
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool builtin = t.Assembly == engineAssembly;
					if (f.IsInitOnly || (!builtin && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsNotSerialized) continue;
					if (t == typeof(Transform) && (f.Name == "parentT" || f.Name == "children")) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
		}
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object mapped;
			if (v is Object && map.TryGetValue((Object)v, out mapped)) return mapped;
			if (v is Material) return new Material((Material)v);
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (v != null && !(v is Object) && v.GetType().IsClass && v.GetType().IsSerializable && !(v is string))
				return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			return v;
		}

		// For the host: every live object and the scripts of a type.
		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }
		public static T FindScript<T>() where T : Component
		{
			return objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
		}
		public static string PathOf(GameObject go)
		{
			string path = "";
			for (Transform t = go.transform; t != null; t = t.parentT) path = "/" + t.go.name + path;
			return path;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation
	{
		public bool isDone;
		/// <summary>
		/// Progress jumps straight from 0 to 1, while Unity reports values in between while a load
		/// runs.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0; } }
	}
}
