using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen or popup under the GUI root, found by its GameObject name. A screen is open while its
/// GameObject is active. Screens that are not in auto order open over the others; the newest of
/// them is the active screen, which Back closes.
/// </summary>
public class MenuScreen : MonoBehaviour
{
	private static Dictionary<string, MenuScreen> screens = new Dictionary<string, MenuScreen>();
	private static List<MenuScreen> history = new List<MenuScreen>();

	public static MenuScreen activeScreen;

	[Header("Menu screen")]
	public bool autoOrder;
	public Animator anim;
	public CanvasGroup canvasGroup;
	public Text description;

	public bool open
	{
		get { return gameObject.activeSelf; }
	}

	public static void SetupMenuScreens(Transform root)
	{
		screens.Clear();
		history.Clear();
		activeScreen = null;
		foreach (MenuScreen screen in root.GetComponentsInChildren<MenuScreen>(true))
		{
			screens[screen.gameObject.name] = screen;
		}
	}

	public static MenuScreen GetByName(string screenName)
	{
		MenuScreen screen;
		screens.TryGetValue(screenName, out screen);
		return screen;
	}

	public static MenuScreen Open(string screenName, bool useAnimation = true)
	{
		return Open(GetByName(screenName), useAnimation);
	}

	public static MenuScreen Open(MenuScreen screen, bool useAnimation = true)
	{
		screen.Open();
		return screen;
	}

	public static void Close(string screenName, bool openPrevious = false, bool useAnimation = true)
	{
		Close(GetByName(screenName), openPrevious, useAnimation);
	}

	/// <summary>
	/// openPrevious opens again the screen that was active before this one.
	/// </summary>
	public static void Close(MenuScreen screen, bool openPrevious = false, bool useAnimation = true)
	{
		screen.Close(useAnimation);
		if (openPrevious && activeScreen != null && !activeScreen.open)
		{
			activeScreen.Open();
		}
	}

	/// <summary>
	/// Closes every open screen; keepAutoOrder leaves the auto-order screens open.
	/// </summary>
	public static void CloseAll(bool keepAutoOrder = false, bool useAnimation = true)
	{
		foreach (MenuScreen screen in screens.Values)
		{
			if (screen.open && !(keepAutoOrder && screen.autoOrder))
			{
				screen.Close(useAnimation);
			}
		}
	}

	public virtual void Awake()
	{
		if (anim == null)
		{
			anim = GetComponent<Animator>();
		}
		if (canvasGroup == null)
		{
			canvasGroup = GetComponent<CanvasGroup>();
		}
	}

	public virtual void Start()
	{
	}

	/// <summary>
	/// An auto-order screen (a base screen such as the main menu) closes the screens open over it.
	/// </summary>
	public virtual void Open()
	{
		if (autoOrder)
		{
			foreach (MenuScreen screen in history.ToArray())
			{
				screen.Close(false);
			}
		}
		gameObject.SetActive(true);
		transform.SetAsLastSibling();
		if (anim != null)
		{
			anim.SetTrigger("Open");
		}
		if (!autoOrder)
		{
			history.Remove(this);
			history.Add(this);
			activeScreen = this;
		}
	}

	public virtual void Close(bool useAnimation = true)
	{
		if (anim != null && useAnimation)
		{
			anim.SetTrigger("Close");
		}
		gameObject.SetActive(false);
		history.Remove(this);
		if (activeScreen == this)
		{
			activeScreen = history.Count > 0 ? history[history.Count - 1] : null;
		}
	}

	public virtual void Back()
	{
		Close();
	}
}
