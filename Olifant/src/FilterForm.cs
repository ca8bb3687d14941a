/*
 * Edits a FilterSettings in a modal dialog. SetData copies the settings into the check boxes and
 * the text box, the caller shows the dialog, and GetData copies the controls back into a settings
 * object that the caller then applies. OK and Cancel close the dialog through their DialogResult,
 * and Help opens the filter page through MainForm.CallHelp.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Olifant
{
	/// <summary>
	/// The dialog of the view's filter: whether to use it, to keep only flagged entries, and to
	/// use an SQL expression.
	/// </summary>
	[ComVisible(false)]
	public class FilterForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox m_chkUseFilter;
		private System.Windows.Forms.CheckBox m_chkFlaggedEntries;
		private System.Windows.Forms.CheckBox m_chkUseSQL;
		private System.Windows.Forms.TextBox m_edSQL;
		private System.Windows.Forms.Panel m_pnlButtons;
		private System.Windows.Forms.Button m_btHelp;
		private System.Windows.Forms.Button m_btCancel;
		private System.Windows.Forms.Button m_btOK;
		private System.ComponentModel.Container components = null;

		public FilterForm()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		public void SetData(FilterSettings p_Data)
		{
			m_chkUseFilter.Checked = p_Data.m_bUseFilter;
			m_chkFlaggedEntries.Checked = p_Data.m_bFlaggedEntries;
			m_chkUseSQL.Checked = p_Data.m_bUseSQL;
			m_edSQL.Text = p_Data.m_sSQL;
		}

		/// <summary>
		/// Writes into the object it is given; MainForm passes a fresh one, so its current settings
		/// change only once the filter is accepted.
		/// </summary>
		public void GetData(FilterSettings p_Data)
		{
			p_Data.m_bUseFilter = m_chkUseFilter.Checked;
			p_Data.m_bFlaggedEntries = m_chkFlaggedEntries.Checked;
			p_Data.m_bUseSQL = m_chkUseSQL.Checked;
			p_Data.m_sSQL = m_edSQL.Text;
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FilterForm));
			this.m_chkUseFilter = new System.Windows.Forms.CheckBox();
			this.m_chkFlaggedEntries = new System.Windows.Forms.CheckBox();
			this.m_chkUseSQL = new System.Windows.Forms.CheckBox();
			this.m_edSQL = new System.Windows.Forms.TextBox();
			this.m_pnlButtons = new System.Windows.Forms.Panel();
			this.m_btHelp = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_chkUseFilter
			// 
			this.m_chkUseFilter.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkUseFilter.Location = new System.Drawing.Point(8, 12);
			this.m_chkUseFilter.Name = "m_chkUseFilter";
			this.m_chkUseFilter.Size = new System.Drawing.Size(300, 16);
			this.m_chkUseFilter.TabIndex = 0;
			this.m_chkUseFilter.Text = "&Use the filter";
			// 
			// m_chkFlaggedEntries
			// 
			this.m_chkFlaggedEntries.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkFlaggedEntries.Location = new System.Drawing.Point(24, 36);
			this.m_chkFlaggedEntries.Name = "m_chkFlaggedEntries";
			this.m_chkFlaggedEntries.Size = new System.Drawing.Size(300, 16);
			this.m_chkFlaggedEntries.TabIndex = 1;
			this.m_chkFlaggedEntries.Text = "Keep only &flagged entries";
			// 
			// m_chkUseSQL
			// 
			this.m_chkUseSQL.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkUseSQL.Location = new System.Drawing.Point(24, 60);
			this.m_chkUseSQL.Name = "m_chkUseSQL";
			this.m_chkUseSQL.Size = new System.Drawing.Size(300, 16);
			this.m_chkUseSQL.TabIndex = 2;
			this.m_chkUseSQL.Text = "Use this &SQL expression:";
			// 
			// m_edSQL
			// 
			this.m_edSQL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.m_edSQL.Location = new System.Drawing.Point(24, 80);
			this.m_edSQL.Name = "m_edSQL";
			this.m_edSQL.Size = new System.Drawing.Size(396, 20);
			this.m_edSQL.TabIndex = 3;
			// 
			// m_pnlButtons
			// 
			this.m_pnlButtons.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.m_pnlButtons.Controls.Add(this.m_btHelp);
			this.m_pnlButtons.Controls.Add(this.m_btCancel);
			this.m_pnlButtons.Controls.Add(this.m_btOK);
			this.m_pnlButtons.Location = new System.Drawing.Point(184, 112);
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
			// FilterForm
			// 
			this.AcceptButton = this.m_btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_btCancel;
			this.ClientSize = new System.Drawing.Size(428, 146);
			this.Controls.Add(this.m_pnlButtons);
			this.Controls.Add(this.m_edSQL);
			this.Controls.Add(this.m_chkUseSQL);
			this.Controls.Add(this.m_chkFlaggedEntries);
			this.Controls.Add(this.m_chkUseFilter);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FilterForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Filter";
			this.m_pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void m_btHelp_Click(object sender, System.EventArgs e)
		{
			MainForm.CallHelp("ui_filter.htm");
		}
	}
}
