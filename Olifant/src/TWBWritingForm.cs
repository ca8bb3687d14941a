/*
 * Shows a dialog for the options used when writing a file: a text encoding, a time offset from
 * UTC, and which attribute columns to export. SetData copies the option values into the controls
 * and loads the column objects into the checked list. GetData calls SaveData, which writes each
 * check state back into those same column objects, then stores the encoding and the parsed offset
 * in the options object.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace Olifant {
	//
	// Dialog for entering writing options
	//
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class TWBWritingForm : Form {
		private System.Windows.Forms.Panel m_pnlButtons;
		private System.Windows.Forms.Button m_btHelp;
		private System.Windows.Forms.Button m_btCancel;
		private System.Windows.Forms.Button m_btOK;
		private System.Windows.Forms.GroupBox m_grpMain;
		private System.Windows.Forms.Label m_stEncoding;
		private System.Windows.Forms.ComboBox m_cbEncoding;
		private System.Windows.Forms.Label m_stTimeDifference;
		private System.Windows.Forms.TextBox m_edTimeDifference;
		private System.Windows.Forms.Label m_stTimeDifferenceNotes;
		private System.Windows.Forms.Label m_stEncodingNotes;
		private System.Windows.Forms.Label m_stAttributes;
		private System.Windows.Forms.CheckedListBox m_lbAttributes;
		private System.Windows.Forms.Label m_stAttributesNotes;
		private System.ComponentModel.Container components = null;

		//
		// Constructor
		//
		public TWBWritingForm() {
			InitializeComponent();
		}

		//
		// Clean up any resources being used
		//
		protected override void Dispose(bool disposing) {
			// InitializeComponent never assigns components, so it stays null and only the base
			// disposal runs.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//
		// Set the form's data
		//
		public void SetData(TWBOptions p_Data, ArrayList p_aFields) {
			// Set the fields
			m_cbEncoding.Text = p_Data.m_sEncoding;
			// Formatted with the current culture, matching float.Parse in GetData.
			m_edTimeDifference.Text = p_Data.m_fTimeDifference.ToString();
			
			// Fill the attribute list
			m_lbAttributes.Items.Clear();
			
			// Add all the columns as attributes
			DataGridTextBoxColumnEx o;
			// The first nine fields are never listed; with nine or fewer the list stays empty.
			// Later entries must be DataGridTextBoxColumnEx or the cast throws.
			for (int i = DataGridTextBoxColumnEx.FIRSTATTRIBUTE; i < p_aFields.Count; i++) {
				o = (DataGridTextBoxColumnEx)p_aFields[i];
				// The column itself is the item, so SaveData writes the check state back into
				// these same objects.
				m_lbAttributes.Items.Add(o, o.m_bExport);
			}	
		}

		//
		// Save the form's data
		//
		public void SaveData() {
			// Get the columns to export
			DataGridTextBoxColumnEx o;
			// Every item was added by SetData, so the cast holds; if SetData never ran, the list
			// is empty and nothing changes.
			for (int i = 0; i < m_lbAttributes.Items.Count; i++) {
				o = (DataGridTextBoxColumnEx)m_lbAttributes.Items[i];
				o.m_bExport = m_lbAttributes.GetItemChecked(i);
			}
		}

		//
		// Get the form's data
		//
		public void GetData(TWBOptions p_Data) {
			// Get the field values
			try {
				// Save the form data
				SaveData();

				// The combo box uses its default editable style, so any typed name is stored,
				// including one that is not in the list.
				p_Data.m_sEncoding = m_cbEncoding.Text;
				
				// Time Difference as float
				p_Data.m_fTimeDifference = float.Parse(m_edTimeDifference.Text);
			}
			catch (Exception e) {
				// On a parse error the encoding and column choices are already stored, while the
				// time difference keeps its old value.
				MessageBox.Show (e.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// OK and Cancel set DialogResult, so clicking either closes the dialog. AcceptButton and
		/// CancelButton map Enter and Esc to them.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TWBWritingForm));
			this.m_pnlButtons = new System.Windows.Forms.Panel();
			this.m_btHelp = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_grpMain = new System.Windows.Forms.GroupBox();
			this.m_stAttributesNotes = new System.Windows.Forms.Label();
			this.m_lbAttributes = new System.Windows.Forms.CheckedListBox();
			this.m_stAttributes = new System.Windows.Forms.Label();
			this.m_stEncodingNotes = new System.Windows.Forms.Label();
			this.m_stTimeDifferenceNotes = new System.Windows.Forms.Label();
			this.m_edTimeDifference = new System.Windows.Forms.TextBox();
			this.m_stTimeDifference = new System.Windows.Forms.Label();
			this.m_cbEncoding = new System.Windows.Forms.ComboBox();
			this.m_stEncoding = new System.Windows.Forms.Label();
			this.m_pnlButtons.SuspendLayout();
			this.m_grpMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_pnlButtons
			// 
			this.m_pnlButtons.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.m_pnlButtons.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.m_btHelp,
																						this.m_btCancel,
																						this.m_btOK});
			this.m_pnlButtons.Location = new System.Drawing.Point(260, 268);
			this.m_pnlButtons.Name = "m_pnlButtons";
			this.m_pnlButtons.Size = new System.Drawing.Size(236, 28);
			this.m_pnlButtons.TabIndex = 1;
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
			// m_grpMain
			// 
			this.m_grpMain.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.m_grpMain.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.m_stAttributesNotes,
																					this.m_lbAttributes,
																					this.m_stAttributes,
																					this.m_stEncodingNotes,
																					this.m_stTimeDifferenceNotes,
																					this.m_edTimeDifference,
																					this.m_stTimeDifference,
																					this.m_cbEncoding,
																					this.m_stEncoding});
			this.m_grpMain.Location = new System.Drawing.Point(8, 4);
			this.m_grpMain.Name = "m_grpMain";
			this.m_grpMain.Size = new System.Drawing.Size(496, 256);
			this.m_grpMain.TabIndex = 0;
			this.m_grpMain.TabStop = false;
			// 
			// m_stAttributesNotes
			// 
			this.m_stAttributesNotes.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.m_stAttributesNotes.Location = new System.Drawing.Point(12, 232);
			this.m_stAttributesNotes.Name = "m_stAttributesNotes";
			this.m_stAttributesNotes.Size = new System.Drawing.Size(476, 20);
			this.m_stAttributesNotes.TabIndex = 8;
			this.m_stAttributesNotes.Text = "Select the attributes to include in the exported file.";
			// 
			// m_lbAttributes
			// 
			this.m_lbAttributes.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.m_lbAttributes.CheckOnClick = true;
			this.m_lbAttributes.IntegralHeight = false;
			this.m_lbAttributes.Location = new System.Drawing.Point(12, 164);
			this.m_lbAttributes.MultiColumn = true;
			this.m_lbAttributes.Name = "m_lbAttributes";
			this.m_lbAttributes.Size = new System.Drawing.Size(472, 64);
			this.m_lbAttributes.TabIndex = 7;
			// 
			// m_stAttributes
			// 
			this.m_stAttributes.Location = new System.Drawing.Point(12, 144);
			this.m_stAttributes.Name = "m_stAttributes";
			this.m_stAttributes.Size = new System.Drawing.Size(92, 16);
			this.m_stAttributes.TabIndex = 6;
			this.m_stAttributes.Text = "&Attributes:";
			// 
			// m_stEncodingNotes
			// 
			this.m_stEncodingNotes.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.m_stEncodingNotes.Location = new System.Drawing.Point(12, 44);
			this.m_stEncodingNotes.Name = "m_stEncodingNotes";
			this.m_stEncodingNotes.Size = new System.Drawing.Size(476, 20);
			this.m_stEncodingNotes.TabIndex = 2;
			this.m_stEncodingNotes.Text = "Enter the name of the encoding of the translation memory file.";
			// 
			// m_stTimeDifferenceNotes
			// 
			this.m_stTimeDifferenceNotes.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.m_stTimeDifferenceNotes.Location = new System.Drawing.Point(12, 100);
			this.m_stTimeDifferenceNotes.Name = "m_stTimeDifferenceNotes";
			this.m_stTimeDifferenceNotes.Size = new System.Drawing.Size(476, 32);
			this.m_stTimeDifferenceNotes.TabIndex = 5;
			this.m_stTimeDifferenceNotes.Text = "Enter the difference between UTC and the time zone for the local time used in the" +
				" translation memory.";
			// 
			// m_edTimeDifference
			// 
			this.m_edTimeDifference.Location = new System.Drawing.Point(108, 72);
			this.m_edTimeDifference.Name = "m_edTimeDifference";
			this.m_edTimeDifference.Size = new System.Drawing.Size(64, 20);
			this.m_edTimeDifference.TabIndex = 4;
			this.m_edTimeDifference.Text = "";
			// 
			// m_stTimeDifference
			// 
			this.m_stTimeDifference.Location = new System.Drawing.Point(12, 76);
			this.m_stTimeDifference.Name = "m_stTimeDifference";
			this.m_stTimeDifference.Size = new System.Drawing.Size(92, 16);
			this.m_stTimeDifference.TabIndex = 3;
			this.m_stTimeDifference.Text = "&Time difference:";
			// 
			// m_cbEncoding
			// 
			this.m_cbEncoding.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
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
			this.m_cbEncoding.Location = new System.Drawing.Point(108, 16);
			this.m_cbEncoding.Name = "m_cbEncoding";
			this.m_cbEncoding.Size = new System.Drawing.Size(380, 21);
			this.m_cbEncoding.TabIndex = 1;
			// 
			// m_stEncoding
			// 
			this.m_stEncoding.Location = new System.Drawing.Point(12, 20);
			this.m_stEncoding.Name = "m_stEncoding";
			this.m_stEncoding.Size = new System.Drawing.Size(92, 16);
			this.m_stEncoding.TabIndex = 0;
			this.m_stEncoding.Text = "&Encoding:";
			// 
			// TWBWritingForm
			// 
			this.AcceptButton = this.m_btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_btCancel;
			this.ClientSize = new System.Drawing.Size(512, 298);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.m_grpMain,
																		  this.m_pnlButtons});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(480, 320);
			this.Name = "TWBWritingForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Writing Options - Trados Text TM";
			this.m_pnlButtons.ResumeLayout(false);
			this.m_grpMain.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Help has no DialogResult, so the dialog stays open while help is shown.
		/// </summary>
		private void m_btHelp_Click(object sender, System.EventArgs e) {
			// Show the help
			MainForm.CallHelp("ui_twbwriting.htm");
		}
	}
}
