using System.Runtime.InteropServices;

namespace Lib01
{
	#region CRTFReaderContext

	// State of reader variables at a specific point in the parse
	[ComVisible(false)]
	public class RTFReaderContext
	{
	    #region Public Member Variables

		public int    m_nUCount = 0;               // Fallback count to be skipped
		public int    m_nFont	= 0;               // Current font
		public string m_sCodeset;					// Current string codeset	
		public bool   m_bInText;				// Currently reading text?

		#endregion

	    #region Constructors

		public RTFReaderContext()
		{
		}

		/// <summary>
		/// p_Obj must not be null, since Copy reads its fields directly.
		/// </summary>
		public RTFReaderContext( RTFReaderContext p_Obj)
		{
			Copy(p_Obj);
		}

		#endregion

		#region Clone Method

		// Uses the provided object to fill this object's member variables
		public void Copy( RTFReaderContext p_Obj)
		{
			// Copies every field, so both contexts change independently afterwards; sharing the
			// immutable codeset string is harmless.
			this.m_nUCount	= p_Obj.m_nUCount;
			this.m_nFont	= p_Obj.m_nFont;
			this.m_sCodeset	= p_Obj.m_sCodeset;
			this.m_bInText	= p_Obj.m_bInText;
		}

		#endregion
	}
	#endregion
}
