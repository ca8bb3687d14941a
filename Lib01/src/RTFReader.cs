using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Lib01
{
	#region CRTFReader

	// Reads the font table of an RTF preamble and decodes RTF segment text into the editor's
	// text: XML-escaped, with the tag groups as <ph> elements.
	[ComVisible(false)]
	public class RTFReader
	{
		#region Constants

		// Opening codes of a tag group (the text of the group is markup).
		public const string TAGGROUP = "\\cs6\\f1\\cf6\\lang1024";

		// \fcharset values and the code pages they give.
		private static readonly int[] CHARSETS = { 0, 2, 77, 128, 129, 134, 136, 161, 162, 163, 177, 178, 186, 204, 222, 238 };
		private static readonly int[] CODEPAGES = { 1252, 1252, 10000, 932, 949, 936, 950, 1253, 1254, 1258, 1255, 1256, 1257, 1251, 874, 1250 };

		// Symbol control words and their characters.
		private static readonly string[] SYMBOLS = { "bullet", "endash", "emdash", "lquote", "rquote", "ldblquote", "rdblquote", "tab" };
		private const string SYMBOLCHARS = "\u2022\u2013\u2014\u2018\u2019\u201C\u201D\t";

		#endregion

		#region Public Member Variables

		public Hashtable	m_htFonts = new Hashtable();	// Font number -> RTFReaderFont

		#endregion

		#region Private Member Variables

		private StringBuilder		m_sbText;		// Decoded text
		private MemoryStream		m_msBytes;		// Pending \'hh bytes
		private RTFReaderContext	m_Ctx;			// Current context
		private int					m_nSkip;		// Fallback characters still to skip

		#endregion

		#region Public Methods

		// Code page (as a string) of an \fcharset value; 1252 when unknown.
		public static string GetCodeset( int p_nCharset )
		{
			int n = Array.IndexOf(CHARSETS, p_nCharset);
			return ( n == -1 ? 1252 : CODEPAGES[n] ).ToString();
		}

		// \fcharset value of a code page; 0 when unknown.
		public static int GetCharset( int p_nCodepage )
		{
			int n = Array.IndexOf(CODEPAGES, p_nCodepage);
			return ( n == -1 ? 0 : CHARSETS[n] );
		}

		// Reads the fonts ({\fN ... \fcharsetN Name;}) of a preamble or font table.
		public void ReadFontTable( string p_sText )
		{
			foreach ( Match M in Regex.Matches(p_sText, @"\{\\f(\d+)([^;{}]*);") )
			{
				RTFReaderFont Font = new RTFReaderFont();
				Match MC = Regex.Match(M.Groups[2].Value, @"\\fcharset(\d+)");
				Font.m_sCodeset = GetCodeset(MC.Success ? int.Parse(MC.Groups[1].Value) : 0);
				Font.m_sName = Regex.Replace(M.Groups[2].Value, @"\\[a-z]+-?\d* ?", "").Trim();
				m_htFonts[int.Parse(M.Groups[1].Value)] = Font;
			}
		}

		// Decodes the RTF text of a segment.
		public string Decode( string p_sText )
		{
			Stack		stContexts = new Stack();
			int			i, nStart, nParam;
			char		c;
			string		sWord;

			m_sbText = new StringBuilder(p_sText.Length);
			m_msBytes = new MemoryStream();
			m_nSkip = 0;
			m_Ctx = new RTFReaderContext();
			m_Ctx.m_nUCount = 1;
			m_Ctx.m_sCodeset = GetCodeset(0);
			m_Ctx.m_bInText = true;

			for ( i=0; i<p_sText.Length; i++ )
			{
				c = p_sText[i];
				if ( c == '{' )
				{
					Flush();
					m_nSkip = 0;
					stContexts.Push(new RTFReaderContext(m_Ctx));
					// A tag group: its text is markup.
					if ( m_Ctx.m_bInText && string.CompareOrdinal(p_sText, i+1, TAGGROUP, 0, TAGGROUP.Length) == 0
						&& ( i+1+TAGGROUP.Length == p_sText.Length || !char.IsDigit(p_sText[i+1+TAGGROUP.Length]) ) )
					{
						m_Ctx.m_bInText = false;
						m_sbText.Append("<ph>");
					}
				}
				else if ( c == '}' )
				{
					Flush();
					m_nSkip = 0;
					if ( stContexts.Count > 0 )
					{
						RTFReaderContext Outer = (RTFReaderContext)stContexts.Pop();
						if ( Outer.m_bInText && !m_Ctx.m_bInText ) m_sbText.Append("</ph>");
						m_Ctx = Outer;
					}
				}
				else if ( c != '\\' )
				{
					if ( c != '\r' && c != '\n' ) Put(c);
				}
				else if ( ++i < p_sText.Length )
				{
					c = p_sText[i];
					if ( c == '\'' )
					{ // A byte in the current codeset
						byte b = Convert.ToByte(p_sText.Substring(i+1, 2), 16);
						i += 2;
						if ( m_nSkip > 0 ) m_nSkip--;
						else m_msBytes.WriteByte(b);
					}
					else if ( c == '\\' || c == '{' || c == '}' )
					{
						Put(c);
					}
					else if ( char.IsLetter(c) && c < 128 )
					{ // Control word, optional parameter, optional space delimiter
						nStart = i;
						while ( i < p_sText.Length && char.IsLetter(p_sText[i]) && p_sText[i] < 128 ) i++;
						sWord = p_sText.Substring(nStart, i-nStart);
						nStart = i;
						if ( i < p_sText.Length && p_sText[i] == '-' ) i++;
						while ( i < p_sText.Length && char.IsDigit(p_sText[i]) ) i++;
						nParam = ( i-nStart > 0 && p_sText[i-1] != '-' ) ? int.Parse(p_sText.Substring(nStart, i-nStart)) : 0;
						if ( i >= p_sText.Length || p_sText[i] != ' ' ) i--;

						if ( sWord == "f" )
						{
							Flush();
							m_Ctx.m_nFont = nParam;
							m_Ctx.m_sCodeset = m_htFonts.ContainsKey(nParam) ? ((RTFReaderFont)m_htFonts[nParam]).m_sCodeset : GetCodeset(0);
						}
						else if ( sWord == "uc" )
						{
							m_Ctx.m_nUCount = nParam;
						}
						else if ( sWord == "u" )
						{
							Put((char)( nParam < 0 ? nParam + 65536 : nParam ));
							m_nSkip = m_Ctx.m_nUCount;
						}
						else if ( Array.IndexOf(SYMBOLS, sWord) > -1 )
						{
							Put(SYMBOLCHARS[Array.IndexOf(SYMBOLS, sWord)]);
						}
						// Other control words carry no text.
					}
					// Other control symbols carry no text.
				}
			}

			Flush();
			if ( !m_Ctx.m_bInText ) m_sbText.Append("</ph>");
			return m_sbText.ToString();
		}

		#endregion

		#region Private Methods

		// Adds a character, or skips it as a \u fallback.
		private void Put( char p_cValue )
		{
			if ( m_nSkip > 0 )
			{
				m_nSkip--;
				return;
			}
			Flush();
			Append(p_cValue);
		}

		// Decodes the pending bytes together in the current codeset.
		private void Flush()
		{
			if ( m_msBytes.Length == 0 ) return;
			string sValue = Encoding.GetEncoding(int.Parse(m_Ctx.m_sCodeset)).GetString(m_msBytes.ToArray());
			m_msBytes.SetLength(0);
			foreach ( char c in sValue ) Append(c);
		}

		// Appends a character escaped for XML.
		private void Append( char p_cValue )
		{
			if ( p_cValue == '&' ) m_sbText.Append("&amp;");
			else if ( p_cValue == '<' ) m_sbText.Append("&lt;");
			else if ( p_cValue == '>' ) m_sbText.Append("&gt;");
			else m_sbText.Append(p_cValue);
		}

		#endregion
	}
	#endregion
}
