using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace Olifant
{
	[ComVisible(false)]
	public class ColumnExInfo
	{
		public int m_nPercent;
		public bool m_bShow;
		public bool m_bDisplay1;
		public bool m_bDisplay2;
		public bool m_bSearch;
		public string m_sDescription;
		public string m_sMappingName;
		public bool m_bReadOnly;
		public int m_nWidth;
		/// <summary>
		/// Defaults are shown, in display 1 only, not searched, editable and 100 wide.
		/// </summary>
		public ColumnExInfo()
		{
			m_nPercent = 0;
			m_bShow = true;
			m_bDisplay1 = true;
			m_bDisplay2 = false;
			m_bSearch = false;
			m_sMappingName = "";
			m_bReadOnly = false;
			m_nWidth = 100;	
		}
		public ColumnExInfo(DataGridTextBoxColumnEx p_Obj)
		{
			m_nPercent = p_Obj.m_nPercent;
			m_bShow = p_Obj.m_bShow;
			m_bDisplay1 = p_Obj.m_bDisplay1;
			m_bDisplay2 = p_Obj.m_bDisplay2;
			m_bSearch = p_Obj.m_bSearch;
			m_sMappingName = p_Obj.MappingName;
			m_bReadOnly = p_Obj.ReadOnly;
			m_nWidth = p_Obj.Width;
		}
		/// <summary>
		/// Overwrites the column's mapping name, read-only flag and width as well as its custom
		/// flags.
		/// </summary>
		public void CopyTo(ref DataGridTextBoxColumnEx p_Obj)
		{
			p_Obj.m_nPercent = m_nPercent;
			p_Obj.m_bShow = m_bShow;
			p_Obj.m_bDisplay1 = m_bDisplay1;
			p_Obj.m_bDisplay2 = m_bDisplay2;
			p_Obj.m_bSearch = m_bSearch;
			p_Obj.MappingName = m_sMappingName;
			p_Obj.ReadOnly = m_bReadOnly;
			p_Obj.Width = m_nWidth;
		}
		public override string ToString()
		{
			return m_sMappingName;
		}
	}


	public class DataGridTextBoxColumnEx : DataGridTextBoxColumn
	{
		// Starts of the defined attributes.
		public const int FIRSTATTRIBUTE = 9;
		// Start of the mapping percentage. Relative size
		public int m_nPercent;
		// m_bShow is if the field should be shown in the mainview least.
		public bool m_bShow;
		public bool m_bDisplay1;
		public bool m_bDisplay2;
		// Should it be auto search matched.
		public bool m_bSearch;
		// Description.
		public string m_sDescription;
		// Should the field be exported
		public bool m_bExport;
		// What field it is (tmMailData). FIRSTATTRIBUTE or higher Indicates a dynamic attribute.
		public int m_nField;
		public DataGridTextBoxColumnEx() : base()
		{
			// Zero is below FIRSTATTRIBUTE, so a new column counts as a fixed field, not a dynamic
			// attribute.
			m_nField = 0;
			m_nPercent = 0;
			m_bShow = true;
			m_bDisplay1 = true;
			m_bDisplay2 = false;
			m_bSearch = false;
			m_bExport = false;
		}
		public override string ToString()
		{
			return this.MappingName;
		}
	}
}
