/*
 * Creates a persistent host for AndroidCustomAPI and forwards view names to static methods of an
 * Android Java class.
 */
using System;
using UnityEngine;

internal class Module
{
    public static void Logger(int Type, string message)
    {
    }

    public static void InitAndroidCustomAPI()
    {
        // The component's Awake later renames this object to its type name, which is this same
        // string.
        GameObject gameObject = new GameObject("AndroidCustomAPI");
        gameObject.AddComponent<AndroidCustomAPI>();
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }

    public static void DoOperation(string View)
    {
        // Matching is exact and case-sensitive; null or unmatched names do nothing, and "Other"
        // calls the same method as "ShowPiao".
        if (View == "ShowPiao")
        {
            new AndroidJavaObject("com.cysavik.jskg.GameGlobal").CallStatic("setShowPiao");
            return;
        }
        if (View == "Other")
        {
            new AndroidJavaObject("com.cysavik.jskg.GameGlobal").CallStatic("setShowPiao");
            return;
        }
        if (View == "HidePiao")
        {
            new AndroidJavaObject("com.cysavik.jskg.GameGlobal").CallStatic("setHidePiao");
            return;
        }
        if (View == "ComingSoon")
        {
            new AndroidJavaObject("com.cysavik.jskg.GameGlobal").CallStatic("showNoPay");
            return;
        }
        if (View == "showNoReady")
        {
            new AndroidJavaObject("com.cysavik.jskg.GameGlobal").CallStatic("showNoReady");
        }
    }
}
