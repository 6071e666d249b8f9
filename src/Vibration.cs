using UnityEngine;

/// <summary>
/// Haptic feedback; the phone vibrates only while vibration is enabled in the options.
/// </summary>
public static class Vibration
{
	public static bool isEnabled = true;

	/// <summary>
	/// iosOnly keeps the impact to the iPhone's taptic engine, so Android does not vibrate for it.
	/// </summary>
	public static void Impact(int feedback = 0, bool iosOnly = false)
	{
		if (iosOnly && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			return;
		}
		Vibrate();
	}

	public static void Notification(IosTapticFeedback.NotificationFeedback feedback)
	{
		Vibrate();
	}

	private static void Vibrate()
	{
		if (isEnabled)
		{
			Handheld.Vibrate();
		}
	}
}
