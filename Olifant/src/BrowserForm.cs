/*
 * Browses a translation document one paragraph at a time. m_VAll holds one row per paragraph: the
 * sequence-0 row of each non-blank ID, sorted by ID. The Move methods step m_nCurrentFirst through
 * m_VAll, copy that row's ID into the ID box and call SearchGroup. SearchGroup filters m_V to that
 * ID, and DisplayGroup rebuilds the whole paragraph from its segments and selects a grid row,
 * whose texts ShowCurrentEntry shows. SetData must run before SetGroupParameters or any move,
 * because it creates both views. Closing only hides the form and unbinds the grid, so the same
 * instance can be shown again through Display.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Olifant
{
	[ComVisible(false)]
	public class BrowserForm : System.Windows.Forms.Form
	{
		private DataView m_V;			// Memories DataView
		private DataView m_VAll;		// First TU of each group with non-blank GroupID field
		private StringBuilder m_sbSrc;	// Reusable string builder
		private StringBuilder m_sbTrg;	// Reusable string builder

		/// <summary>
		/// These hold the last panel heights seen by the SizeChanged handlers, which split each
		/// change in height between the panel's two text boxes.
		/// </summary>
		int m_nSrcTrgPanelHeight = -1;
		int m_nContextPanelHeight = -1;

		/// <summary>
		/// These are the column names for the paragraph ID and for a segment's place inside it.
		/// SetGroupParameters replaces them, and they are used in every sort and filter string.
		/// </summary>
		string m_sGroupIDField = "ParaID";
		string m_sGroupSeqField = "ParaSeq";

		/// <summary>
		/// This is the index into m_VAll of the paragraph last reached by a Move method, or -1 when
		/// there is none. Searching from the ID box does not change it, so Next and Previous step
		/// from the last Move, not from the searched ID.
		/// </summary>
		int m_nCurrentFirst = -1;
		/// <summary>
		/// This is the grid row whose texts are in the segment boxes. m_Grid_CurrentCellChanged
		/// compares against it to skip reloading the same row.
		/// </summary>
		int m_nCurrentRow = -1;

		private System.Windows.Forms.Panel m_pnlSrcTrg;
		private System.Windows.Forms.Splitter m_splMiddle;
		private System.Windows.Forms.Panel m_pnlList;
		private System.Windows.Forms.Splitter m_splList;
		private System.Windows.Forms.Panel m_pnlContext;
		private System.Windows.Forms.Label m_stGroupID;
		private System.Windows.Forms.TextBox m_edGroupID;
		private System.Windows.Forms.DataGrid m_Grid;
		private System.Windows.Forms.Button m_btOptions;
		private System.Windows.Forms.TextBox m_edSource;
		private System.Windows.Forms.TextBox m_edTarget;
		private System.Windows.Forms.Button m_btSearch;
		private System.Windows.Forms.DataGridTableStyle m_DefaultGridStyle;
		private System.Windows.Forms.DataGridTextBoxColumn m_colKey;
		private System.Windows.Forms.DataGridTextBoxColumn m_colSource;
		private System.Windows.Forms.DataGridTextBoxColumn m_colTarget;
		private System.Windows.Forms.TextBox m_edSourceGroup;
		private System.Windows.Forms.TextBox m_edTargetGroup;
		private System.Windows.Forms.Button m_btMoveToFirst;
		private System.Windows.Forms.Button m_btMoveToNext;
		private System.Windows.Forms.Button m_btMoveToPrevious;
		private System.Windows.Forms.Button m_btMoveToLast;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public BrowserForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// These are baselines for the SizeChanged handlers, which resize by the difference
			// from the last recorded height.
			m_nSrcTrgPanelHeight = m_pnlSrcTrg.Height;
			m_nContextPanelHeight = m_pnlContext.Height;

			// String building
			m_sbSrc = new StringBuilder(100);
			m_sbTrg = new StringBuilder(100);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		public void Display()
		{
			Show();
			Focus();
			// Binds again only after Closing has unbound the grid.
			if (m_Grid.DataSource == null)
				LinkView();
		}

		public void LinkView()
		{
			m_Grid.DataSource = m_V;
		}

		public void UnlinkView()
		{
			m_Grid.DataSource = null;
		}

		/// <summary>
		/// This copies colours and fonts from another grid and its text boxes. Only table style 0
		/// is read and written, so both grids need at least one style. The two handler calls after
		/// the copy refit the columns and text boxes to the new fonts.
		/// </summary>
		public void SetPreferences(DataGrid p_Grid, TextBox p_SourceBox, TextBox p_TargetBox)
		{
			// Set grid colors
			m_Grid.TableStyles[0].BackColor = p_Grid.TableStyles[0].BackColor;
			m_Grid.TableStyles[0].AlternatingBackColor = p_Grid.TableStyles[0].AlternatingBackColor;
			m_Grid.TableStyles[0].ForeColor = p_Grid.TableStyles[0].ForeColor;
			m_Grid.TableStyles[0].SelectionBackColor = p_Grid.TableStyles[0].SelectionBackColor;
			m_Grid.TableStyles[0].SelectionForeColor = p_Grid.TableStyles[0].SelectionForeColor;
			m_Grid.Font = p_Grid.Font;

			// Set source textbox style
			m_edSource.Font = p_SourceBox.Font;
			m_edSource.ForeColor = p_SourceBox.ForeColor;
			m_edSource.BackColor = p_SourceBox.BackColor;
			m_edSourceGroup.Font = p_SourceBox.Font;

			// Set target textbox style
			m_edTarget.Font = p_TargetBox.Font;
			m_edTarget.ForeColor = p_TargetBox.ForeColor;
			m_edTarget.BackColor = p_TargetBox.BackColor;
			m_edTargetGroup.Font = p_TargetBox.Font;

			// Trigger auto resize of grid columns
			m_Grid_SizeChanged(this, EventArgs.Empty);

			// Trigger auto resize of text boxes
			m_pnlContext_SizeChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Both views are built fresh over table 0 of the document's data set, so any earlier sort
		/// or filter on them is dropped.
		/// </summary>
		public void SetData(TMDocument p_Doc, DataView p_MainV)
		{
			// Two views share one table: m_VAll drives paragraph navigation and m_V shows the
			// current paragraph's segments.
			m_VAll = new DataView(p_Doc.m_D.Tables[0]);
			m_V = new DataView(p_Doc.m_D.Tables[0]);

			// Set security restrictions
			m_V.AllowNew = false;
			m_V.AllowDelete = false;
			m_V.AllowEdit = false;

			LinkView();
		}

		/// <summary>
		/// This resets the paragraph index but displays nothing; a following Move call fills the
		/// form. With the default names, m_VAll keeps rows where ParaSeq is '0' and ParaID is not
		/// empty, ordered by ParaID, then ParaSeq.
		/// </summary>
		public void SetGroupParameters(string p_sGroupIDField, string p_sGroupSeqField)
		{
			// The names are wrapped in brackets in the expressions below, so column names
			// containing spaces still parse.
			m_sGroupIDField = p_sGroupIDField;
			m_sGroupSeqField = p_sGroupSeqField;

			// Sort desired
			m_VAll.Sort = string.Format("[{0}] ASC, [{1}] ASC", m_sGroupIDField, m_sGroupSeqField);

			// Filter rows to have an actual ID, and the first sequence index '0'
			m_VAll.RowFilter = string.Format("([{0}] = '0') AND ([{1}] <> '')", m_sGroupSeqField, m_sGroupIDField);

			// Show first entry
			if (m_VAll.Count > 0)
				m_nCurrentFirst = 0;
			else
				m_nCurrentFirst = -1;
		}

		/// <summary>
		/// MoveToFirst and MoveToLast recheck the count, so they also work after the data shrinks.
		/// If m_VAll is empty, they set the index to -1 and leave the display as it was.
		/// </summary>
		public void MoveToFirst()
		{
			if (m_VAll.Count > 0)
				m_nCurrentFirst = 0;
			else
			{
				m_nCurrentFirst = -1;
				return;
			}
			
			// Set group id field to current row's ID value
			m_edGroupID.Text = m_VAll[m_nCurrentFirst].Row[m_sGroupIDField].ToString();

			// Search for current id field
			SearchGroup();
		}

		public void MoveToPrevious()
		{
			// If no group loaded, return
			if (m_nCurrentFirst < 0)
				return;

			// If at first of document, return
			if (m_nCurrentFirst == 0)
				return;

			// Move to previous group in document
			m_nCurrentFirst--;

			// Set group id field to current row's ID value
			m_edGroupID.Text = m_VAll[m_nCurrentFirst].Row[m_sGroupIDField].ToString();

			// Search for current id field
			SearchGroup();
		}

		/// <summary>
		/// On a five-paragraph m_VAll at index 4, this returns without moving or redrawing.
		/// </summary>
		public void MoveToNext()
		{
			// If no group is loaded, return
			if (m_nCurrentFirst < 0)
				return;

			// If at end of document, return
			if (m_nCurrentFirst >= (m_VAll.Count - 1))
				return;

			// Move to next group in document
			m_nCurrentFirst++;

			// Set group id field to current row's ID value
			m_edGroupID.Text = m_VAll[m_nCurrentFirst].Row[m_sGroupIDField].ToString();

			// Search for current id field
			SearchGroup();
		}

		public void MoveToLast()
		{
			if (m_VAll.Count > 0)
				m_nCurrentFirst = m_VAll.Count - 1;
			else
			{
				m_nCurrentFirst = -1;
				return;
			}

			// Set group id field to current row's ID value
			m_edGroupID.Text = m_VAll[m_nCurrentFirst].Row[m_sGroupIDField].ToString();

			// Search for current id field
			SearchGroup();
		}

		/// <summary>
		/// This expects m_V to be filtered to one ID and sorted by sequence, as SearchGroup leaves
		/// it. It fills the two paragraph boxes from the merged text and the two segment boxes from
		/// the selected row.
		/// </summary>
		public void DisplayGroup()
		{
			// Clear all texts if group not found
			if (m_V.Count < 1)
			{
				// No row matched the ID, so all four boxes are emptied rather than left showing
				// the previous paragraph.
				m_edSourceGroup.Text = "";
				m_edTargetGroup.Text = "";
				m_edSource.Text = "";
				m_edTarget.Text = "";
				return;
			}
			
			// Copy source and target text into group blocks and
			m_sbSrc.Length = 0;
			// Row 0 is the sequence-0 row and carries the paragraph skeleton.
			m_sbSrc.Append(m_V[0].Row["Source"].ToString());
			m_sbTrg.Length = 0;
			m_sbTrg.Append(m_V[0].Row["Target"].ToString());

			string sVarMarker;
			// Loop through all V rows, copy into position in string buffer
			for (int i=1; i<m_V.Count; i++)
			{
				// Each row fills the marker "[$n$]" in row 0's text where n is its sequence
				// value, whatever its place in the view (the sequence column is text, so "10"
				// sorts before "2"). For example, row 0 "A [$1$] C" with the row of sequence 1
				// "B" gives "A B C". StringBuilder.Replace fills every copy of a marker, and a
				// marker brought in by an earlier segment's text is filled by a later row.
				sVarMarker = string.Format("[${0}$]", m_V[i].Row[m_sGroupSeqField]);
				m_sbSrc.Replace(sVarMarker, m_V[i].Row["Source"].ToString());
				m_sbTrg.Replace(sVarMarker, m_V[i].Row["Target"].ToString());
			}
			// The paragraph boxes get the merged text; any marker whose sequence has no row stays
			// in it literally.
			m_edSourceGroup.Text = m_sbSrc.ToString();
			m_edTargetGroup.Text = m_sbTrg.ToString();

			// Select first entry if available
			if (m_V.Count > 1)
				m_Grid.CurrentRowIndex = 1;
			else
				m_Grid.CurrentRowIndex = 0;
			// Row 1, the first segment after the skeleton, is selected when there is one.
			// Otherwise, row 0 is selected. ShowCurrentEntry then loads the segment boxes from the
			// grid's current cell.
			ShowCurrentEntry();
		}

		/// <summary>
		/// The grid, Search button and Move methods all reach the display through this method. A
		/// bad field name or filter expression is shown in an error box instead of propagating.
		/// </summary>
		public void SearchGroup()
		{
			try {
				// Set filter
				m_V.Sort = string.Format("[{0}] ASC, [{1}] ASC", m_sGroupIDField, m_sGroupSeqField);
				// Doubling quotes keeps an ID that contains an apostrophe a literal inside the
				// filter expression.
				m_V.RowFilter = string.Format("[{0}] = '{1}'", m_sGroupIDField, m_edGroupID.Text.Replace("'", "''"));

				// Show
				DisplayGroup();
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void SaveData()
		{
			// No data to save!
		}

		private void ShowCurrentEntry()
		{
			// Show new data
			try {
				// m_V is null until SetData runs. An empty view clears the segment boxes.
				if (m_V != null && m_V.Count > 0)
				{
					SaveData();
					// The grid row number is used as an index into m_V.
					m_nCurrentRow = m_Grid.CurrentCell.RowNumber;

					// Show all relevant fields
					m_edSource.Text = m_V[m_nCurrentRow].Row["Source"].ToString();
					m_edTarget.Text = m_V[m_nCurrentRow].Row["Target"].ToString();
				}
				else
				{
					m_edSource.Text = "";
					m_edTarget.Text = "";
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The source/target panel docks at the top and the list panel at the bottom. The context
		/// panel fills the space between the two splitters. Controls are added with the Fill panel
		/// first, so it is laid out last and takes what remains.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BrowserForm));
			this.m_pnlSrcTrg = new System.Windows.Forms.Panel();
			this.m_edTarget = new System.Windows.Forms.TextBox();
			this.m_edSource = new System.Windows.Forms.TextBox();
			this.m_splMiddle = new System.Windows.Forms.Splitter();
			this.m_pnlList = new System.Windows.Forms.Panel();
			this.m_btMoveToLast = new System.Windows.Forms.Button();
			this.m_btMoveToPrevious = new System.Windows.Forms.Button();
			this.m_btMoveToNext = new System.Windows.Forms.Button();
			this.m_btMoveToFirst = new System.Windows.Forms.Button();
			this.m_btSearch = new System.Windows.Forms.Button();
			this.m_btOptions = new System.Windows.Forms.Button();
			this.m_edGroupID = new System.Windows.Forms.TextBox();
			this.m_stGroupID = new System.Windows.Forms.Label();
			this.m_Grid = new System.Windows.Forms.DataGrid();
			this.m_DefaultGridStyle = new System.Windows.Forms.DataGridTableStyle();
			this.m_colKey = new System.Windows.Forms.DataGridTextBoxColumn();
			this.m_colSource = new System.Windows.Forms.DataGridTextBoxColumn();
			this.m_colTarget = new System.Windows.Forms.DataGridTextBoxColumn();
			this.m_splList = new System.Windows.Forms.Splitter();
			this.m_pnlContext = new System.Windows.Forms.Panel();
			this.m_edTargetGroup = new System.Windows.Forms.TextBox();
			this.m_edSourceGroup = new System.Windows.Forms.TextBox();
			this.m_pnlSrcTrg.SuspendLayout();
			this.m_pnlList.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_Grid)).BeginInit();
			this.m_pnlContext.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_pnlSrcTrg
			// 
			this.m_pnlSrcTrg.BackColor = System.Drawing.SystemColors.Control;
			this.m_pnlSrcTrg.Controls.Add(this.m_edTarget);
			this.m_pnlSrcTrg.Controls.Add(this.m_edSource);
			this.m_pnlSrcTrg.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_pnlSrcTrg.Location = new System.Drawing.Point(0, 0);
			this.m_pnlSrcTrg.Name = "m_pnlSrcTrg";
			this.m_pnlSrcTrg.Size = new System.Drawing.Size(572, 108);
			this.m_pnlSrcTrg.TabIndex = 0;
			this.m_pnlSrcTrg.SizeChanged += new System.EventHandler(this.m_pnlSrcTrg_SizeChanged);
			// 
			// m_edTarget
			// 
			this.m_edTarget.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.m_edTarget.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.m_edTarget.Location = new System.Drawing.Point(4, 54);
			this.m_edTarget.Multiline = true;
			this.m_edTarget.Name = "m_edTarget";
			this.m_edTarget.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.m_edTarget.Size = new System.Drawing.Size(564, 48);
			this.m_edTarget.TabIndex = 1;
			this.m_edTarget.Text = "";
			// 
			// m_edSource
			// 
			this.m_edSource.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.m_edSource.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.m_edSource.Location = new System.Drawing.Point(4, 4);
			this.m_edSource.Multiline = true;
			this.m_edSource.Name = "m_edSource";
			this.m_edSource.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.m_edSource.Size = new System.Drawing.Size(564, 48);
			this.m_edSource.TabIndex = 0;
			this.m_edSource.Text = "";
			// 
			// m_splMiddle
			// 
			this.m_splMiddle.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.m_splMiddle.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_splMiddle.Location = new System.Drawing.Point(0, 108);
			this.m_splMiddle.MinSize = 108;
			this.m_splMiddle.Name = "m_splMiddle";
			this.m_splMiddle.Size = new System.Drawing.Size(572, 3);
			this.m_splMiddle.TabIndex = 1;
			this.m_splMiddle.TabStop = false;
			// 
			// m_pnlList
			// 
			this.m_pnlList.Controls.Add(this.m_btMoveToLast);
			this.m_pnlList.Controls.Add(this.m_btMoveToPrevious);
			this.m_pnlList.Controls.Add(this.m_btMoveToNext);
			this.m_pnlList.Controls.Add(this.m_btMoveToFirst);
			this.m_pnlList.Controls.Add(this.m_btSearch);
			this.m_pnlList.Controls.Add(this.m_btOptions);
			this.m_pnlList.Controls.Add(this.m_edGroupID);
			this.m_pnlList.Controls.Add(this.m_stGroupID);
			this.m_pnlList.Controls.Add(this.m_Grid);
			this.m_pnlList.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_pnlList.Location = new System.Drawing.Point(0, 254);
			this.m_pnlList.Name = "m_pnlList";
			this.m_pnlList.Size = new System.Drawing.Size(572, 120);
			this.m_pnlList.TabIndex = 1;
			// 
			// m_btMoveToLast
			// 
			this.m_btMoveToLast.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.m_btMoveToLast.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btMoveToLast.Location = new System.Drawing.Point(448, 4);
			this.m_btMoveToLast.Name = "m_btMoveToLast";
			this.m_btMoveToLast.Size = new System.Drawing.Size(40, 24);
			this.m_btMoveToLast.TabIndex = 6;
			this.m_btMoveToLast.Text = "--->>";
			this.m_btMoveToLast.Click += new System.EventHandler(this.m_btMoveToLast_Click);
			// 
			// m_btMoveToPrevious
			// 
			this.m_btMoveToPrevious.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.m_btMoveToPrevious.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btMoveToPrevious.Location = new System.Drawing.Point(360, 4);
			this.m_btMoveToPrevious.Name = "m_btMoveToPrevious";
			this.m_btMoveToPrevious.Size = new System.Drawing.Size(40, 24);
			this.m_btMoveToPrevious.TabIndex = 4;
			this.m_btMoveToPrevious.Text = "<---";
			this.m_btMoveToPrevious.Click += new System.EventHandler(this.m_btMoveToPrevious_Click);
			// 
			// m_btMoveToNext
			// 
			this.m_btMoveToNext.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.m_btMoveToNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btMoveToNext.Location = new System.Drawing.Point(404, 4);
			this.m_btMoveToNext.Name = "m_btMoveToNext";
			this.m_btMoveToNext.Size = new System.Drawing.Size(40, 24);
			this.m_btMoveToNext.TabIndex = 5;
			this.m_btMoveToNext.Text = "--->";
			this.m_btMoveToNext.Click += new System.EventHandler(this.m_btMoveToNext_Click);
			// 
			// m_btMoveToFirst
			// 
			this.m_btMoveToFirst.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.m_btMoveToFirst.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btMoveToFirst.Location = new System.Drawing.Point(316, 4);
			this.m_btMoveToFirst.Name = "m_btMoveToFirst";
			this.m_btMoveToFirst.Size = new System.Drawing.Size(40, 24);
			this.m_btMoveToFirst.TabIndex = 3;
			this.m_btMoveToFirst.Text = "<<---";
			this.m_btMoveToFirst.Click += new System.EventHandler(this.m_btMoveToFirst_Click);
			// 
			// m_btSearch
			// 
			this.m_btSearch.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.m_btSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btSearch.Location = new System.Drawing.Point(236, 4);
			this.m_btSearch.Name = "m_btSearch";
			this.m_btSearch.Size = new System.Drawing.Size(76, 24);
			this.m_btSearch.TabIndex = 2;
			this.m_btSearch.Text = "&Search";
			this.m_btSearch.Click += new System.EventHandler(this.m_btSearch_Click);
			// 
			// m_btOptions
			// 
			this.m_btOptions.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.m_btOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btOptions.Location = new System.Drawing.Point(492, 4);
			this.m_btOptions.Name = "m_btOptions";
			this.m_btOptions.Size = new System.Drawing.Size(76, 24);
			this.m_btOptions.TabIndex = 7;
			this.m_btOptions.Text = "&Options...";
			this.m_btOptions.Click += new System.EventHandler(this.m_btOptions_Click);
			// 
			// m_edGroupID
			// 
			this.m_edGroupID.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.m_edGroupID.Location = new System.Drawing.Point(28, 4);
			this.m_edGroupID.Name = "m_edGroupID";
			this.m_edGroupID.Size = new System.Drawing.Size(204, 20);
			this.m_edGroupID.TabIndex = 1;
			this.m_edGroupID.Text = "";
			// 
			// m_stGroupID
			// 
			this.m_stGroupID.Location = new System.Drawing.Point(4, 8);
			this.m_stGroupID.Name = "m_stGroupID";
			this.m_stGroupID.Size = new System.Drawing.Size(24, 16);
			this.m_stGroupID.TabIndex = 0;
			this.m_stGroupID.Text = "&ID:";
			// 
			// m_Grid
			// 
			this.m_Grid.Anchor = (System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.m_Grid.BackgroundColor = System.Drawing.Color.Teal;
			this.m_Grid.CaptionVisible = false;
			this.m_Grid.DataMember = "";
			this.m_Grid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.m_Grid.Location = new System.Drawing.Point(4, 32);
			this.m_Grid.Name = "m_Grid";
			this.m_Grid.Size = new System.Drawing.Size(564, 84);
			this.m_Grid.TabIndex = 8;
			this.m_Grid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																								this.m_DefaultGridStyle});
			this.m_Grid.SizeChanged += new System.EventHandler(this.m_Grid_SizeChanged);
			this.m_Grid.CurrentCellChanged += new System.EventHandler(this.m_Grid_CurrentCellChanged);
			// 
			// m_DefaultGridStyle
			// 
			this.m_DefaultGridStyle.DataGrid = this.m_Grid;
			this.m_DefaultGridStyle.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												 this.m_colKey,
																												 this.m_colSource,
																												 this.m_colTarget});
			this.m_DefaultGridStyle.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.m_DefaultGridStyle.MappingName = "TU";
			// 
			// m_colKey
			// 
			this.m_colKey.Format = "";
			this.m_colKey.FormatInfo = null;
			this.m_colKey.HeaderText = "Key";
			this.m_colKey.MappingName = "Key";
			this.m_colKey.Width = 44;
			// 
			// m_colSource
			// 
			this.m_colSource.Format = "";
			this.m_colSource.FormatInfo = null;
			this.m_colSource.HeaderText = "Source";
			this.m_colSource.MappingName = "Source";
			this.m_colSource.Width = 75;
			// 
			// m_colTarget
			// 
			this.m_colTarget.Format = "";
			this.m_colTarget.FormatInfo = null;
			this.m_colTarget.HeaderText = "Target";
			this.m_colTarget.MappingName = "Target";
			this.m_colTarget.Width = 75;
			// 
			// m_splList
			// 
			this.m_splList.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.m_splList.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_splList.Location = new System.Drawing.Point(0, 251);
			this.m_splList.MinSize = 100;
			this.m_splList.Name = "m_splList";
			this.m_splList.Size = new System.Drawing.Size(572, 3);
			this.m_splList.TabIndex = 3;
			this.m_splList.TabStop = false;
			// 
			// m_pnlContext
			// 
			this.m_pnlContext.Controls.Add(this.m_edTargetGroup);
			this.m_pnlContext.Controls.Add(this.m_edSourceGroup);
			this.m_pnlContext.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_pnlContext.Location = new System.Drawing.Point(0, 111);
			this.m_pnlContext.Name = "m_pnlContext";
			this.m_pnlContext.Size = new System.Drawing.Size(572, 140);
			this.m_pnlContext.TabIndex = 4;
			this.m_pnlContext.SizeChanged += new System.EventHandler(this.m_pnlContext_SizeChanged);
			// 
			// m_edTargetGroup
			// 
			this.m_edTargetGroup.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.m_edTargetGroup.Location = new System.Drawing.Point(4, 72);
			this.m_edTargetGroup.Multiline = true;
			this.m_edTargetGroup.Name = "m_edTargetGroup";
			this.m_edTargetGroup.ReadOnly = true;
			this.m_edTargetGroup.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.m_edTargetGroup.Size = new System.Drawing.Size(564, 64);
			this.m_edTargetGroup.TabIndex = 0;
			this.m_edTargetGroup.Text = "";
			// 
			// m_edSourceGroup
			// 
			this.m_edSourceGroup.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.m_edSourceGroup.Location = new System.Drawing.Point(4, 4);
			this.m_edSourceGroup.Multiline = true;
			this.m_edSourceGroup.Name = "m_edSourceGroup";
			this.m_edSourceGroup.ReadOnly = true;
			this.m_edSourceGroup.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.m_edSourceGroup.Size = new System.Drawing.Size(564, 64);
			this.m_edSourceGroup.TabIndex = 1;
			this.m_edSourceGroup.Text = "";
			// 
			// BrowserForm
			// 
			this.AcceptButton = this.m_btSearch;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(572, 374);
			this.Controls.Add(this.m_pnlContext);
			this.Controls.Add(this.m_splList);
			this.Controls.Add(this.m_pnlList);
			this.Controls.Add(this.m_splMiddle);
			this.Controls.Add(this.m_pnlSrcTrg);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "BrowserForm";
			this.Text = "Paragraph Browser";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.BrowserForm_Closing);
			this.m_pnlSrcTrg.ResumeLayout(false);
			this.m_pnlList.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_Grid)).EndInit();
			this.m_pnlContext.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void BrowserForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The close is cancelled so the form can be shown again. The grid is unbound while
			// hidden, and Display binds it again.
			e.Cancel = true;
			Hide();
			UnlinkView();
		}

		private void m_pnlSrcTrg_SizeChanged(object sender, System.EventArgs e)
		{
			// Keep controls aligned
			int nOffset = m_pnlSrcTrg.Height - m_nSrcTrgPanelHeight;
			// Each box gets half the height change. For example, a panel growing from 108 to 128
			// adds 10 to each box. Integer division drops the odd pixel, so a 21-pixel change adds
			// 10 to each.
			m_edSource.Height += nOffset/2;
			m_edTarget.Height += nOffset/2;
			m_nSrcTrgPanelHeight = m_pnlSrcTrg.Height;
		}

		private void m_Grid_SizeChanged(object sender, System.EventArgs e)
		{
			int nRemainWidth = 0;
			if (m_Grid.TableStyles[0].GridColumnStyles.Count < 1)
				return;

			// The Key column keeps its designer width of 44 and only reduces the space left for
			// the other two.
			nRemainWidth += m_Grid.TableStyles[0].GridColumnStyles[0].Width;

			// Determine column widths to fit inside grid
			int nClientWidth = m_Grid.ClientSize.Width - (nRemainWidth + m_Grid.RowHeaderWidth + 5 + 16);
			// The rest of the width, less the row header and 21 pixels, is split evenly between
			// Source and Target. For example, a client width of 564 with a row header of 35 gives
			// 564 - (44 + 35 + 21) = 464, so each column gets 4.64 * 50 = 232. Each column is at
			// least 15.
			float fColWidth = (float) (nClientWidth/100.0);

			DataGridTextBoxColumn gridColumn;
			
			// Source column
			gridColumn = (DataGridTextBoxColumn) m_Grid.TableStyles[0].GridColumnStyles[1];
			gridColumn.Width = (int)(fColWidth * 50.0);
			if (gridColumn.Width < 15)
				gridColumn.Width = 15;

			// Target Column
			gridColumn = (DataGridTextBoxColumn) m_Grid.TableStyles[0].GridColumnStyles[2];
			gridColumn.Width = (int)(fColWidth * 50.0);
			if (gridColumn.Width < 15)
				gridColumn.Width = 15;
		}

		private void m_btSearch_Click(object sender, System.EventArgs e)
		{
			SearchGroup();
		}

		private void m_pnlContext_SizeChanged(object sender, System.EventArgs e)
		{
			// Keep controls aligned
			int nOffset = m_pnlContext.Height - m_nContextPanelHeight;
			// This uses the same half-split as m_pnlSrcTrg_SizeChanged, applied to the two
			// paragraph boxes.
			m_edSourceGroup.Height += nOffset/2;
			m_edTargetGroup.Height += nOffset/2;
			m_nContextPanelHeight = m_pnlContext.Height;
		}

		private void m_btOptions_Click(object sender, System.EventArgs e)
		{
			// Resets to the default field names and jumps to the first paragraph.
			SetGroupParameters("ParaID", "ParaSeq");
			MoveToFirst();
		}

		private void m_btMoveToFirst_Click(object sender, System.EventArgs e)
		{
			MoveToFirst();
		}

		private void m_btMoveToPrevious_Click(object sender, System.EventArgs e)
		{
			MoveToPrevious();
		}

		private void m_btMoveToNext_Click(object sender, System.EventArgs e)
		{
			MoveToNext();
		}

		private void m_btMoveToLast_Click(object sender, System.EventArgs e)
		{
			MoveToLast();
		}

		/// <summary>
		/// CurrentCell is read after the grid has moved, so its row number is the newly selected
		/// row in m_V.
		/// </summary>
		private void m_Grid_CurrentCellChanged(object sender, System.EventArgs e)
		{
			// Moving between cells of the same row does not reload the text boxes.
			if (m_Grid.CurrentCell.RowNumber != m_nCurrentRow)
				ShowCurrentEntry();
		}
	}
}
