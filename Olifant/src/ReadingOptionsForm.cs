/*
 * Shows the reading options for a document being opened or imported and lets the user edit them.
 * The caller builds the form, calls SetData with the format, the detected encoding, the import
 * flag, a ReadingOptions object and the current languages, shows the dialog, and then calls
 * GetData to copy the edited values back into the same ReadingOptions. The format code decides
 * which groups are usable: language and invalid-character settings apply to TMX and Trados TM,
 * while encoding and time difference apply to Wordfast and Trados text. While auto-detection is
 * ticked, the edit boxes show a placeholder and the typed languages are kept in fields until it is
 * unticked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Olifant
{
	//*********************************************************************
	// This class is a form that helps display and change the reading
	// options before reading a document
	//*********************************************************************
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ReadingOptionsForm : System.Windows.Forms.Form
	{
		// Check if we imported or simply opened the doc
		private string m_sSrcLang;
		/// <summary>
		/// Together with m_sSrcLang, holds the languages typed in the edit boxes while those boxes
		/// show the auto-detect placeholder, so DisplayAutoLanguages can put them back when the box
		/// is unticked.
		/// </summary>
		private string m_sTrgLang;
		/// <summary>
		/// One of the ExportTo format constants; SetData stores it and GetData uses it to decide
		/// which controls to read back, so SetData must run first.
		/// </summary>
		private int m_nFormat;
		/// <summary>
		/// True when importing; the languages then come from the file, so SetData locks the
		/// language boxes and GetData does not read them back.
		/// </summary>
		private bool m_bImport;

		private System.Windows.Forms.Panel m_pnlButtons;
		private System.Windows.Forms.Button m_btHelp;
		private System.Windows.Forms.Button m_btCancel;
		private System.Windows.Forms.Button m_btOK;
		private System.Windows.Forms.CheckBox m_chkIgnoreRegion;
		private System.Windows.Forms.Label m_stTargetLabel;
		private System.Windows.Forms.TextBox m_edSource;
		private System.Windows.Forms.Label m_stSourceLabel;
		private System.Windows.Forms.TextBox m_edTarget;
		private System.Windows.Forms.GroupBox m_grpLanguages;
		private System.Windows.Forms.GroupBox m_grpTime;
		private System.Windows.Forms.Label m_stTimeZoneDiff;
		private System.Windows.Forms.Label m_stTimeZoneName;
		private System.Windows.Forms.Label m_stTimeZoneDiffLabel;
		private System.Windows.Forms.Label m_stTimeZoneNameLabel;
		private System.Windows.Forms.Label m_stTimeDifferenceNotes;
		private System.Windows.Forms.TextBox m_edTimeDifference;
		private System.Windows.Forms.Label m_stTimeDifference;
		private System.Windows.Forms.GroupBox m_grpEncoding;
		private System.Windows.Forms.Label m_stEncodingNotes;
		private System.Windows.Forms.ComboBox m_cbEncoding;
		private System.Windows.Forms.Label m_stEncoding;
		private System.Windows.Forms.GroupBox m_grpMiscellaneous;
		private System.Windows.Forms.CheckBox m_chkCheckInvalidChars;
		private System.Windows.Forms.CheckBox m_chkAutoLang;
		private System.Windows.Forms.Label m_stCurrentLang;
		private System.Windows.Forms.Panel m_pnlFlagEntries;
		private System.Windows.Forms.RadioButton m_rdFlag;
		private System.Windows.Forms.RadioButton m_rdUnflag;
		private System.Windows.Forms.RadioButton m_rdKeepFlag;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		//*********************************************************************
		// Constructor
		//*********************************************************************
		public ReadingOptionsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Check if daylight saving, and display proper data
			//
			if (TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now))
			{
				// The label shows the daylight name only while DateTime.Now falls inside daylight
				// saving time, otherwise the standard name.
				m_stTimeZoneName.Text = TimeZone.CurrentTimeZone.DaylightName;
			}
			else
			{
				m_stTimeZoneName.Text = TimeZone.CurrentTimeZone.StandardName;
			}

			//
			// Get local time difference
			//
			float fTime = 0;
			// The offset is in decimal hours, so minutes appear as a fraction: an offset of -5:30
			// gives -5.5 and displays "UTC -05.50", while +1:00 displays "UTC +01.00". The "+" is
			// added by hand because the format string prints only the minus sign.
			fTime += (float)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalHours;
			m_stTimeZoneDiff.Text = string.Format("UTC {0}{1:00.00}",
				fTime < 0 ? "" : "+", fTime);
		}

		//*********************************************************************
		// Method: SetData
		// Parameters:
		//		-in p_nFormat: This indicates the import format
		//		-in p_sEncoding: The encoding found in the file
		//		-in p_bImport: True if the file is imported
		//		-in p_Data: The data to be used in the dialog
		//		-in p_sSrcLang: The current source language
		//		-in p_sTrgLang: The current target language
		// Description: This function sets up the data to be shown in the
		// dialog box
		//*********************************************************************
		public void SetData(
			int p_nFormat,
			string p_sEncoding,
			bool p_bImport,
			ReadingOptions p_Data,
			string p_sSrcLang,
			string p_sTrgLang)
		{
			// Both values are kept for GetData, which reads the controls according to the same
			// format and import flag.
			m_nFormat = p_nFormat;
			m_bImport = p_bImport;

			// Check if we're importing or simply opening a file
			if (m_bImport)
			{
				// Appended to the "Reading Options - " title from InitializeComponent, giving for
				// example "Reading Options - Importing TMX Document".
				this.Text += "Importing ";
			}
			else
			{
				this.Text += " Opening ";
			}

			// Check the import format
			switch (m_nFormat)
			{
				// A format code not listed here adds no document name to the title.
				case ExportTo.OLF:
					this.Text += "Olifant Document";
					break;
				case ExportTo.TMX:
				case ExportTo.TRADOS_TM:
					this.Text += "TMX Document";
					break;
				case ExportTo.WORDFAST_TM:
					this.Text += "Wordfast TM";
					break;
				case ExportTo.TRADOS_TXT_TM:
					this.Text += "Trados Text TM";
					break;
			}

			// Set the languages depending on the case
			m_sSrcLang = p_sSrcLang;
			m_sTrgLang = p_sTrgLang;

			// For an import, the edit boxes are filled and disabled, and the auto-detect box is
			// hidden so the note label placed at the same position shows instead.
			if (m_bImport)
			{
				// If we're importing, force the languages, since
				// we've got the file's language information
				m_edSource.Text = p_sSrcLang;
				m_edTarget.Text = p_sTrgLang;
				m_edSource.Enabled = false;
				m_stSourceLabel.Enabled = false;
				m_edTarget.Enabled = false;
				m_stTargetLabel.Enabled = false;
				m_chkAutoLang.Visible = false;
				m_stCurrentLang.Visible = true;
			}
			else if ((m_nFormat == ExportTo.TMX) || (m_nFormat == ExportTo.TRADOS_TM))
			{
				m_edSource.Text = p_sSrcLang;
				m_edTarget.Text = p_sTrgLang;
				m_chkIgnoreRegion.Checked = !p_Data.m_bRegionSensitive;
				// Changing Checked raises CheckedChanged, which runs DisplayAutoLanguages. That
				// saves the edit texts set just above into m_sSrcLang and m_sTrgLang before they
				// are replaced, so the texts must be set first. Setting the value the box already
				// has raises nothing, so the unticked case is displayed here.
				m_chkAutoLang.Checked = p_Data.m_bAutoLanguages;
				if (!m_chkAutoLang.Checked) DisplayAutoLanguages(false);
			}
			else
			{
				// If we're opening, the descriptor and header
				// will always define source and language ---
				// there's no point in setting them up
				m_edSource.Text = "<Auto-detected>";
				// For other formats being opened, the placeholders are shown and the whole
				// language group is disabled, so these settings cannot be edited.
				m_edTarget.Text = "<Auto-detected>";
				m_chkAutoLang.Checked = true;
				m_grpLanguages.Enabled = false;
			}

			// Set up Encodings
			switch (m_nFormat)
			{
				case ExportTo.OLF:
				case ExportTo.TMX:
				case ExportTo.TRADOS_TM:
					m_cbEncoding.Text = "<Not Applicable>";
					m_grpEncoding.Enabled = false;
					break;
				case ExportTo.WORDFAST_TM:
				case ExportTo.TRADOS_TXT_TM:
					// A detected encoding that begins with "utf" in any case, such as "UTF-8", is
					// shown and locked. Otherwise the saved option is shown and the combo box
					// stays editable. p_sEncoding must not be null for these two formats.
					if (p_sEncoding.ToLower().IndexOf("utf") == 0)
					{
						// We imported, so the data in the file
						// has passed an encoding
						m_cbEncoding.Text = p_sEncoding;
						m_cbEncoding.Enabled = false;
					}
					else if (p_Data.m_sEncoding.ToLower().IndexOf("utf") == 0)
					{
						// If the user wants to actually start
						// with a UTF encoding, we go with that
						m_cbEncoding.Text = p_Data.m_sEncoding;
					}
					else
					{
						m_cbEncoding.Text = p_Data.m_sEncoding;
					}
					break;
			}

			// Set up time differences
			switch (m_nFormat)
			{
				case ExportTo.OLF:
				case ExportTo.TMX:
				case ExportTo.TRADOS_TM:
					// Disabling the group also makes m_edTimeDifference.Enabled report false,
					// which is how GetData knows to skip parsing "<N/A>".
					m_edTimeDifference.Text = "<N/A>";
					m_grpTime.Enabled = false;
					break;
				case ExportTo.WORDFAST_TM:
				case ExportTo.TRADOS_TXT_TM:
					// Written with the current culture, the same culture float.Parse uses in
					// GetData, so a value such as 1.5 reads back unchanged.
					m_edTimeDifference.Text = p_Data.m_fTimeDifference.ToString();
					break;
			}

			// Set up the miscellaneous options
			if (m_bImport)
			{
				// At most one button matches. If m_nFlagEntries equals none of the three
				// constants, no button is checked and GetData falls back to FLAG_KEEP.
				m_rdFlag.Checked = p_Data.m_nFlagEntries == ReadingOptions.FLAG_ALWAYS;
				m_rdUnflag.Checked = p_Data.m_nFlagEntries == ReadingOptions.FLAG_NEVER;
				m_rdKeepFlag.Checked = p_Data.m_nFlagEntries == ReadingOptions.FLAG_KEEP;
			}
			else
			{
				// When opening, flags are kept and the panel is locked; GetData then leaves
				// m_nFlagEntries untouched.
				m_rdKeepFlag.Checked = true;
				m_pnlFlagEntries.Enabled = false;
			}

			if ((m_nFormat == ExportTo.TMX) || (m_nFormat == ExportTo.TRADOS_TM))
			{
				m_chkCheckInvalidChars.Checked = p_Data.m_bCheckInvalidChars;
			}
			else
			{
				m_chkCheckInvalidChars.Enabled = false;
			}
		}

		//*********************************************************************
		// Method: GetData
		// Parameters:
		//		-out p_data: The data to be used by the caller
		// Description: This method gets the data back from the form once all
		// is set
		//*********************************************************************
		public void GetData(ref ReadingOptions p_Data)
		{
			// We only read the languages if we are opening the file;
			// if we are importing, the languages have been set by the reading
			// process. We use this when adding the file to the MRU list
			if (!m_bImport)
			{
				// The languages are copied only when auto-detection is off. When it is on, p_Data
				// keeps its previous languages, so the placeholder text is never stored.
				if ((m_nFormat == ExportTo.TMX) || (m_nFormat == ExportTo.TRADOS_TM))
				{
					if (m_chkAutoLang.Checked == false)
					{
						p_Data.m_sSrcLang = m_edSource.Text;
						p_Data.m_sTrgLang = m_edTarget.Text;
					}
					p_Data.m_bRegionSensitive = !m_chkIgnoreRegion.Checked;
					p_Data.m_bAutoLanguages = m_chkAutoLang.Checked;
				}
				else
				{
					// Only the display is reset here; p_Data's language fields are not written for
					// these formats.
					m_edSource.Text = "<Auto-detected>";
					m_edTarget.Text = "<Auto-detected>";
					m_chkAutoLang.Checked = true;
					m_grpLanguages.Enabled = false;
				}
			}

			// Check the encoding
			switch (m_nFormat)
			{
				case ExportTo.WORDFAST_TM:
				case ExportTo.TRADOS_TXT_TM:
					// The combo text is copied as typed, so a name not in the list is passed on
					// unchecked.
					p_Data.m_sEncoding = m_cbEncoding.Text;
					break;
				case ExportTo.OLF:
				case ExportTo.TMX:
				case ExportTo.TRADOS_TM:
				default:
					break;
			}

			// Convert TimeDifference to float if it's enabled
			if (m_edTimeDifference.Enabled)
			{
				// Because Enabled is false whenever the time group is disabled, only Wordfast and
				// Trados text formats reach this parse.
				try
				{
					// Input such as "abc" throws, a message is shown and the earlier
					// m_fTimeDifference is kept; GetData goes on and still writes the remaining
					// options.
					p_Data.m_fTimeDifference = float.Parse(m_edTimeDifference.Text);
				}
				catch
				{
					// Use nothing, as p_data.m_fTimeDifference hasn't been changed ---
					// we caught a format exception
					MessageBox.Show("Error: Invalid time difference value.",
						Application.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
			}

			// Set up the miscellaneous options
			if (m_bImport)
			{
				// Maps the radio buttons back to the constants; if none is checked, FLAG_KEEP is
				// the result.
				if (m_rdFlag.Checked == true)
				{
					p_Data.m_nFlagEntries = ReadingOptions.FLAG_ALWAYS;
				}
				else if (m_rdUnflag.Checked == true)
				{
					p_Data.m_nFlagEntries = ReadingOptions.FLAG_NEVER;
				}
				else
				{
					p_Data.m_nFlagEntries = ReadingOptions.FLAG_KEEP;
				}
			}

			if ((m_nFormat == ExportTo.TMX) || (m_nFormat == ExportTo.TRADOS_TM))
			{
				// Written only for the formats where SetData left the box enabled and filled.
				p_Data.m_bCheckInvalidChars = m_chkCheckInvalidChars.Checked;
			}
		}

		//*********************************************************************
		// Method: DisplayAutoLanguages
		// Parameters:
		//		-in p_bMove: TRUE if we need to move the focus
		// Description: This method updates the display according to the status
		// of autolanguages
		//*********************************************************************
		private void DisplayAutoLanguages(bool p_bMove)
		{
			// When ticked, the current edit texts are saved to the fields before the placeholder
			// overwrites them; when unticked, the saved texts are restored. Swapping this order
			// would lose the typed languages.
			bool bAutoLang = m_chkAutoLang.Checked;
			m_edSource.Enabled = !bAutoLang;
			m_edTarget.Enabled = !bAutoLang;

			if (bAutoLang)
			{
				m_sSrcLang = m_edSource.Text;
				m_edSource.Text = "<Auto-detected>";
				m_sTrgLang = m_edTarget.Text;
				m_edTarget.Text = "<Auto-detected>";
			}
			else
			{
				m_edSource.Text = m_sSrcLang;
				m_edTarget.Text = m_sTrgLang;
				// Focus moves only when the handler calls this with true after a user toggle, not
				// when SetData calls it with false.
				if (p_bMove)
					m_edSource.Focus();
			}
		}

		//*********************************************************************
		// Clean up any resources being used.
		//*********************************************************************
		protected override void Dispose( bool disposing )
		{
			// The designer components are released only on an explicit Dispose, not from the
			// finalizer path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ReadingOptionsForm));
			this.m_pnlButtons = new System.Windows.Forms.Panel();
			this.m_btHelp = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_chkIgnoreRegion = new System.Windows.Forms.CheckBox();
			this.m_stTargetLabel = new System.Windows.Forms.Label();
			this.m_edSource = new System.Windows.Forms.TextBox();
			this.m_stSourceLabel = new System.Windows.Forms.Label();
			this.m_edTarget = new System.Windows.Forms.TextBox();
			this.m_grpLanguages = new System.Windows.Forms.GroupBox();
			this.m_stCurrentLang = new System.Windows.Forms.Label();
			this.m_chkAutoLang = new System.Windows.Forms.CheckBox();
			this.m_grpTime = new System.Windows.Forms.GroupBox();
			this.m_stTimeZoneDiff = new System.Windows.Forms.Label();
			this.m_stTimeZoneName = new System.Windows.Forms.Label();
			this.m_stTimeZoneDiffLabel = new System.Windows.Forms.Label();
			this.m_stTimeZoneNameLabel = new System.Windows.Forms.Label();
			this.m_stTimeDifferenceNotes = new System.Windows.Forms.Label();
			this.m_edTimeDifference = new System.Windows.Forms.TextBox();
			this.m_stTimeDifference = new System.Windows.Forms.Label();
			this.m_grpEncoding = new System.Windows.Forms.GroupBox();
			this.m_stEncodingNotes = new System.Windows.Forms.Label();
			this.m_cbEncoding = new System.Windows.Forms.ComboBox();
			this.m_stEncoding = new System.Windows.Forms.Label();
			this.m_grpMiscellaneous = new System.Windows.Forms.GroupBox();
			this.m_pnlFlagEntries = new System.Windows.Forms.Panel();
			this.m_rdKeepFlag = new System.Windows.Forms.RadioButton();
			this.m_rdUnflag = new System.Windows.Forms.RadioButton();
			this.m_rdFlag = new System.Windows.Forms.RadioButton();
			this.m_chkCheckInvalidChars = new System.Windows.Forms.CheckBox();
			this.m_pnlButtons.SuspendLayout();
			this.m_grpLanguages.SuspendLayout();
			this.m_grpTime.SuspendLayout();
			this.m_grpEncoding.SuspendLayout();
			this.m_grpMiscellaneous.SuspendLayout();
			this.m_pnlFlagEntries.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_pnlButtons
			// 
			this.m_pnlButtons.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.m_pnlButtons.Controls.Add(this.m_btHelp);
			this.m_pnlButtons.Controls.Add(this.m_btCancel);
			this.m_pnlButtons.Controls.Add(this.m_btOK);
			this.m_pnlButtons.Location = new System.Drawing.Point(260, 356);
			this.m_pnlButtons.Name = "m_pnlButtons";
			this.m_pnlButtons.Size = new System.Drawing.Size(236, 28);
			this.m_pnlButtons.TabIndex = 4;
			// 
			// m_btHelp
			// 
			this.m_btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btHelp.Location = new System.Drawing.Point(160, 0);
			this.m_btHelp.Name = "m_btHelp";
			this.m_btHelp.Size = new System.Drawing.Size(76, 24);
			this.m_btHelp.TabIndex = 2;
			this.m_btHelp.Text = "Help";
			this.m_btHelp.Click += new System.EventHandler(this.m_btHelp_Click);
			// 
			// m_btCancel
			// 
			this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btCancel.Location = new System.Drawing.Point(80, 0);
			this.m_btCancel.Name = "m_btCancel";
			this.m_btCancel.Size = new System.Drawing.Size(76, 24);
			this.m_btCancel.TabIndex = 1;
			this.m_btCancel.Text = "Cancel";
			// 
			// m_btOK
			// 
			this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btOK.Location = new System.Drawing.Point(0, 0);
			this.m_btOK.Name = "m_btOK";
			this.m_btOK.Size = new System.Drawing.Size(76, 24);
			this.m_btOK.TabIndex = 0;
			this.m_btOK.Text = "OK";
			// 
			// m_chkIgnoreRegion
			// 
			this.m_chkIgnoreRegion.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkIgnoreRegion.Location = new System.Drawing.Point(236, 40);
			this.m_chkIgnoreRegion.Name = "m_chkIgnoreRegion";
			this.m_chkIgnoreRegion.Size = new System.Drawing.Size(144, 16);
			this.m_chkIgnoreRegion.TabIndex = 5;
			this.m_chkIgnoreRegion.Text = "&Ignore sub-language";
			// 
			// m_stTargetLabel
			// 
			this.m_stTargetLabel.Location = new System.Drawing.Point(8, 44);
			this.m_stTargetLabel.Name = "m_stTargetLabel";
			this.m_stTargetLabel.Size = new System.Drawing.Size(60, 16);
			this.m_stTargetLabel.TabIndex = 2;
			this.m_stTargetLabel.Text = "&Target:";
			// 
			// m_edSource
			// 
			this.m_edSource.Enabled = false;
			this.m_edSource.Location = new System.Drawing.Point(68, 20);
			this.m_edSource.Name = "m_edSource";
			this.m_edSource.Size = new System.Drawing.Size(140, 20);
			this.m_edSource.TabIndex = 1;
			this.m_edSource.Text = "";
			// 
			// m_stSourceLabel
			// 
			this.m_stSourceLabel.Location = new System.Drawing.Point(8, 20);
			this.m_stSourceLabel.Name = "m_stSourceLabel";
			this.m_stSourceLabel.Size = new System.Drawing.Size(60, 16);
			this.m_stSourceLabel.TabIndex = 0;
			this.m_stSourceLabel.Text = "&Source:";
			// 
			// m_edTarget
			// 
			this.m_edTarget.Enabled = false;
			this.m_edTarget.Location = new System.Drawing.Point(68, 44);
			this.m_edTarget.Name = "m_edTarget";
			this.m_edTarget.Size = new System.Drawing.Size(140, 20);
			this.m_edTarget.TabIndex = 3;
			this.m_edTarget.Text = "";
			// 
			// m_grpLanguages
			// 
			this.m_grpLanguages.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.m_grpLanguages.Controls.Add(this.m_stCurrentLang);
			this.m_grpLanguages.Controls.Add(this.m_chkAutoLang);
			this.m_grpLanguages.Controls.Add(this.m_edTarget);
			this.m_grpLanguages.Controls.Add(this.m_stTargetLabel);
			this.m_grpLanguages.Controls.Add(this.m_stSourceLabel);
			this.m_grpLanguages.Controls.Add(this.m_edSource);
			this.m_grpLanguages.Controls.Add(this.m_chkIgnoreRegion);
			this.m_grpLanguages.Location = new System.Drawing.Point(8, 8);
			this.m_grpLanguages.Name = "m_grpLanguages";
			this.m_grpLanguages.Size = new System.Drawing.Size(496, 72);
			this.m_grpLanguages.TabIndex = 0;
			this.m_grpLanguages.TabStop = false;
			this.m_grpLanguages.Text = "Languages";
			// 
			// m_stCurrentLang
			// 
			this.m_stCurrentLang.Location = new System.Drawing.Point(236, 20);
			this.m_stCurrentLang.Name = "m_stCurrentLang";
			this.m_stCurrentLang.Size = new System.Drawing.Size(252, 16);
			this.m_stCurrentLang.TabIndex = 6;
			this.m_stCurrentLang.Text = "The source and target languages are already set";
			this.m_stCurrentLang.Visible = false;
			// 
			// m_chkAutoLang
			// 
			this.m_chkAutoLang.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkAutoLang.Location = new System.Drawing.Point(236, 20);
			this.m_chkAutoLang.Name = "m_chkAutoLang";
			this.m_chkAutoLang.Size = new System.Drawing.Size(188, 16);
			this.m_chkAutoLang.TabIndex = 4;
			this.m_chkAutoLang.Text = "&Auto-detect the languages";
			this.m_chkAutoLang.CheckedChanged += new System.EventHandler(this.m_chkAutoLang_CheckedChanged);
			// 
			// m_grpTime
			// 
			this.m_grpTime.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.m_grpTime.Controls.Add(this.m_stTimeZoneDiff);
			this.m_grpTime.Controls.Add(this.m_stTimeZoneName);
			this.m_grpTime.Controls.Add(this.m_stTimeZoneDiffLabel);
			this.m_grpTime.Controls.Add(this.m_stTimeZoneNameLabel);
			this.m_grpTime.Controls.Add(this.m_stTimeDifferenceNotes);
			this.m_grpTime.Controls.Add(this.m_edTimeDifference);
			this.m_grpTime.Controls.Add(this.m_stTimeDifference);
			this.m_grpTime.Location = new System.Drawing.Point(8, 172);
			this.m_grpTime.Name = "m_grpTime";
			this.m_grpTime.Size = new System.Drawing.Size(496, 92);
			this.m_grpTime.TabIndex = 2;
			this.m_grpTime.TabStop = false;
			this.m_grpTime.Text = "Time";
			// 
			// m_stTimeZoneDiff
			// 
			this.m_stTimeZoneDiff.Location = new System.Drawing.Point(180, 68);
			this.m_stTimeZoneDiff.Name = "m_stTimeZoneDiff";
			this.m_stTimeZoneDiff.Size = new System.Drawing.Size(192, 16);
			this.m_stTimeZoneDiff.TabIndex = 6;
			// 
			// m_stTimeZoneName
			// 
			this.m_stTimeZoneName.Location = new System.Drawing.Point(180, 52);
			this.m_stTimeZoneName.Name = "m_stTimeZoneName";
			this.m_stTimeZoneName.Size = new System.Drawing.Size(308, 16);
			this.m_stTimeZoneName.TabIndex = 4;
			// 
			// m_stTimeZoneDiffLabel
			// 
			this.m_stTimeZoneDiffLabel.Location = new System.Drawing.Point(8, 68);
			this.m_stTimeZoneDiffLabel.Name = "m_stTimeZoneDiffLabel";
			this.m_stTimeZoneDiffLabel.Size = new System.Drawing.Size(168, 16);
			this.m_stTimeZoneDiffLabel.TabIndex = 5;
			this.m_stTimeZoneDiffLabel.Text = "Which corresponds to:";
			// 
			// m_stTimeZoneNameLabel
			// 
			this.m_stTimeZoneNameLabel.Location = new System.Drawing.Point(8, 52);
			this.m_stTimeZoneNameLabel.Name = "m_stTimeZoneNameLabel";
			this.m_stTimeZoneNameLabel.Size = new System.Drawing.Size(168, 16);
			this.m_stTimeZoneNameLabel.TabIndex = 3;
			this.m_stTimeZoneNameLabel.Text = "This computer is currently using:";
			// 
			// m_stTimeDifferenceNotes
			// 
			this.m_stTimeDifferenceNotes.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.m_stTimeDifferenceNotes.Location = new System.Drawing.Point(180, 16);
			this.m_stTimeDifferenceNotes.Name = "m_stTimeDifferenceNotes";
			this.m_stTimeDifferenceNotes.Size = new System.Drawing.Size(308, 32);
			this.m_stTimeDifferenceNotes.TabIndex = 2;
			this.m_stTimeDifferenceNotes.Text = "Enter the time difference between the local time used in the translation memory" +
				" and the UTC time.";
			// 
			// m_edTimeDifference
			// 
			this.m_edTimeDifference.Location = new System.Drawing.Point(104, 16);
			this.m_edTimeDifference.Name = "m_edTimeDifference";
			this.m_edTimeDifference.Size = new System.Drawing.Size(64, 20);
			this.m_edTimeDifference.TabIndex = 1;
			this.m_edTimeDifference.Text = "";
			// 
			// m_stTimeDifference
			// 
			this.m_stTimeDifference.Location = new System.Drawing.Point(8, 20);
			this.m_stTimeDifference.Name = "m_stTimeDifference";
			this.m_stTimeDifference.Size = new System.Drawing.Size(92, 16);
			this.m_stTimeDifference.TabIndex = 0;
			this.m_stTimeDifference.Text = "Time &difference:";
			// 
			// m_grpEncoding
			// 
			this.m_grpEncoding.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.m_grpEncoding.Controls.Add(this.m_stEncodingNotes);
			this.m_grpEncoding.Controls.Add(this.m_cbEncoding);
			this.m_grpEncoding.Controls.Add(this.m_stEncoding);
			this.m_grpEncoding.Location = new System.Drawing.Point(8, 84);
			this.m_grpEncoding.Name = "m_grpEncoding";
			this.m_grpEncoding.Size = new System.Drawing.Size(496, 84);
			this.m_grpEncoding.TabIndex = 1;
			this.m_grpEncoding.TabStop = false;
			this.m_grpEncoding.Text = "Encoding";
			// 
			// m_stEncodingNotes
			// 
			this.m_stEncodingNotes.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.m_stEncodingNotes.Location = new System.Drawing.Point(8, 44);
			this.m_stEncodingNotes.Name = "m_stEncodingNotes";
			this.m_stEncodingNotes.Size = new System.Drawing.Size(480, 32);
			this.m_stEncodingNotes.TabIndex = 2;
			this.m_stEncodingNotes.Text = "Enter the name of the encoding of the translation memory file. Documents encoded" +
				" in UTF-16 (Unicode), as well as in UTF-8 with a Byte-Order-Mark, are recognized" +
				" automatically.";
			// 
			// m_cbEncoding
			// 
			this.m_cbEncoding.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.m_cbEncoding.IntegralHeight = false;
			this.m_cbEncoding.Items.AddRange(new object[] {
															  "UTF-16",
															  "UTF-8",
															  "windows-1250",
															  "windows-1251",
															  "windows-1252",
															  "windows-1253",
															  "windows-1254",
															  "windows-1255",
															  "windows-1256",
															  "windows-1257",
															  "windows-1258",
															  "Johab",
															  "macintosh",
															  "x-mac-japanese",
															  "x-mac-chinesetrad",
															  "x-mac-korean",
															  "x-mac-arabic",
															  "x-mac-hebrew",
															  "x-mac-greek",
															  "x-mac-cyrillic",
															  "x-mac-chinesesimp",
															  "x-mac-romanian",
															  "x-mac-ukrainian",
															  "x-mac-thai",
															  "x-mac-ce",
															  "x-mac-icelandic",
															  "x-mac-turkish",
															  "x-mac-croatian",
															  "x-Chinese-CNS",
															  "windows-874",
															  "cp875",
															  "shift_jis",
															  "gb2312",
															  "ks_c_5601-1987",
															  "big5"});
			this.m_cbEncoding.Location = new System.Drawing.Point(104, 16);
			this.m_cbEncoding.Name = "m_cbEncoding";
			this.m_cbEncoding.Size = new System.Drawing.Size(384, 21);
			this.m_cbEncoding.TabIndex = 1;
			// 
			// m_stEncoding
			// 
			this.m_stEncoding.Location = new System.Drawing.Point(8, 20);
			this.m_stEncoding.Name = "m_stEncoding";
			this.m_stEncoding.Size = new System.Drawing.Size(92, 16);
			this.m_stEncoding.TabIndex = 0;
			this.m_stEncoding.Text = "Input &encoding:";
			// 
			// m_grpMiscellaneous
			// 
			this.m_grpMiscellaneous.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.m_grpMiscellaneous.Controls.Add(this.m_pnlFlagEntries);
			this.m_grpMiscellaneous.Controls.Add(this.m_chkCheckInvalidChars);
			this.m_grpMiscellaneous.Location = new System.Drawing.Point(8, 268);
			this.m_grpMiscellaneous.Name = "m_grpMiscellaneous";
			this.m_grpMiscellaneous.Size = new System.Drawing.Size(496, 80);
			this.m_grpMiscellaneous.TabIndex = 3;
			this.m_grpMiscellaneous.TabStop = false;
			this.m_grpMiscellaneous.Text = "Miscellaneous";
			// 
			// m_pnlFlagEntries
			// 
			this.m_pnlFlagEntries.Controls.Add(this.m_rdKeepFlag);
			this.m_pnlFlagEntries.Controls.Add(this.m_rdUnflag);
			this.m_pnlFlagEntries.Controls.Add(this.m_rdFlag);
			this.m_pnlFlagEntries.Location = new System.Drawing.Point(8, 20);
			this.m_pnlFlagEntries.Name = "m_pnlFlagEntries";
			this.m_pnlFlagEntries.Size = new System.Drawing.Size(256, 56);
			this.m_pnlFlagEntries.TabIndex = 0;
			// 
			// m_rdKeepFlag
			// 
			this.m_rdKeepFlag.Location = new System.Drawing.Point(0, 40);
			this.m_rdKeepFlag.Name = "m_rdKeepFlag";
			this.m_rdKeepFlag.Size = new System.Drawing.Size(244, 16);
			this.m_rdKeepFlag.TabIndex = 2;
			this.m_rdKeepFlag.Text = "&Keep flags as they are in the imported file";
			// 
			// m_rdUnflag
			// 
			this.m_rdUnflag.Location = new System.Drawing.Point(0, 20);
			this.m_rdUnflag.Name = "m_rdUnflag";
			this.m_rdUnflag.Size = new System.Drawing.Size(164, 16);
			this.m_rdUnflag.TabIndex = 1;
			this.m_rdUnflag.Text = "Do &not flag imported entries";
			// 
			// m_rdFlag
			// 
			this.m_rdFlag.Location = new System.Drawing.Point(0, 0);
			this.m_rdFlag.Name = "m_rdFlag";
			this.m_rdFlag.Size = new System.Drawing.Size(132, 16);
			this.m_rdFlag.TabIndex = 0;
			this.m_rdFlag.Text = "&Flag imported entries";
			// 
			// m_chkCheckInvalidChars
			// 
			this.m_chkCheckInvalidChars.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkCheckInvalidChars.Location = new System.Drawing.Point(284, 20);
			this.m_chkCheckInvalidChars.Name = "m_chkCheckInvalidChars";
			this.m_chkCheckInvalidChars.Size = new System.Drawing.Size(200, 36);
			this.m_chkCheckInvalidChars.TabIndex = 1;
			this.m_chkCheckInvalidChars.Text = "Sear&ch and replace invalid characters before reading";
			this.m_chkCheckInvalidChars.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// ReadingOptionsForm
			// 
			this.AcceptButton = this.m_btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_btCancel;
			this.ClientSize = new System.Drawing.Size(512, 386);
			this.Controls.Add(this.m_grpMiscellaneous);
			this.Controls.Add(this.m_grpEncoding);
			this.Controls.Add(this.m_grpTime);
			this.Controls.Add(this.m_grpLanguages);
			this.Controls.Add(this.m_pnlButtons);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(520, 420);
			this.Name = "ReadingOptionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Reading Options - ";
			this.m_pnlButtons.ResumeLayout(false);
			this.m_grpLanguages.ResumeLayout(false);
			this.m_grpTime.ResumeLayout(false);
			this.m_grpEncoding.ResumeLayout(false);
			this.m_grpMiscellaneous.ResumeLayout(false);
			this.m_pnlFlagEntries.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Events
		/// <summary>
		/// Raised by user clicks and also by the code setting Checked in SetData and GetData, so
		/// DisplayAutoLanguages runs at those points too.
		/// </summary>
		private void m_chkAutoLang_CheckedChanged(object sender, System.EventArgs e)
		{
			// Display auto-language
			DisplayAutoLanguages(true);
		}

		//*********************************************************************
		// Method: m_btHelp_Click
		// Parameters:
		//		-in sender: The object who sent the message
		//		-in e: the EventArgs
		// Description: If the dialog receives a message from the Help button,
		// we need to open the help
		//*********************************************************************
		private void m_btHelp_Click(object sender, System.EventArgs e)
		{
			// Bring up the help
			MainForm.CallHelp("ui_readingoptions.htm");
		}

		#endregion
	}
}
