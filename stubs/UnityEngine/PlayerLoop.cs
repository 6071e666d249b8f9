// Stand-in for the Unity player loop: scenes, the messages Unity sends to scripts (found by
// reflection), coroutines, deferred Destroy and simulated time. The host drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Scene is a sealed class here, unlike Unity, where it is a struct in
	/// UnityEngine.SceneManagement; copies here share one object and its roots list.
	/// </summary>
	public sealed class Scene
	{
		internal List<GameObject> roots = new List<GameObject>();

		public string name { get; internal set; }
	}

	public static class PlayerLoop
	{
		/// <summary>Length of one simulated frame in real seconds; one physics step a frame.</summary>
		public const float FrameTime = 0.02f;

		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<(Object, float)> destroyLater = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<Action> endOfFrame = new List<Action>();
		static readonly List<GameObject> persistent = new List<GameObject>();
		static Scene scene = new Scene { name = "Untitled" };
		static string pendingScene;
		static bool loading;
		internal static bool unloading;
		static float fixedAccumulator;

		/// <summary>Exceptions thrown by scripts; logged and kept, as Unity logs and goes on.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static int FrameCount { get; private set; }

		public static void RegisterScene(string sceneName, Action build)
		{
			builders[sceneName] = build;
		}

		/// <summary>Forgets every object, scene and timer, for a fresh start in the same process.</summary>
		public static void Reset()
		{
			live.Clear();
			toStart.Clear();
			running.Clear();
			toDestroy.Clear();
			destroyLater.Clear();
			endOfFrame.Clear();
			persistent.Clear();
			Exceptions.Clear();
			scene = new Scene { name = "Untitled" };
			pendingScene = null;
			loading = false;
			unloading = false;
			fixedAccumulator = 0;
			FrameCount = 0;
			LeanTween.Reset();
			Time.Reset();
			Input.Reset();
			Physics.Reset();
		}

		/// <summary>Marks a hierarchy as an asset: held outside the scene, no messages, until an
		/// Instantiate copy of it enters the scene.</summary>
		public static T MakePrefab<T>(T obj) where T : Object
		{
			GameObject go = obj is Component c ? c.gameObject : (GameObject)(Object)obj;
			if (!(go.transform.parent is null))
			{
				go.transform.SetParentInternal(null);
			}
			RemoveRoot(go);
			SetScene(go, null);
			return obj;
		}

		internal static void AddRoot(GameObject go)
		{
			if (go.keepOnLoad)
			{
				if (!persistent.Contains(go))
				{
					persistent.Add(go);
				}
			}
			else if (!scene.roots.Contains(go))
			{
				scene.roots.Add(go);
			}
			SetScene(go, scene);
		}

		internal static void KeepOnLoad(GameObject root)
		{
			scene.roots.Remove(root);
			root.keepOnLoad = true;
			if (!persistent.Contains(root))
			{
				persistent.Add(root);
			}
		}

		internal static void RemoveRoot(GameObject go)
		{
			scene.roots.Remove(go);
			persistent.Remove(go);
		}

		internal static void SetScene(GameObject go, Scene target)
		{
			go.scene = target;
			foreach (Transform child in go.transform.children)
			{
				SetScene(child.gameObject, target);
			}
		}

		internal static IEnumerable<GameObject> AllSceneObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in persistent.ToArray())
			{
				Walk(root, all);
			}
			foreach (GameObject root in scene.roots.ToArray())
			{
				Walk(root, all);
			}
			return all;
		}

		static void Walk(GameObject go, List<GameObject> all)
		{
			if (go.destroyed)
			{
				return;
			}
			all.Add(go);
			foreach (Transform child in go.transform.children)
			{
				Walk(child.gameObject, all);
			}
		}

		static bool InScene(GameObject go)
		{
			return !(go.scene is null) && !go.destroyed;
		}

		/// <summary>A hierarchy became active in the scene: Awake and OnEnable, as Unity sends them.</summary>
		internal static void Entered(GameObject go)
		{
			if (loading || !InScene(go) || !go.activeInHierarchy)
			{
				return;
			}
			List<GameObject> all = new List<GameObject>();
			Walk(go, all);
			foreach (GameObject g in all)
			{
				if (!g.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in g.components.ToArray())
				{
					if (c is MonoBehaviour mb)
					{
						Activate(mb);
					}
				}
			}
		}

		static void Activate(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.gameObject.activeInHierarchy)
			{
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				live.Add(mb);
				Call(mb, "Awake", null);
			}
			if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				Enable(mb);
			}
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				Activate(mb);
				return;
			}
			mb.onEnableCalled = true;
			if (!mb.started && !toStart.Contains(mb))
			{
				toStart.Add(mb);
			}
			Call(mb, "OnEnable", null);
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.onEnableCalled)
			{
				return;
			}
			mb.onEnableCalled = false;
			Call(mb, "OnDisable", null);
		}

		internal static void Deactivated(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			Walk(go, all);
			foreach (GameObject g in all)
			{
				foreach (Component c in g.components.ToArray())
				{
					if (c is MonoBehaviour mb)
					{
						mb.StopAllCoroutines();
						Disable(mb);
					}
				}
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb && !loading && InScene(c.gameObject) && c.gameObject.activeInHierarchy)
			{
				Activate(mb);
			}
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if (obj is null || obj.destroyed)
			{
				return;
			}
			if (immediate)
			{
				DestroyNow(obj);
			}
			else if (!toDestroy.Contains(obj))
			{
				toDestroy.Add(obj);
			}
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			destroyLater.Add((obj, Time.time + delay));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.components.ToArray())
				{
					DestroyComponent(c);
				}
				go.destroyed = true;
				if (!(go.transform.parent is null))
				{
					go.transform.parent.children.Remove(go.transform);
				}
				RemoveRoot(go);
			}
			else if (obj is Component comp)
			{
				// Destroying a Transform destroys its whole GameObject in this stub, unlike Unity,
				// which refuses to destroy a Transform component, logs an error and leaves the
				// object alone.
				if (comp is Transform)
				{
					DestroyNow(comp.gameObject);
					return;
				}
				DestroyComponent(comp);
				comp.gameObject.components.Remove(comp);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				if (mb.onEnableCalled)
				{
					mb.onEnableCalled = false;
					Call(mb, "OnDisable", null);
				}
				if (mb.awoken)
				{
					Call(mb, "OnDestroy", null);
				}
				live.Remove(mb);
				toStart.Remove(mb);
			}
			c.destroyed = true;
			Physics.Forget(c);
		}

		static MethodInfo Find(Type type, string methodName)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, methodName), out MethodInfo found))
				{
					return found;
				}
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == methodName && m.GetParameters().Length <= 1)
						{
							found = m;
							break;
						}
					}
					if (found != null)
					{
						break;
					}
				}
				methods[(type, methodName)] = found;
				return found;
			}
		}

		/// <summary>Sends a message to one script: the method by that name, public or private, with
		/// the argument when it takes one; an IEnumerator result runs as a coroutine.</summary>
		public static void Call(MonoBehaviour mb, string methodName, object arg)
		{
			MethodInfo m = Find(mb.GetType(), methodName);
			if (m == null)
			{
				return;
			}
			try
			{
				object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { arg } : null);
				if (result is IEnumerator routine)
				{
					StartCoroutine(mb, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void Send(GameObject go, string methodName, object arg)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.destroyed && mb.isActiveAndEnabled)
				{
					Call(mb, methodName, arg);
				}
			}
		}

		/// <summary>Sends a message to every active script in the scene.</summary>
		public static void SendAll(string methodName, object arg)
		{
			foreach (MonoBehaviour mb in live.ToArray())
			{
				if (!mb.destroyed && mb.isActiveAndEnabled)
				{
					Call(mb, methodName, arg);
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			owner.coroutines.Add(c);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			running.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (!c.stopped && c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					c.stack.Clear();
					break;
				}
				if (c.stopped)
				{
					break;
				}
				if (!moved)
				{
					c.stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.waiting = current;
				c.resumeAt = FrameCount;
				if (current is WaitForSeconds ws)
				{
					c.resumeAt = Time.time + ws.seconds;
				}
				else if (current is WaitForSecondsRealtime wr)
				{
					c.resumeAt = Time.realtimeSinceStartup + wr.seconds;
				}
				return;
			}
			c.done = true;
			c.owner.coroutines.Remove(c);
		}

		static bool Ready(Coroutine c)
		{
			switch (c.waiting)
			{
				case WaitForSeconds _:
					return Time.time >= c.resumeAt;
				case WaitForSecondsRealtime _:
					return Time.realtimeSinceStartup >= c.resumeAt;
				case Coroutine other:
					return other.done || other.stopped;
				default:
					return FrameCount > c.resumeAt;
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.stopped || c.done || c.owner.destroyed)
				{
					running.Remove(c);
					c.owner.coroutines.Remove(c);
					continue;
				}
				if (Ready(c))
				{
					Advance(c);
				}
			}
		}

		static void StartPass()
		{
			while (toStart.Count > 0)
			{
				MonoBehaviour[] batch = toStart.ToArray();
				toStart.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					if (mb.destroyed || mb.started)
					{
						continue;
					}
					if (!mb.isActiveAndEnabled)
					{
						continue;
					}
					mb.started = true;
					Call(mb, "Start", null);
				}
			}
		}

		static void Each(string message)
		{
			StartPass();
			foreach (MonoBehaviour mb in live.ToArray())
			{
				if (mb.started && !mb.destroyed && mb.onEnableCalled && mb.isActiveAndEnabled)
				{
					Call(mb, message, null);
				}
			}
		}

		/// <summary>Runs one frame: physics steps, Update, coroutines, tweens, LateUpdate, then the
		/// end of the frame (Destroy, scene loads).</summary>
		public static void Frame()
		{
			FrameCount++;
			Time.BeginFrame(FrameTime);
			StartPass();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Each("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			Each("Update");
			RunCoroutines();
			LeanTween.Update();
			Each("LateUpdate");
			EndFrame();
		}

		static void EndFrame()
		{
			Action[] actions = endOfFrame.ToArray();
			endOfFrame.Clear();
			foreach (Action a in actions)
			{
				a();
			}
			foreach ((Object, float) later in destroyLater.ToArray())
			{
				if (Time.time >= later.Item2)
				{
					destroyLater.Remove(later);
					Destroy(later.Item1, false);
				}
			}
			while (toDestroy.Count > 0)
			{
				Object[] batch = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in batch)
				{
					DestroyNow(o);
				}
			}
			Input.EndFrame();
			if (pendingScene != null)
			{
				string next = pendingScene;
				pendingScene = null;
				LoadNow(next);
			}
		}

		internal static void AtEndOfFrame(Action action)
		{
			endOfFrame.Add(action);
		}

		internal static void RequestScene(string sceneName)
		{
			pendingScene = sceneName;
		}

		/// <summary>Destroys the scene's objects (DontDestroyOnLoad ones stay) and builds the named
		/// scene again through its registered builder; fields are set before Awake runs.</summary>
		public static void LoadNow(string sceneName)
		{
			if (!builders.TryGetValue(sceneName, out Action build))
			{
				// A scene name with no registered builder throws here, unlike Unity, which logs an
				// error and goes on with the current scene.
				throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			}
			unloading = true;
			foreach (GameObject root in scene.roots.ToArray())
			{
				DestroyNow(root);
			}
			unloading = false;
			foreach (Coroutine c in running.ToArray())
			{
				if (c.owner.destroyed)
				{
					running.Remove(c);
				}
			}
			scene = new Scene { name = sceneName };
			loading = true;
			try
			{
				build();
			}
			finally
			{
				loading = false;
			}
			foreach (GameObject root in scene.roots.ToArray())
			{
				Entered(root);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			PlayerLoop.RequestScene(sceneName);
		}
	}
}
