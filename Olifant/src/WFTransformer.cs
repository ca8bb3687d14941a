using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Data;
using System.Text.RegularExpressions;

namespace Olifant
{
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class WFTransformer
	{
		Regex				m_RE;
		private Lib01.ILog	m_FB = null;

		public WFTransformer()
		{
			// This regular expression matches the HTML tags accepted by WF.
			m_RE = new Regex(@"((<bpt.*?</bpt>)|(<ept.*?</ept>)|(<it.*?</it>)|(<ph.*?</ph>)|(<ut.*?</ut>))",
                              RegexOptions.Compiled);
		}

		public void SetLog(Lib01.ILog p_Log)
		{
			m_FB = p_Log;
		}

		//-----------------------------------------------------------------------
		private string WFDate(
			DateTime			p_Value,
			float				p_fTimeDiff)
		{
			string	sDate;

			try
			{
				// The value is shifted back by the time difference, in hours. Fractional values
				// such as 5.5 are allowed.
				sDate = p_Value.AddHours(-1*p_fTimeDiff).ToString("yyyyMMdd~HHmmss");
			}
			catch (Exception e)
			{
				// AddHours throws only when the result falls outside the DateTime range. The date
				// is then written unshifted.
				m_FB.Call(MsgType.Warning, 0, e.Message + " Date/time = '" + p_Value.ToString("yyyyMMdd~HHmmss") + "'.");

				sDate = p_Value.ToString("yyyyMMdd~HHmmss"); // In case ...
			}

			return sDate;
		}

		//-----------------------------------------------------------------------
		private void ParseWFDate(
			string				p_sDate,
			out DateTime		p_dtDate,
			float				p_fTimeDiff,
			int					p_nLine)
		{
			// WF's date format: "yyyyMMdd~HHmmss."
			// Variants may exist, but they have not been seen yet.
			try
			{
				// An empty date?
				if ( p_sDate.Length == 0 )
				{
					p_dtDate = System.DateTime.Now;
					return;
				}

				// Is it of the correct length?
				if ( p_sDate.Length < 15 || p_sDate.Length > 15 )
				{
					m_FB.Call(MsgType.Error, 0,
						"Line " + p_nLine.ToString() + ". Invalid date format. The date '" + p_sDate + "' will be replace by today's date.");
					p_dtDate = System.DateTime.Now;
					return;
				}

				// Correct some possible errors.
				if ( p_sDate[8] != '~' )
				{
					p_sDate = p_sDate.Substring(0, 8) + "~" + p_sDate.Substring(9);
				}

				p_dtDate = DateTime.ParseExact(p_sDate, "yyyyMMdd~HHmmss", null);
				// This reverses WFDate: reading adds the hours that writing subtracted, so a round
				// trip keeps the date.
				p_dtDate = p_dtDate.AddHours(p_fTimeDiff);
			}
			catch (Exception e)
			{
				m_FB.Call(MsgType.Error, 0,
					"Line " + p_nLine.ToString() + ". " + e.Message + " The date '" + p_sDate
					+ "' will be replace by today's date.");
				p_dtDate = System.DateTime.Now;
				return;
			}
		}

		//-----------------------------------------------------------------------
		private string FromXMLToWF(
			string				p_sValue,
			bool				p_bNoEscape)
		{
			// Unlike FromWF below, this method is called with text that contains no WF-tags,
			// elsewhere the ToWF(bool) method would have been called.

			// Initialize the output buffer.
			StringBuilder		sbOutput = new StringBuilder(p_sValue.Length);
			// num holds the value decoded from a numeric character reference.
			int					i, end, num;
			char				c;
			string				sentity;
	
			// Proceed character by character
			for ( i=0; i<p_sValue.Length; i++ )
			{
				c = p_sValue[i];
				switch ( (int)c )
				{
					case 1:		// Start of heading
					case 9:		// Tab
					case 10:	// LF
					case 11:	// VT
					case 160:   // Non-breakable space
					case 169:   // Copyright symbol if needed
					case 171:   // opening angle double quotation mark
					case 187:   // Closing angle double quotation mark
					case 188:   // Vulgar fraction one quarter
					case 189:   // Vulgar fraction one half
					case 190:   // Vulgar fraction three quarters
						// In escaped form the character becomes "&'" + its code in hex + ";". For
						// example, a tab gives "&'9;" and a no-break space gives "&'A0;".
						if ( p_bNoEscape )
							sbOutput.Append(p_sValue[i]);
						else
							sbOutput.AppendFormat("&'{0:X};", (int)p_sValue[i]);
						break;

					case 174: 
						if ( p_bNoEscape )
							sbOutput.Append(p_sValue[i]);
						else 
							sbOutput.AppendFormat("&'{0:X};", (int)p_sValue[i]); // Registered trade mark sign
						break;
					case 8211:  // En dash
						if ( p_bNoEscape )
							sbOutput.Append(p_sValue[i]);
						else
							sbOutput.Append("&'96;");
						break;
					case 8212: // Em dash
						if ( p_bNoEscape )
							sbOutput.Append(p_sValue[i]);
						else
							sbOutput.Append("&'97;");
						break;
					case 8216: // Left single quotation mark
						if ( p_bNoEscape )
							sbOutput.Append(p_sValue[i]);
						else
							sbOutput.Append("&'91;");
						break;
					case 8217: // Right single quotation mark
						if ( p_bNoEscape )
							sbOutput.Append(p_sValue[i]);
						else
							sbOutput.Append("&'92;");
						break;
					case 8218: // Single low-9 quotation mark
						if ( p_bNoEscape )
							sbOutput.Append(p_sValue[i]);
						else
							sbOutput.Append("&'82;");
						break;
					case 8220: // Left double quotation mark
						if ( p_bNoEscape )
							sbOutput.Append(p_sValue[i]);
						else
							sbOutput.Append("&'93;");
						break;
					case 8221: // Right double quotation mark
						// FromWF turns the escapes 91-94 back into these quotation marks, so
						// changing one side without the other breaks round trips.
						if ( p_bNoEscape )
							sbOutput.Append(p_sValue[i]);
						else
							sbOutput.Append("&'94;");
						break;
					case 8222: // Double low-9 quotation mark
						if ( p_bNoEscape )
							sbOutput.Append(p_sValue[i]);
						else
							sbOutput.Append("&'84;");
						break;
					case 8230: // Horizontal ellipsis (...) 
						if ( p_bNoEscape )
							sbOutput.Append(p_sValue[i]);
						else
							sbOutput.Append("&'85;");
						break;
					case 8482: // Trade mark
						if ( p_bNoEscape )
							sbOutput.Append(p_sValue[i]);
						else
							sbOutput.Append("&'99;");
						break;
					case '&': // An XML entity reference or NCR
						// Get the end of the XML entity reference.
						end = p_sValue.IndexOf(';', i);
						if ( end == -1 )
						{
							throw new Exception("Missing ';' in XML string '" + p_sValue
								+ "'.It may be because a character '&' is not escaped as '&amp;'.");
						}
						// For "&amp;", sentity is "amp": the text between '&' and the first ';'.
						sentity = p_sValue.Substring(i+1, end-(i+1));

						if ( sentity == "amp" )
						{
							if ( p_bNoEscape )
							{
								sbOutput.Append('&');
							}
							else
							{
								sbOutput.Append("&'26;");
							}
						}
						else if ( sentity == "lt" )
						{
							sbOutput.Append('<');
						}
						else if ( sentity == "apos" )
						{
							sbOutput.Append('\'');
						}
						else if ( sentity == "quot" )
						{
							sbOutput.Append('\"');
						}
						else if ( sentity == "gt" )
						{
							sbOutput.Append('>');
						}
						// If it is a NCR (but should not), try to escape it anyway.
						else if ( sentity[0] == '#' )
						{
							if ( Lib01.Routines.ConvertToValue(sentity, out num) )
							{
								// The cast keeps only the low 16 bits, so a code point above
								// 0xFFFF does not survive.
								sbOutput.Append((char)num);
							}
							else
							{
								throw new Exception(string.Format(
									"Invalid NCR or entity reference '{0}' in XML string '{1}'.", sentity, p_sValue));
							}
						}
						// Skips past the ';' so the entity name is not copied again. An unknown
						// name such as "&nbsp;" falls through every branch and is dropped from the
						// output.
						i = end; // Skip all what has been taken into account.
						break;

					// Default processing
					default:
						sbOutput.Append(p_sValue[i]);
						break;						
				}
			}

			return sbOutput.ToString();
		}

		//-----------------------------------------------------------------------
		private string FromWF(
			string				p_sValue)
		{
			StringBuilder		sbOutput = new StringBuilder(p_sValue.Length);
			int					i, end;
			string				sEntity;

			for ( i=0; i<p_sValue.Length; i++ )
			{
				if ( p_sValue[i] == '&' )
				{
					// Get the WF entity reference.
					end = p_sValue.IndexOf(';', i);
					if ( end == -1 )
					{
						throw new Exception("Missing ';' in WF string '" + p_sValue + "'.");
					}
					
					sEntity = p_sValue.Substring(i+1, end-(i+1));
					// An empty sequence "&;" throws IndexOutOfRange here, which the caller reports
					// as an error for that line.
					if ( sEntity[0] == 't' )
					{
						string	s = sEntity[1].ToString();

						sbOutput.Append(String.Format("<ph>&amp;{0};</ph>", sEntity));

					}
					else if ( sEntity[0] == 'j' || sEntity[0] == 'f' )
					{
						sbOutput.Append(String.Format("<ph type='{0}'>&amp;{1};</ph>", sEntity[0], sEntity));
					}
					else if ( sEntity[0] == '\'' )
					{
						// "'26" becomes "#x26", so ConvertToValue reads the digits as hexadecimal:
						// "&'26;" gives 0x26 = '&'.
						sEntity = sEntity.Replace("'", "#x");
						if ( Lib01.Routines.ConvertToValue(sEntity, out int num) ) // Possibly "&'26;"
						{
							switch ( num )
							{
								// num is compared with the code of '&', which is 38 (0x26).
								case '&':
									sbOutput.Append("&amp;"); // Produces &amp; when repeated
									break;

								// Values 130-153 are remapped to the Unicode characters listed
								// below. Any other value is used directly as a character code.
								case 130: // Single low-9 quotation mark
									sbOutput.Append('‚');
									break;
						
								case 132: // Double low-9 quotation mark
									sbOutput.Append('„');
									break;
						
								case 133: // Horizontal ellipsis (...) 
									sbOutput.Append('…');
									break;
						
								case 145: // Left single quotation mark
									sbOutput.Append('‘');
									break;
						
								case 146: // Right single quotation mark
									sbOutput.Append('’');
									break;
						
								case 147: // Left double quotation mark
									sbOutput.Append('“');
									break;
						
								case 148: // Right double quotation mark
									sbOutput.Append('”');
									break;
						
								case 150: // En dash
									sbOutput.Append('–');
									break;
						
								case 151: // Em dash
									sbOutput.Append('—');
									break;
						
								case 153: // Trade mark
									sbOutput.Append('™');
									break;
						
								default:
									sbOutput.Append((char)num);
									break;
							}
						}
						else
						{
							sEntity = sEntity.Replace("#x", "'");
							throw new Exception(string.Format(
								"Invalid escaped character '{0}' in WF string '{1}'.", sEntity, p_sValue));
						}
					}
					else
					{
						throw new Exception(string.Format(
							"Unknown sequence '{0}' in WF string '{1}'.", sEntity, p_sValue));
					}
					// Continues after the ';' so the escape is not copied literally.
					i = end;
				}
				// Note: '<' is legal in WF but can be escaped as: '<', '<', '&lt;', '&#60;' or '&#x3C;'.
				// However, WF4 TM editor escapes it as '&lt;' in XML output.

				else if ( p_sValue[i] == '<' )
				{
					// A literal '<' must be escaped here, or the result is not well-formed XML for
					// the inline-tag markup built above.
					sbOutput.Append("&lt;");
				}

				else
				{
					sbOutput.Append(p_sValue[i]);
				}			
			}

			return sbOutput.ToString();
		}

		//-----------------------------------------------------------------------
		private string ToWF(
			string				p_sValue,
			bool				p_bGlossary,
			bool				p_bNoEscape)
		{
			// http://www.wordfast.net/tm/tminternals.htm#GlossaryFlexibleClosing
			StringBuilder		sbOutput = new StringBuilder(p_sValue.Length);
			// The lazy ".*?" makes each match end at the first closing tag of its kind, so nested
			// tags of the same kind are not supported.
			MatchCollection		MC = m_RE.Matches(p_sValue);
			Hashtable			htTags = new Hashtable();
			int					last = 0;

			if ( MC.Count == 0 )
			{ // Only text.
				sbOutput.Append(FromXMLToWF(p_sValue, p_bNoEscape));
			}
			else
			{ // There are tags.
				// Initialize the output buffer and the uid counter.
				char        Type; // WF or J?
				int			uid = 0;
				// The code is written as a char, so 65 appears as 'A' in the output.
				int			ui;   // uid + 64
 
				// For each match found
				foreach ( Match m in MC )
				{
					// Add preceding non-tag text.
					if ( last < m.Index )
					{
						sbOutput.Append(FromXMLToWF(p_sValue.Substring(last, m.Index-last), p_bNoEscape));
					}

					// Always copy paired tags. Replace their reference number if this is the first occurrence.
					if ( htTags.ContainsKey(m.Value) )
					{ // Already seen.
						ui = (int)htTags[m.Value];
					}
					else
					{ // Not yet seen.
						// A placeholder beginning with "&amp;t=;" always gets the fixed code 61
						// and does not use up a sequential number.
						if ( m.Value.IndexOf("<ph>&amp;t=;") == 0 )
						{
							ui = 61; // = event tag
						}
						else
						{ 
							// The first distinct tag gets 65 ('A'), the second 66 ('B'), and so
							// on. Identical tag texts share one code, so a paired tag keeps the
							// same reference.
							ui = ++uid + 64; 
						}

						htTags.Add(m.Value, ui);
					}

					// But only 50 distinct reference numbers per segment are available. (Check ref. numbers used).
					if ( ui - 64 > 50 )
					{
						m_FB.Call(MsgType.Warning, 0,
							"Wordfast 4 TM does not support more than 50 distinct inline tags per segment.");
					}
					else
					{
						if ( m.Value.IndexOf("type='f'") > -1 )
						{
							Type = 'f';
						}
						else if ( m.Value.IndexOf("type='j'") > -1 )
						{
							Type = 'j';
						}
						else
						{
							Type = 't';
						}

						// Glossaries drop inline tags entirely. Their code is still assigned so
						// that the numbering stays the same.
						if ( p_bGlossary == false )
						{
							// For example, Type 't' with ui 65 writes "&tA;".
							sbOutput.AppendFormat("&{0}{1};", Type, (char)ui); // set Type to 't', 'j' or 'f', ui to  the NCR
						}

						last = m.Index + m.Length;
					}
				}

				// Add the remainder.
				if ( last < p_sValue.Length ) 
				{
					sbOutput.Append(FromXMLToWF(p_sValue.Substring(last), p_bNoEscape));
				}
			}

			return sbOutput.ToString();
		}

		//-----------------------------------------------------------------------
		public bool Export(
			string					p_sPath,
			bool					p_bExport,
			System.Data.DataView	p_V,
			ArrayList				p_aFields,
			TMDocument				p_TM,
			WFOptions				p_Options)
		{
			StreamWriter			SW = null;
			DataGridTextBoxColumnEx	col;
			TMAttribute				attr;
			string					sCurrentFilter;
			string					sCurrentSort;
			bool					bRetVal = true;
			int						count = 0;

			// Save current filter and sort order.
			sCurrentFilter = p_V.RowFilter;
			sCurrentSort = p_V.Sort;

			try
			{
				string				s;
				string				sUser;
				string				sHeaderKey;
				int					i;
				DateTime			dt;

				// Only 4 extra fields can be exported. Let the user choose what fields to export.
				for ( i=DataGridTextBoxColumnEx.FIRSTATTRIBUTE; i<p_aFields.Count; i++ )
				{
					if ( ((DataGridTextBoxColumnEx)p_aFields[i]).m_bExport == true )
					{
						count++;
					}
				}

				// The format has room for only 4 extra attribute columns. If more are marked, the
				// user must choose, and cancelling aborts the export.
				if ( count > 4 )
				{
					using ( WFWritingForm Form = new WFWritingForm() )
					{
						Form.SetData(p_Options, p_aFields);
						if ( Form.ShowDialog() == System.Windows.Forms.DialogResult.Cancel )
						{
							return false;
						}
						Form.GetData(ref p_Options);
					}
				}

				// When the whole document is exported, the view's filter and sort are cleared. The
				// finally block restores them.
				if ( p_bExport == false )
				{ // Export entire doc.
					p_V.RowFilter = "";
					p_V.Sort = ""; // Do not sort entries
				}

				SW = new System.IO.StreamWriter(p_sPath, false, Encoding.GetEncoding(p_Options.m_sEncoding));

				// First: Write the header
				// ' % yyyymmdd~hhmmss <TAB>%User ID[,server][,user] <TAB> %TU=00000000 <TAB> %SRC-tag <TAB> %WordFast TM v4/00 <TAB> %TRG-tag <CR LF>'
				SW.Write("%" + WFDate(DateTime.Now, p_Options.m_fTimeDifference) + "\t");

				// User ID.
				if ( p_TM.m_Users.ToStringWF().Length > 0 )
				{
					SW.Write("%" + p_TM.m_Users.ToStringWF() + "\t");
				}
				else
				{
					if ( p_TM.m_sUserID.Length == 0 )
					{
						p_TM.m_sUserID = "USER";
					}

					SW.Write("%User ID," + p_TM.m_sUserID + "," + p_TM.m_sUserID + "\t");
				}
				
				// The header must have fixed fields in this order: date, users, TU count, source
				// language, version, target language, field 6. Load reads them back by these
				// indices.
				SW.Write("%TU=00000000\t");
				SW.Write("%" + p_TM.m_sSrcLang + "\t");
				SW.Write("%Wordfast TM v4/00\t");
				SW.Write("%" + p_TM.m_sTrgLang + "\t");

				// Header attribute
				sHeaderKey = "WFHeaderField6";
				if ( p_TM.m_htHeaderAttrs.ContainsKey(sHeaderKey) )
				{
					SW.Write(p_TM.m_htHeaderAttrs[sHeaderKey].ToString() + "\t");
				}
				else
				{
					// When no header value was read, this is the default text for field 6.
					SW.Write("User n°=00000000\t");
				}

				// Extra attributes
				// Iterate through the Attributes array from columns in the upper grid.
				// The order is the same in the upper and lower grids.
				// DataGridTextBoxColumnEx has a reference to the Attribute array. Use that one.
				count = 0;
				for ( i=DataGridTextBoxColumnEx.FIRSTATTRIBUTE; i<p_aFields.Count; i++ )
				{
					col = (DataGridTextBoxColumnEx)p_aFields[i];
					if ( col.m_bExport == true )
					{
						count++;
						// This assumes m_aAttributes lines up with the grid columns from index 9
						// onward.
						attr = (TMAttribute)p_TM.m_aAttributes[i-DataGridTextBoxColumnEx.FIRSTATTRIBUTE];
						SW.Write(attr.ToStringWF() + "\t");
					}
				}
				// Empty fields pad the header to exactly 4 attribute columns.
				if ( count < 4 )
				{
					for ( int b=count; b<4; b++ )
					{
						SW.Write("\t");
					}
				}
				SW.WriteLine("");

				// Write everything:
				int						j = 0;
				int						nRows = p_V.Count;
				foreach ( DataRowView U in p_V )
				{
					j++;
					// A return value of 0 from the log means the user cancelled. The file written
					// so far is kept.
					if ( m_FB.Call(MsgType.Progression, Lib01.Routines.GetPercentage(j, nRows), null) == 0)
					{
						break;
					}

					// Date
					dt = (DateTime)(U.Row[TMDocument.COL_CHANGEDATE]);
					// A row without a set date (MinValue) gets the current time instead.
					if ( dt == DateTime.MinValue ) // Sometimes dates or not set correctly
					{
						dt = DateTime.Now;
					}
					SW.Write(WFDate(dt, p_Options.m_fTimeDifference) + "\t");
					
					// User ID
					sUser = U.Row[TMDocument.COL_CHANGEUSER].ToString();
					if ( sUser.Length == 0 )
					{
						sUser = U.Row[TMDocument.COL_CREATIONUSER].ToString();
						if ( sUser.Length == 0 )
						{
							sUser = p_TM.m_sUserID;
						}
					}
					SW.Write(sUser + "\t");

					// Usage count
					SW.Write(U.Row[TMDocument.COL_USAGECOUNT].ToString() + "\t");
						
					// <source language> + <TAB>
					SW.Write(p_TM.m_sSrcLang + "\t");
						
					// Source
					s = ToWF(U.Row[TMDocument.COL_SOURCE].ToString(), false, false);
					// An empty source is written as "[Empty]" so the line still has a source
					// field.
					if ( s.Length == 0 )
					{		
						s = "[Empty]";
						m_FB.Call(MsgType.Warning, 0, string.Format("Empty source detected. It will be replaced by {0}.", s));
					}
					SW.Write(s + "\t");
						
					// <target language> + <TAB>
					SW.Write(p_TM.m_sTrgLang + "\t");
						
					// Target
					SW.Write(ToWF(U.Row[TMDocument.COL_TARGET].ToString(), false, false) + "\t");

					// Extra attributes
					// Iterate through the upper grid's columns
					count = 0;
					// At most 4 values are written, matching the 4 header attribute columns.
					for ( i=DataGridTextBoxColumnEx.FIRSTATTRIBUTE; i<p_aFields.Count && count<4; i++ )
					{
						col = (DataGridTextBoxColumnEx)p_aFields[i];
						if ( col.m_bExport == true )
						{
							SW.Write(U.Row[col.MappingName].ToString() + "\t");
							count++;
						}
					}
					if ( count < 4 )
					{
						for ( int b=count; b<4; b++ )
						{
							SW.Write("\t");
						}
					}

					SW.WriteLine("");
				} // foreach ( DataRowView U in p_V )
			}
			catch (Exception e)
			{ 
				m_FB.Call(MsgType.Error, 0, e.Message);
				bRetVal = false;
			}
			finally
			{ 
				// Close file
				if ( SW != null )
				{
					// An extra empty line is written at the end of the file, including after an
					// error.
					SW.WriteLine("");
					SW.Close();
					SW = null;
				}

				if ( p_bExport == false )
				{ // Retore filter and sort order.
					p_V.RowFilter = sCurrentFilter;
					p_V.Sort = sCurrentSort;
				}
			}
			return bRetVal;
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

			string					s;
			string[]				asFields;

			DateTime				dtDate;
			int						nCount;
			
			int						nLineNo = 0;
			int						nNumOfEntries = 0;
			int						nNumOfEntriesAdded = 0;
			int						i;
			bool					bLoadSuccessfully = true;

			ArrayList				alExtraAttributes = new ArrayList(4); // Field indices
			ArrayList				alExtraAttributesVals = new ArrayList(4); // WF values in fields
			Hashtable				htHelper = new Hashtable(); // helper: user keys and user names

			int						nAttr;
			DataRow					dataRow;
			int						nErrorCount = 0;

			Hashtable				ht;
			bool					bFlag = false;

			try
			{ 
				// With detection enabled, a byte-order mark overrides the requested encoding. The
				// encoding actually used is sent back in p_Options with the header.
				SR = new StreamReader(p_sPath, Encoding.GetEncoding(p_Options.m_sEncoding), true);
				m_FB.SetMode(MsgType.Progression);
				// Problem if the user choses to overwrite or append,
				// yet the import file contains users attributes or entries without users:
 				bFlag = false;
				// When appending with FLAG_ALWAYS, bFlag is passed to AddRow for
				// every entry.
				if ( p_bImport == true && p_Options.m_nFlagEntries == ReadingOptions.FLAG_ALWAYS)
				{
					bFlag = true;
				}

				while ( bLoadSuccessfully == true )
				{
					try
					{
						// Update status bar every 25 entries
						if ( nNumOfEntries % 25 == 0 && m_FB.Call(MsgType.Progression, nNumOfEntries, null) == 0 )
						{
							bLoadSuccessfully = false;
							break;
						}

						// The line number counts every physical line, including headers and blank
						// lines, so error messages point to the file line.
						nLineNo++;
						s = SR.ReadLine(); 
						if ( s == null )
						{ 
							break;
						}

						if ( s.Length == 0 )
						{ 
							continue;
						}

						// Lines beginning with %
						if ( s[0] == '%' )
						{
							// These line may contain user and extra attribute definitions
							asFields = s.Split(("\t").ToCharArray());

							// Reading options = overwrite.
							// If we are here we must find a header line.
							// If the file contains no header we have to create one our self.
							if ( p_bImport == false )
							{ // Read from file: reset all doc info.
								p_TM.ResetInfo();
								p_TM.m_nFormat = TMDocument.TMFORMAT_WF;

								// Header fields:
								ParseWFDate(asFields[0].Substring(1), out p_TM.m_dtChangeDate, p_Options.m_fTimeDifference, nLineNo);
								// Fields 3 and 5 hold the languages. Substring(1) drops the
								// leading '%'. A header with fewer than 7 fields throws and is
								// counted as a line error.
								p_TM.m_sSrcLang = asFields[3].Substring(1);
								p_TM.m_sTrgLang = asFields[5].Substring(1);
								p_TM.m_sOTmf = "Wordfast TM";
								p_TM.m_sCreationTool = "Wordfast";
								p_TM.m_sCreationToolVersion = asFields[4].Substring(1);
								s = asFields[1].Substring(1);
								// A user field without the "User ID" prefix gets it added so
								// SetFromWF can parse it.
								if ( s.ToLower().IndexOf("user id")!=0 )
								{
									s = "User ID,"+s;
								}
								// htHelper collects user keys and names, and the entry lines use it to
								// map entry users.
								if ( p_TM.m_Users.SetFromWF(s, ref htHelper) == false )
								{
									bLoadSuccessfully = false;
									continue;
								}

								p_TM.m_sUserID = p_TM.m_Users.m_sDefault;
								p_TM.m_htHeaderAttrs.Add("WFHeaderField6", asFields[6]);
								p_TM.m_sPath = p_sPath;
								p_TM.m_sEncoding = SR.CurrentEncoding.WebName;
								p_Options.m_sEncoding = SR.CurrentEncoding.WebName; // To be returned
							}
							else // if ( p_bImport == false )
							{ // Append: ignore all user and header info. Check language.

								// An import is rejected when its languages differ from the open
								// TM. The region is compared only if m_bRegionSensitive is set.
								if ( !Lib01.Routines.AreSameLanguages(p_TM.m_sSrcLang, asFields[3].Substring(1), p_Options.m_bRegionSensitive) )
								{
									m_FB.Call(MsgType.Error, 0,
										string.Format("The source language of the TM you want to import ('{0}') is different from the current source language ('{1}').",
										asFields[3].Substring(1), p_TM.m_sSrcLang));
									bLoadSuccessfully = false;
									continue;
								}

								if ( !Lib01.Routines.AreSameLanguages(p_TM.m_sTrgLang, asFields[5].Substring(1), p_Options.m_bRegionSensitive) )
								{
									m_FB.Call(MsgType.Error, 0,
										string.Format("The target language of the TM you want to import ('{0}') is different from the current target language ('{1}').",
										asFields[5].Substring(1), p_TM.m_sTrgLang));
									bLoadSuccessfully = false;
									continue;
								}

								if ( p_TM.m_Users.AddPairsWF(asFields[1].Substring(1), ref htHelper) == false )
								{
									bLoadSuccessfully = false;
									continue;
								}
							}

							// Extra attributes. There are places for these in both the TMDocument class and the GUI.
							nCount = asFields.Length-1;
							// Fields from index 7 onward define extra attributes. Their positions
							// must line up with the attribute fields of the entry lines.
							for ( i=7; i<=nCount; i++ )
							{
								string[]	asValues = asFields[i].Split((",").ToCharArray());
								if ( asValues.Length < 1 )
								{
									m_FB.Call(MsgType.Warning, 0, "Invalid attribute definition found: '" + asFields[i] + "'.");
								}
								// The user name is not an extra attribute, skip it.
								if ( asValues[0].Length == 0 )
								{ 
									// The -1 placeholder keeps the position so later indices still
									// line up. Entry values in that column are ignored.
									alExtraAttributes.Add(-1);
									alExtraAttributesVals.Add(null);
								}
								else
								{
									TMAttribute.ParseExtraDataWF(asValues[0], out string sAttrName, out string sAttrData);

									// Add the attribute, create the GUI column and store the field ID.
									if ( p_TM.AddAttribute(sAttrName, out nAttr) )
									{
										p_Form.CreateAttributeColumn(sAttrName);
										alExtraAttributes.Add(nAttr);
										ht = new Hashtable();
										TMAttribute attr = new TMAttribute();
										// Import field definitions or set default types.
										if ( attr.SetFromWF(asFields[i], ref ht) == false )
										{
											bLoadSuccessfully = false;
										}
										else
										{
											// Add array to array list.
											attr.m_nField = nAttr; // Do not erase m_nField when using SetFromWF()
											alExtraAttributesVals.Add(ht);
											p_TM.m_aAttributes.Add(attr);
										}
									}
									else // Attribute exists
									{
										alExtraAttributes.Add(nAttr);
										if ( nAttr > -1 )
										{
											bool	found = false;
											ht = new Hashtable();
											foreach ( TMAttribute ob in p_TM.m_aAttributes )
											{
												if ( ob.m_nField == nAttr )
												{
													ob.AddPairsWF(asFields[i], ref ht);
													alExtraAttributesVals.Add(ht);
													found = true;
													break;
												}
											}
											if ( found == false )
											{
												alExtraAttributesVals.Add(null);
											}
										}
										else
										{
											alExtraAttributesVals.Add(null);
										}
									}
								}
							} // for ( i=7; i<=nCount; i++ )
							continue;
						}

						// Skip the xml lines that may be left in the header.
						if ( s[0] == 'x' )
						{ 
							continue;
						} 

						// After this we only have entry lines.
						nNumOfEntries++; // The number read
					
						// Line OK? If there are errors, ignore the line.
						asFields = s.Split(("\t").ToCharArray());
						// Index 6 (the target) is read below, so lines with fewer than 7 fields
						// are reported as skipped rather than counted as errors.
						if ( asFields.Length < 7 )
						{
							m_FB.Call(MsgType.Error, 0,
								"Line " + nLineNo.ToString() + ". Missing fields. The line '" + s + "' will be skipped.");
							continue;
						}

						ParseWFDate(asFields[0], out dtDate, p_Options.m_fTimeDifference, nLineNo);

						// Count
						if ( asFields[2].Length == 0 )
						{
							nCount = 0;
						}
						else
						{
							try
							{
								// An invalid count does not reject the line. It becomes 0 after an
								// error message.
								nCount = int.Parse(asFields[2]);
							}
							catch (Exception e)
							{
								m_FB.Call(MsgType.Error, 0,
									"Line " + nLineNo.ToString() + ". " + e.Message + " The count value '"
									+ asFields[2] + "' is invalid. It will be replace by 0.");
								nCount = 0;
							}
						}

						// Replace user's alphabetic key with its name, if found (should be.)
						if ( htHelper.ContainsKey(asFields[1]) )
						{
							s = htHelper[asFields[1]].ToString();
						}
						else
						{
							s = asFields[1];
							if ( s.Length == 0 ) 
							{
								s = p_TM.m_sUserID;
							}
						}

						// The source is in field 4 and the target in field 6. The parsed date is
						// used for all three date arguments.
						dataRow = p_TM.AddRow(bFlag, "", FromWF(asFields[4]), FromWF(asFields[6]),
							dtDate, "", dtDate, s, nCount, dtDate);

						if ( dataRow != null )
						{
							nNumOfEntriesAdded ++;

							// Extra Attributes
							// Only add those values for whom we have fields, disregard the rest.
							nCount = asFields.Length-1;
							// Values beyond the defined attribute columns are ignored.
							for ( i=7; i<=nCount && i-7 < alExtraAttributes.Count; i++ )
							{
								nAttr = (int)alExtraAttributes[i-7];
								if ( nAttr > -1 )
								{
									ht = (Hashtable)alExtraAttributesVals[i-7];
									if ( ht == null )
									{ // Just copy the attribute's value
										dataRow[nAttr] = asFields[i];
									}
									else
									{ // Translate the value using the equivalence table.
										// A code found in the value table becomes the readable
										// value. Any other code is kept as it is.
										if ( ht.ContainsKey(asFields[i]) )
										{
											dataRow[nAttr] = ht[asFields[i]];
										}
										else
										{
											dataRow[nAttr] = asFields[i];
										}
									}
								}
							}
						} // if ( dataRow != null )
					} // try
					catch (Exception e)
					{
						if ( m_FB.Call(MsgType.Error, 0, "Line " + nLineNo.ToString() + ". " + e.Message) == 0)
						{
							bLoadSuccessfully = false;
						}
						// After more than 30 line errors the load stops, even if the user chose to
						// continue.
						if ( ++nErrorCount > 30 )
						{
							m_FB.Call(MsgType.Error, 0, "Too many errors.");
							bLoadSuccessfully = false;
						}
					}
				}
			}
			catch (Exception e)
			{ 
				m_FB.Call(MsgType.Error, 0, e.Message);
			}
			finally
			{ 
				// Close document
				if ( SR != null )
				{
					// When the file was opened, changes are committed and the document is marked
					// open, even after a cancel or an error.
					p_TM.m_D.AcceptChanges();
					p_TM.m_bIsNew = false;
					p_TM.m_bIsOpen = true;
					SR.Close();
					SR = null;
				}
				m_FB.Call(MsgType.Information, 0, "Number of entries read = " + nNumOfEntries.ToString());
				m_FB.Call(MsgType.Information, 0, "Number of entries added = " + nNumOfEntriesAdded.ToString());
			}	
		}

		//-----------------------------------------------------------------------
		public bool ExportAsGlossary(
			string					p_sPath,
			ref System.Data.DataView	p_V,				// View to export.
			ref ArrayList			p_aFields,			// DataGridTextBoxColumnEx[]; extra attributes
			ref TMDocument			p_TM,
			ref WFGlosOptions		p_Options)
		{
			StreamWriter		SW = null;
			DataGridTextBoxColumnEx	col;
			bool						bRetVal = true;

			try
			{
				// Open output file
				SW = new StreamWriter(p_sPath, false, Encoding.GetEncoding(p_Options.m_sEncoding));

				// Iterate through all rows in the grid
				int nRow = 0;
				int nRows = p_V.Count;
				foreach ( DataRowView U in p_V )
				{
					nRow++;
					if ( m_FB.Call(MsgType.Progression, Lib01.Routines.GetPercentage(nRow, nRows), null) == 0)
					{
						break;
					}

					SW.Write(ToWF(U.Row[TMDocument.COL_SOURCE].ToString(), true, p_Options.m_bNoEscape) + "\t"); // Source

					SW.Write(ToWF(U.Row[TMDocument.COL_TARGET].ToString(), true, p_Options.m_bNoEscape)); // Target
					SW.Write("\t");

					if ( p_Options.m_sCommentField.Length > 0 )
					{
						SW.Write(U.Row[p_Options.m_sCommentField].ToString()); // Comment
					}

					// Extra attributes
					for ( int i=0, j=0; i<p_aFields.Count && j < 2; i++ )
					{
						col = (DataGridTextBoxColumnEx)p_aFields[i];
						if ( col.m_bExport == true )
						{
							SW.Write("\t" + U.Row[col.MappingName].ToString());
							j++;
						}
					}

					SW.WriteLine("");
				} // foreach ( DataRowView U in p_V )
			}

			catch (Exception e)
			{ // Show the error message
				m_FB.Call(MsgType.Error, 0, e.Message);
				bRetVal = false;
			}
			finally
			{ // Close file
				if ( SW != null )
				{
					SW.WriteLine("");
					SW.Close();
					SW = null;
				}
			}

			return bRetVal;
		}
	}
} // Olifant
