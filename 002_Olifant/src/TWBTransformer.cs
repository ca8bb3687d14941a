using System;
using System.Collections;
using System.Data;

namespace Olifant
{
	/// <summary>
	/// Reads and writes the Trados text TM.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class TWBTransformer
	{
		private Lib01.ILog	m_FB = null;

		public void SetLog(Lib01.ILog p_Log)
		{
			m_FB = p_Log;
		}

		public void Load(
			string					p_sPath,
			ref ReadingOptions		p_Options,
			bool					p_bImport,
			ref TMDocument			p_TM,
			MainForm				p_Form)
		{
		}

		public bool Export(
			string					p_sPath,
			bool					p_bExport,
			System.Data.DataView	p_V,
			ArrayList				p_aFields,
			TMDocument				p_TM,
			TWBOptions				p_Options)
		{
			return false;
		}
	}
}
