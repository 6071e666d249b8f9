// Stand-in for Unity's UI (UnityEngine.UI, Canvas, CanvasGroup, UnityEvent): holders that keep
// what the code sets. Events keep persistent listeners (target and method, as a scene file wires
// them, copied with the target remapped by Instantiate) and runtime listeners (AddListener).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public object argument;
		public bool hasArgument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();

		/// <summary>Wires a handler as the scene file does: a method of a scene object by name,
		/// with a fixed argument when one is given, else the event's own value.</summary>
		public void AddPersistentListener(Object target, string methodName)
		{
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
		}

		public void AddPersistentListener(Object target, string methodName, object argument)
		{
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });
		}

		protected void InvokePersistent(object[] dynamicArgs)
		{
			foreach (PersistentCall call in persistentCalls.ToArray())
			{
				if (!call.target)
				{
					continue;
				}
				object[] args = call.hasArgument ? new[] { call.argument } : dynamicArgs;
				MethodInfo method = FindMethod(call.target.GetType(), call.methodName, args.Length);
				if (method == null && !call.hasArgument)
				{
					args = new object[0];
					method = FindMethod(call.target.GetType(), call.methodName, 0);
				}
				if (method == null)
				{
					Debug.LogError("Missing method " + call.methodName + " on " + call.target);
					continue;
				}
				try
				{
					method.Invoke(call.target, args);
				}
				catch (TargetInvocationException e)
				{
					PlayerLoop.Report(e.InnerException);
				}
			}
		}

		static MethodInfo FindMethod(Type type, string methodName, int parameters)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == methodName && m.GetParameters().Length == parameters)
					{
						return m;
					}
				}
			}
			return null;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> listeners;

		public void AddListener(UnityAction call)
		{
			(listeners ?? (listeners = new List<UnityAction>())).Add(call);
		}

		public void RemoveAllListeners()
		{
			listeners?.Clear();
		}

		public void Invoke()
		{
			InvokePersistent(new object[0]);
			if (listeners != null)
			{
				foreach (UnityAction a in listeners.ToArray())
				{
					a();
				}
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> listeners;

		public void AddListener(UnityAction<T0> call)
		{
			(listeners ?? (listeners = new List<UnityAction<T0>>())).Add(call);
		}

		public void RemoveAllListeners()
		{
			listeners?.Clear();
		}

		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			if (listeners != null)
			{
				foreach (UnityAction<T0> a in listeners.ToArray())
				{
					a(arg0);
				}
			}
		}
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		/// <summary>
		/// A plain field, so null stays null here, while Unity's Text.text setter stores an empty
		/// string for null.
		/// </summary>
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		/// <summary>
		/// A plain field, so values outside 0 to 1 are kept, while Unity's Image.fillAmount clamps
		/// what it is given to that range.
		/// </summary>
		public float fillAmount = 1f;
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite pressedSprite;
		public Sprite disabledSprite;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
	}

	public class Button : Selectable
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}
	}

	public class Slider : Selectable
	{
		public float minValue;
		public float maxValue = 1f;
		[SerializeField] float current;
		public SliderEvent onValueChanged = new SliderEvent();

		public float value
		{
			get { return current; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v != current)
				{
					current = v;
					onValueChanged.Invoke(v);
				}
			}
		}

		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}
	}

	public class Toggle : Selectable
	{
		[SerializeField] bool on;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return on; }
			set
			{
				if (value != on)
				{
					on = value;
					onValueChanged.Invoke(value);
				}
			}
		}

		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
		/// <summary>
		/// A plain field in this stub, so setting it moves nothing, whereas Unity's
		/// ScrollRect.normalizedPosition setter moves the content to that position.
		/// </summary>
		public Vector2 normalizedPosition;
		public Vector2 velocity;
		public bool horizontal = true;
		public bool vertical;
	}

	public class HorizontalLayoutGroup : Behaviour
	{
		public float spacing;
	}
}
