/*
 * Checks the number-shortening and ordinal-suffix helpers against fixed inputs.
 */
using Rennotra.Math;
using Xunit;

public class MathTests
{
	[Theory]
	[InlineData(999, "999")]
	[InlineData(1500, "1.5K")]
	[InlineData(2250000, "2.25M")]
	[InlineData(1999, "1.99K")]
	public void NumbersAreShortenedWithASuffix(double value, string expected)
	{
		Assert.Equal(expected, value.GetNumberWithSuffix(2));
	}

	[Fact]
	public void TheSuffixTakesTheGivenSize()
	{
		Assert.Equal("12<size=50>K</size>", Math.GetNumberWithSuffix(12000, 2, false, 50));
	}

	[Theory]
	[InlineData(1, "st")]
	[InlineData(2, "nd")]
	[InlineData(3, "rd")]
	[InlineData(4, "th")]
	[InlineData(11, "th")]
	public void PlacesGetTheirOrdinalSuffix(int place, string expected)
	{
		Assert.Equal(expected, Math.GetLastIntegerSuffix(place));
	}
}
