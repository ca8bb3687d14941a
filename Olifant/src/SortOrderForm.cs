/*
 * A modal dialog for editing a sort expression such as "[Flag] DESC, [Source]". The caller passes
 * the current expression and a list of columns to SetData, shows the form, and on OK reads the
 * result from GetData. The Examples, Fields and Order buttons each open a context menu just below
 * themselves. Each menu item inserts a fixed or column-based snippet at the caret through
 * InsertText, so a user can build an expression by clicking items in turn. GetData removes the
 * trailing separator left by the last snippet.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.InteropServices;

namespace Olifant
{
	[ComVisible(false)]
	public class SortOrderForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds the caller's list itself, not a copy. SQLFields_Click finds a column by menu
		/// position, so the list must not be reordered after SetData.
		/// </summary>
		private System.Collections.ArrayList m_aFields;
        private System.Windows.Forms.TextBox m_edOrder;
		private System.Windows.Forms.Label m_stOrderNotes;
		private System.Windows.Forms.Panel m_pnlButtons;
        private System.Windows.Forms.Button m_btHelp;
        private System.Windows.Forms.Button m_btCancel;
		private System.Windows.Forms.Button m_btOK;
		private System.Windows.Forms.Button m_btExamples;
		private System.Windows.Forms.Button m_btFields;
		private System.Windows.Forms.Panel m_pnlActions;
		/// <summary>
		/// Starts empty; SetData fills it with one item per column.
		/// </summary>
		private System.Windows.Forms.ContextMenu m_mnuFields;
		private System.Windows.Forms.ContextMenu m_mnuExamples;
		private System.Windows.Forms.Button m_btOrder;
		private System.Windows.Forms.ContextMenu m_mnuOrder;
		private System.Windows.Forms.MenuItem m_miOrderAscending;
		private System.Windows.Forms.MenuItem m_miOrderDescending;
		private System.Windows.Forms.MenuItem m_miExampleSourceMostRecent;
		private System.Windows.Forms.MenuItem m_miExampleMostRecent;
		private System.Windows.Forms.MenuItem m_miExampleSourceKeyAscending;
		private System.Windows.Forms.MenuItem m_miExampleFlaggedSource;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SortOrderForm()
		{
			// Required for Windows Form Designer support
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
		protected void SQLFields_Click(Object sender, EventArgs e)
		{			
			// The menu item's Index matches its position in m_aFields only because SetData adds
			// one item per field, in list order, to an otherwise empty menu. The trailing space
			// keeps the next insertion apart.
			InsertText("[" + ((DataGridTextBoxColumnEx)m_aFields[((MenuItem)sender).Index]).MappingName + "] ", -1, 0);
		}
		/// <summary>
		/// Replaces the current selection with p_sValue. With p_nStart -1 the caret lands after the
		/// inserted text (caret 5, "ASC, " gives caret 10). Otherwise the range is selected
		/// relative to the insert point.
		/// </summary>
		private void InsertText(string p_sValue, int p_nStart, int p_nLength)
		{
			// Read before assigning SelectedText, because that assignment moves the caret.
			int nSelStart = m_edOrder.SelectionStart;
			m_edOrder.SelectedText = p_sValue;

			if(p_nStart > -1)
			{
				m_edOrder.SelectionStart = nSelStart + p_nStart;
				m_edOrder.SelectionLength = p_nLength;
			}
			else
			{
				m_edOrder.SelectionStart = nSelStart + p_sValue.Length;
				m_edOrder.SelectionLength = 0;
			}
			// Clicking a button or menu moves focus away from the edit box, so this puts typing
			// back there. HideSelection is false, so the selection also stays visible while a menu
			// is open.
			m_edOrder.Focus();
		}

		/// <summary>
		/// Call once per form. Items are appended, so a second call would put menu indexes past the
		/// end of m_aFields. Every element must be a DataGridTextBoxColumnEx, or the foreach cast
		/// throws.
		/// </summary>
		public void SetData(string p_sSort, ArrayList p_aFields)
		{
			m_edOrder.Text = p_sSort;
			EventHandler eventHandler = new EventHandler(SQLFields_Click);
			// Kept for SQLFields_Click, which looks up the clicked column here.
			m_aFields = p_aFields;
			foreach(DataGridTextBoxColumnEx column in m_aFields)
			{
				// The caption shows the description and the mapping name, for example "Source text
				// (Source)". Only the mapping name is inserted.
				m_mnuFields.MenuItems.Add(column.m_sDescription + " (" + column.MappingName + ")", eventHandler);
			}
		}
		/// <summary>
		/// Only the end is trimmed, so a leading ", [Key]" keeps its comma.
		/// </summary>
		public string GetData()
		{
			// Snippets end in ", ", so this strips the leftover tail: "[Source], [Key] ASC, "
			// becomes "[Source], [Key] ASC".
			return m_edOrder.Text.TrimEnd("\t ,".ToCharArray());
		}


		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SortOrderForm));
			this.m_pnlActions = new System.Windows.Forms.Panel();
			this.m_btOrder = new System.Windows.Forms.Button();
			this.m_btExamples = new System.Windows.Forms.Button();
			this.m_btFields = new System.Windows.Forms.Button();
			this.m_stOrderNotes = new System.Windows.Forms.Label();
			this.m_edOrder = new System.Windows.Forms.TextBox();
			this.m_pnlButtons = new System.Windows.Forms.Panel();
			this.m_btHelp = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_mnuFields = new System.Windows.Forms.ContextMenu();
			this.m_mnuExamples = new System.Windows.Forms.ContextMenu();
			this.m_miExampleSourceMostRecent = new System.Windows.Forms.MenuItem();
			this.m_miExampleMostRecent = new System.Windows.Forms.MenuItem();
			this.m_miExampleSourceKeyAscending = new System.Windows.Forms.MenuItem();
			this.m_miExampleFlaggedSource = new System.Windows.Forms.MenuItem();
			this.m_mnuOrder = new System.Windows.Forms.ContextMenu();
			this.m_miOrderAscending = new System.Windows.Forms.MenuItem();
			this.m_miOrderDescending = new System.Windows.Forms.MenuItem();
			this.m_pnlActions.SuspendLayout();
			this.m_pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_pnlActions
			// 
			this.m_pnlActions.Controls.Add(this.m_btOrder);
			this.m_pnlActions.Controls.Add(this.m_btExamples);
			this.m_pnlActions.Controls.Add(this.m_btFields);
			this.m_pnlActions.Location = new System.Drawing.Point(8, 36);
			this.m_pnlActions.Name = "m_pnlActions";
			this.m_pnlActions.Size = new System.Drawing.Size(336, 24);
			this.m_pnlActions.TabIndex = 1;
			// 
			// m_btOrder
			// 
			this.m_btOrder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btOrder.Location = new System.Drawing.Point(176, 0);
			this.m_btOrder.Name = "m_btOrder";
			this.m_btOrder.Size = new System.Drawing.Size(84, 24);
			this.m_btOrder.TabIndex = 2;
			this.m_btOrder.Text = "&Order...";
			this.m_btOrder.Click += new System.EventHandler(this.m_btOrder_Click);
			// 
			// m_btExamples
			// 
			this.m_btExamples.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btExamples.Location = new System.Drawing.Point(0, 0);
			this.m_btExamples.Name = "m_btExamples";
			this.m_btExamples.Size = new System.Drawing.Size(84, 24);
			this.m_btExamples.TabIndex = 0;
			this.m_btExamples.Text = "&Examples...";
			this.m_btExamples.Click += new System.EventHandler(this.m_btExamples_Click);
			// 
			// m_btFields
			// 
			this.m_btFields.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btFields.Location = new System.Drawing.Point(88, 0);
			this.m_btFields.Name = "m_btFields";
			this.m_btFields.Size = new System.Drawing.Size(84, 24);
			this.m_btFields.TabIndex = 1;
			this.m_btFields.Text = "&Fields...";
			this.m_btFields.Click += new System.EventHandler(this.m_btFields_Click);
			// 
			// m_stOrderNotes
			// 
			this.m_stOrderNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_stOrderNotes.Location = new System.Drawing.Point(8, 68);
			this.m_stOrderNotes.Name = "m_stOrderNotes";
			this.m_stOrderNotes.Size = new System.Drawing.Size(420, 64);
			this.m_stOrderNotes.TabIndex = 2;
			this.m_stOrderNotes.Text = @"Specify the columns and order you want sorted. Used ASC for Ascendent order, DESC for descendent order. The default is ASC. For example the expression ""[Flag] DESC, [Source] DESC"" lists all flagged entries at the top and order them from Z to A according the text of the Source. Make sure to separate each field command with a comma.";
			// 
			// m_edOrder
			// 
			this.m_edOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.m_edOrder.Font = new System.Drawing.Font("Courier New", 8.25F);
			this.m_edOrder.HideSelection = false;
			this.m_edOrder.Location = new System.Drawing.Point(8, 12);
			this.m_edOrder.Name = "m_edOrder";
			this.m_edOrder.Size = new System.Drawing.Size(420, 20);
			this.m_edOrder.TabIndex = 0;
			this.m_edOrder.Text = "";
			// 
			// m_pnlButtons
			// 
			this.m_pnlButtons.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.m_pnlButtons.Controls.Add(this.m_btHelp);
			this.m_pnlButtons.Controls.Add(this.m_btCancel);
			this.m_pnlButtons.Controls.Add(this.m_btOK);
			this.m_pnlButtons.Location = new System.Drawing.Point(184, 144);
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
			// m_mnuExamples
			// 
			this.m_mnuExamples.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.m_miExampleSourceMostRecent,
																						   this.m_miExampleMostRecent,
																						   this.m_miExampleSourceKeyAscending,
																						   this.m_miExampleFlaggedSource});
			// 
			// m_miExampleSourceMostRecent
			// 
			this.m_miExampleSourceMostRecent.Index = 0;
			this.m_miExampleSourceMostRecent.Text = "Sort by Source, Most Recent First";
			this.m_miExampleSourceMostRecent.Click += new System.EventHandler(this.m_miExampleSourceMostRecent_Click);
			// 
			// m_miExampleMostRecent
			// 
			this.m_miExampleMostRecent.Index = 1;
			this.m_miExampleMostRecent.Text = "Sort by Most Recent First";
			this.m_miExampleMostRecent.Click += new System.EventHandler(this.m_miExamplesMostRecent_Click);
			// 
			// m_miExampleSourceKeyAscending
			// 
			this.m_miExampleSourceKeyAscending.Index = 2;
			this.m_miExampleSourceKeyAscending.Text = "Sort by Source, In Key Ascending Order";
			this.m_miExampleSourceKeyAscending.Click += new System.EventHandler(this.m_miOrderSourceKeyAscending_Click);
			// 
			// m_miExampleFlaggedSource
			// 
			this.m_miExampleFlaggedSource.Index = 3;
			this.m_miExampleFlaggedSource.Text = "Sort Flagged Entries First, by Source";
			this.m_miExampleFlaggedSource.Click += new System.EventHandler(this.m_miOrderFlaggedSource_Click);
			// 
			// m_mnuOrder
			// 
			this.m_mnuOrder.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.m_miOrderAscending,
																					   this.m_miOrderDescending});
			// 
			// m_miOrderAscending
			// 
			this.m_miOrderAscending.Index = 0;
			this.m_miOrderAscending.Text = "&Ascending";
			this.m_miOrderAscending.Click += new System.EventHandler(this.m_miOrderAscending_Click);
			// 
			// m_miOrderDescending
			// 
			this.m_miOrderDescending.Index = 1;
			this.m_miOrderDescending.Text = "&Descending";
			this.m_miOrderDescending.Click += new System.EventHandler(this.m_miOrderDescending_Click);
			// 
			// SortOrderForm
			// 
			this.AcceptButton = this.m_btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_btCancel;
			this.ClientSize = new System.Drawing.Size(436, 174);
			this.Controls.Add(this.m_pnlButtons);
			this.Controls.Add(this.m_pnlActions);
			this.Controls.Add(this.m_stOrderNotes);
			this.Controls.Add(this.m_edOrder);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(392, 208);
			this.Name = "SortOrderForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Sort Order";
			this.m_pnlActions.ResumeLayout(false);
			this.m_pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void m_btExamples_Click(object sender, EventArgs e)
		{
			// Opens the menu just below the button's bottom-left corner.
			m_mnuExamples.Show(m_btExamples, new Point(0, m_btExamples.Height));		
		}

		private void m_btFields_Click(object sender, System.EventArgs e)
		{
			// Same placement as the Examples menu.
			m_mnuFields.Show(m_btFields, new Point(0, m_btFields.Height));
		}

		private void m_btOrder_Click(object sender, System.EventArgs e)
		{
			m_mnuOrder.Show(m_btOrder, new Point(0, m_btOrder.Height));

		}

		private void m_miOrderAscending_Click(object sender, System.EventArgs e)
		{
			// Like every snippet here, this ends in ", ", so the next item starts a new sort term
			// without typing a separator.
			InsertText("ASC, ", -1, 0);
		}

		private void m_miOrderDescending_Click(object sender, System.EventArgs e)
		{
			InsertText("DESC, ", -1, 0);
		}

		/// <summary>
		/// Inserted at the caret, not replacing the whole text, so examples can be combined with
		/// existing terms.
		/// </summary>
		private void m_miExampleSourceMostRecent_Click(object sender, System.EventArgs e)
		{
			InsertText("[Source], [ChangeDate] DESC, ", -1, 0);
		}

		private void m_miExamplesMostRecent_Click(object sender, System.EventArgs e)
		{
			InsertText("[ChangeDate] DESC, ", -1, 0);
		}

		private void m_miOrderSourceKeyAscending_Click(object sender, System.EventArgs e)
		{
			InsertText("[Source], [Key] ASC, ", -1, 0);
		}

		private void m_miOrderFlaggedSource_Click(object sender, System.EventArgs e)
		{
			InsertText("[Flag] Desc, [Source], ", -1, 0);
		}

		private void m_btHelp_Click(object sender, System.EventArgs e)
		{
			// Passes the help topic page for this dialog to MainForm.CallHelp.
			MainForm.CallHelp("ui_sortorder.htm");
		}
	}
}
