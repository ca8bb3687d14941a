/*
 * Checks the shared helper routines and the log form's stop handling: language comparison,
 * percentages, character reference values and how a stop answer lasts until the mode is set again.
 */
using Lib01;
using RainbowLog;
using System.Windows.Forms;
using Xunit;

namespace Olifant.Tests
{
	public class LibTests
	{
		[Fact]
		public void AreSameLanguagesComparesWithoutCaseAndRegionUnlessAsked()
		{
			// With the flag off, only the language part counts: case, the region and '_' versus
			// '-' are ignored.
			Assert.True(Routines.AreSameLanguages("en", "EN-gb", false));
			Assert.True(Routines.AreSameLanguages("en_US", "EN-gb", false));
			// With the flag on, regions are compared, still without case.
			Assert.False(Routines.AreSameLanguages("en-US", "en-GB", true));
			Assert.True(Routines.AreSameLanguages("en-US", "EN-us", true));
			Assert.False(Routines.AreSameLanguages("en-US", "fr-US", false));
		}

		[Fact]
		public void GetPercentageIsZeroForAnEmptyTotal()
		{
			// A zero total gives 0 rather than a division error.
			Assert.Equal(0, Routines.GetPercentage(5, 0));
			Assert.Equal(50, Routines.GetPercentage(1, 2));
		}

		[Fact]
		public void ConvertToValueReadsHexAndDecimalAndRefusesTheRest()
		{
			int n;
			// "#x" reads hexadecimal: 0x26 is 38, the same as the decimal "#38".
			Assert.True(Routines.ConvertToValue("#x26", out n));
			Assert.Equal(38, n);
			Assert.True(Routines.ConvertToValue("#38", out n));
			Assert.Equal(38, n);
			Assert.False(Routines.ConvertToValue("amp", out n));
			Assert.False(Routines.ConvertToValue("#xZZ", out n));
			Assert.False(Routines.ConvertToValue("#", out n));
		}

		[Fact]
		public void LogStopsAfterStopUntilTheNextOperation()
		{
			using (LogForm Log = new LogForm())
			{
				Log.SetMode(Fb.HIDE_DIALOG);
				// A call returns 1 while no stop has been asked for, even for an error in the
				// hidden mode.
				Assert.Equal(1, Log.Call(Fb.PROGRESS, 10, null));
				Assert.Equal(1, Log.Call(Fb.ERROR, 0, "An error in a hidden mode"));
				((Button)Log.Controls.Find("m_btStop", true)[0]).PerformClick();
				// After the stop button every call returns 0, which callers treat as a request to
				// stop.
				Assert.Equal(0, Log.Call(Fb.PROGRESS, 20, null));
				Log.SetMode(Fb.PROGRESS);
				// Setting the mode for the next operation clears the stop.
				Assert.Equal(1, Log.Call(Fb.PROGRESS, 30, null));
			}
		}
	}
}
