/*
 * Converts between the document's TM table and a line-based text TM whose segment texts are RTF.
 * Load reads an RTF preamble, whose joined lines go to the RTF reader as a font table, and then
 * entries that open with <TrU>, hold "<Tag>value" lines and close with </TrU>. At each close it
 * checks the languages, parses the dates with the time difference and adds a row with its
 * attribute values. Export writes a fixed preamble and, for each row of the view, the same tag
 * lines; ToTWB and AppendRTF turn inline tag elements into RTF tag groups and escape the rest.
 * SetLog must be called before Load or Export, because both report progress, warnings and errors
 * through the log without a null check.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Olifant
{
	/// <summary>
	/// Reads and writes the Trados text TM.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class TWBTransformer
	{
		/// <summary>
		/// Day, month and year as digits, then 24-hour time. It is written and parsed with the
		/// invariant culture, so the user's locale does not change the text.
		/// </summary>
		private const string	DATEFORMAT = "ddMMyyyy, HH:mm:ss";

		/// <summary>
		/// Group 1 is the tag name and the backreference \1 needs a closing tag of the same name.
		/// The lazy group 2 holds the content up to the first such close, and Singleline lets that
		/// content span line breaks.
		/// </summary>
		Regex					m_RE;
		/// <summary>
		/// Null until SetLog is called; Load and Export call it directly.
		/// </summary>
		private Lib01.ILog	m_FB = null;

		public TWBTransformer()
		{
			// The inline tags of the editor's text: their content is written as a tag group.
			m_RE = new Regex(@"<(bpt|ept|it|ph|ut)\b[^>]*>(.*?)</\1>", RegexOptions.Singleline);
		}

		public void SetLog(Lib01.ILog p_Log)
		{
			m_FB = p_Log;
		}

		//-----------------------------------------------------------------------
		private string TWBDate(
			DateTime			p_Value,
			float				p_fTimeDiff)
		{
			// Writing subtracts the time difference, reading adds it back.
			if ( p_Value == DateTime.MinValue ) p_Value = DateTime.Now;
			// A MinValue date is written as the current time. Example: with a time difference of
			// 1.5, a 10:00 value is written as 08:30, and ParseTWBDate with the same difference
			// reads it back as 10:00.
			return p_Value.AddHours(-1*p_fTimeDiff).ToString(DATEFORMAT, CultureInfo.InvariantCulture);
		}

		//-----------------------------------------------------------------------
		private DateTime ParseTWBDate(
			string				p_sDate,
			float				p_fTimeDiff)
		{
			// Throws on a bad date: the caller skips the entry.
			if ( p_sDate == null ) return DateTime.Now;
			// A missing field (null) gives the current time. Surrounding blanks are trimmed, but
			// any other layout makes ParseExact throw a FormatException, which Load's per-entry
			// catch turns into a warning.
			return DateTime.ParseExact(p_sDate.Trim(), DATEFORMAT, CultureInfo.InvariantCulture).AddHours(p_fTimeDiff);
		}

		//-----------------------------------------------------------------------
		private void AppendRTF(
			StringBuilder		p_sbOutput,
			string				p_sXML,
			Encoding			p_Enc)
		{
			// XML text to RTF: entities unescaped, RTF characters escaped, and the characters
			// that the encoding lacks as \uN with the fallback '?'.
			foreach ( char c in WebUtility.HtmlDecode(p_sXML) )
			{
				// The entities are decoded first, so "&lt;" arrives here as '<' and is written as
				// is. Backslash and braces are escaped because they are RTF syntax, and a tab
				// becomes the \tab control word, whose trailing space ends the word.
				if ( c == '\\' || c == '{' || c == '}' ) p_sbOutput.Append("\\" + c);
				else if ( c == '\t' ) p_sbOutput.Append("\\tab ");
				else if ( c < 32 || ( c > 127 && p_Enc.GetString(p_Enc.GetBytes(c.ToString())) != c.ToString() ) )
					p_sbOutput.Append("\\u" + ((short)c).ToString() + "?");
				else p_sbOutput.Append(c);
			}
		}

		//-----------------------------------------------------------------------
		private string ToTWB(
			string				p_sValue,
			Encoding			p_Enc)
		{
			// The input length is only a starting capacity; escapes can make the output longer.
			StringBuilder		sbOutput = new StringBuilder(p_sValue.Length);
			// Index just after the previous match, from which the next run of plain text starts.
			int					last = 0;

			// Each inline tag element is replaced by a group holding only its content (group 2),
			// so the opening and closing tag markup is dropped. Example: "a<ph
			// x='1'>&lt;b&gt;</ph>c" becomes "a{" + TAGGROUP + " <b>}c".
			foreach ( Match m in m_RE.Matches(p_sValue) )
			{
				AppendRTF(sbOutput, p_sValue.Substring(last, m.Index-last), p_Enc);
				sbOutput.Append("{" + Lib01.RTFReader.TAGGROUP + " ");
				AppendRTF(sbOutput, m.Groups[2].Value, p_Enc);
				sbOutput.Append("}");
				last = m.Index + m.Length;
			}
			// Text after the last match; with no match this is the whole string.
			AppendRTF(sbOutput, p_sValue.Substring(last), p_Enc);

			return sbOutput.ToString();
		}

		//-----------------------------------------------------------------------
		public void Load(
			string					p_sPath,
			ref ReadingOptions		p_Options,
			bool					p_bImport,
			ref TMDocument			p_TM,
			MainForm				p_Form)
		{
			StreamReader			SR = null;
			Lib01.RTFReader			RTF = new Lib01.RTFReader();
			StringBuilder			sbPreamble = null;
			// Null whenever the reader is outside an entry. The field and end-of-entry checks
			// below test this, so lines between entries are ignored.
			Hashtable				htFields = null;	// Field tag -> value in the current TrU
			// Alternating language and text, in file order: 0 and 1 are taken as source, 2 and 3
			// as target, and any further pair is ignored.
			ArrayList				alSegs = null;		// Languages and texts of the current TrU
			ArrayList				alAtts = null;		// Attribute fields and values of the current TrU
			// Lives for the whole load, so each attribute name is looked up or added once per
			// file.
			Hashtable				htAttrFields = new Hashtable();	// Attribute name -> field

			string					s, sTag, sValue;
			int						n, nAttr;
			int						nLineNo = 0;
			int						nTrULine = 0;
			int						nNumOfEntries = 0;
			int						nNumOfEntriesAdded = 0;
			bool					bFlag;
			DataRow					dataRow;

			// Only an import with the always-flag option flags new rows; opening a file never
			// flags.
			bFlag = ( p_bImport && p_Options.m_nFlagEntries == ReadingOptions.FLAG_ALWAYS );

			try
			{
				// A byte-order mark wins over the encoding of the options.
				SR = new StreamReader(p_sPath, Encoding.GetEncoding(p_Options.m_sEncoding), true);
				// Progress is reported by entry count, not by percentage.
				m_FB.SetMode(MsgType.Progression);

				while ( ( s = SR.ReadLine() ) != null )
				{
					// Counted for every line, preamble included, so warnings can name the line
					// where an entry starts.
					nLineNo++;

					// Preamble: keep its lines for the font table.
					if ( s == "<RTF Preamble>" )
					{
						// Starts collecting; every line up to the closing tag is appended without
						// line breaks, because ReadLine removes them.
						sbPreamble = new StringBuilder();
						continue;
					}
					if ( s == "</RTF Preamble>" )
					{
						// Read when the preamble closes, before any entry that follows is decoded.
						RTF.ReadFontTable(sbPreamble.ToString());
						sbPreamble = null;
						continue;
					}
					if ( sbPreamble != null )
					{
						sbPreamble.Append(s);
						continue;
					}

					if ( s == "<TrU>" )
					{
						// Checked at entries 0, 25, 50 and so on. A zero answer from the log stops
						// reading; rows already added stay and the finally block still runs.
						if ( nNumOfEntries % 25 == 0 && m_FB.Call(MsgType.Progression, nNumOfEntries, null) == 0 )
						{
							break;
						}
						htFields = new Hashtable();
						alSegs = new ArrayList();
						alAtts = new ArrayList();
						// Kept for the warning text if this entry fails.
						nTrULine = nLineNo;
						continue;
					}

					// Field lines: "<Tag>value".
					n = s.IndexOf('>');
					// A field line opens an entry, starts with '<' and has a '>' after the first
					// character. Example: "<UsC>3" gives tag "UsC" and value "3".
					if ( htFields != null && s.StartsWith("<") && n > 0 && s != "</TrU>" )
					{
						sTag = s.Substring(1, n-1);
						sValue = s.Substring(n+1);
						// "Seg L=EN-US" leaves "EN-US" after its first six characters.
						if ( sTag.StartsWith("Seg L=") )
						{
							alSegs.Add(sTag.Substring(6));
							alSegs.Add(sValue);
						}
						else if ( sTag.StartsWith("Att L=") )
						{
							sTag = sTag.Substring(6);
							// The first time this attribute name appears in the file: it is added
							// to the table and gets a grid column only when AddAttribute reports
							// it as new.
							if ( !htAttrFields.ContainsKey(sTag) )
							{
								// Add the attribute, create the GUI column and store the field ID.
								if ( p_TM.AddAttribute(sTag, out nAttr) )
								{
									p_Form.CreateAttributeColumn(sTag);
									TMAttribute attr = new TMAttribute();
									attr.m_sName = sTag;
									attr.m_nField = nAttr;
									p_TM.m_aAttributes.Add(attr);
								}
								// The index is cached even when AddAttribute returns false, so the
								// row loop below decides from its value whether to write.
								htAttrFields[sTag] = nAttr;
							}
							alAtts.Add(htAttrFields[sTag]);
							alAtts.Add(sValue);
						}
						else
						{
							// Dates, users and usage count; a repeated tag overwrites the earlier
							// value.
							htFields[sTag] = sValue;
						}
						continue;
					}

					// Skips blank lines, text before the first entry and a </TrU> that has no open
					// entry.
					if ( s != "</TrU>" || htFields == null )
					{
						continue;
					}

					// End of an entry.
					nNumOfEntries++;
					// Padding keeps an entry with fewer than two segments from failing on the
					// index reads below. Example: one Seg gives [lang, text, "", ""], so the empty
					// target language is then compared with the document's.
					while ( alSegs.Count < 4 )
					{
						alSegs.Add("");
					}

					// When opening, the first entry gives the languages.
					if ( !p_bImport && nNumOfEntries == 1 )
					{
						// On open, the first entry sets the document's languages, so it always
						// passes the checks below; every later entry must match it.
						p_TM.m_sSrcLang = (string)alSegs[0];
						p_TM.m_sTrgLang = (string)alSegs[2];
					}
					// A mismatch stops the whole load, not only this entry; rows added before it
					// stay.
					if ( !Lib01.Routines.AreSameLanguages(p_TM.m_sSrcLang, (string)alSegs[0], p_Options.m_bRegionSensitive) )
					{
						m_FB.Call(MsgType.Error, 0,
							string.Format("The source language of the TM you want to import ('{0}') is different from the current source language ('{1}').",
							alSegs[0], p_TM.m_sSrcLang));
						break;
					}
					if ( !Lib01.Routines.AreSameLanguages(p_TM.m_sTrgLang, (string)alSegs[2], p_Options.m_bRegionSensitive) )
					{
						m_FB.Call(MsgType.Error, 0,
							string.Format("The target language of the TM you want to import ('{0}') is different from the current target language ('{1}').",
							alSegs[2], p_TM.m_sTrgLang));
						break;
					}

					try
					{
						// Parsed once because the change date fills two arguments of AddRow.
						DateTime dtChange = ParseTWBDate((string)htFields["ChD"], p_Options.m_fTimeDifference);
						// Missing users become empty strings and a missing usage count becomes 0.
						// A usage count that is not a number throws, and the entry is skipped by
						// the catch below.
						dataRow = p_TM.AddRow(bFlag, "", RTF.Decode((string)alSegs[1]), RTF.Decode((string)alSegs[3]),
							ParseTWBDate((string)htFields["CrD"], p_Options.m_fTimeDifference), (string)htFields["CrU"] ?? "",
							dtChange, (string)htFields["ChU"] ?? "",
							htFields.ContainsKey("UsC") ? int.Parse((string)htFields["UsC"]) : 0, dtChange);
						for ( n=0; n<alAtts.Count; n+=2 )
						{
							// Field indexes below zero are never written.
							if ( (int)alAtts[n] > -1 ) dataRow[(int)alAtts[n]] = alAtts[n+1];
						}
						nNumOfEntriesAdded++;
					}
					catch (Exception e)
					{
						// Any failure in this entry (date, usage count, row or attribute) logs the
						// entry's first line and reading goes on with the next entry.
						m_FB.Call(MsgType.Warning, 0,
							"Line " + nTrULine.ToString() + ". " + e.Message + " The entry will be skipped.");
					}
					// Closes the entry, so lines up to the next <TrU> are skipped.
					htFields = null;
				}

				// CurrentEncoding reflects a byte-order mark found while reading, so the caller
				// learns the encoding actually used.
				p_Options.m_sEncoding = SR.CurrentEncoding.WebName; // To be returned
				if ( p_bImport == false )
				{
					// Only an open records the file as the document's format, path and encoding;
					// an import leaves them unchanged.
					p_TM.m_nFormat = TMDocument.TMFORMAT_TWBTXT;
					p_TM.m_sPath = p_sPath;
					p_TM.m_sEncoding = SR.CurrentEncoding.WebName;
				}
			}
			catch (Exception e)
			{
				// File-level failures, such as a missing file or an unknown encoding name, end the
				// load. Rows read before the failure remain.
				m_FB.Call(MsgType.Error, 0, e.Message);
			}
			finally
			{
				// Only when the file was opened: the added rows are accepted as unchanged and the
				// document is marked open and not new.
				if ( SR != null )
				{
					p_TM.m_D.AcceptChanges();
					p_TM.m_bIsNew = false;
					p_TM.m_bIsOpen = true;
					SR.Close();
					SR = null;
				}
				// The counts are logged even after a stop, a language mismatch or an error.
				m_FB.Call(MsgType.Information, 0, "Number of entries read = " + nNumOfEntries.ToString());
				m_FB.Call(MsgType.Information, 0, "Number of entries added = " + nNumOfEntriesAdded.ToString());
			}
		}

		//-----------------------------------------------------------------------
		public bool Export(
			string					p_sPath,
			bool					p_bExport,
			System.Data.DataView	p_V,
			ArrayList				p_aFields,
			TMDocument				p_TM,
			TWBOptions				p_Options)
		{
			StreamWriter			SW = null;
			DataGridTextBoxColumnEx	col;
			string					sCurrentFilter;
			string					sCurrentSort;
			bool					bRetVal = true;

			// Save current filter and sort order.
			sCurrentFilter = p_V.RowFilter;
			// Saved so the finally block can restore the user's view after a whole-document save.
			sCurrentSort = p_V.Sort;

			try
			{
				Encoding			Enc = Encoding.GetEncoding(p_Options.m_sEncoding);
				int					i, j = 0;
				int					nRows;

				// A whole-document save clears the filter and sort so every row is written in
				// table order. An export writes the view as it is shown, sorted and filtered.
				if ( p_bExport == false )
				{ // Export entire doc.
					p_V.RowFilter = "";
					p_V.Sort = "";
				}

				// Overwrites any existing file and writes in the chosen encoding; ToTWB escapes
				// the characters that this encoding cannot hold.
				SW = new StreamWriter(p_sPath, false, Enc);

				// Preamble: font 1 for the tags, font 2 for the text in the file's code page.
				SW.WriteLine("<RTF Preamble>");
				SW.WriteLine("<FontTable>");
				SW.WriteLine("{\\fonttbl");
				SW.WriteLine("{\\f1 \\fmodern\\fprq1 \\fcharset0 Courier New;}");
				// The charset number of font 2 is derived from the encoding's code page.
				SW.WriteLine("{\\f2 \\fswiss\\fprq2 \\fcharset" + Lib01.RTFReader.GetCharset(Enc.CodePage).ToString() + " Arial;}}");
				SW.WriteLine("<StyleSheet>");
				SW.WriteLine("{\\stylesheet");
				SW.WriteLine("{\\St \\s0 {\\StN Normal}}}");
				SW.WriteLine("</RTF Preamble>");

				nRows = p_V.Count;
				foreach ( DataRowView U in p_V )
				{
					j++;
					// Progress is reported per row as a percentage of the view. A zero answer
					// stops the loop, and the file then holds only the rows written so far.
					if ( m_FB.Call(MsgType.Progression, Lib01.Routines.GetPercentage(j, nRows), null) == 0 )
					{
						break;
					}

					SW.WriteLine("<TrU>");
					// The cast needs a DateTime in the column; any other value throws, and the
					// export then reports an error and returns false.
					SW.WriteLine("<CrD>" + TWBDate((DateTime)U.Row[TMDocument.COL_CREATIONDATE], p_Options.m_fTimeDifference));
					SW.WriteLine("<CrU>" + U.Row[TMDocument.COL_CREATIONUSER].ToString());
					SW.WriteLine("<ChD>" + TWBDate((DateTime)U.Row[TMDocument.COL_CHANGEDATE], p_Options.m_fTimeDifference));
					SW.WriteLine("<ChU>" + U.Row[TMDocument.COL_CHANGEUSER].ToString());
					SW.WriteLine("<UsC>" + U.Row[TMDocument.COL_USAGECOUNT].ToString());

					// Extra attributes marked for export, when they have a value.
					for ( i=DataGridTextBoxColumnEx.FIRSTATTRIBUTE; i<p_aFields.Count; i++ )
					{
						// Only attribute columns from FIRSTATTRIBUTE on are considered. They are
						// written when marked for export and non-empty, under their MappingName,
						// which Load reads back as the attribute name.
						col = (DataGridTextBoxColumnEx)p_aFields[i];
						if ( col.m_bExport == true && U.Row[col.MappingName].ToString().Length > 0 )
						{
							SW.WriteLine("<Att L=" + col.MappingName + ">" + U.Row[col.MappingName].ToString());
						}
					}

					// The source Seg comes first and the target Seg second, the order Load relies
					// on. The upper-cased codes are still accepted on reading because
					// AreSameLanguages ignores case.
					SW.WriteLine("<Seg L=" + p_TM.m_sSrcLang.ToUpper() + ">" + ToTWB(U.Row[TMDocument.COL_SOURCE].ToString(), Enc));
					SW.WriteLine("<Seg L=" + p_TM.m_sTrgLang.ToUpper() + ">" + ToTWB(U.Row[TMDocument.COL_TARGET].ToString(), Enc));
					SW.WriteLine("</TrU>");
				}
			}
			catch (Exception e)
			{
				m_FB.Call(MsgType.Error, 0, e.Message);
				bRetVal = false;
			}
			finally
			{
				if ( SW != null )
				{
					// Closing flushes the buffered lines, so a stopped or failed export still
					// keeps what was written.
					SW.Close();
					SW = null;
				}

				if ( p_bExport == false )
				{ // Restore filter and sort order.
					// Restored even when writing failed.
					p_V.RowFilter = sCurrentFilter;
					p_V.Sort = sCurrentSort;
				}
			}
			return bRetVal;
		}
	}
}
