using System;
using System.Collections;
using System.Runtime.InteropServices;
using Lib01;

namespace Olifant
{
	/// <summary>
	/// Message types that WFTransformer passes to the log: the values of Lib01.Fb.
	/// </summary>
	[ComVisible(false)]
	public class MsgType
	{
		public const int Error = Fb.ERROR;
		public const int Warning = Fb.WARNING;
		public const int Information = Fb.INFO;
		public const int Progression = Fb.PROGRESS;
	}

	/// <summary>
	/// The formats a document is read from or written to: the values of TMDocument's TMFORMAT_.
	/// </summary>
	[ComVisible(false)]
	public class ExportTo
	{
		public const int OLF = TMDocument.TMFORMAT_OLIFANT;
		public const int TMX = TMDocument.TMFORMAT_TMX;
		public const int WORDFAST_TM = TMDocument.TMFORMAT_WF;
		public const int TRADOS_TXT_TM = TMDocument.TMFORMAT_TWBTXT;
		public const int TRADOS_TM = TMDocument.TMFORMAT_TMX_1_1;
	}

	[ComVisible(false)]
	public class ReadingOptions
	{
		// What an import does with the flags of its entries. The form and the document name the
		// same three choices.
		public const int FLAG_KEEP = 0;
		public const int FLAG_ALWAYS = 1;
		public const int FLAG_NEVER = 2;
		public const int FLAG_PRESERVED = FLAG_KEEP;
		public const int FLAG_IMPORTED = FLAG_ALWAYS;
		public const int FLAG_UNFLAG_ALL = FLAG_NEVER;

		public string m_sSrcLang = "en-US";
		public string m_sTrgLang = "fr-FR";
		public bool m_bAutoLanguages = true;
		public bool m_bRegionSensitive = false;
		public string m_sEncoding = "windows-1252";
		public float m_fTimeDifference = 0;
		public int m_nFlagEntries = FLAG_KEEP;
		public bool m_bCheckInvalidChars = false;
	}

	[ComVisible(false)]
	public class TWBOptions
	{
		public string m_sEncoding = "windows-1252";
		public float m_fTimeDifference = 0;
	}

	[ComVisible(false)]
	public class WFOptions : TWBOptions
	{
	}

	[ComVisible(false)]
	public class WFGlosOptions
	{
		public string m_sEncoding = "utf-16";
		public bool m_bNoEscape = true;
		public string m_sCommentField = "";
	}

	/// <summary>
	/// The writing options dialog of the Trados text TM, for a Wordfast TM.
	/// </summary>
	[ComVisible(false)]
	public class WFWritingForm : TWBWritingForm
	{
		public WFWritingForm()
		{
			this.Text = "Writing Options - Wordfast TM";
		}

		public void GetData(ref WFOptions p_Data)
		{
			GetData((TWBOptions)p_Data);
		}
	}
}
