/*
 * Reports whether the device's model string contains the text iPad.
 */
using UnityEngine;

namespace Rennotra
{
	public static class Device
	{
		public static bool IsIpad()
		{
			return SystemInfo.deviceModel.Contains("iPad");
		}
	}
}
