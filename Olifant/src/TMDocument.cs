using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;
using Lib01;

namespace Olifant
{
	/// <summary>
	/// The COL_ constants are column ordinals. They must keep the order in which Create adds the
	/// columns to the "TU" table, because rows are read and written by position.
	/// </summary>
	[ ComVisible(false) ]
	public class TMDocument
	{
		public const string SIGNATURE = "OlifantFile-OLF";
		public const int VERSION = 2;

		public const int COL_KEY = 0;
		public const int COL_STATE = 1;
		public const int COL_FLAG = 2;
		public const int COL_ID = 3;
		public const int COL_SOURCE = 4;
		public const int COL_TARGET = 5;
		public const int COL_CREATIONDATE = 6;
		public const int COL_CREATIONUSER = 7;
		public const int COL_CHANGEDATE = 8;
		public const int COL_CHANGEUSER = 9;
		public const int COL_USAGECOUNT = 10;
		public const int COL_USAGEDATE = 11;
		/// <summary>
		/// This is the ordinal of the first attribute column, the one after UsageDate.
		/// AddTMXProperties maps a column ordinal back to m_aAttributes by subtracting this value,
		/// so attributes must be appended in the same order as their columns.
		/// </summary>
		public const int COL_FIRSTATTR = 12;

		public const int TMFORMAT_UNKNOWN		= -1;
		public const int TMFORMAT_OLIFANT		= 0;
		public const int TMFORMAT_TMX			= 1;
		public const int TMFORMAT_WF			= 2;
		public const int TMFORMAT_TWBTXT		= 3;
		public const int TMFORMAT_TMX_1_1		= 4;
		
		/// <summary>
		/// These fields make up the document header. Save writes them and Load reads them back in
		/// one fixed order.
		/// </summary>
		public bool        	m_bIsOpen;
		public bool        	m_bIsNew;
		public bool			m_bHasOtherEntries;
		public int			m_nFormat;
		public DataSet     	m_D = null;
		public string      	m_sPath;
		public string      	m_sEncoding;
		public string      	m_sUserID;
		public string      	m_sVersion;
		public string      	m_sSrcLang;
		public string      	m_sTrgLang;
		public string      	m_sCreationTool;
		public string      	m_sCreationToolVersion;
		public string      	m_sSegType;
		public string      	m_sDataType;
		public string      	m_sAdminLang;
		public string      	m_sOTmf;
		public DateTime		m_dtChangeDate;
		public string      	m_sChangeUser;
		public string      	m_sHeader;
		/// <summary>
		/// This holds header attributes that LoadTMX does not map to a field. Keys already present
		/// are kept, so the first value seen wins.
		/// </summary>
		public Hashtable   	m_htHeaderAttrs;  // Extra attribs in the TMX header
		public TMAttribute	m_Users;
		public ArrayList   	m_aAttributes;
		private Lib01.ILog	m_FB;
		public bool			m_bUpdateChangeInfo;

		public TMDocument()
		{
			m_D = new DataSet("vTM");
			ResetInfo();
		}
		
		public void SetLog (Lib01.ILog p_Log)
		{
			m_FB = p_Log;
		}

		/// <summary>
		/// Restores the defaults for a new, unsaved document. It does not touch the table: Create
		/// resets the DataSet separately before calling this.
		/// </summary>
		public void ResetInfo()
		{
			m_sSrcLang = "en-US";
			m_sTrgLang = "fr-FR";
			m_bIsOpen = false;
			m_bIsNew = true;
			m_bHasOtherEntries = false;
			m_sPath = "";
			m_sHeader = "";
			m_htHeaderAttrs = new Hashtable();
			m_Users = new TMAttribute();
			m_Users.m_sName = "User ID";
			m_Users.m_sDefault = "USER";
			m_sUserID = m_Users.m_sDefault;
			m_aAttributes = new ArrayList(4);
			m_nFormat = TMFORMAT_OLIFANT;
			m_sVersion = "";
			m_sCreationTool = Application.ProductName;
			m_sCreationToolVersion = Application.ProductVersion;
			m_sEncoding = "UTF-8";
			m_sDataType = "";
			m_sSegType = "segment";
			m_sAdminLang = "en-US";
			m_sOTmf = "vOLF";
			m_dtChangeDate = DateTime.Now;
			m_sChangeUser = m_sUserID;
			m_bUpdateChangeInfo = true;
		}

		/// <summary>
		/// Builds an empty "TU" table with the fixed columns in COL_ order. Attribute columns are
		/// added later through AddAttribute. Any failure is logged rather than thrown, so m_bIsOpen
		/// stays false.
		/// </summary>
		public void Create (string p_sSrcLang, string p_sTrgLang)
		{
			try
			{
				m_D.Reset();
				ResetInfo();
				m_sSrcLang = p_sSrcLang;
				m_sTrgLang = p_sTrgLang;

				// Source and target are virtual fields
				// They change if the user changes the languages

				DataTable C = m_D.Tables.Add("TU");
				// Keys start at 1 and grow by 1. The key is the table's primary key, so rows never
				// need an explicit key value.
				DataColumn C1 = C.Columns.Add("Key", typeof(Int32));
				C1.AutoIncrement = true;
				C1.AutoIncrementSeed = 1;
				C1.AutoIncrementStep = 1;
				C.Columns.Add("State", typeof(int));
				C.Columns.Add("Flag", typeof(bool));
				C.Columns.Add("ID", typeof(string));
				C.Columns.Add("Source", typeof(string));
				C.Columns.Add("Target", typeof(string));
				C.Columns.Add("CreationDate", System.Type.GetType("System.DateTime"));
				C.Columns.Add("CreationUser", typeof(string));
				C.Columns.Add("ChangeDate", System.Type.GetType("System.DateTime"));
				C.Columns.Add("ChangeUser", typeof(string));
				C.Columns.Add("UsageCount", typeof(int));
				C.Columns.Add("UsageDate", System.Type.GetType("System.DateTime"));

				// AcceptChanges after building the schema means the new document starts with no
				// pending changes.
				C.PrimaryKey = new DataColumn[] { C1 };

				m_D.AcceptChanges();
				m_bIsOpen = true;
				m_bHasOtherEntries = false;
				m_bIsNew = true;
			}
			catch (Exception E)
			{
				m_FB.Call(Fb.ERROR, 0, E.Message);
			}
		}
		
		/// <summary>
		/// Converts to UTC and formats as the compact TMX form, for example 20050412T093000Z.
		/// ParseTMXDate reads the same pattern back.
		/// </summary>
		public static string TMXDate (DateTime p_Value)
		{
			return p_Value.ToUniversalTime().ToString("yyyyMMddTHHmmssZ");
		}

		/// <summary>
		/// Tries the compact pattern first and then a variant with colons in the time part. If both
		/// fail, the error is logged and the current time is used, so a bad date never stops a
		/// load.
		/// </summary>
		public void ParseTMXDate (string p_sDate, out DateTime p_dtData)
		{
			try
			{
				p_dtData = DateTime.ParseExact(p_sDate, "yyyyMMddTHHmmssZ", null);
			}
			catch
			{
				try
				{
					p_dtData = DateTime.ParseExact(p_sDate, "yyyyMMddTHH:mm:ssZ", null);
				}
				catch
				{
					m_FB.Call(Fb.ERROR, 0, String.Format("Invalid date format'{0}'. The current date/time will be used instead.", p_sDate));
					p_dtData = DateTime.Now;
				}
			}
		}

