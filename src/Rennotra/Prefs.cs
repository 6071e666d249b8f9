/*
 * Stores booleans in PlayerPrefs as the ints 1 and 0 and reads doubles from strings parsed with
 * the invariant culture. The sound and vibration switches load and save through the boolean
 * helpers, and saving then writes PlayerPrefs to disk.
 */
using System.Globalization;
using UnityEngine;

namespace Rennotra
{
	/// <summary>
	/// PlayerPrefs helpers for types PlayerPrefs lacks, and the game settings kept there.
	/// </summary>
	public static class Prefs
	{
		public static bool GetBool(string key, bool defaultValue = false)
		{
			// Any stored int other than 1 reads as false.
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
		}

		static void SetBool(string key, bool value)
		{
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}

		public static double GetDouble(string key, double defaultValue = 0)
		{
			double value;
			return double.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static void LoadGameSettings()
		{
			Audio.enabled = GetBool("soundEnabled", true);
			Vibration.isEnabled = GetBool("vibrationEnabled", true);
		}

		public static void SaveGameSettings()
		{
			SetBool("soundEnabled", Audio.enabled);
			SetBool("vibrationEnabled", Vibration.isEnabled);
			PlayerPrefs.Save();
		}
	}
}
