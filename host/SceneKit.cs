/*
 * Builds scene objects in code and fills in their empty references. Obj and UiObj make GameObjects
 * under a parent, Add attaches a component, and Button and Wire hook a click to a named method
 * through a persistent listener. Fill walks a game component's serialized fields and asks Blank
 * for a placeholder for each empty one. Blank calls Fill again on each game component it creates,
 * and a depth counter stops that nesting after three levels.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Helpers that lay out a scene in code as the editor would: objects, components, prefab assets,
/// buttons wired to handlers, and blank placeholders for every reference a component leaves empty.
/// </summary>
public static class SceneKit
{
	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		// A RectTransform parent marks a UI child, so the new object gets a RectTransform as well.
		bool ui = parent is RectTransform;
		GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		go.SetActive(active);
		return go;
	}

	public static GameObject UiObj(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		RectTransform rect = (RectTransform)go.transform;
		// Anchors at 0 and 1 with a zero sizeDelta stretch the object to exactly fill its parent.
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;
		rect.sizeDelta = Vector2.zero;
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
	{
		GameObject go = Obj(name, parent, active);
		// Every GameObject already has its transform, so asking for Transform or RectTransform
		// returns that one instead of adding another.
		return typeof(T) == typeof(Transform) || typeof(T) == typeof(RectTransform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}

	public static T At<T>(this T component, float x, float y, float z) where T : Component
	{
		component.transform.localPosition = new Vector3(x, y, z);
		return component;
	}

	public static T Asset<T>(string name) where T : Object, new()
	{
		return new T { name = name };
	}

	public static Mesh Box(string name, Vector3 center, Vector3 size)
	{
		return new Mesh { name = name, bounds = new Bounds(center, size) };
	}

	public static T Prefab<T>(T obj) where T : Object
	{
		return PlayerLoop.MakePrefab(obj);
	}

	public static Text Label(string name, Transform parent, string text, bool active = true)
	{
		Text label = Add<Text>(name, parent, active);
		label.text = text;
		return label;
	}

	/// <summary>A button whose click calls the named method of target, with arg when given.</summary>
	public static Button Button(string name, Transform parent, Object target, string method, object arg = null)
	{
		Button button = Add<Button>(name, parent);
		button.gameObject.AddComponent<Image>();
		Wire(button, target, method, arg);
		return button;
	}

	public static void Wire(Button button, Object target, string method, object arg = null)
	{
		// A null arg picks the listener without an argument, so null itself can never be passed as
		// an argument.
		if (arg == null)
		{
			button.onClick.AddPersistentListener(target, method);
		}
		else
		{
			button.onClick.AddPersistentListener(target, method, arg);
		}
	}

	/// <summary>
	/// Gives every serialized reference the component leaves empty a blank placeholder: a child
	/// object named after the field (under place(field) when it names a parent), a blank asset,
	/// an empty array, a straight curve. Placeholders of the game's own components are filled in
	/// turn. Fields named as prefabs get prefab assets.
	/// </summary>
	public static void Fill(Component component, Func<string, Transform> place = null, int depth = 0)
	{
		// Walks the type and then its base types, but only while they come from the same assembly
		// as Var, so Unity's own base-class fields are never touched.
		for (Type type = component.GetType(); type != null && type.Assembly == typeof(Var).Assembly; type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Skips what Unity would not serialize: readonly fields, private fields without
				// SerializeField, and NonSerialized fields.
				if (field.IsInitOnly || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) || field.IsNotSerialized)
				{
					continue;
				}
				object value = field.GetValue(component);
				// Unity Objects are tested through their bool conversion, so destroyed references
				// count as empty too; any other value counts as set once it is non-null.
				if (value is Object o ? o : value != null)
				{
					continue;
				}
				// The placeholder goes under place(field name) when that returns a transform, else
				// under the component's own transform.
				object blank = Blank(field.FieldType, field.Name, place?.Invoke(field.Name) ?? component.transform, depth);
				if (blank != null)
				{
					field.SetValue(component, blank);
				}
			}
		}
	}

	static object Blank(Type type, string name, Transform parent, int depth)
	{
		// A name containing "prefab" in any case, such as "coinPrefab", makes the placeholder
		// unparented and turns it into a prefab.
		bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
		if (type == typeof(GameObject))
		{
			GameObject go = Obj(name, prefab ? null : parent);
			return prefab ? Prefab(go) : go;
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			// Depth grows by one at each nested Fill, so a top-level Fill at 0 creates components
			// at depths 0, 1 and 2 and then stops at 3.
			if (depth > 2)
			{
				return null;
			}
			GameObject go = Obj(name, prefab ? null : parent);
			Component c = type == typeof(Transform) ? go.transform : type == typeof(RectTransform) ? go.transform as RectTransform : go.AddComponent(type);
			// If the component could not be added, null is returned and the field stays empty.
			if (c == null)
			{
				return null;
			}
			if (type.Assembly == typeof(Var).Assembly)
			{
				Fill(c, null, depth + 1);
			}
			return prefab ? Prefab(c) : c;
		}
		if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
		{
			// Passing true lets this create assets whose parameterless constructor is not public.
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}
		if (type.IsArray)
		{
			return Array.CreateInstance(type.GetElementType(), 0);
		}
		if (type == typeof(AnimationCurve))
		{
			return AnimationCurve.Linear(0, 0, 1, 1);
		}
		if (type == typeof(Gradient))
		{
			return new Gradient();
		}
		// A plain serializable class that is not a collection gets a new instance, and each of its
		// public fields that starts out null is filled in the same way.
		if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null && !typeof(IEnumerable).IsAssignableFrom(type))
		{
			object instance = Activator.CreateInstance(type);
			foreach (FieldInfo f in type.GetFields())
			{
				if (f.GetValue(instance) == null)
				{
					f.SetValue(instance, Blank(f.FieldType, f.Name, parent, depth + 1));
				}
			}
			return instance;
		}
		// Types matched by none of the cases above get no placeholder, and the field is left as it
		// was.
		return null;
	}
}