		/// <summary>
		/// Reads a date that Save wrote in the "u" pattern, as local time. A date saved unset
		/// (MinValue, written "0001-01-01 00:00:00Z") loads unset in any time zone.
		/// </summary>
		private static DateTime ParseOlfDate (string p_sDate)
		{
			DateTime dt = DateTime.Parse(p_sDate, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
			return (dt == DateTime.MinValue) ? dt : dt.ToLocalTime();
		}

		/// <summary>
		/// Returns false when the column does not exist or removal throws. The entry in
		/// m_aAttributes is not touched here.
		/// </summary>
		public bool RemoveAttribute (string p_sName)
		{
			bool B = true;
			try
			{
				if (m_D.Tables[0].Columns.Contains(p_sName))
				{
					m_D.Tables[0].Columns.Remove(p_sName);
					m_D.AcceptChanges();
				}
				else B = false;
			}
			catch (Exception E)
			{
				m_FB.Call(Fb.ERROR, 0, E.Message);
				B = false;
			}

			return B;
		}

		/// <summary>
		/// Only the DataColumn is renamed. Returns false when the old name is absent or the rename
		/// throws, for example on a duplicate name.
		/// </summary>
		public bool RenameAttribute (string p_sOldName, string p_sNewName)
		{
			bool B = true;
			try
			{
				if (m_D.Tables[0].Columns.Contains(p_sOldName))
				{
					DataColumn C = m_D.Tables[0].Columns[p_sOldName];
					C.ColumnName = p_sNewName;
					m_D.AcceptChanges();
				}
				else B = false;
			}
			catch (Exception E)
			{
				m_FB.Call(Fb.ERROR, 0, E.Message);
				B = false;
			}

			return B;
		}
    
		/// <summary>
		/// On success, p_nIndex is the ordinal of the new column. When the name already exists, it
		/// returns false but still sets p_nIndex to the existing column's ordinal, and callers rely
		/// on that to reuse the column. On an exception, p_nIndex may hold a partial count.
		/// </summary>
		public bool AddAttribute (string p_sName, out int p_nIndex)
		{
			p_nIndex = -1;
			try
			{
				// Search first for existing column
				p_nIndex = 0;
				// Names are compared with ==, so the match is case-sensitive even though
				// DataColumnCollection lookups are not.
				foreach (DataColumn col in m_D.Tables[0].Columns)
				{
					if ( col.ColumnName == p_sName )
						return false;
					++p_nIndex;
				}
        
				// The column does not exist anywhere: add it
				// No index for pick-lists for performance: it's using the string directly
				m_D.Tables[0].Columns.Add(p_sName, typeof(String));

				p_nIndex = m_D.Tables[0].Columns.Count-1;
				m_D.AcceptChanges();
				return true;
			}
			catch (Exception E)
			{
				m_FB.Call(Fb.ERROR, 0, E.Message);
				return false;
			}
		}
		
		/// <summary>
		/// Appends a row with State 1. Attribute columns are left unset, and callers fill them
		/// through the returned row.
		/// </summary>
		public DataRow AddRow (bool p_bFlag, string p_sID, string p_sSource,
			string p_sTarget, DateTime p_dtCreationDate, string p_sCreationUser,
			DateTime p_dtChangeDate, string p_sChangeUser, int p_nUsageCount,
			DateTime p_dtUsageDate)
		{
			DataRow R = m_D.Tables[0].NewRow();
			R[COL_STATE] = 1;
			R[COL_FLAG] = p_bFlag;
			R[COL_ID] = p_sID;
			R[COL_SOURCE] = p_sSource;
			R[COL_TARGET] = p_sTarget;
			R[COL_CREATIONDATE] = p_dtCreationDate;
			R[COL_CREATIONUSER] = p_sCreationUser;
			R[COL_CHANGEDATE] = p_dtChangeDate;
			R[COL_CHANGEUSER] = p_sChangeUser;
			R[COL_USAGECOUNT] = p_nUsageCount;
			R[COL_USAGEDATE] = p_dtUsageDate;
			m_D.Tables[0].Rows.Add(R);
			return R;
		}

		/// <summary>
		/// Rewrites the file in place. Each control character below 0x20, other than tab, LF and
		/// CR, becomes a visible escape. The file is only rewritten when at least one replacement
		/// was made, and it keeps the encoding the reader detected.
		/// </summary>
		public void CheckInvalidChars (string p_sPath)
		{
			StreamReader SR = null;
			StreamWriter SW = null;
			int n = 0;

			try
			{
				SR = new StreamReader(p_sPath, true);
				// The byte length is only a capacity hint. The actual char count can differ from
				// it.
				StringBuilder SB = new StringBuilder((int)SR.BaseStream.Length);
				SB.Append(SR.ReadToEnd());
				Encoding E = SR.CurrentEncoding;
				SR.Close();
				SR = null;

				for ( int i=0; i<SB.Length; i++ )
				{
					if ( SB[i] < 0x20 )
					{
						if ( SB[i] != '\t' && SB[i] != '\n' && SB[i] != '\r' )
						{
							m_FB.Call(Fb.WARNING, 0,
								String.Format("Invalid character '0x{0:x4}' near offset 0x{1:x}.",
								(int)SB[i], i));
							// For example, 0x01 turns into "_#x0001_". The '_' overwrites the bad
							// char, and the escape is inserted in front of it. The loop then walks
							// over the inserted text, which holds no control chars, so it never
							// reprocesses a replacement.
							string sTmp = String.Format("_#x{0:x4}", (int)SB[i]);
							SB[i] = '_';
							SB.Insert(i, sTmp);
							++n;
						}
					}
				}

				// Re-save the file
				if ( n > 0 )
				{
					SW = new StreamWriter(p_sPath, false, E);
					SW.Write(SB.ToString());
					SW.Close();
					SW = null;
					m_FB.Call(Fb.INFO, 0, "Invalid characters found and replaced = " + n);
				}
			}
			catch (Exception E)
			{
				m_FB.Call(Fb.ERROR, 0, E.Message);
			}
			finally
			{
				if ( SR != null )
				{
					SR.Close();
				}
				if ( SW != null )
				{
					SW.Close();
				}
			}
		}

		/// <summary>
		/// Writes the binary format. Load reads every value in this exact order, so any change here
		/// must be mirrored there and should come with a bump of VERSION.
		/// </summary>
		public bool Save (string p_sPath)
		{
			BinaryWriter	BW = null;
			bool			bRes = true;

			try
			{
				// Errors are reported through the log instead of a modal dialog while the file is
				// written.
				m_FB.SetMode(Fb.HIDE_DIALOG);

				// Create the file for writing
				BW = new BinaryWriter(new FileStream(p_sPath, FileMode.Create), Encoding.UTF8);

				// Write the agreed-signature, some restrictions apply (see BinaryReader documentation)
				BW.Write(SIGNATURE);
				// This value is never checked on load; it only separates the header visually.
				BW.Write("\r\n"); // For info: marker for header end
				BW.Write(VERSION);
				BW.Write(m_sSrcLang);
				BW.Write(m_sTrgLang);
				BW.Write(m_nFormat);
				BW.Write(m_sEncoding);
				BW.Write(m_sUserID);
				BW.Write(m_sVersion);
				BW.Write(m_sCreationTool);
				BW.Write(m_sCreationToolVersion);
				BW.Write(m_sSegType);
				BW.Write(m_sDataType);
				BW.Write(m_sAdminLang);
				BW.Write(m_sOTmf);
				// Dates are stored as UTC in the "u" pattern. Load reads them back with ParseOlfDate,
				// which returns local time, and an unset date (MinValue) unset.
				BW.Write(m_dtChangeDate.ToUniversalTime().ToString("u")); // Universal format
				BW.Write(m_sChangeUser);
				BW.Write(m_sHeader);

				// Write users specs
				BW.Write(m_Users.m_bPickList);
				BW.Write(m_Users.m_bMultiValues);
				BW.Write(m_Users.ToStringWF());

				// Write attributes specs
				BW.Write(m_aAttributes.Count);
				int i;
				TMAttribute A;
				for ( i=0; i<m_aAttributes.Count; i++ )
				{
					A = (TMAttribute)m_aAttributes[i];
					BW.Write(A.m_bPickList);
					BW.Write(A.m_bMultiValues);
					BW.Write(A.ToStringWF());
				}

				// AcceptChanges first, so the loop only sees current row versions and the saved
				// file matches the in-memory state.
				m_D.Tables[0].AcceptChanges();
				BW.Write(m_D.Tables[0].Rows.Count);
				int nCount = 0;
				foreach (DataRow R in m_D.Tables[0].Rows)
				{
					++nCount;
					// Progress is reported every 500 rows. A callback result of 0 stops the loop, and
					// the file, shorter than the count above says, is reported as not saved.
					if ( nCount % 500 == 0 )
					{
						if ( m_FB.Call(Fb.PROGRESS, nCount, null) == 0 )
						{
							bRes = false;
							break;
						}
					}

					BW.Write((int)R[COL_STATE]);
					BW.Write((bool)R[COL_FLAG]);
					BW.Write(R[COL_ID].ToString());
					BW.Write(R[COL_SOURCE].ToString());
					BW.Write(R[COL_TARGET].ToString());
					BW.Write(((DateTime)R[COL_CREATIONDATE]).ToUniversalTime().ToString("u")); // u is Universal
					BW.Write(R[COL_CREATIONUSER].ToString());
					BW.Write(((DateTime)R[COL_CHANGEDATE]).ToUniversalTime().ToString("u"));
					BW.Write(R[COL_CHANGEUSER].ToString());
					BW.Write((int)R[COL_USAGECOUNT]);
					BW.Write(((DateTime)R[COL_USAGEDATE]).ToUniversalTime().ToString("u"));

					for ( i=0; i<m_aAttributes.Count; i++ )
					{
						A = (TMAttribute)m_aAttributes[i];
						// Attribute values are looked up by column name, so each TMAttribute name
						// must match its DataColumn name.
						BW.Write(R[A.m_sName].ToString());
					}
				}

				m_FB.Call(Fb.PROGRESS, nCount, null);
			}
			catch (Exception E)
			{
				m_FB.Call(Fb.ERROR, 0, E.Message);
				bRes = false;
			}
			finally
			{
				if ( BW != null )
				{
					// Flush everything
					BW.Flush();
					BW.Close();
				}
			}
			return bRes;
		}

		/// <summary>
		/// Reads the binary format written by Save. With p_bImport, the header must match the
		/// current languages. Its fields are consumed but discarded, and rows are appended to the
		/// open table. Without it, the header replaces the document info.
		/// </summary>
		public bool Load (string p_sPath, bool p_bImport,
			ReadingOptions p_Options, MainForm p_Form)
		{
			BinaryReader		BR = null;
			int					nVersion;
			bool				bRes = true;
			bool				bValue1;
			bool				bValue2;
			string				sValue;
			int					nCount;
			bool				bFound;
			string				sID;
			string				sSource;
			string				sTarget;
			DateTime			dtCreationDate;
			string				sCreationUser;
			DateTime			dtChangeDate;
			string				sChangeUser;
			int					nUsageCount;
			DateTime			dtUsageDate;
			TMAttribute			A;
			ArrayList			aField = new ArrayList(4);
			ArrayList			aPValues = new ArrayList(4);
			Hashtable			htPairs;
			Hashtable			htValuesH = new Hashtable();

			try
			{
				m_FB.SetMode(Fb.HIDE_DIALOG);

				// Open the file for reading
				BR = new BinaryReader(new FileStream(p_sPath, FileMode.Open), Encoding.UTF8);

				// Read the agreed-signature, some restrictions apply (see BinaryReader documentation)
				sValue = BR.ReadString();
				if ( sValue != SIGNATURE )
				{
					throw (new Exception("Signature incorrect. Invalid file."));
				}
				sValue = BR.ReadString(); // For info: marker for header end
				nVersion = BR.ReadInt32();
				// Files from older versions are accepted. A newer version is refused, because its
				// layout may differ.
				if ( nVersion > VERSION )
				{
					m_FB.Call(Fb.ERROR, 0,
						String.Format("The file is in version {0}, while this version of Olifant reads only version {1} and below. You may want to update your version of Olifant.",
						nVersion, VERSION));
					bRes = false;
					return bRes;
				}

				sValue = BR.ReadString();
				// Languages are compared with AreSameLanguages, honouring the region-sensitivity
				// option, so "en" may match "en-US" when that option is off.
				if ( p_bImport && !Routines.AreSameLanguages(m_sSrcLang, sValue,
					p_Options.m_bRegionSensitive) )
				{
					m_FB.Call(Fb.ERROR, 0,
						String.Format("The source language of the TM you want to import ('{0}') is different from the current source language ('{1}').",
						sValue, m_sSrcLang));
					bRes = false;
					return bRes;
				}
				sSource = sValue;
				sValue = BR.ReadString();
				if ( p_bImport && !Routines.AreSameLanguages(m_sTrgLang, sValue,
					p_Options.m_bRegionSensitive) )
				{
					m_FB.Call(Fb.ERROR, 0,
						String.Format("The target language of the TM you want to import ('{0}') is different from the current target language ('{1}').",
						sValue, m_sTrgLang));
					bRes = false;
					return bRes;
				}
				sTarget = sValue;

				if ( p_bImport )
				{
					// We must read the values but not do anything with them
					BR.ReadInt32(); // File format
					BR.ReadString(); // Encoding
					BR.ReadString(); // Default userID
					BR.ReadString(); // TMX version
					BR.ReadString(); // Creation tool
					BR.ReadString(); // Creation tool version
					BR.ReadString(); // Seg type
					BR.ReadString(); // Data Type
					BR.ReadString(); // Admin languages
					BR.ReadString(); // o-tmf
					BR.ReadString(); // Change date
					BR.ReadString(); // Change user
					BR.ReadString(); // Header content
				}
				else
				{
					m_sSrcLang = sSource;
					m_sTrgLang = sTarget;
					m_sPath = p_sPath;
					m_bIsNew = false;
					m_bIsOpen = true;

					m_nFormat = BR.ReadInt32(); // File format
					m_sEncoding = BR.ReadString(); // Encoding
					m_sUserID = BR.ReadString(); // Default userID
					m_sVersion = BR.ReadString(); // TMX version
					m_sCreationTool = BR.ReadString(); // Creation tool
					m_sCreationToolVersion = BR.ReadString();
					m_sSegType = BR.ReadString(); // Seg type
					m_sDataType = BR.ReadString(); // Data Type
					m_sAdminLang = BR.ReadString(); // Admin languages
					m_sOTmf = BR.ReadString();
					sValue = BR.ReadString();
					if ( sValue.Length == 0 ) m_dtChangeDate = DateTime.Now;
						else m_dtChangeDate = ParseOlfDate(sValue); // Change date
					m_sChangeUser = BR.ReadString(); // Change user
					m_sHeader = BR.ReadString(); // Header content
				}

				bValue1 = BR.ReadBoolean(); // Picklist
				bValue2 = BR.ReadBoolean(); // Multiple values
				sValue = BR.ReadString(); // Key pairs
				// An open takes the file's user list, an import merges it into the document's. If
				// its specification cannot be parsed, the load fails.
				if ( !(p_bImport ? m_Users.AddPairsWF(sValue, ref htValuesH) : m_Users.SetFromWF(sValue, ref htValuesH)) )
				{
					bRes = false;
					return bRes;
				}
				if ( !p_bImport )
				{
					m_Users.m_bPickList = bValue1;
					m_Users.m_bMultiValues = bValue2;
				}

				// Read attributes specs
				nCount = BR.ReadInt32();
				int nField;
				string[] aTmp;
				for ( int i=0; i<nCount; i++ )
				{
					bValue1 = BR.ReadBoolean(); // Picklist
					bValue2 = BR.ReadBoolean(); // Multiple values
					sValue = BR.ReadString(); // Name + key pairs
					// The first comma-separated item is the attribute name with its extra data.
					// The rest are the key pairs that SetFromWF parses.
					aTmp = sValue.Split(",".ToCharArray());
					TMAttribute.ParseExtraDataWF(aTmp[0], out string sAttrName, out string sAttrData);
					if ( AddAttribute(sAttrName, out nField) )
					{
						p_Form.CreateAttributeColumn(sAttrName);
						aField.Add(nField);
						htPairs = new Hashtable();
						A = new TMAttribute();
						if ( !A.SetFromWF(sValue, ref htPairs) )
						{
							break;
						}
						A.m_nField = nField;
						A.m_bPickList = bValue1;
						A.m_bMultiValues = bValue2;
						aPValues.Add(htPairs);
						m_aAttributes.Add(A);
					}
					else
					{
						// The attribute already exists, so its existing column is reused and the
						// file's pairs are merged into the known attribute. If no attribute maps
						// to that column, null is stored and values are copied as they are.
						aField.Add(nField);
						if ( nField > -1 )
						{
							bFound = false;
							htPairs = new Hashtable();
							foreach ( TMAttribute A1 in m_aAttributes )
							{
								if ( A1.m_nField == nField )
								{
									A1.AddPairsWF(sValue, ref htPairs);
									aPValues.Add(htPairs);
									bFound = true;
									break;
								}
							}
							if ( !bFound ) aPValues.Add(null);
						}
						else
						{
							aPValues.Add(null);
						}
					}
				}

				nCount = BR.ReadInt32();

				bool bFlagEntry;
				int nCountFlags;

				for ( nCountFlags=0; nCountFlags<nCount; nCountFlags++ )
				{
					if ( nCountFlags % 500 == 0 )
					{
						if ( m_FB.Call(Fb.PROGRESS, nCountFlags, null) == 0 )
							break;
					}

					BR.ReadInt32(); // State

					// The stored flag is kept unless import options force every imported entry
					// flagged or unflagged.
					bFlagEntry = BR.ReadBoolean(); // Flag on import
					if ( p_bImport )
					{
						if ( p_Options.m_nFlagEntries == Olifant.ReadingOptions.FLAG_IMPORTED )
						{
							bFlagEntry = true;
						}
						else if ( p_Options.m_nFlagEntries == Olifant.ReadingOptions.FLAG_UNFLAG_ALL )
						{
							bFlagEntry = false;
						}
					}

					sID = BR.ReadString();
					sSource = BR.ReadString();
					sTarget = BR.ReadString();

					sValue = BR.ReadString();
					if ( sValue.Length == 0 ) dtCreationDate = DateTime.Now;
						else dtCreationDate = ParseOlfDate(sValue);
					sCreationUser = BR.ReadString();

					sValue = BR.ReadString();
					if ( sValue.Length == 0 ) dtChangeDate = DateTime.Now;
						else dtChangeDate = ParseOlfDate(sValue);
					sChangeUser = BR.ReadString();

					nUsageCount = BR.ReadInt32();
					sValue = BR.ReadString();
					if ( sValue.Length == 0 ) dtUsageDate = DateTime.Now;
						else dtUsageDate = ParseOlfDate(sValue);
					DataRow R = AddRow(bFlagEntry, sID, sSource, sTarget, dtCreationDate,
						sCreationUser, dtChangeDate, sChangeUser, nUsageCount, dtUsageDate);

					// Each value is translated through the attribute's key-pair table when the key
					// is known. Otherwise the raw string is stored.
					for ( int i=0; i<aField.Count; i++ )
					{
						sValue = BR.ReadString();
						nField = (int)aField[i];
						if ( nField > -1 )
						{
							htPairs = (Hashtable)aPValues[i];
							if ( htPairs == null ) R[nField] = sValue;
							else if ( htPairs.ContainsKey(sValue) ) R[nField] = htPairs[sValue];
							else R[nField] = sValue;
						}
					}
				}
				m_FB.Call(Fb.PROGRESS, nCount, null);
			}
			catch (Exception E)
			{
				m_FB.Call(Fb.ERROR, 0, E.Message);
				bRes = false;
			}
			finally
			{
				if ( BR != null ) BR.Close();
				// This runs even after a failure, so rows added before the error stay in the table
				// as unchanged rows.
				m_D.AcceptChanges();
			}

			return bRes;
		}

		/// <summary>
		/// Turns the collected props of one &lt;tu&gt; into attribute columns and values on p_Row.
		/// A prefix such as "att:", "x-als:" or "x-alm:" is stripped and sets the picklist and
		/// multi-value kinds. For example, "x-ALS:Client" becomes a single-valued picklist column
		/// named "Client".
		/// </summary>
		public void AddTMXProperties (ArrayList p_aPropsOrder, Hashtable p_htProps, MainForm p_Form, ref DataRow p_Row)
		{
			int nField;
			bool bIndexed;
			bool bMulti;
			string sPropName;
			TMAttribute A;

			// True unless the creation tool name starts with "sdl", compared without case.
			bool bSplitValues = !(m_sCreationTool.ToLower().IndexOf("sdl") == 0);

			try
			{
				foreach ( string S1 in p_aPropsOrder )
				{
					bIndexed = false; // Not a picklist in the TM header
					bMulti = false; // Not a multi-valued field

					sPropName = S1;

					// The property can be an attribute
					int nPos;
					// Prefix checks are case-insensitive. The name is taken after the last ':', so
					// it never contains a colon.
					if (( nPos = S1.ToLower().IndexOf("att:") ) == 0)
					{
						bIndexed = true; // Always a picklist
						nPos = S1.LastIndexOf(':');
						sPropName = S1.Substring(nPos+1);
					}
					
					// The property can be a tempo (for compatibility)
					if (( nPos = S1.ToLower().IndexOf("txt:") ) == 0)
					{
						nPos = S1.LastIndexOf(':');
						sPropName = S1.Substring(nPos+1);
					}

						// The property can be a structural field
					else if (( nPos = S1.ToLower().IndexOf("x-als:") ) == 0)
					{
						bIndexed = true;
						nPos = S1.LastIndexOf(':');
						sPropName = S1.Substring(nPos+1);
					}

					// The property can be an optional structural field
					else if (( nPos = S1.ToLower().IndexOf("x-alm:") ) == 0)
					{
						bIndexed = true;
						bMulti = true;
						nPos = S1.LastIndexOf(':');
						sPropName = S1.Substring(nPos+1);
					}

						// The property can be a temporary attribute
					else if (( nPos = S1.ToLower().IndexOf("x-txt:") ) == 0)
					{
						nPos = S1.LastIndexOf(':');
						sPropName = S1.Substring(nPos+1);
					}

					if ( AddAttribute(sPropName, out nField) )
					{
						p_Form.CreateAttributeColumn(sPropName);
						A = new TMAttribute();
						A.m_sName = sPropName;
						A.m_nField = nField;
						A.m_bPickList = bIndexed;
						A.m_bMultiValues = bMulti;
						m_aAttributes.Add(A);
					}

					// When the column already existed, AddAttribute has still set nField to its
					// ordinal, so the value lands in the right column.
					p_Row[nField] = p_htProps[S1];

					if ( bIndexed )
					{  // Check for picklist member
						((TMAttribute)m_aAttributes[nField-COL_FIRSTATTR]).AddValue(p_htProps[S1].ToString(), bSplitValues);
					}
				}
			}
			catch (Exception E)
			{
				m_FB.Call(Fb.ERROR, 0, E.Message);
			}
		}

		/// <summary>
		/// Streams a TMX file into the table. A row is committed only at &lt;/tu&gt;, and only when
		/// at least one &lt;seg&gt; matched the source or target language. Props gathered inside
		/// the unit become attribute columns at that point. Entries whose srclang differs from the
		/// source language are counted and skipped.
		/// </summary>
		public bool LoadTMX (string p_sPath, ref ReadingOptions p_Options,
			bool p_bImport, MainForm p_Form)
		{
			// Create a reader
			XmlTextReader		XR = null;
			Hashtable			htAttr = new Hashtable();
			Hashtable			htProps = new Hashtable();
			ArrayList			aPropsOrder = new ArrayList();
			string				sLang;
			int					nLang = 0;
			string				sCurrAttr = "";
			DataRow				R = null;
			int					nCount = 0;
			bool				bLangToBeSkip = false; // Used to skip language not in our source/target
			bool				bDetectLang = false; // Skip and reset first entry for auto-detection
			int					nSkipped = 0;
			DateTime			dtDCreationDate = DateTime.Now;
			string				sUCreationUser = "";
			DateTime			dtDChangeDate = DateTime.Now;
			string				sUChangeUser = "";
			DateTime			dtDUsageDate = DateTime.Now;
			int					nUsageCount = 0;
			bool				bStop = false;
			bool				bRes = true;
			bool				bInTU = false;
			bool				bInTUV = false;
			bool				bFlagValue = false;
			bool				bIsTWB = false;

			bool				bIsFirstTag = false;
			bool				bNoRead = false; // ReadInnerXml already moved to the next node

			try
			{
				// Check the file for invalid chars
				if ( p_Options.m_bCheckInvalidChars )
				{
					// This runs before the reader opens the file, because it may rewrite the file
					// in place.
					CheckInvalidChars(p_sPath);
				}
               
				m_FB.SetMode(Fb.HIDE_DIALOG);

				XR = new XmlTextReader(p_sPath);
				// With no resolver, external entities and DTDs are never fetched.
				XR.XmlResolver = null; // Do not look on external values
				XR.Normalization = true;

				if (p_bImport)
				{
					// On import, auto-detection applies only to a document that has never been
					// loaded. Otherwise the open languages are kept.
					if ( m_bIsNew && p_Options.m_bAutoLanguages )
					{
						m_sTrgLang = "";
						bDetectLang = true;
					}
				}
				else
				{
					m_sPath = p_sPath;
					// Encoding is only known once the reader has passed the declaration, so it is
					// read at the first element.
					bIsFirstTag = true; // To let XmlTextReader figure out the encoding by itself
					m_nFormat = TMFORMAT_TMX;

					if (p_Options.m_bAutoLanguages)
					{
						m_sTrgLang = "";
						bDetectLang = true;
					}
					else
					{
						m_sSrcLang = p_Options.m_sSrcLang;
						m_sTrgLang = p_Options.m_sTrgLang;
					}
				}

				while ( ( bNoRead || XR.Read() ) && !bStop )
				{
					bNoRead = false;
					switch ( XR.NodeType )
					{
						// <ELEMENT_NODE ATTRIBUTE>text</END_ELEMENT_NODE>
						case XmlNodeType.Element:

							// First thing, if we're at the first tag, we MUST get the encoding (see the XmlTextReader help topic).
							if (bIsFirstTag)
							{
								bIsFirstTag = false;
								m_sEncoding = XR.Encoding.WebName;

								// Just in case someone is tempting to specify the encoding with unusual encoding (see XmlTextReader help topic)
								if ( XR.Encoding != Encoding.Unicode &&
									XR.Encoding != Encoding.UTF8 && XR.Encoding != Encoding.BigEndianUnicode )
								{
									m_sEncoding = "UTF-8"; // Default for Olifant
								}
							}

							// Get a string with the node's name
							string		sNode = XR.Name;

							// Attributes are gathered into a table for every element.
							// MoveToNextAttribute leaves the reader on the last attribute, which
							// IsEmptyElement and ReadInnerXml below still handle.
							htAttr.Clear();
							while ( XR.MoveToNextAttribute() )
							{
								htAttr.Add(XR.Name, XR.Value);
							}

							// Here's the header, get the information and optional sub-element to check declarations
							if (sNode == "tmx")
							{
								if ( htAttr.ContainsKey("version") )
								{
									m_sVersion = htAttr["version"].ToString();
								}
								else
								{
									throw new Exception("The attribute version is missing in the <tmx> element.");
								}
							}
							else if (sNode == "header")
							{
								if (htAttr.ContainsKey("creationtool"))
								{
									m_sCreationTool = htAttr["creationtool"].ToString();
									htAttr.Remove("creationtool");
									bIsTWB = (m_sCreationTool == "TRADOS Translator's Workbench for Windows");
								}
								else
								{
									throw new Exception("The attribute creationtool is missing in the <header> element.");
								}
                           
								if (htAttr.ContainsKey("creationtoolversion"))
								{
									m_sCreationToolVersion = htAttr["creationtoolversion"].ToString();
									htAttr.Remove("creationtoolversion");
								}
								else
								{
									throw new Exception("The attribute creationtoolversion is missing in the <header> element.");
								}
                           
								if (htAttr.ContainsKey("segtype"))
								{
									m_sSegType = htAttr["segtype"].ToString();
									htAttr.Remove("segtype");
								}
								else
								{
									throw new Exception("The attribute segtype is missing in the <header> element.");
								}
                           
								if (htAttr.ContainsKey("datatype"))
								{
									m_sDataType = htAttr["datatype"].ToString();
									htAttr.Remove("datatype");
								}
								else
								{
									throw new Exception("The attribute datatype is missing in the <header> element.");
								}

								if (htAttr.ContainsKey("o-tmf"))
								{
									m_sOTmf = htAttr["o-tmf"].ToString();
									htAttr.Remove("o-tmf");
								}
								else
								{
									throw new Exception("The attribute o-tmf is missing in the <header> element.");
								}

								if (htAttr.ContainsKey("adminlang"))
								{
									m_sAdminLang = htAttr["adminlang"].ToString();
									htAttr.Remove("adminlang");
								}
								else
								{
									throw new Exception("The attribute adminlang is missing in the <header> element.");
								}

								if (htAttr.ContainsKey("srclang"))
								{
									// Only while the languages are detected (an open, or an import into a
									// document never loaded) is the source language taken from the file
									if(bDetectLang)
									{
										m_sSrcLang = htAttr["srclang"].ToString();
									}
									htAttr.Remove("srclang");
								}
								else
								{
									throw new Exception("The attribute srclang is missing in the <header> element.");
								}
								
								if (htAttr.ContainsKey("changedate"))
								{
									ParseTMXDate(htAttr["changedate"].ToString(),out m_dtChangeDate);
									htAttr.Remove("changedate");
								}
								if (htAttr.ContainsKey("changeid"))
								{
									m_sChangeUser = htAttr["changeid"].ToString();
									htAttr.Remove("changeid");
								}

								// After processing, we still have unprocessed attributes, put them in the auxiliary hash
								foreach ( string S in htAttr.Keys )
								{
									if ( !m_htHeaderAttrs.ContainsKey(S) )
									{
										m_htHeaderAttrs.Add(S, htAttr[S]);
									}
								}

								// Get the embedded unstructured content (if it's not an empty node)
								if ( !XR.IsEmptyElement )
								{
									XR.MoveToContent();
									// The header keeps its inner XML with CRLF line ends, and
									// export writes it back unchanged.
									m_sHeader = XR.ReadInnerXml().Replace("\n", "\r\n");
									bNoRead = true;
								}
							}
							else if (sNode == "tu")
							{
								// MinValue marks a date as absent. ExportAsTMX omits any date that
								// is not greater than MinValue.
								dtDCreationDate = DateTime.MinValue;
								sUCreationUser = "";
								dtDChangeDate = DateTime.MinValue;
								sUChangeUser = "";
								dtDUsageDate = DateTime.MinValue;
								nUsageCount = 0;
								bInTU = XR.IsStartElement();
								htProps.Clear();
								aPropsOrder.Clear();
								++nCount;
								R = null;
								bFlagValue = false;

								if ( p_bImport && p_Options.m_nFlagEntries == Olifant.ReadingOptions.FLAG_IMPORTED )
								{
									bFlagValue = true;
								}

								if (htAttr.ContainsKey("tuid"))
								{
									sCurrAttr = htAttr["tuid"].ToString();
								}
								else
								{
									sCurrAttr = "";
								}
								if (htAttr.ContainsKey("srclang"))
								{
									bLangToBeSkip = !Routines.AreSameLanguages(
										htAttr["srclang"].ToString(), m_sSrcLang,
										p_Options.m_bRegionSensitive);
									// When languages are auto-detected, the first entry
									// sets the source language.
									if (bDetectLang && bLangToBeSkip)
									{
										bLangToBeSkip = false;
										m_sSrcLang = htAttr["srclang"].ToString();
									}
									bDetectLang = false; // Don't test anymore
									if (bLangToBeSkip) ++nSkipped;
								} else bLangToBeSkip = false; // If not specified, don't ignore
                        
								if (htAttr.ContainsKey("creationdate"))
								{
									ParseTMXDate(htAttr["creationdate"].ToString(),out dtDCreationDate);
								}
								if (htAttr.ContainsKey("creationid"))
								{
									sUCreationUser = htAttr["creationid"].ToString();
								}
								if (htAttr.ContainsKey("changedate"))
								{
									ParseTMXDate(htAttr["changedate"].ToString(),out dtDChangeDate);
								}
								if (htAttr.ContainsKey("changeid"))
								{
									sUChangeUser = htAttr["changeid"].ToString();
								}
								if (htAttr.ContainsKey("usagecount"))
								{
									try
									{
										nUsageCount = Int32.Parse(htAttr["usagecount"].ToString());
									}
									catch
									{
										m_FB.Call(Fb.ERROR, 0,
											String.Format("Invalid usagecount value '{0}'. The value will be set to zero instead.", htAttr["usagecount"].ToString()));
										nUsageCount = 0;
									}
								}
								if (htAttr.ContainsKey("lastusagedate"))
								{
									ParseTMXDate(htAttr["lastusagedate"].ToString(),out dtDUsageDate);
								}
							}
							else if (sNode=="tuv")
							{
								if ( !bLangToBeSkip)
								{
									bInTUV = XR.IsStartElement();

									if (htAttr.ContainsKey("xml:lang"))
									{
										sLang = htAttr["xml:lang"].ToString();
									}
									else if (htAttr.ContainsKey("lang"))
									{
										sLang = htAttr["lang"].ToString();
									}
									else
									{
										throw new Exception("No language declaration in <tuv>.");
									}

									// See which language we have (source or target)
									if (Routines.AreSameLanguages(m_sSrcLang, sLang, p_Options.m_bRegionSensitive))
									{
										// nLang is 1 for source, 2 for target and 0 for any other
										// language. Segments in other languages are ignored, but
										// they mark the document as having other entries.
										nLang = 1;
									}
									else if(Routines.AreSameLanguages(m_sTrgLang, sLang, p_Options.m_bRegionSensitive))
									{
										nLang = 2;
									}
									// If the target declaration was empty, we just detect the first target
									else if (m_sTrgLang.Length == 0)
									{
										m_sTrgLang = sLang;
										nLang = 2;
									}
									else
									{
										nLang = 0; // Neither source or target
										m_bHasOtherEntries = true;
									}

									// Creation date
									if (htAttr.ContainsKey("creationdate"))
									{
										ParseTMXDate(htAttr["creationdate"].ToString(), out dtDCreationDate);
									}

									// Creation user
									if (htAttr.ContainsKey("creationid"))
									{
										sUCreationUser = htAttr["creationid"].ToString();
									}

									// Change date
									if (htAttr.ContainsKey("changedate"))
									{
										ParseTMXDate(htAttr["changedate"].ToString(), out dtDChangeDate);
									}
									// Change user
									if (htAttr.ContainsKey("changeid"))
									{
										sUChangeUser = htAttr["changeid"].ToString();
									}

									// Usage count
									if (htAttr.ContainsKey("usagecount"))
									{
										// As at tu level, a value that is not a number counts as zero.
										Int32.TryParse(htAttr["usagecount"].ToString(), out nUsageCount);
									}

									// Usage date
									if (htAttr.ContainsKey("lastusagedate"))
									{
										ParseTMXDate(htAttr["lastusagedate"].ToString(), out dtDUsageDate);
									}
								}
							}
							else if (sNode == "seg")
							{
								// Name of the language (or identifier of band for target)
								if (!bLangToBeSkip)
								{
									if (nLang > 0)
									{
										// The row is created lazily, so a <tu> with no matching
										// segment never adds a row.
										if ( R == null )
										{
											R = m_D.Tables[0].NewRow();
											R[COL_STATE] = 1;
											R[COL_FLAG] = bFlagValue;
											R[COL_ID] = sCurrAttr;
											R[COL_SOURCE] = "";
											R[COL_TARGET] = "";
										}

										if ( nLang == 1 )
										{ // Source
											// Need to fix text if <ut> tags are used (TWB's way)
											if (bIsTWB)
											{
												// ReadInnerXml keeps the inline markup, which is why
												// export writes segments with WriteRaw.
												R[COL_SOURCE] = FixTWBUTs(XR.ReadInnerXml());
											}
											else
											{
												R[COL_SOURCE] = XR.ReadInnerXml();
											}
										}
										else
										{ // Target
											// Need to fix text if <ut> tags are used (TWB's way)
											if (bIsTWB)
											{
												R[COL_TARGET] = FixTWBUTs(XR.ReadInnerXml());
											}
											else
											{
												R[COL_TARGET] = XR.ReadInnerXml();
											}
										}
										R[COL_CREATIONDATE] = dtDCreationDate;
										R[COL_CREATIONUSER] = sUCreationUser;
										R[COL_CHANGEDATE] = dtDChangeDate;
										R[COL_CHANGEUSER] = sUChangeUser;
										R[COL_USAGECOUNT] = nUsageCount;
										R[COL_USAGEDATE] = dtDUsageDate;
										bNoRead = true;
									}
								}
							}
							else if (sNode == "prop")
							{
								// Initialize
								string sType = "";
								string sValue = "";

								// Type of attribute
								if (htAttr.ContainsKey("type"))
								{
									sType = htAttr["type"].ToString();
								}

								// Value of attribute
								if (!XR.IsEmptyElement)
								{
									XR.MoveToContent();
									sValue = XR.ReadInnerXml();
									bNoRead = true;
								}

								// The flag prop sets the row flag and is not stored as an
								// attribute. On import, it is honoured only when the options
								// preserve flags.
								if (sType == "x-olf-flag")
								{
									if ( p_bImport )
									{
										if ( p_Options.m_nFlagEntries == Olifant.ReadingOptions.FLAG_PRESERVED )
										{
											bFlagValue = (sValue == "1");
										}
									}
									else bFlagValue = (sValue == "1");
								}
								else
								{
									// For segment level props, we add the language to the props name
									// This allows us to keep the data separate, but still be able to reconstruct
									// the original TMX.
									// Header-level and tu-level props go to the global pot as before.
									bool bSrcOrTrgTU = false;
									if (bInTUV)
									{
										// Within a tuv tag, prop is from segment level.
										if (nLang == 1)
										{
											// Segment-level props get "@src" or "@trg" appended to
											// their type, so the same prop on both sides stays in
											// separate columns. WriteAttributes strips the suffix
											// again on export.
											sType += "@src";
											bSrcOrTrgTU = true;
										}
										else if (nLang == 2)
										{
											sType += "@trg";
											bSrcOrTrgTU = true;
										}
									}
									else if (bInTU)
									{
										// bInTU is true but bInTUV false, so prop is from tu level.
										bSrcOrTrgTU = true;
									}

									if (bSrcOrTrgTU)
									{
										// Add it one by one as we need to have a hash array of
										// recognized attributes and an ordered list of all
										// recognized and unrecognized attributes
										if ( !htProps.ContainsKey(sType) )
										{
											aPropsOrder.Add(sType);
										}
										htProps[sType] = sValue;
									}
									else
									{ // Other properties not yet handled
										m_bHasOtherEntries = true;
									}
								}
							}
							else if (sNode == "note")
							{
								// We just remember that there are other things in (unstructured)
								m_bHasOtherEntries = true;
							}
							break;

						// <element>Contents</element>
						case XmlNodeType.EndElement:
							if (XR.Name=="tu")
							{
								bInTU = false;
								if ( R != null )
								{
									if (htProps.Count > 0)
									{
										AddTMXProperties(aPropsOrder, htProps, p_Form, ref R);
									}
									m_D.Tables[0].Rows.Add(R);
								}

								// Progress is reported every 50 units. A callback result of 0 ends
								// the read loop after this unit, keeping the rows already added.
								if ( nCount % 50 == 0 )
								{
									if ( m_FB.Call(Fb.PROGRESS, nCount, null) == 0 )
										bStop = true;
								}
							}
							else if (XR.Name=="tuv")
							{
								bInTUV = false;
							}
							break;
					}
				}

				// After loading, check if we have some entries skipped
				if ( nSkipped > 0 )
				{
					m_bHasOtherEntries = true;
					m_FB.Call(Fb.WARNING, 0, "Entries skipped: " + nSkipped);
				}

				// Send back the language if it was not in the file but read from the file
				p_Options.m_sSrcLang = m_sSrcLang;
				p_Options.m_sTrgLang = m_sTrgLang;
			}
			catch (XmlException E)
			{
				// Any failure marks the document as incomplete, so the caller knows data may be
				// missing.
				m_bHasOtherEntries = true;
				m_FB.Call(Fb.ERROR, 0, E.Message);
				ShowError(E.LineNumber, E.LinePosition, p_sPath);
				bRes = false;
			}
			catch (Exception E)
			{
				m_bHasOtherEntries = true;
				m_FB.Call(Fb.ERROR, 0, E.Message);
				bRes = false;
			}
			finally
			{
				m_bIsNew = false;
				m_D.AcceptChanges();
				if ( XR != null )
				{
					XR.Close();
					XR = null;
				}
			}

			return bRes;
		}

		/// <summary>
		/// Logs the offending line, then a caret under the column. For example, position 5 prints
		/// "----^". The line and position are 1-based, as XmlException reports them.
		/// </summary>
		public void ShowError (int p_nLine, int p_nPosition, string p_sPath)
		{
			StreamReader SR = null;

			try
			{
				SR = new StreamReader(p_sPath, Encoding.UTF8, true);
				int i;
				for ( i=0; i<(p_nLine-1); i++ )
				{
					if ( SR.ReadLine() == null ) break;
				}
				m_FB.Call(Fb.INFO, 0, SR.ReadLine());
				StringBuilder SB = new StringBuilder(p_nPosition+1);
				SB.Append('-', p_nPosition-1);
				SB.Append('^');
				m_FB.Call(Fb.INFO, 0, SB.ToString());
			}
			catch (Exception E)
			{
				m_FB.Call(Fb.ERROR, 0, E.Message);
			}
			finally
			{
				if ( SR != null )
				{
					SR.Close();
				}
			}
		}

		/// <summary>
		/// Rewrites TWB &lt;ut&gt; codes as &lt;ph&gt; markup. A known RTF symbol code becomes its
		/// character. A protected-code pair of &lt;ut&gt; elements becomes one &lt;ph&gt; around
		/// the text between them. If a &lt;ut&gt; has no matching close, the text is returned
		/// unchanged.
		/// </summary>
		public string FixTWBUTs (string p_sText)
		{
			int		n = 0;
			int		n0 = 0;
			StringBuilder	S = new StringBuilder(p_sText.Length);

			try
			{
				while ( true )
				{
					n = p_sText.IndexOf("<ut>", n0);
					if ( n == -1 ) break;
						
					// Not found?
					int nEnd = p_sText.IndexOf("</ut>", n);
					if ( nEnd == -1 ) return p_sText;
					// 4 and 5 are the lengths of "<ut>" and "</ut>".
					string sSlice = p_sText.Substring(n+4, nEnd-(n+4));

					// Check for protected-codes
					bool bProtectedCode = sSlice.TrimEnd() == "{\\cs6\\f1\\cf6\\lang1024";

					// Check also for another kind of protected codes that miss a prop entry in RTF (used in "custom" fields)
					bool bProtectedCodeOX = false;
					if ( !bProtectedCode )
					{
						bProtectedCodeOX = sSlice.TrimEnd() == "{\\cs8\\f1\\cf13\\lang1024";
						bProtectedCode = bProtectedCodeOX;
					}

					if ( !bProtectedCode )
					{
						// Possibly one of the special entities
						S.Append(p_sText.Substring(n0, n-n0));
						if ( sSlice == "\\bullet " ) S.Append('•');
						else if ( sSlice == "\\endash " ) S.Append('–');
						else if ( sSlice == "\\emdash " ) S.Append('—');
						else if ( sSlice == "\\lquote " ) S.Append('‘');
						else if ( sSlice == "\\rquote " ) S.Append('’');
						else if ( sSlice == "\\ldblquote " ) S.Append('“');
						else if ( sSlice == "\\rdblquote " ) S.Append('”');
						else S.Append("<ph>"+sSlice+"</ph>");
						n0 = nEnd + 5;

						continue;
					}

					// A protected code spans two <ut> elements, and the text between them is the
					// protected content.
					int nStart2 = p_sText.IndexOf("<ut>", nEnd);
					if ( nStart2 == -1 ) return p_sText;
					int nEnd2 = p_sText.IndexOf("</ut>", nStart2);
					if ( nEnd2 == -1 ) return p_sText;

					S.Append(p_sText.Substring(n0, n-n0));
					if ( bProtectedCodeOX ) S.Append("<ph type='protected'>");
					else S.Append("<ph>");
					S.Append(p_sText.Substring(nEnd+5, nStart2-(nEnd+5)));
					if ( bProtectedCodeOX ) S.Append("</ph>");
					else S.Append("</ph>");

					n0 = nEnd2 + 5;
				}

				S.Append(p_sText.Substring(n0));
			}
			catch (Exception E)
			{
				m_FB.Call(Fb.ERROR, 0, E.Message);
			}

			return S.ToString();			
		}

		public void SwapLanguages ()
		{
			try
			{
				string S;
				foreach ( DataRow R in m_D.Tables[0].Rows )
				{
					if ( m_FB.Call(Fb.PROGRESS, 0, null) == 0 ) break;

					S = R[COL_SOURCE].ToString();
					R[COL_SOURCE] = R[COL_TARGET];
					R[COL_TARGET] = S;
				}

				S = m_sSrcLang;
				m_sSrcLang = m_sTrgLang;
				m_sTrgLang = S;
			}
			catch (Exception E)
			{
				m_FB.Call(Fb.ERROR, 0, E.Message);
			}
		}

		/// <summary>
		/// The filtered view shrinks as rows are unflagged. That is why the loop only reads each
		/// row and sets the flag once.
		/// </summary>
		public void ClearAllFlags ()
		{
			try
			{
				DataView DV = new DataView(m_D.Tables[0]);
				DV.RowFilter = "Flag = true";
				foreach ( DataRowView DRV in DV )
				{
					if ( m_FB.Call(Fb.PROGRESS, 0, null) == 0 ) break;
					DRV.Row[COL_FLAG] = false;
				}
			}
			catch (Exception E)
			{
				m_FB.Call(Fb.ERROR, 0, E.Message);
			}
		}

		public void WriteAttributes (XmlTextWriter p_XW, ArrayList p_aFields, DataRowView p_DRV, int p_nType)
		{
			DataGridTextBoxColumnEx		DGC;
			string						sName;
			TMAttribute					A;

			// The first 9 entries of p_aFields are the fixed grid columns, so entry i maps to
			// m_aAttributes[i-9].
			for ( int i=DataGridTextBoxColumnEx.FIRSTATTRIBUTE; i<p_aFields.Count; i++ )
			{
				DGC = (DataGridTextBoxColumnEx)p_aFields[i];
				if ( p_DRV.Row[DGC.MappingName].ToString().Length == 0 ) continue;
				A = (TMAttribute)m_aAttributes[i-DataGridTextBoxColumnEx.FIRSTATTRIBUTE];
				sName = A.m_sName;
				if ( sName.ToLower().LastIndexOf("@src") != -1 )
				{
					if ( p_nType != 1 ) continue;
					sName = sName.Substring(0, sName.Length-4);
				}
				else if ( sName.ToLower().LastIndexOf("@trg") != -1 )
				{
					if ( p_nType != 2 ) continue;
					sName = sName.Substring(0, sName.Length-4);
				}
				else if ( p_nType != 0 ) continue;
				p_XW.WriteStartElement("prop");
				if ( A.m_bPickList )
				{
					if ( A.m_bMultiValues )
						p_XW.WriteAttributeString("type", "x-ALM:"+sName);
					else
						p_XW.WriteAttributeString("type", "x-ALS:"+sName);
				}
				else p_XW.WriteAttributeString("type", "x-TXT:"+sName);
				p_XW.WriteString(p_DRV.Row[DGC.MappingName].ToString());
				p_XW.WriteEndElement();
			}
		}

		/// <summary>
		/// Exports the view, or every row when p_bExport is false. The view's filter and sort are
		/// restored afterwards. When p_nVersion is 11, it writes TMX 1.1 in UTF-16
		/// with "lang"; otherwise it writes TMX 1.4 in m_sEncoding with "xml:lang".
		/// </summary>
		public bool ExportAsTMX (string p_sPath, bool p_bExport, System.Data.DataView p_V,
			ArrayList p_aFields, int p_nVersion)
		{
			bool	bRes = true;

			XmlTextWriter		XW = null;
			string				sTemp1 = p_V.RowFilter;
			string				sTemp2 = p_V.Sort;

			try
			{
				// Committing first means the view only lists current row versions.
				m_D.AcceptChanges();
				if ( !p_bExport )
				{  // Select all
					p_V.RowFilter = "";
					p_V.Sort = "";
				}

				// Create an XML text writer
				Encoding enc;
                if (p_nVersion == 11) {
                    enc = Encoding.GetEncoding("utf-16");
                } else {
                    // As LoadTMX reads it, a TMX document is UTF-8 unless it is UTF-16.
                    enc = Encoding.GetEncoding(m_sEncoding);
                    if ( !(enc is UTF8Encoding) && !(enc is UnicodeEncoding) ) enc = Encoding.UTF8;
                }
				XW = new XmlTextWriter(p_sPath, enc);

				// Indent if you like
				XW.Formatting = Formatting.Indented;
				XW.Indentation = 0;

				// Start document
				XW.WriteStartDocument();

				// Start TMX
				XW.WriteStartElement("tmx");
                XW.WriteAttributeString("version", (p_nVersion == 11) ? "1.1" : "1.4");

				// Start header
				XW.WriteStartElement("header");

				XW.WriteAttributeString("creationtool", Application.ProductName);
				XW.WriteAttributeString("creationtoolversion", Application.ProductVersion);
				if ( !p_bExport )
				{
					m_sCreationTool = Application.ProductName;
					m_sCreationToolVersion = Application.ProductVersion;
				}
				XW.WriteAttributeString("datatype", m_sDataType);
				XW.WriteAttributeString("segtype", m_sSegType);
				XW.WriteAttributeString("adminlang", m_sAdminLang);
				XW.WriteAttributeString("srclang", m_sSrcLang);
				XW.WriteAttributeString("o-tmf", m_sOTmf);
				XW.WriteAttributeString("changedate", TMXDate(DateTime.Now));
				XW.WriteAttributeString("changeid", m_sUserID);
				// The header content was read as inner XML, so it is written raw to keep its
				// markup.
				XW.WriteRaw(m_sHeader);

				// End header
				XW.WriteEndElement();

				// Add translation units
				XW.WriteStartElement("body");

				int nCount = 0;
				int nTotal = p_V.Count;

				foreach ( DataRowView DRV in p_V )
				{
					nCount++;
					if ( m_FB.Call(Fb.PROGRESS, Routines.GetPercentage(nCount, nTotal), null) == 0 )
					{
						bRes = false; // Stopped: the file holds only part of the entries
						break;
					}

					XW.WriteStartElement("tu");
					if ( DRV[COL_ID].ToString().Length > 0 )
						XW.WriteAttributeString("tuid", DRV[COL_ID].ToString());

					DateTime dt = (DateTime)DRV[COL_CREATIONDATE];
					if ( dt > DateTime.MinValue )
						XW.WriteAttributeString("creationdate", TMXDate((DateTime)DRV[COL_CREATIONDATE]));
					if ( DRV[COL_CREATIONUSER].ToString().Length > 0 )
						XW.WriteAttributeString("creationid", DRV[COL_CREATIONUSER].ToString());
					dt = (DateTime)DRV[COL_CHANGEDATE];
					if ( dt > DateTime.MinValue )
						XW.WriteAttributeString("changedate", TMXDate((DateTime)DRV[COL_CHANGEDATE]));
					if ( DRV[COL_CHANGEUSER].ToString().Length > 0 )
						XW.WriteAttributeString("changeid", DRV[COL_CHANGEUSER].ToString());
					if ( 0 < (int)DRV[COL_USAGECOUNT] )
						XW.WriteAttributeString("usagecount", DRV[COL_USAGECOUNT].ToString());
					dt = (DateTime)DRV[COL_USAGEDATE];
					if ( dt > DateTime.MinValue )
						XW.WriteAttributeString("lastusagedate", TMXDate((DateTime)DRV[COL_USAGEDATE]));

					if ( (bool)DRV[COL_FLAG] )
					{
						XW.WriteStartElement("prop");
						XW.WriteAttributeString("type", "x-olf-flag");
						XW.WriteString("1");
						XW.WriteEndElement();
					}

					// Write the other file-level attributes marked as such
					WriteAttributes(XW, p_aFields, DRV, 0);

					XW.WriteStartElement("tuv");
                    if (p_nVersion == 11) {
                        XW.WriteAttributeString("lang", m_sSrcLang);
                    } else {
                        XW.WriteAttributeString("xml:lang", m_sSrcLang);
                    }

					// Write TU-level attributes marked as source
					WriteAttributes(XW, p_aFields, DRV, 1);

					XW.WriteStartElement("seg");
					// Segments hold inline XML as loaded, so they are written raw. Escaping would
					// turn their tags into text.
					XW.WriteRaw(DRV[COL_SOURCE].ToString());
					XW.WriteEndElement(); // seg
					XW.WriteEndElement(); // tuv

					XW.WriteStartElement("tuv");
                    if (p_nVersion == 11) {
                        XW.WriteAttributeString("lang", m_sTrgLang);
                    } else {
                        XW.WriteAttributeString("xml:lang", m_sTrgLang);
                    }

					// Write TU-level attributes marked as target
					WriteAttributes(XW, p_aFields, DRV, 2);

					XW.WriteStartElement("seg");
					XW.WriteRaw(DRV[COL_TARGET].ToString());
					XW.WriteEndElement(); // seg
					XW.WriteEndElement(); // tuv

					XW.WriteEndElement(); // tu
				}

				m_FB.Call(Fb.PROGRESS, 100, null);
				XW.WriteEndElement(); // body
				XW.WriteEndElement(); // tmx
				XW.WriteEndDocument();
			}
			catch (Exception E)
			{
				m_FB.Call(Fb.ERROR, 0, E.Message);
				bRes = false;
			}
			finally
			{
				if ( XW != null )
				{
					XW.Close();
					XW = null;
				}
				// Restore view filter if needed
				if ( !p_bExport )
				{
					p_V.RowFilter = sTemp1;
					p_V.Sort = sTemp2;
				}
			}

			return bRes;
		}
	}
}
