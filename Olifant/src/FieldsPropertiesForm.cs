/*
 * Dialog for editing per-column grid settings: SetData wraps each DataGridTextBoxColumnEx in a
 * ColumnExInfo list item, the user edits them through the checked list and option controls, and
 * GetData copies the items back by index. m_nCurrent names the item the option controls are
 * showing, and every control event first writes the controls back into that item through
 * SaveFieldData. A width is either pixels or a percentage, with a zero percentage meaning pixel
 * mode. A label totals the percentages of the shown columns. A separate plain class holds filter
 * options.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Olifant
{
    /// <summary>
    /// Summary description for FieldsPropertiesForm.
    /// </summary>
    [ComVisible(false)]
    public class FieldsPropertiesForm : System.Windows.Forms.Form
    {
        #region Private Variables (23)
        private System.Collections.ArrayList m_aList;
        private System.Windows.Forms.Label m_stFieldsLabel;
        private System.Windows.Forms.CheckBox m_chkReadOnly;
        private System.Windows.Forms.Panel m_pnlOptions;
        private System.Windows.Forms.Label m_stWidthlabel;
        private System.Windows.Forms.Panel m_pnlWidth;
        private System.Windows.Forms.RadioButton m_rdWidthPixel;
        private System.Windows.Forms.RadioButton m_rdWidthPercent;
        private System.Windows.Forms.NumericUpDown m_udWidth;
        private System.Windows.Forms.CheckedListBox m_lbFields;
        private System.Windows.Forms.Panel m_pnlButtons;
        private System.Windows.Forms.Button m_btHelp;
        private System.Windows.Forms.Button m_btCancel;
        private System.Windows.Forms.Button m_btOK;
        private System.Windows.Forms.CheckBox m_chkDisplaySet1;
        private System.Windows.Forms.CheckBox m_chkDisplaySet2;
        private System.Windows.Forms.Label m_stPercentInfoNote;
        private System.Windows.Forms.Label m_stPercentageInfo;
        private System.Windows.Forms.Button m_btFitPercent;
        private System.Windows.Forms.Panel m_pnlCheckBoxes;
        /// <summary>
        /// Index of the list item loaded into the option controls; it stays -1 until the first
        /// selection, and while it is -1 SaveFieldData does nothing.
        /// </summary>
        private int m_nCurrent = -1;
        /// <summary>
        /// Stays false while SetData fills the list, so the ItemCheck rule that keeps Source and
        /// Target visible only applies after loading.
        /// </summary>
        private bool m_bInitDone = false;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion Private Variables

        #region Constructor (1)

        public FieldsPropertiesForm()
		{
			InitializeComponent();
            m_aList = new ArrayList();
		}

        #endregion Constructor

        #region Public Methods (2)

        /// <summary>
        /// Flushes the controls into the current item, then copies item i into p_aFields[i]. The
        /// caller must pass the same columns in the same order given to SetData.
        /// </summary>
        public void GetData(ref ArrayList p_aFields)
        {
            this.SaveFieldData(false);
            for (int i=0; i<m_lbFields.Items.Count; i++)
            {
                ColumnExInfo info = (ColumnExInfo)m_lbFields.Items[i];
                DataGridTextBoxColumnEx column = (DataGridTextBoxColumnEx)p_aFields[i];
                info.CopyTo(ref column);
            }
        }

        /// <summary>
        /// Each item starts checked according to its m_bShow. Selecting index 0 raises
        /// SelectedIndexChanged, which loads the first item into the controls and sets m_nCurrent.
        /// An empty list leaves nothing selected.
        /// </summary>
        public void SetData(ArrayList p_aFields)
        {
            m_lbFields.Items.Clear();
            foreach (DataGridTextBoxColumnEx column in p_aFields)
            {
                ColumnExInfo info = new ColumnExInfo(column);
                m_lbFields.Items.Add(info, info.m_bShow);
            }

            if (m_lbFields.Items.Count > 0)
                m_lbFields.SelectedIndex = 0;

            m_bInitDone = true;
        }

        #endregion Public Methods

        #region Protected Methods (1)

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods (10)

        /// <summary>
        /// ItemCheck fires before the box changes, so GetItemChecked still returns the old state
        /// there; passing true inverts it to give the new state.
        /// </summary>
        private void SaveFieldData(bool p_bInvertCheckValue)
        {
            if (m_nCurrent == -1)
                return;

            ColumnExInfo info = (ColumnExInfo)m_lbFields.Items[m_nCurrent];
            info.m_bReadOnly = m_chkReadOnly.Checked;
            info.m_bDisplay1 = m_chkDisplaySet1.Checked;
            info.m_bDisplay2 = m_chkDisplaySet2.Checked;
            info.m_bShow = m_lbFields.GetItemChecked(m_nCurrent);
            if (p_bInvertCheckValue)
                info.m_bShow = !info.m_bShow;
            // Percent mode stores only m_nPercent and keeps the old pixel width. Pixel mode zeroes
            // m_nPercent, which SetFieldData reads as the pixel-mode marker.
            if (m_rdWidthPercent.Checked)
            {
                info.m_nPercent = (int)m_udWidth.Value;
            }
            else
            {
                info.m_nPercent = 0;
                info.m_nWidth = (int)m_udWidth.Value;
            }

            UpdatePercentageInfo();
        }

        private void SetFieldData(int p_nIndex)
        {
            // Saves into the outgoing item while m_nCurrent still points to it, before switching
            // to p_nIndex.
            this.SaveFieldData(false);
            m_nCurrent = p_nIndex;
            ColumnExInfo info = (ColumnExInfo)m_lbFields.Items[m_nCurrent];
            // The Source and Target columns cannot have their field-set options changed, so those
            // two boxes are disabled for them.
            bool bPermanent = info.m_sMappingName == "Source" || info.m_sMappingName == "Target";
            m_chkReadOnly.Checked = info.m_bReadOnly;
            m_chkDisplaySet1.Checked = info.m_bDisplay1;
            m_chkDisplaySet1.Enabled = !bPermanent;
            m_chkDisplaySet2.Checked = info.m_bDisplay2;
            m_chkDisplaySet2.Enabled = !bPermanent;
            if (info.m_nPercent == 0)
            {
                // NumericUpDown throws if the stored value lies outside 0 to 5000.
                m_udWidth.Value = info.m_nWidth;
                m_rdWidthPixel.Checked = true;
            }
            else
            {
                m_udWidth.Value = info.m_nPercent;
                m_rdWidthPercent.Checked = true;
            }
            
        }

        /// <summary>
        /// Counts shown columns with a nonzero percentage and sums their percentages; hidden
        /// columns are ignored. For example, shown columns at 30, 30 and 50 display "Columns = 3"
        /// and "Percentages = 110%".
        /// </summary>
        private void UpdatePercentageInfo()
        {
            ColumnExInfo info;
            int nCount = 0;
            int nPercent = 0;
            for (int i=0; i<m_lbFields.Items.Count; i++)
            {
                info = (ColumnExInfo)m_lbFields.Items[i];
                if (info.m_bShow && info.m_nPercent > 0)
                {
                    nCount ++;
                    nPercent += info.m_nPercent;
                }
            }

            m_stPercentageInfo.Text = 
                string.Format("Columns = {0}\r\n" + 
                              "Percentages = {1}%", nCount, nPercent);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FieldsPropertiesForm));

            m_btFitPercent = new System.Windows.Forms.Button();
            m_pnlOptions = new System.Windows.Forms.Panel();
            m_stPercentageInfo = new System.Windows.Forms.Label();
            m_stPercentInfoNote = new System.Windows.Forms.Label();
            m_pnlWidth = new System.Windows.Forms.Panel();
            m_rdWidthPercent = new System.Windows.Forms.RadioButton();
            m_rdWidthPixel = new System.Windows.Forms.RadioButton();
            m_udWidth = new System.Windows.Forms.NumericUpDown();
            m_stWidthlabel = new System.Windows.Forms.Label();
            m_pnlCheckBoxes = new System.Windows.Forms.Panel();
            m_chkDisplaySet2 = new System.Windows.Forms.CheckBox();
            m_chkDisplaySet1 = new System.Windows.Forms.CheckBox();
            m_chkReadOnly = new System.Windows.Forms.CheckBox();
            m_lbFields = new System.Windows.Forms.CheckedListBox();
            m_stFieldsLabel = new System.Windows.Forms.Label();
            m_pnlButtons = new System.Windows.Forms.Panel();
            m_btHelp = new System.Windows.Forms.Button();
            m_btCancel = new System.Windows.Forms.Button();
            m_btOK = new System.Windows.Forms.Button();
            m_pnlOptions.SuspendLayout();
            m_pnlWidth.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_udWidth)).BeginInit();
            m_pnlCheckBoxes.SuspendLayout();
            m_pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btFitPercent
            // 
            this.m_btFitPercent.Anchor = (System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Right);
            this.m_btFitPercent.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_btFitPercent.Location = new System.Drawing.Point(272, 220);
            this.m_btFitPercent.Name = "m_btFitPercent";
            this.m_btFitPercent.Size = new System.Drawing.Size(156, 24);
            this.m_btFitPercent.TabIndex = 3;
            this.m_btFitPercent.Text = "&Make Percentages Fit";
            this.m_btFitPercent.Click += new System.EventHandler(this.m_btFitPercent_Click);
            // 
            // m_pnlOptions
            // 
            this.m_pnlOptions.Anchor = (System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Right);
            this.m_pnlOptions.Controls.Add(this.m_stPercentageInfo);
            this.m_pnlOptions.Controls.Add(this.m_stPercentInfoNote);
            this.m_pnlOptions.Controls.Add(this.m_pnlWidth);
            this.m_pnlOptions.Controls.Add(this.m_udWidth);
            this.m_pnlOptions.Controls.Add(this.m_stWidthlabel);
            this.m_pnlOptions.Controls.Add(this.m_pnlCheckBoxes);
            this.m_pnlOptions.Location = new System.Drawing.Point(272, 32);
            this.m_pnlOptions.Name = "m_pnlOptions";
            this.m_pnlOptions.Size = new System.Drawing.Size(192, 184);
            this.m_pnlOptions.TabIndex = 2;
            // 
            // m_stPercentageInfo
            // 
            this.m_stPercentageInfo.Location = new System.Drawing.Point(0, 144);
            this.m_stPercentageInfo.Name = "m_stPercentageInfo";
            this.m_stPercentageInfo.Size = new System.Drawing.Size(184, 32);
            this.m_stPercentageInfo.TabIndex = 5;
            // 
            // m_stPercentInfoNote
            // 
            this.m_stPercentInfoNote.Location = new System.Drawing.Point(0, 124);
            this.m_stPercentInfoNote.Name = "m_stPercentInfoNote";
            this.m_stPercentInfoNote.Size = new System.Drawing.Size(184, 16);
            this.m_stPercentInfoNote.TabIndex = 4;
            this.m_stPercentInfoNote.Text = "Percentage usage:";
            // 
            // m_pnlWidth
            // 
            this.m_pnlWidth.Controls.Add(this.m_rdWidthPercent);
            this.m_pnlWidth.Controls.Add(this.m_rdWidthPixel);
            this.m_pnlWidth.Location = new System.Drawing.Point(108, 76);
            this.m_pnlWidth.Name = "m_pnlWidth";
            this.m_pnlWidth.Size = new System.Drawing.Size(80, 40);
            this.m_pnlWidth.TabIndex = 3;
            // 
            // m_rdWidthPercent
            // 
            this.m_rdWidthPercent.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_rdWidthPercent.Location = new System.Drawing.Point(0, 20);
            this.m_rdWidthPercent.Name = "m_rdWidthPercent";
            this.m_rdWidthPercent.Size = new System.Drawing.Size(80, 16);
            this.m_rdWidthPercent.TabIndex = 1;
            this.m_rdWidthPercent.Text = "In &percent";
            // 
            // m_rdWidthPixel
            // 
            this.m_rdWidthPixel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_rdWidthPixel.Location = new System.Drawing.Point(0, 0);
            this.m_rdWidthPixel.Name = "m_rdWidthPixel";
            this.m_rdWidthPixel.Size = new System.Drawing.Size(80, 16);
            this.m_rdWidthPixel.TabIndex = 0;
            this.m_rdWidthPixel.Text = "In &pixel";
            this.m_rdWidthPixel.CheckedChanged += new System.EventHandler(this.m_rdWidthPixel_CheckedChanged);
            // 
            // m_udWidth
            // 
            this.m_udWidth.Location = new System.Drawing.Point(40, 72);
            this.m_udWidth.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
            this.m_udWidth.Name = "m_udWidth";
            this.m_udWidth.Size = new System.Drawing.Size(60, 20);
            this.m_udWidth.TabIndex = 2;
            this.m_udWidth.ValueChanged += new System.EventHandler(this.m_udWidth_ValueChanged);
            // 
            // m_stWidthlabel
            // 
            this.m_stWidthlabel.Location = new System.Drawing.Point(0, 76);
            this.m_stWidthlabel.Name = "m_stWidthlabel";
            this.m_stWidthlabel.Size = new System.Drawing.Size(40, 16);
            this.m_stWidthlabel.TabIndex = 1;
            this.m_stWidthlabel.Text = "&Width:";
            // 
            // m_pnlCheckBoxes
            // 
            this.m_pnlCheckBoxes.Controls.Add(this.m_chkDisplaySet2);
            this.m_pnlCheckBoxes.Controls.Add(this.m_chkDisplaySet1);
            this.m_pnlCheckBoxes.Controls.Add(this.m_chkReadOnly);
            this.m_pnlCheckBoxes.Location = new System.Drawing.Point(0, 0);
            this.m_pnlCheckBoxes.Name = "m_pnlCheckBoxes";
            this.m_pnlCheckBoxes.Size = new System.Drawing.Size(168, 72);
            this.m_pnlCheckBoxes.TabIndex = 0;
            // 
            // m_chkDisplaySet2
            // 
            this.m_chkDisplaySet2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_chkDisplaySet2.Location = new System.Drawing.Point(0, 40);
            this.m_chkDisplaySet2.Name = "m_chkDisplaySet2";
            this.m_chkDisplaySet2.Size = new System.Drawing.Size(144, 16);
            this.m_chkDisplaySet2.TabIndex = 2;
            this.m_chkDisplaySet2.Text = "Show in field set &2";
            // 
            // m_chkDisplaySet1
            // 
            this.m_chkDisplaySet1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_chkDisplaySet1.Location = new System.Drawing.Point(0, 20);
            this.m_chkDisplaySet1.Name = "m_chkDisplaySet1";
            this.m_chkDisplaySet1.Size = new System.Drawing.Size(144, 16);
            this.m_chkDisplaySet1.TabIndex = 1;
            this.m_chkDisplaySet1.Text = "Show in field set &1";
            // 
            // m_chkReadOnly
            // 
            this.m_chkReadOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_chkReadOnly.Location = new System.Drawing.Point(0, 0);
            this.m_chkReadOnly.Name = "m_chkReadOnly";
            this.m_chkReadOnly.Size = new System.Drawing.Size(116, 16);
            this.m_chkReadOnly.TabIndex = 0;
            this.m_chkReadOnly.Text = "&Read-only";
            // 
            // m_lbFields
            // 
            this.m_lbFields.Anchor = (System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Bottom 
                | System.Windows.Forms.AnchorStyles.Left 
                | System.Windows.Forms.AnchorStyles.Right);
            this.m_lbFields.CheckOnClick = true;
            this.m_lbFields.IntegralHeight = false;
            this.m_lbFields.Location = new System.Drawing.Point(8, 32);
            this.m_lbFields.Name = "m_lbFields";
            this.m_lbFields.Size = new System.Drawing.Size(256, 300);
            this.m_lbFields.TabIndex = 1;
            this.m_lbFields.SelectedIndexChanged += new System.EventHandler(this.m_lbFields_SelectedIndexChanged);
            this.m_lbFields.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_lbFields_ItemCheck);
            // 
            // m_stFieldsLabel
            // 
            this.m_stFieldsLabel.Location = new System.Drawing.Point(8, 12);
            this.m_stFieldsLabel.Name = "m_stFieldsLabel";
            this.m_stFieldsLabel.Size = new System.Drawing.Size(316, 16);
            this.m_stFieldsLabel.TabIndex = 0;
            this.m_stFieldsLabel.Text = "&Fields (set the check boxes of the ones to display):";
            // 
            // m_pnlButtons
            // 
            this.m_pnlButtons.Anchor = (System.Windows.Forms.AnchorStyles.Bottom 
                | System.Windows.Forms.AnchorStyles.Right);
            this.m_pnlButtons.Controls.Add(this.m_btHelp);
            this.m_pnlButtons.Controls.Add(this.m_btCancel);
            this.m_pnlButtons.Controls.Add(this.m_btOK);
            this.m_pnlButtons.Location = new System.Drawing.Point(216, 344);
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
            // FieldsPropertiesForm
            // 
            this.AcceptButton = this.m_btOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.m_btCancel;
            this.ClientSize = new System.Drawing.Size(468, 374);
            this.Controls.Add(this.m_pnlButtons);
            this.Controls.Add(this.m_lbFields);
            this.Controls.Add(this.m_stFieldsLabel);
            this.Controls.Add(this.m_btFitPercent);
            this.Controls.Add(this.m_pnlOptions);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(476, 320);
            this.Name = "FieldsPropertiesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Fields Properties";
            m_pnlOptions.ResumeLayout(false);
            m_pnlWidth.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_udWidth)).EndInit();
            m_pnlCheckBoxes.ResumeLayout(false);
            m_pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code


        private void m_lbFields_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.SetFieldData(m_lbFields.SelectedIndex);
        }

        private void m_lbFields_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // During SetData the guard is skipped, so items are added with their stored check
            // state.
            if (m_bInitDone)
            {
                ColumnExInfo info = (ColumnExInfo)m_lbFields.Items[e.Index];
                if (info.m_sMappingName == "Source" || info.m_sMappingName == "Target")
                {
                    // Forces the box to stay checked and returns without saving, so the column's
                    // m_bShow is left unchanged.
                    e.NewValue = CheckState.Checked;
                    System.Windows.Forms.MessageBox.Show("The Source and Target fields must always be visible.",
                                                         Application.ProductName,
                                                         MessageBoxButtons.OK,
                                                         MessageBoxIcon.Information);
                    return;
                }
            }
            this.SaveFieldData(true);
        }

        private void m_udWidth_ValueChanged(object sender, System.EventArgs e)
        {
            this.SaveFieldData(false);
        }

        /// <summary>
        /// Choosing percent unchecks the pixel button and raises this event too, so one handler
        /// stores a switch in either direction.
        /// </summary>
        private void m_rdWidthPixel_CheckedChanged(object sender, System.EventArgs e)
        {
            this.SaveFieldData(false);
        }

        /// <summary>
        /// Rescales the shown percentage columns so they add up to 100. For 30, 30 and 50 (total
        /// 110), truncation gives 27, 27 and 45, which add up to 99, and the first such column
        /// receives the missing 1 and becomes 28.
        /// </summary>
        private void m_btFitPercent_Click(object sender, System.EventArgs e)
        {
            this.SaveFieldData(false);
            int nCount = 0;
            int nPercent = 0;

            int i;
            for (i=0; i<m_lbFields.Items.Count; i++)
            {
                ColumnExInfo info = (ColumnExInfo)m_lbFields.Items[i];
                if (info.m_bShow && info.m_nPercent > 0)
                {
                    nPercent += info.m_nPercent;
                }
            }
            // Returns when no shown column uses a percentage, which also avoids dividing by zero.
            if (nPercent == 0)
                return;

            int nPos = -1;
            for (i=0; i<m_lbFields.Items.Count; i++)
            {
                ColumnExInfo info = (ColumnExInfo)m_lbFields.Items[i];
                if (info.m_bShow && info.m_nPercent > 0)
                {
                    if (nPos == -1)
                        nPos = i;
                    info.m_nPercent = (int)(((float)info.m_nPercent / (float)nPercent) * 100.0);
                    nCount += info.m_nPercent;
                }
            }

            if (nPos != -1)
            {
                ColumnExInfo info = (ColumnExInfo)m_lbFields.Items[nPos];
                info.m_nPercent += (100 - nCount);
            }

            // Shows the rescaled value in the spinner when the current item is one of the scaled
            // columns.
            ColumnExInfo infoCur = (ColumnExInfo)m_lbFields.Items[m_nCurrent];
            if (infoCur.m_bShow && infoCur.m_nPercent > 0)
                m_udWidth.Value = infoCur.m_nPercent;
            
            this.UpdatePercentageInfo();
        }

        private void m_btHelp_Click(object sender, System.EventArgs e)
        {
            // Opens the help page for this dialog.
            MainForm.CallHelp("ui_fieldsproperties.htm");
        }
        #endregion Private Methods
    }

    /// <summary>
    /// Plain holder for filter options. By default the filter and SQL are off, the SQL text is
    /// empty, and flagged entries are included.
    /// </summary>
    [ComVisible(false)]
    public class FilterSettings
    {
        #region Public Members (4)
        public bool m_bUseFilter;
        public bool m_bUseSQL;
        public string m_sSQL;
        public bool m_bFlaggedEntries;
        #endregion Public Members
        public FilterSettings()
        {
            m_bUseFilter = false;
            m_bUseSQL = false;
            m_sSQL = "";
            m_bFlaggedEntries = true;
        }
    }
}
