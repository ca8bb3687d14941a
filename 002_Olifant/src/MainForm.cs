using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RainbowLog;

[assembly: InternalsVisibleTo("Olifant.Tests")]

namespace Olifant
{
	/// <summary>
	/// The main window: the grid of the document's entries, the source and target boxes of the
	/// current entry, and the commands.
	/// </summary>
	[ComVisible(false)]
	public class MainForm : System.Windows.Forms.Form
	{
		internal TMDocument			m_Doc = null;
		internal DataView			m_V = null;
		internal ArrayList			m_aFields = new ArrayList();
		internal LogForm			m_Log = null;
		internal ReadingOptions		m_ReadingOptions = new ReadingOptions();

		internal System.Windows.Forms.DataGrid m_Grid;
		internal System.Windows.Forms.DataGridTableStyle m_GridStyle;
		internal System.Windows.Forms.TextBox m_edSource;
		internal System.Windows.Forms.TextBox m_edTarget;
		private System.Windows.Forms.Panel m_pnlEdit;
		private System.Windows.Forms.Splitter m_splEdit;
		private System.Windows.Forms.Splitter m_splMiddle;
		private System.Windows.Forms.StatusBar m_sbStatus;
		private System.ComponentModel.Container components = null;

		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}

		public MainForm()
		{
			InitializeComponent();
			m_Log = new LogForm();
			NewDocument();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Opens a page of the help folder next to the program with the system's viewer.
		/// </summary>
		public static void CallHelp(string p_sTopic)
		{
			string sPath = Path.Combine(Path.Combine(Application.StartupPath, "help"), p_sTopic);
			try
			{
				Process.Start(sPath);
			}
			catch (Exception E)
			{
				MessageBox.Show(String.Format("The help page '{0}' cannot be shown: {1}", sPath, E.Message),
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Adds the grid column of a new attribute: its index in the list of columns is its field.
		/// </summary>
		public void CreateAttributeColumn(string p_sName)
		{
			AddColumn(p_sName, p_sName, 100);
		}

		private DataGridTextBoxColumnEx AddColumn(string p_sName, string p_sDescription, int p_nWidth)
		{
			DataGridTextBoxColumnEx C = new DataGridTextBoxColumnEx();
			C.MappingName = p_sName;
			C.HeaderText = p_sName;
			C.m_sDescription = p_sDescription;
			C.Width = p_nWidth;
			C.m_nField = m_aFields.Count;
			m_aFields.Add(C);
			return C;
		}

		/// <summary>
		/// Back to the 9 fixed columns: Key, Flag, ID, Source, Target and the change information.
		/// </summary>
		private void ResetColumns()
		{
			m_aFields.Clear();
			AddColumn("Key", "Key", 50).ReadOnly = true;
			AddColumn("Flag", "Flag", 40).m_bDisplay2 = true;
			AddColumn("ID", "Identifier", 60);
			DataGridTextBoxColumnEx C = AddColumn("Source", "Source text", 100);
			C.m_nPercent = 50;
			C.m_bDisplay2 = true;
			C = AddColumn("Target", "Target text", 100);
			C.m_nPercent = 50;
			C.m_bDisplay2 = true;
			AddColumn("CreationDate", "Creation date", 120);
			AddColumn("CreationUser", "Creation user", 80);
			AddColumn("ChangeDate", "Change date", 120);
			AddColumn("ChangeUser", "Change user", 80);
		}

		/// <summary>
		/// A new empty document with the languages of the reading options.
		/// </summary>
		public void NewDocument()
		{
			m_Doc = new TMDocument();
			m_Doc.SetLog(m_Log);
			m_Doc.Create(m_ReadingOptions.m_sSrcLang, m_ReadingOptions.m_sTrgLang);
			ResetColumns();
			BindDocument();
		}

		/// <summary>
		/// Shows the document in the grid through a new view.
		/// </summary>
		private void BindDocument()
		{
			m_V = new DataView(m_Doc.m_D.Tables[0]);
			m_V.AllowNew = false;
			RefreshGrid();
		}

		/// <summary>
		/// Lays the columns out again and binds the grid to the view.
		/// </summary>
		internal void RefreshGrid()
		{
			m_Grid.DataSource = null;
			m_GridStyle.GridColumnStyles.Clear();
			foreach ( DataGridTextBoxColumnEx C in m_aFields )
				m_GridStyle.GridColumnStyles.Add(C);
			m_Grid.DataSource = m_V;
			UpdateStatus();
		}

		private void UpdateStatus()
		{
			m_sbStatus.Text = String.Format("Entries: {0}", m_V.Count);
			this.Text = Application.ProductName + " - " + (m_Doc.m_sPath.Length > 0 ? m_Doc.m_sPath : "Untitled");
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.m_Grid = new System.Windows.Forms.DataGrid();
			this.m_GridStyle = new System.Windows.Forms.DataGridTableStyle();
			this.m_pnlEdit = new System.Windows.Forms.Panel();
			this.m_edSource = new System.Windows.Forms.TextBox();
			this.m_splMiddle = new System.Windows.Forms.Splitter();
			this.m_edTarget = new System.Windows.Forms.TextBox();
			this.m_splEdit = new System.Windows.Forms.Splitter();
			this.m_sbStatus = new System.Windows.Forms.StatusBar();
			((System.ComponentModel.ISupportInitialize)(this.m_Grid)).BeginInit();
			this.m_pnlEdit.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_Grid
			// 
			this.m_Grid.DataMember = "";
			this.m_Grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_Grid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.m_Grid.Name = "m_Grid";
			this.m_Grid.TabIndex = 0;
			this.m_Grid.TableStyles.Add(this.m_GridStyle);
			// 
			// m_GridStyle
			// 
			this.m_GridStyle.DataGrid = this.m_Grid;
			this.m_GridStyle.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.m_GridStyle.MappingName = "TU";
			// 
			// m_pnlEdit
			// 
			this.m_pnlEdit.Controls.Add(this.m_edTarget);
			this.m_pnlEdit.Controls.Add(this.m_splMiddle);
			this.m_pnlEdit.Controls.Add(this.m_edSource);
			this.m_pnlEdit.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_pnlEdit.Name = "m_pnlEdit";
			this.m_pnlEdit.Size = new System.Drawing.Size(792, 120);
			this.m_pnlEdit.TabIndex = 2;
			// 
			// m_edSource
			// 
			this.m_edSource.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_edSource.Multiline = true;
			this.m_edSource.Name = "m_edSource";
			this.m_edSource.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.m_edSource.Size = new System.Drawing.Size(392, 120);
			this.m_edSource.TabIndex = 0;
			// 
			// m_splMiddle
			// 
			this.m_splMiddle.Name = "m_splMiddle";
			this.m_splMiddle.Location = new System.Drawing.Point(392, 0);
			this.m_splMiddle.Size = new System.Drawing.Size(4, 120);
			this.m_splMiddle.TabStop = false;
			// 
			// m_edTarget
			// 
			this.m_edTarget.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_edTarget.Multiline = true;
			this.m_edTarget.Name = "m_edTarget";
			this.m_edTarget.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.m_edTarget.TabIndex = 1;
			// 
			// m_splEdit
			// 
			this.m_splEdit.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_splEdit.Name = "m_splEdit";
			this.m_splEdit.Size = new System.Drawing.Size(792, 4);
			this.m_splEdit.TabStop = false;
			// 
			// m_sbStatus
			// 
			this.m_sbStatus.Name = "m_sbStatus";
			this.m_sbStatus.TabIndex = 3;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 520);
			this.Controls.Add(this.m_Grid);
			this.Controls.Add(this.m_splEdit);
			this.Controls.Add(this.m_pnlEdit);
			this.Controls.Add(this.m_sbStatus);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Olifant";
			((System.ComponentModel.ISupportInitialize)(this.m_Grid)).EndInit();
			this.m_pnlEdit.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
