namespace Rennotra.Math
{
	public static class Rand
	{
		/// <summary>
		/// True with the given chance, 0 to 1.
		/// </summary>
		public static bool Bool(float chance)
		{
			return UnityEngine.Random.value < chance;
		}
	}
}
