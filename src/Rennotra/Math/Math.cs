using System.Globalization;

namespace Rennotra.Math
{
	/// <summary>
	/// Number formatting for the UI: short numbers with a K/M/B/T suffix and ordinal suffixes.
	/// </summary>
	public static class Math
	{
		static readonly string[] suffixes = { string.Empty, "K", "M", "B", "T", "q", "Q" };

		/// <summary>
		/// Below 1000 the whole number is shown (with up to decimalPlaces decimals when percise);
		/// above it the value is divided down to a suffix, e.g. 1500 gives "1.5K" and 2250000 gives
		/// "2.25M". The suffix is wrapped in a size tag when suffixSize is given. Values are cut down
		/// to the shown precision, or rounded up when roundUp is set.
		/// </summary>
		public static string GetNumberWithSuffix(this double value, int decimalPlaces = 2, bool percise = false, float suffixSize = 0, bool roundUp = false)
		{
			string sign = value < 0 ? "-" : string.Empty;
			value = System.Math.Abs(value);
			int index = 0;
			while (value >= 1000 && index < suffixes.Length - 1)
			{
				value /= 1000;
				index++;
			}
			int places = index == 0 && !percise ? 0 : decimalPlaces;
			double scale = System.Math.Pow(10, places);
			double shown = roundUp ? System.Math.Ceiling(value * scale - 1e-9) / scale : System.Math.Floor(value * scale + 1e-9) / scale;
			string number = shown.ToString("0." + new string('#', places), CultureInfo.InvariantCulture);
			string suffix = suffixes[index];
			if (suffix.Length > 0 && suffixSize > 0)
			{
				suffix = "<size=" + suffixSize.ToString(CultureInfo.InvariantCulture) + ">" + suffix + "</size>";
			}
			return sign + number + suffix;
		}

		/// <summary>
		/// Ordinal suffix of a place: 1st, 2nd, 3rd, 4th, and 11th to 13th.
		/// </summary>
		public static string GetLastIntegerSuffix(int number)
		{
			int lastTwo = System.Math.Abs(number) % 100;
			if (lastTwo >= 11 && lastTwo <= 13)
			{
				return "th";
			}
			switch (lastTwo % 10)
			{
				case 1:
					return "st";
				case 2:
					return "nd";
				case 3:
					return "rd";
				default:
					return "th";
			}
		}
	}
}
