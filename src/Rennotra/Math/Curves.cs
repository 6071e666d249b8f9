using UnityEngine;

namespace Rennotra.Math
{
	public static class Curves
	{
		/// <summary>
		/// An ease-in-out curve from 0 to 1 over 0 to 1.
		/// </summary>
		public static AnimationCurve CreateSmoothCurve()
		{
			return AnimationCurve.EaseInOut(0, 0, 1, 1);
		}
	}
}
