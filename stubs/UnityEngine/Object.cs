// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject). Instantiate deep-copies a hierarchy as Unity does; messages
// are sent by the player loop in PlayerLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static implicit operator bool(Object o)
		{
			return !(o is null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public static void Destroy(Object obj)
		{
			PlayerLoop.Destroy(obj, false);
		}

		public static void Destroy(Object obj, float delay)
		{
			PlayerLoop.DestroyLater(obj, delay);
		}

		public static void DestroyImmediate(Object obj)
		{
			PlayerLoop.Destroy(obj, true);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (!(go is null))
			{
				PlayerLoop.KeepOnLoad(go.transform.root.gameObject);
			}
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in PlayerLoop.AllSceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				// Only components are searched here, so asking for GameObject gives an empty array
				// in this stub, while Unity returns the active game objects.
				foreach (Component c in go.components)
				{
					if (c is T t && (!(c is Behaviour b) || b.enabled))
					{
						found.Add(t);
					}
				}
			}
			return found.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			// The worldPositionStays argument is ignored in this stub: the copy always keeps the
			// original's local position and rotation under the new parent, which is what Unity
			// does only when the argument is false. When it is true, Unity keeps the original's
			// world placement instead.
			return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, null, true, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, true, position, rotation);
		}

		static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			if (original is ScriptableObject so)
			{
				ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				Cloner.CopyFields(so, copy, new Dictionary<object, object>());
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject source = original is Component comp ? comp.gameObject : (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject root = Cloner.CloneTree(source, map);
			root.name = source.name + "(Clone)";
			if (placed)
			{
				root.transform.localPosition = position;
				root.transform.localRotation = rotation;
			}
			else
			{
				root.transform.localPosition = source.transform.localPosition;
				root.transform.localRotation = source.transform.localRotation;
			}
			root.transform.localScale = source.transform.localScale;
			if (!(parent is null))
			{
				root.transform.SetParentInternal(parent);
				if (placed)
				{
					root.transform.position = position;
					root.transform.rotation = rotation;
				}
			}
			else
			{
				PlayerLoop.AddRoot(root);
			}
			PlayerLoop.Entered(root);
			return original is Component ? (Object)map[original] : root;
		}
	}

	/// <summary>
	/// The copy that Instantiate makes: every object of the hierarchy, its serialized fields, and
	/// references inside the hierarchy pointed at the copy.
	/// </summary>
	internal static class Cloner
	{
		internal static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform, true);
			copy.activeSelf = source.activeSelf;
			copy.layer = source.layer;
			copy.isStatic = source.isStatic;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParentInternal(copy.transform);
				childCopy.transform.localPosition = child.localPosition;
				childCopy.transform.localRotation = child.localRotation;
				childCopy.transform.localScale = child.localScale;
			}
			CopyFields(source.transform, copy.transform, map);
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					CopyFields(c, (Component)map[c], map);
				}
			}
			return copy;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		static List<FieldInfo> SerializedFields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out List<FieldInfo> list))
				{
					return list;
				}
				list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				{
					bool engine = t.Assembly == typeof(Object).Assembly;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsNotSerialized || f.IsInitOnly)
						{
							continue;
						}
						if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true))
						{
							list.Add(f);
						}
					}
				}
				fieldCache[type] = list;
				return list;
			}
		}

		internal static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
			{
				f.SetValue(target, CopyValue(f.GetValue(source), map));
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null)
			{
				return null;
			}
			if (value is Object o)
			{
				return map.TryGetValue(o, out object mapped) ? mapped : o;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType)
			{
				return value;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, map));
				}
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				foreach (FieldInfo f in SerializedFields(type))
				{
					f.SetValue(copy, CopyValue(f.GetValue(value), map));
				}
				return copy;
			}
			return value;
		}
	}

	public class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal Scene scene;
		[NonSerialized] internal bool keepOnLoad;
		[NonSerialized] internal bool awoken;
		public int layer;
		public bool isStatic;
		public bool activeSelf { get; internal set; } = true;

		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, false)
		{
			foreach (Type t in components)
			{
				if (t != typeof(RectTransform) && t != typeof(Transform))
				{
					AddComponent(t);
				}
			}
		}

		internal GameObject(string name, bool rect, bool detached)
		{
			this.name = name;
			transform = rect ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (!detached)
			{
				PlayerLoop.AddRoot(this);
			}
		}

		public bool activeInHierarchy
		{
			get
			{
				if (PlayerLoop.unloading && !keepOnLoad && !(scene is null))
				{
					return false;
				}
				for (Transform t = transform; !(t is null); t = t.parent)
				{
					if (!t.gameObject.activeSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			if (wasActive && !activeInHierarchy)
			{
				PlayerLoop.Deactivated(this);
			}
			else if (!wasActive && activeInHierarchy)
			{
				PlayerLoop.Entered(this);
			}
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			PlayerLoop.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t && !c.destroyed)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
			{
				return;
			}
			foreach (Component c in go.components)
			{
				if (c is T t && !c.destroyed)
				{
					list.Add(t);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Collect(child.gameObject, list, includeInactive);
			}
		}

		/// <summary>
		/// Inactive objects are not skipped in this stub. Unity's GetComponentInParent without an
		/// includeInactive argument returns only components on active game objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; !(t is null); t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}
	}

	public class Component : Object
	{
		[NonSerialized] GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner is null ? base.name : owner.name; }
			set
			{
				if (owner is null)
				{
					base.name = value;
				}
				else
				{
					owner.name = value;
				}
			}
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return owner.GetComponentInParent<T>();
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				if (this is MonoBehaviour mb && !(gameObject is null) && gameObject.activeInHierarchy)
				{
					if (value)
					{
						PlayerLoop.Enable(mb);
					}
					else
					{
						PlayerLoop.Disable(mb);
					}
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool onEnableCalled;
		[NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return PlayerLoop.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.stopped = true;
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines)
			{
				c.stopped = true;
			}
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T so = (T)Activator.CreateInstance(typeof(T), true);
			// The instance is named after its type in this stub, whereas Unity's CreateInstance
			// leaves the name empty.
			so.name = typeof(T).Name;
			return so;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool stopped;
		internal bool done;
		internal object waiting;
		internal double resumeAt;
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal float seconds;

		public WaitForSecondsRealtime(float time)
		{
			seconds = time;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public int order;

		/// <summary>
		/// The header text is dropped in this stub; Unity keeps it in the attribute's header field.
		/// </summary>
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The limits are dropped in this stub; Unity keeps them in the attribute's min and max
		/// fields.
		/// </summary>
		public RangeAttribute(float min, float max)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName;
		public string menuName;
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class FormerlySerializedAsAttribute : Attribute
	{
		/// <summary>
		/// The old name is dropped in this stub; Unity keeps it in the attribute's oldName
		/// property.
		/// </summary>
		public FormerlySerializedAsAttribute(string oldName)
		{
		}
	}
}
