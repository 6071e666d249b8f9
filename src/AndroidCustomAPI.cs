/*
 * Persistent component whose GameObject is renamed to its type name and kept across scene loads.
 */
using System;
using UnityEngine;

public class AndroidCustomAPI : MonoBehaviour
{
    private void Awake()
    {
        gameObject.name = GetType().ToString();
        UnityEngine.Object.DontDestroyOnLoad(this);
    }

    public void OnTestCall(string str)
    {
    }

    public static AndroidCustomAPI instance;
}
