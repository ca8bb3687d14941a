using System.Runtime.InteropServices;

namespace Lib01
{
	#region CRTFReaderFont

	// Font Name table
	[ComVisible(false)]
	public class RTFReaderFont
	{
	    #region Public Member Variables

		public string m_sName		 = null;			// Font name
		public string m_sCodeset	 = null;			// Font codeset

		#endregion

	    #region Constructors

		public RTFReaderFont()
		{
		}

		/// <summary>
		/// p_Obj must not be null; Copy reads its fields.
		/// </summary>
		public RTFReaderFont( RTFReaderFont p_Obj)
		{
			Copy(p_Obj);
		}

		#endregion

		#region Clone Method

		// Uses the provided object to fill this object's member variables
		public void Copy( RTFReaderFont p_Obj)
		{
			// Both fields stay null until set, and copies share the immutable strings.
			this.m_sName		= p_Obj.m_sName;
			this.m_sCodeset		= p_Obj.m_sCodeset;
		}

		#endregion
	}
	#endregion
}
