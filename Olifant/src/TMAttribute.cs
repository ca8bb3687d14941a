using System;
using System.Collections;
using System.Text;
using System.Runtime.InteropServices;

namespace Olifant
{
	/// <summary>
	/// Describes the users list or one extra attribute: its name, default, extra data and, for a
	/// pick-list, its values in order with the data of each. In Wordfast form it is one
	/// comma-separated field: "name;extra data,default,value data,value data".
	/// </summary>
	[ComVisible(false)]
	public class TMAttribute
	{
		// Characters that a value may not hold, and those that its data may not hold.
		private const string INVALID_VALUE_CHARS = " ,\t;";
		private const string INVALID_DATA_CHARS = ",;";

		public string		m_sName = "";
		public string		m_sDefault = "";
		public string		m_sExtraData = "";
		public bool			m_bPickList = false;
		public bool			m_bMultiValues = false;
		public int			m_nField = -1;
		public ArrayList	m_aOrder = new ArrayList();
		public Hashtable	m_htPairs = new Hashtable();

		public void Copy(TMAttribute p_Obj)
		{
			m_sName = p_Obj.m_sName;
			m_sDefault = p_Obj.m_sDefault;
			m_sExtraData = p_Obj.m_sExtraData;
			m_bPickList = p_Obj.m_bPickList;
			m_bMultiValues = p_Obj.m_bMultiValues;
			m_nField = p_Obj.m_nField;
			m_aOrder = new ArrayList(p_Obj.m_aOrder);
			m_htPairs = new Hashtable(p_Obj.m_htPairs);
		}

		public override string ToString()
		{
			return m_sName;
		}

		public string ToStringWF()
		{
			StringBuilder SB = new StringBuilder(m_sName);
			if ( m_sExtraData.Length > 0 ) SB.Append(";" + m_sExtraData);
			SB.Append("," + m_sDefault);
			foreach ( string sValue in m_aOrder )
			{
				SB.Append("," + sValue);
				if ( m_htPairs[sValue].ToString().Length > 0 ) SB.Append(" " + m_htPairs[sValue]);
			}
			return SB.ToString();
		}

		/// <summary>
		/// Splits the first item of a definition into the name and the extra data after ';'.
		/// </summary>
		public static void ParseExtraDataWF(string p_sItem, out string p_sName, out string p_sData)
		{
			p_sItem = p_sItem.TrimStart('%');
			int nPos = p_sItem.IndexOf(';');
			if ( nPos == -1 )
			{
				p_sName = p_sItem;
				p_sData = "";
			}
			else
			{
				p_sName = p_sItem.Substring(0, nPos);
				p_sData = p_sItem.Substring(nPos+1);
			}
		}

		/// <summary>
		/// Reads a definition into this attribute. p_htPairs gets each value's code and the text
		/// that entries store for it. Returns false on a definition it cannot read.
		/// </summary>
		public bool SetFromWF(string p_sText, ref Hashtable p_htPairs)
		{
			if ( p_sText == null ) return false;
			string[] aItems = p_sText.Split(',');
			string sName, sData;
			ParseExtraDataWF(aItems[0], out sName, out sData);
			if ( sName.Trim().Length == 0 ) return false;
			m_sName = sName;
			m_sExtraData = sData;
			m_sDefault = (aItems.Length > 1) ? aItems[1] : "";
			m_aOrder.Clear();
			m_htPairs.Clear();
			if ( !AddPairsWF(p_sText, ref p_htPairs) ) return false;
			m_bPickList = (m_aOrder.Count > 0);
			return true;
		}

		/// <summary>
		/// Merges the values of a definition: new ones go after the others, known ones keep their
		/// data. Returns false on a definition it cannot read.
		/// </summary>
		public bool AddPairsWF(string p_sText, ref Hashtable p_htPairs)
		{
			if ( p_sText == null ) return false;
			string[] aItems = p_sText.Split(',');
			for ( int i=2; i<aItems.Length; i++ )
			{
				if ( aItems[i].Trim().Length == 0 ) continue;
				int nPos = aItems[i].IndexOf(' ');
				string sValue = (nPos == -1) ? aItems[i] : aItems[i].Substring(0, nPos);
				if ( sValue.Length == 0 || sValue.IndexOfAny("\t;".ToCharArray()) != -1 ) return false;
				if ( !m_htPairs.ContainsKey(sValue) )
				{
					m_aOrder.Add(sValue);
					m_htPairs.Add(sValue, (nPos == -1) ? "" : aItems[i].Substring(nPos+1));
				}
				string sText = m_htPairs[sValue].ToString();
				p_htPairs[sValue] = (sText.Length > 0) ? sText : sValue;
			}
			return true;
		}

		/// <summary>
		/// Adds the values of a text met in an entry, unless they are there already. With
		/// p_bSplit, a multi-valued attribute takes each comma-separated part on its own. A text
		/// that a value may not hold gets a code made from it, and is kept as its data.
		/// </summary>
		public void AddValue(string p_sText, bool p_bSplit)
		{
			string[] aTexts;
			if ( p_bSplit && m_bMultiValues ) aTexts = p_sText.Split(',');
			else aTexts = new string[] { p_sText };

			foreach ( string S in aTexts )
			{
				string sText = S.Trim();
				if ( sText.Length == 0 ) continue;
				string sValue = sText;
				string sData = "";
				if ( sText.IndexOfAny(INVALID_VALUE_CHARS.ToCharArray()) != -1 )
				{
					StringBuilder SB = new StringBuilder(sText);
					foreach ( char C in INVALID_VALUE_CHARS ) SB.Replace(C, '_');
					sValue = SB.ToString();
					SB = new StringBuilder(sText);
					foreach ( char C in INVALID_DATA_CHARS ) SB.Replace(C, ' ');
					sData = SB.ToString();
				}
				if ( m_htPairs.ContainsKey(sValue) || m_htPairs.ContainsValue(sText) ) continue;
				m_aOrder.Add(sValue);
				m_htPairs.Add(sValue, sData);
			}
		}
	}
}
