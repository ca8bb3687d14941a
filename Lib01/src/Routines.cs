using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Lib01
{
	[ComVisible(false)]
	public class Routines
	{
		/// <summary>
		/// Compares two language codes without case. When p_bRegionSensitive is false, only the
		/// part before the first '-' or '_' counts, so "en", "EN-gb" and "en-US" match.
		/// </summary>
		public static bool AreSameLanguages(string p_sLang1, string p_sLang2, bool p_bRegionSensitive)
		{
			if ( !p_bRegionSensitive )
			{
				p_sLang1 = p_sLang1.Split('-', '_')[0];
				p_sLang2 = p_sLang2.Split('-', '_')[0];
			}
			return String.Compare(p_sLang1, p_sLang2, true, CultureInfo.InvariantCulture) == 0;
		}

		/// <summary>
		/// Returns p_nPart as a percentage of p_nTotal, or 0 when the total is 0.
		/// </summary>
		public static int GetPercentage(int p_nPart, int p_nTotal)
		{
			if ( p_nTotal == 0 ) return 0;
			return (int)(((long)p_nPart * 100) / p_nTotal);
		}

		/// <summary>
		/// Reads the number of a character reference without its '&amp;' and ';': "#x26" is
		/// hexadecimal and "#38" decimal. Returns false for anything else.
		/// </summary>
		public static bool ConvertToValue(string p_sNCR, out int p_nValue)
		{
			p_nValue = 0;
			if ( p_sNCR == null || p_sNCR.Length < 2 || p_sNCR[0] != '#' ) return false;
			if ( p_sNCR[1] == 'x' || p_sNCR[1] == 'X' )
				return Int32.TryParse(p_sNCR.Substring(2), NumberStyles.AllowHexSpecifier,
					CultureInfo.InvariantCulture, out p_nValue);
			return Int32.TryParse(p_sNCR.Substring(1), NumberStyles.None,
				CultureInfo.InvariantCulture, out p_nValue);
		}
	}
}
