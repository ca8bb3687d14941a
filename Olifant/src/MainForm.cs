/*
 * Edits one TMDocument: its first table is shown through the DataView m_V in the grid, with the
 * column styles kept in m_aFields, and the source and target boxes edit the grid's current row.
 * Most commands call SaveEntry first, so that text typed in the boxes reaches the row before the
 * document is read, written, filtered, sorted or bound again. Reading goes through ReadDocument
 * and writing through WriteDocument, each dispatching by format to TMDocument or to a transformer.
 * While m_bBusy is set, edits of the table get no change date and user. RefreshGrid rebuilds the
 * visible columns from m_aFields and the field set, and renumbers their m_nField.
 */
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
		/// <summary>
		/// Replaced by CreateDocument; BindDocument must follow so that the view and the change
		/// handler work on the new table.
		/// </summary>
		internal TMDocument			m_Doc = null;
		/// <summary>
		/// Built over table 0 by BindDocument; a new view starts with no row filter and no sort.
		/// </summary>
		internal DataView			m_V = null;
		/// <summary>
		/// Every column, shown or not: the 9 fixed ones from ResetColumns, then one per attribute.
		/// A column's index here is its m_nField.
		/// </summary>
		internal ArrayList			m_aFields = new ArrayList();
		/// <summary>
		/// One log shared by the document and the transformers.
		/// </summary>
		internal LogForm			m_Log = null;
		internal ReadingOptions		m_ReadingOptions = new ReadingOptions();
		internal WFOptions			m_WFOptions = new WFOptions();
		internal TWBOptions			m_TWBOptions = new TWBOptions();
		internal WFGlosOptions		m_WFGlosOptions = new WFGlosOptions();
		internal FilterSettings		m_Filter = new FilterSettings();
		/// <summary>
		/// 1 or 2: selects m_bDisplay1 or m_bDisplay2 of each column in RefreshGrid.
		/// </summary>
		internal int				m_nFieldSet = 1;
		/// <summary>
		/// Created on the first ShowBrowser, then reused.
		/// </summary>
		private BrowserForm			m_Browser = null;
		/// <summary>
		/// The row the source and target boxes show, and the one SaveEntry writes to; null when
		/// none.
		/// </summary>
		private DataRow				m_CurrentRow = null;
		/// <summary>
		/// While true, Table_ColumnChanged stamps nothing: set during loading, bulk changes and its
		/// own stamping.
		/// </summary>
		private bool				m_bBusy = false;

		// The export to a Wordfast glossary, beside the TMFORMAT_ values of TMDocument.
		internal const int FORMAT_WFGLOSSARY = 5;
		// The formats of the file dialog's filters, in their order.
		private static readonly int[] m_aFilterFormats = { ExportTo.OLF, ExportTo.TMX,
			ExportTo.WORDFAST_TM, ExportTo.TRADOS_TXT_TM };
		/// <summary>
		/// Must stay in the order of m_aFilterFormats: the dialog's 1-based FilterIndex picks the
		/// format, so the third filter gives m_aFilterFormats[2], ExportTo.WORDFAST_TM.
		/// </summary>
		private const string FILE_FILTERS = "Olifant documents (*.olf)|*.olf|TMX documents (*.tmx)|*.tmx|"
			+ "Wordfast TM (*.txt)|*.txt|Trados text TM (*.txt)|*.txt";

		internal System.Windows.Forms.DataGrid m_Grid;
		internal System.Windows.Forms.DataGridTableStyle m_GridStyle;
		internal System.Windows.Forms.TextBox m_edSource;
		internal System.Windows.Forms.TextBox m_edTarget;
		private System.Windows.Forms.Panel m_pnlEdit;
		private System.Windows.Forms.Splitter m_splEdit;
		private System.Windows.Forms.Splitter m_splMiddle;
		private System.Windows.Forms.StatusBar m_sbStatus;
		private System.Windows.Forms.MainMenu m_mnuMain;
		private System.Windows.Forms.MenuItem m_miFile;
		private System.Windows.Forms.MenuItem m_miNew;
		private System.Windows.Forms.MenuItem m_miOpen;
		private System.Windows.Forms.MenuItem m_miImport;
		private System.Windows.Forms.MenuItem m_miSep1;
		private System.Windows.Forms.MenuItem m_miSave;
		private System.Windows.Forms.MenuItem m_miSaveAs;
		private System.Windows.Forms.MenuItem m_miExport;
		private System.Windows.Forms.MenuItem m_miExportTMX14;
		private System.Windows.Forms.MenuItem m_miExportTMX11;
		private System.Windows.Forms.MenuItem m_miExportWF;
		private System.Windows.Forms.MenuItem m_miExportWFGlossary;
		private System.Windows.Forms.MenuItem m_miExportTWB;
		private System.Windows.Forms.MenuItem m_miSep2;
		private System.Windows.Forms.MenuItem m_miProperties;
		private System.Windows.Forms.MenuItem m_miAttributes;
		private System.Windows.Forms.MenuItem m_miSep3;
		private System.Windows.Forms.MenuItem m_miExit;
		private System.Windows.Forms.MenuItem m_miEdit;
		private System.Windows.Forms.MenuItem m_miUpdateChangeInfo;
		private System.Windows.Forms.MenuItem m_miSep4;
		private System.Windows.Forms.MenuItem m_miSwapLanguages;
		private System.Windows.Forms.MenuItem m_miClearAllFlags;
		private System.Windows.Forms.MenuItem m_miView;
		private System.Windows.Forms.MenuItem m_miFieldSet1;
		private System.Windows.Forms.MenuItem m_miFieldSet2;
		private System.Windows.Forms.MenuItem m_miSep5;
		private System.Windows.Forms.MenuItem m_miFieldsProperties;
		private System.Windows.Forms.MenuItem m_miSortOrder;
		private System.Windows.Forms.MenuItem m_miFilter;
		private System.Windows.Forms.MenuItem m_miSep6;
		private System.Windows.Forms.MenuItem m_miBrowser;
		private System.Windows.Forms.MenuItem m_miHelp;
		private System.Windows.Forms.MenuItem m_miHelpTopics;
		private System.Windows.Forms.MenuItem m_miAbout;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Windows Forms needs a single-threaded apartment for its common dialogs and the
		/// clipboard.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}

		public MainForm()
		{
			InitializeComponent();
			// Made before NewDocument, since CreateDocument hands it to the document.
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
				// Opens the file with the program associated with its extension.
				Process.Start(sPath);
			}
			catch (Exception E)
			{
				// Any failure, such as a missing page or no viewer, is only shown, never thrown
				// on.
				MessageBox.Show(String.Format("The help page '{0}' cannot be shown: {1}", sPath, E.Message),
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Adds the grid column of a new attribute: its index in the list of columns is its field.
		/// </summary>
		public void CreateAttributeColumn(string p_sName)
		{
			// The name serves as mapping name, header and description.
			AddColumn(p_sName, p_sName, 100);
		}

		private DataGridTextBoxColumnEx AddColumn(string p_sName, string p_sDescription, int p_nWidth)
		{
			DataGridTextBoxColumnEx C = new DataGridTextBoxColumnEx();
			C.MappingName = p_sName;
			C.HeaderText = p_sName;
			C.m_sDescription = p_sDescription;
			C.Width = p_nWidth;
			C.NullText = "";
			// The column's position in m_aFields; RefreshGrid renumbers it after removals.
			C.m_nField = m_aFields.Count;
			m_aFields.Add(C);
			return C;
		}

		/// <summary>
		/// Back to the 9 fixed columns: Key, Flag, ID, Source, Target and the change information.
		/// </summary>
		private void ResetColumns()
		{
			// These calls give fields 0 to 8 in this order; attribute columns follow from 9.
			m_aFields.Clear();
			AddColumn("Key", "Key", 50).ReadOnly = true;
			// Flag, Source and Target make up field set 2.
			AddColumn("Flag", "Flag", 40).m_bDisplay2 = true;
			AddColumn("ID", "Identifier", 60);
			DataGridTextBoxColumnEx C = AddColumn("Source", "Source text", 100);
			// SetPercentWidths gives Source and Target half each of the width the other columns
			// leave.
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
			CreateDocument();
			BindDocument();
		}

		private void CreateDocument()
		{
			m_Doc = new TMDocument();
			m_Doc.SetLog(m_Log);
			// A new document takes its languages from the reading options.
			m_Doc.Create(m_ReadingOptions.m_sSrcLang, m_ReadingOptions.m_sTrgLang);
			// Drops the attribute columns of the previous document.
			ResetColumns();
		}

		/// <summary>
		/// Reads a file of the given format (ExportTo) into a new document.
		/// </summary>
		public bool OpenDocument(string p_sPath, int p_nFormat)
		{
			SaveEntry();
			CreateDocument();
			bool bRes = ReadDocument(p_sPath, p_nFormat, false);
			// Runs even when reading fails, so the grid shows whatever the new document holds.
			BindDocument();
			return bRes;
		}

		/// <summary>
		/// Appends the entries of a file of the given format (ExportTo) to the document.
		/// </summary>
		public bool ImportDocument(string p_sPath, int p_nFormat)
		{
			SaveEntry();
			bool bRes = ReadDocument(p_sPath, p_nFormat, true);
			// The current view, filter and sort are kept; only the columns are laid out again and
			// the grid rebound.
			RefreshGrid();
			return bRes;
		}

		private bool ReadDocument(string p_sPath, int p_nFormat, bool p_bImport)
		{
			bool bRes = true;
			// Rows filled by a loader get no change stamp; finally clears the flag even when a
			// loader throws, and the exception still goes to the caller.
			m_bBusy = true;
			try
			{
				switch ( p_nFormat )
				{
					case ExportTo.OLF:
						// Only the .olf and TMX loaders give a result here; for the Wordfast and
						// Trados loaders bRes stays true.
						bRes = m_Doc.Load(p_sPath, p_bImport, m_ReadingOptions, this);
						break;
					case ExportTo.WORDFAST_TM:
						WFTransformer WF = new WFTransformer();
						WF.SetLog(m_Log);
						// The document and the options go by reference, so a loader can replace
						// them.
						WF.Load(p_sPath, ref m_ReadingOptions, p_bImport, ref m_Doc, this);
						break;
					case ExportTo.TRADOS_TXT_TM:
						TWBTransformer TWB = new TWBTransformer();
						TWB.SetLog(m_Log);
						TWB.Load(p_sPath, ref m_ReadingOptions, p_bImport, ref m_Doc, this);
						break;
					default:
						// ExportTo.TMX and any other value are read as TMX.
						bRes = m_Doc.LoadTMX(p_sPath, ref m_ReadingOptions, p_bImport, this);
						break;
				}
			}
			finally
			{
				m_bBusy = false;
			}
			return bRes;
		}

		/// <summary>
		/// Writes the whole document back to its path, in the format it came from. A document that
		/// does not hold all the data of that file asks first; No writes nothing.
		/// </summary>
		public bool SaveDocument()
		{
			// Anything but Yes returns false and writes nothing.
			if ( m_Doc.m_bHasOtherEntries )
			{
				if ( MessageBox.Show(this, String.Format("This document does not hold all the data of '{0}' (entries or parts that were skipped or could not be read). Saving overwrites the file without them.\n\nDo you want to overwrite it? Choose No to keep the file and use Save As instead.", m_Doc.m_sPath),
					Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes ) return false;
				// The file then holds what the document holds.
				m_Doc.m_bHasOtherEntries = false;
			}
			int nFormat = m_Doc.m_nFormat;
			// A TMX read as version "1.1" is written back as 1.1; any other TMX goes out as 1.4.
			if (( nFormat == TMDocument.TMFORMAT_TMX ) && ( m_Doc.m_sVersion == "1.1" ))
				nFormat = TMDocument.TMFORMAT_TMX_1_1;
			// Not an export: every entry, whatever the view's filter.
			return WriteDocument(m_Doc.m_sPath, nFormat, false);
		}

		/// <summary>
		/// Saves the document as a .olf file, which becomes its path and format.
		/// </summary>
		public bool SaveDocumentAs(string p_sPath)
		{
			m_Doc.m_sPath = p_sPath;
			m_Doc.m_nFormat = TMDocument.TMFORMAT_OLIFANT;
			m_Doc.m_bIsNew = false;
			m_Doc.m_bHasOtherEntries = false; // The new file holds the whole document
			bool bRes = WriteDocument(p_sPath, TMDocument.TMFORMAT_OLIFANT, false);
			// Puts the new path in the title.
			UpdateStatus();
			return bRes;
		}

		/// <summary>
		/// Writes the document in a TMFORMAT_ format or FORMAT_WFGLOSSARY: with p_bExport, the
		/// current view with its filter and sort order, else every entry.
		/// </summary>
		public bool WriteDocument(string p_sPath, int p_nFormat, bool p_bExport)
		{
			// The boxes' last edits go into the row first, so they are written.
			SaveEntry();
			// Clears a stop request left by an earlier operation and brings error dialogs back.
			m_Log.SetMode(Lib01.Fb.PROGRESS);
			switch ( p_nFormat )
			{
				case TMDocument.TMFORMAT_OLIFANT:
					return m_Doc.Save(p_sPath);
				case TMDocument.TMFORMAT_TMX:
					// 14 and 11 select TMX 1.4 and 1.1.
					return m_Doc.ExportAsTMX(p_sPath, p_bExport, m_V, m_aFields, 14);
				case TMDocument.TMFORMAT_TMX_1_1:
					return m_Doc.ExportAsTMX(p_sPath, p_bExport, m_V, m_aFields, 11);
				case TMDocument.TMFORMAT_WF:
					WFTransformer WF = new WFTransformer();
					WF.SetLog(m_Log);
					return WF.Export(p_sPath, p_bExport, m_V, m_aFields, m_Doc, m_WFOptions);
				case TMDocument.TMFORMAT_TWBTXT:
					TWBTransformer TWB = new TWBTransformer();
					TWB.SetLog(m_Log);
					return TWB.Export(p_sPath, p_bExport, m_V, m_aFields, m_Doc, m_TWBOptions);
				// FORMAT_WFGLOSSARY and any other value give a Wordfast glossary.
				default:
					WFTransformer WFG = new WFTransformer();
					WFG.SetLog(m_Log);
					return WFG.ExportAsGlossary(p_sPath, ref m_V, ref m_aFields, ref m_Doc, ref m_WFGlosOptions);
			}
		}

		/// <summary>
		/// Applies the attribute changes of PropertiesForm to the table and to the grid, so that
		/// column 9 + i stays attribute i of the document.
		/// </summary>
		public void ApplyAttributeChanges(ArrayList p_aAdd, ArrayList p_aRemove,
			ArrayList p_aRenameFrom, ArrayList p_aRenameTo)
		{
			int nField;
			// A name added in the same dialog has no column yet: it is added under its last name.
			ArrayList aAdd = new ArrayList(p_aAdd);
			// Renames first, then removals, then additions. If the dialog added "A" and then
			// renamed it "B", aAdd holds "B" and only "B" is created; if it added and removed "A",
			// nothing happens.
			for ( int i=0; i<p_aRenameFrom.Count; i++ )
			{
				string sFrom = (string)p_aRenameFrom[i];
				if ( aAdd.Contains(sFrom) )
					aAdd[aAdd.IndexOf(sFrom)] = p_aRenameTo[i];
				else if ( m_Doc.RenameAttribute(sFrom, (string)p_aRenameTo[i]) )
				{
					DataGridTextBoxColumnEx C = FindColumn(sFrom);
					// The mapping name must follow the table column's new name for the grid to
					// bind it.
					C.MappingName = C.HeaderText = C.m_sDescription = (string)p_aRenameTo[i];
				}
			}
			foreach ( string S in p_aRemove )
			{
				if ( aAdd.Contains(S) ) aAdd.Remove(S);
				else if ( m_Doc.RemoveAttribute(S) ) m_aFields.Remove(FindColumn(S));
			}
			foreach ( string S in aAdd )
			{
				// New attribute columns go at the end of m_aFields.
				if ( m_Doc.AddAttribute(S, out nField) ) CreateAttributeColumn(S);
			}
			RefreshGrid();
		}

		private DataGridTextBoxColumnEx FindColumn(string p_sName)
		{
			// First column with exactly that mapping name (case counts); null when none.
			foreach ( DataGridTextBoxColumnEx C in m_aFields )
				if ( C.MappingName == p_sName ) return C;
			return null;
		}

		/// <summary>
		/// The row filter of the settings: the SQL expression and the flag test joined with AND,
		/// or none when the filter is off.
		/// </summary>
		public static string BuildRowFilter(FilterSettings p_Settings)
		{
			string sFilter = "";
			// An empty filter shows every entry.
			if ( !p_Settings.m_bUseFilter ) return sFilter;
			// A blank expression is ignored. With "Source LIKE '%cat%'" and flagged entries the
			// result is "(Source LIKE '%cat%') AND [Flag] = true".
			if ( p_Settings.m_bUseSQL && p_Settings.m_sSQL.Trim().Length > 0 )
				sFilter = "(" + p_Settings.m_sSQL + ")";
			if ( p_Settings.m_bFlaggedEntries )
				sFilter += (sFilter.Length > 0 ? " AND " : "") + "[Flag] = true";
			return sFilter;
		}

		/// <summary>
		/// Filters the view with the settings. An expression the view refuses is said and the
		/// filter stays as it was.
		/// </summary>
		public bool SetFilter(FilterSettings p_Settings)
		{
			SaveEntry();
			// Kept to restore: the view throws on an expression it cannot parse or evaluate.
			string sOld = m_V.RowFilter;
			try
			{
				m_V.RowFilter = BuildRowFilter(p_Settings);
			}
			catch (Exception E)
			{
				m_V.RowFilter = sOld;
				ShowError("Invalid filter: " + E.Message);
				return false;
			}
			// Replaced only on success, so the dialog reopens with the filter in force.
			m_Filter = p_Settings;
			RefreshGrid();
			return true;
		}

		/// <summary>
		/// Same pattern as SetFilter: p_sSort uses DataView.Sort syntax, such as "Source ASC", and
		/// a refused order brings back the old one.
		/// </summary>
		public bool SetSort(string p_sSort)
		{
			SaveEntry();
			string sOld = m_V.Sort;
			try
			{
				m_V.Sort = p_sSort;
			}
			catch (Exception E)
			{
				m_V.Sort = sOld;
				ShowError("Invalid sort order: " + E.Message);
				return false;
			}
			RefreshGrid();
			return true;
		}

		private void ShowError(string p_sText)
		{
			MessageBox.Show(this, p_sText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Shows the document in the grid through a new view.
		/// </summary>
		private void BindDocument()
		{
			m_V = new DataView(m_Doc.m_D.Tables[0]);
			// The grid shows no new-row line, so entries cannot be added there.
			m_V.AllowNew = false;
			// The new view has no filter; the settings are marked off to match, and their SQL text
			// stays for the dialog.
			m_Filter.m_bUseFilter = false;
			// Each new table gets the handler once, here.
			m_Doc.m_D.Tables[0].ColumnChanged += new DataColumnChangeEventHandler(Table_ColumnChanged);
			// No later SaveEntry then writes the boxes into a row of the old document.
			m_CurrentRow = null;
			RefreshGrid();
		}

		/// <summary>
		/// Lays the columns of the field set out again and binds the grid to the view.
		/// </summary>
		internal void RefreshGrid()
		{
			// Unbinds the grid while its column styles are rebuilt.
			m_Grid.DataSource = null;
			m_GridStyle.GridColumnStyles.Clear();
			for ( int i=0; i<m_aFields.Count; i++ )
			{
				DataGridTextBoxColumnEx C = (DataGridTextBoxColumnEx)m_aFields[i];
				C.m_nField = i;
				bool bInSet = (m_nFieldSet == 1) ? C.m_bDisplay1 : C.m_bDisplay2;
				// A hidden column never shows; Source and Target show in both field sets.
				if ( C.m_bShow && ( bInSet || C.MappingName == "Source" || C.MappingName == "Target" ))
					m_GridStyle.GridColumnStyles.Add(C);
			}
			m_Grid.DataSource = m_V;
			// Widths need the new column styles; ShowEntry then reads the current row of the new
			// binding.
			SetPercentWidths();
			ShowEntry();
			UpdateStatus();
		}

		/// <summary>
		/// A column with a percentage gets that share of the width the pixel columns leave.
		/// </summary>
		internal void SetPercentWidths()
		{
			// With a client width of 792 and a row header of 35, 737 are left; in field set 2,
			// Flag takes 40 and Source and Target get 697 * 50 / 100 = 348 each.
			int nRemain = m_Grid.ClientSize.Width - m_Grid.RowHeaderWidth - 20;
			foreach ( DataGridTextBoxColumnEx C in m_GridStyle.GridColumnStyles )
				if ( C.m_nPercent == 0 ) nRemain -= C.Width;
			foreach ( DataGridTextBoxColumnEx C in m_GridStyle.GridColumnStyles )
				if ( C.m_nPercent > 0 ) C.Width = Math.Max(15, nRemain * C.m_nPercent / 100);
		}

		internal void SetFieldSet(int p_nFieldSet)
		{
			SaveEntry();
			m_nFieldSet = p_nFieldSet;
			m_miFieldSet1.Checked = (p_nFieldSet == 1);
			m_miFieldSet2.Checked = (p_nFieldSet == 2);
			RefreshGrid();
		}

		private void UpdateStatus()
		{
			// Counts the rows of the view, after its filter, not the whole table.
			m_sbStatus.Text = String.Format("Entries: {0}", m_V.Count);
			this.Text = Application.ProductName + " - " + (m_Doc.m_sPath.Length > 0 ? m_Doc.m_sPath : "Untitled");
		}

		private DataRow GetCurrentRow()
		{
			int n = m_Grid.CurrentRowIndex;
			// CurrentRowIndex is -1 with no rows, and can lie past the end after deletions or a
			// new filter.
			if ( n < 0 || n >= m_V.Count ) return null;
			return m_V[n].Row;
		}

		/// <summary>
		/// Shows the current entry in the source and target boxes.
		/// </summary>
		internal void ShowEntry()
		{
			// Overwrites the boxes without saving: callers run SaveEntry first or the typed text
			// is lost.
			m_CurrentRow = GetCurrentRow();
			m_edSource.Text = (m_CurrentRow == null) ? "" : m_CurrentRow[TMDocument.COL_SOURCE].ToString();
			m_edTarget.Text = (m_CurrentRow == null) ? "" : m_CurrentRow[TMDocument.COL_TARGET].ToString();
		}

		/// <summary>
		/// Writes the source and target boxes back to the entry they show.
		/// </summary>
		internal void SaveEntry()
		{
			// A deleted or detached row's values cannot be read or written.
			if ( m_CurrentRow == null || m_CurrentRow.RowState == DataRowState.Deleted
				|| m_CurrentRow.RowState == DataRowState.Detached ) return;
			// Writes only what differs, so an unchanged entry raises no ColumnChanged and keeps
			// its change date.
			if ( m_CurrentRow[TMDocument.COL_SOURCE].ToString() != m_edSource.Text )
				m_CurrentRow[TMDocument.COL_SOURCE] = m_edSource.Text;
			if ( m_CurrentRow[TMDocument.COL_TARGET].ToString() != m_edTarget.Text )
				m_CurrentRow[TMDocument.COL_TARGET] = m_edTarget.Text;
		}

		/// <summary>
		/// An edited entry gets the change date and user, when the document asks for it.
		/// </summary>
		private void Table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			// A detached row is one still being built, not an edit.
			if ( m_bBusy || !m_Doc.m_bUpdateChangeInfo || e.Row.RowState == DataRowState.Detached ) return;
			// A change of the stamp columns themselves stamps nothing.
			if ( e.Column.Ordinal == TMDocument.COL_CHANGEDATE || e.Column.Ordinal == TMDocument.COL_CHANGEUSER ) return;
			// The two writes raise ColumnChanged again; m_bBusy keeps them from stamping.
			m_bBusy = true;
			e.Row[TMDocument.COL_CHANGEDATE] = DateTime.Now;
			e.Row[TMDocument.COL_CHANGEUSER] = m_Doc.m_sUserID;
			m_bBusy = false;
		}

		internal void DeleteSelectedEntries()
		{
			ArrayList aRows = new ArrayList();
			// Rows are collected first: deleting inside the loop would shift the view's indexes.
			for ( int i=0; i<m_V.Count; i++ )
				if ( m_Grid.IsSelected(i) ) aRows.Add(m_V[i].Row);
			foreach ( DataRow R in aRows ) R.Delete();
			// No SaveEntry: the shown row may be among the deleted.
			ShowEntry();
			UpdateStatus();
		}

		/// <summary>
		/// Runs a change of every entry, which is not an edit of the entries.
		/// </summary>
		internal void RunOnAllEntries(bool p_bSwap)
		{
			SaveEntry();
			m_Log.SetMode(Lib01.Fb.PROGRESS);
			// The swap or clear stamps no change date on the entries.
			m_bBusy = true;
			if ( p_bSwap ) m_Doc.SwapLanguages();
			else m_Doc.ClearAllFlags();
			m_bBusy = false;
			ShowEntry();
			// The columns are unchanged, so a repaint is enough.
			m_Grid.Refresh();
		}

		/// <summary>
		/// Shows the paragraphs of the document, if its entries have ParaID and ParaSeq.
		/// </summary>
		internal bool ShowBrowser()
		{
			SaveEntry();
			// Both fields are columns of table 0.
			if ( !m_Doc.m_D.Tables[0].Columns.Contains("ParaID") || !m_Doc.m_D.Tables[0].Columns.Contains("ParaSeq") )
			{
				MessageBox.Show(this, "This document has no ParaID and ParaSeq fields: it cannot be browsed by paragraphs.",
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
			if ( m_Browser == null ) m_Browser = new BrowserForm();
			// Gives the browser the current view, with its filter and sort.
			m_Browser.SetData(m_Doc, m_V);
			m_Browser.SetPreferences(m_Grid, m_edSource, m_edTarget);
			m_Browser.SetGroupParameters("ParaID", "ParaSeq");
			// The browser's grid takes a current row only once it is shown.
			m_Browser.Display();
			m_Browser.MoveToFirst();
			return true;
		}

		private static string GetFileEncoding(string p_sPath)
		{
			// Reads up to 3 bytes for a byte order mark: EF BB BF gives "utf-8", FF FE "utf-16",
			// FE FF "utf-16BE", anything else, or a file under 2 bytes, "".
			byte[] aBytes = new byte[3];
			int n;
			using ( FileStream FS = File.OpenRead(p_sPath) ) n = FS.Read(aBytes, 0, 3);
			if ( n == 3 && aBytes[0] == 0xEF && aBytes[1] == 0xBB && aBytes[2] == 0xBF ) return "utf-8";
			if ( n >= 2 && aBytes[0] == 0xFF && aBytes[1] == 0xFE ) return "utf-16";
			if ( n >= 2 && aBytes[0] == 0xFE && aBytes[1] == 0xFF ) return "utf-16BE";
			return "";
		}

		/// <summary>
		/// Asks for a file to read and its reading options; false on Cancel.
		/// </summary>
		private bool AskFileToRead(bool p_bImport, out string p_sPath, out int p_nFormat)
		{
			p_sPath = null;
			// The outputs need values even when the dialog is cancelled.
			p_nFormat = ExportTo.TMX;
			using ( OpenFileDialog Dlg = new OpenFileDialog() )
			{
				Dlg.Filter = FILE_FILTERS;
				if ( Dlg.ShowDialog(this) != DialogResult.OK ) return false;
				p_sPath = Dlg.FileName;
				// FilterIndex counts from 1.
				p_nFormat = m_aFilterFormats[Dlg.FilterIndex-1];
			}
			using ( ReadingOptionsForm Dlg = new ReadingOptionsForm() )
			{
				// An import starts from the current document's languages, an open from the last
				// reading options.
				if ( p_bImport )
					Dlg.SetData(p_nFormat, GetFileEncoding(p_sPath), true, m_ReadingOptions, m_Doc.m_sSrcLang, m_Doc.m_sTrgLang);
				else
					Dlg.SetData(p_nFormat, GetFileEncoding(p_sPath), false, m_ReadingOptions,
						m_ReadingOptions.m_sSrcLang, m_ReadingOptions.m_sTrgLang);
				if ( Dlg.ShowDialog(this) != DialogResult.OK ) return false;
				// The options are kept for the next read.
				Dlg.GetData(ref m_ReadingOptions);
			}
			return true;
		}

		private string AskFileToWrite(string p_sFilter)
		{
			using ( SaveFileDialog Dlg = new SaveFileDialog() )
			{
				Dlg.Filter = p_sFilter;
				if ( Dlg.ShowDialog(this) != DialogResult.OK ) return null;
				return Dlg.FileName;
			}
		}

		/// <summary>
		/// Asks for the writing options of a Wordfast TM (p_bWF) or a Trados text TM.
		/// </summary>
		private bool AskWritingOptions(bool p_bWF)
		{
			// Both dialogs share one variable type and the same SetData and GetData calls.
			using ( TWBWritingForm Dlg = p_bWF ? new WFWritingForm() : new TWBWritingForm() )
			{
				Dlg.SetData(p_bWF ? m_WFOptions : m_TWBOptions, m_aFields);
				if ( Dlg.ShowDialog(this) != DialogResult.OK ) return false;
				Dlg.GetData(p_bWF ? m_WFOptions : m_TWBOptions);
			}
			return true;
		}

		private void Export(string p_sFilter, int p_nFormat)
		{
			// The options dialog comes before the file dialog; Cancel in either writes nothing.
			if (( p_nFormat == TMDocument.TMFORMAT_WF || p_nFormat == TMDocument.TMFORMAT_TWBTXT )
				&& !AskWritingOptions(p_nFormat == TMDocument.TMFORMAT_WF) ) return;
			string sPath = AskFileToWrite(p_sFilter);
			// An export writes the view, with its filter and sort.
			if ( sPath != null ) WriteDocument(sPath, p_nFormat, true);
		}

		private void ShowProperties(bool p_bAttributes)
		{
			SaveEntry();
			using ( PropertiesForm Dlg = new PropertiesForm() )
			{
				Dlg.SetData(m_Doc, p_bAttributes);
				if ( Dlg.ShowDialog(this) != DialogResult.OK ) return;
				// The dialog can change the document; its attribute changes are applied after
				// that.
				Dlg.GetData(ref m_Doc);
				ApplyAttributeChanges(Dlg.m_aAdd, Dlg.m_aRemove, Dlg.m_aRenameFrom, Dlg.m_aRenameTo);
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// The Delete key removes the selected entries when the grid has the focus and the
			// current entry is selected, not a cell being edited.
			if ( keyData == Keys.Delete && m_Grid.ContainsFocus && m_Grid.CurrentRowIndex >= 0
				&& m_Grid.IsSelected(m_Grid.CurrentRowIndex) )
			{
				DeleteSelectedEntries();
				// Handled: the grid does not get the key.
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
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
			this.m_mnuMain = new System.Windows.Forms.MainMenu();
			this.m_miFile = new System.Windows.Forms.MenuItem();
			this.m_miNew = new System.Windows.Forms.MenuItem();
			this.m_miOpen = new System.Windows.Forms.MenuItem();
			this.m_miImport = new System.Windows.Forms.MenuItem();
			this.m_miSep1 = new System.Windows.Forms.MenuItem();
			this.m_miSave = new System.Windows.Forms.MenuItem();
			this.m_miSaveAs = new System.Windows.Forms.MenuItem();
			this.m_miExport = new System.Windows.Forms.MenuItem();
			this.m_miExportTMX14 = new System.Windows.Forms.MenuItem();
			this.m_miExportTMX11 = new System.Windows.Forms.MenuItem();
			this.m_miExportWF = new System.Windows.Forms.MenuItem();
			this.m_miExportWFGlossary = new System.Windows.Forms.MenuItem();
			this.m_miExportTWB = new System.Windows.Forms.MenuItem();
			this.m_miSep2 = new System.Windows.Forms.MenuItem();
			this.m_miProperties = new System.Windows.Forms.MenuItem();
			this.m_miAttributes = new System.Windows.Forms.MenuItem();
			this.m_miSep3 = new System.Windows.Forms.MenuItem();
			this.m_miExit = new System.Windows.Forms.MenuItem();
			this.m_miEdit = new System.Windows.Forms.MenuItem();
			this.m_miUpdateChangeInfo = new System.Windows.Forms.MenuItem();
			this.m_miSep4 = new System.Windows.Forms.MenuItem();
			this.m_miSwapLanguages = new System.Windows.Forms.MenuItem();
			this.m_miClearAllFlags = new System.Windows.Forms.MenuItem();
			this.m_miView = new System.Windows.Forms.MenuItem();
			this.m_miFieldSet1 = new System.Windows.Forms.MenuItem();
			this.m_miFieldSet2 = new System.Windows.Forms.MenuItem();
			this.m_miSep5 = new System.Windows.Forms.MenuItem();
			this.m_miFieldsProperties = new System.Windows.Forms.MenuItem();
			this.m_miSortOrder = new System.Windows.Forms.MenuItem();
			this.m_miFilter = new System.Windows.Forms.MenuItem();
			this.m_miSep6 = new System.Windows.Forms.MenuItem();
			this.m_miBrowser = new System.Windows.Forms.MenuItem();
			this.m_miHelp = new System.Windows.Forms.MenuItem();
			this.m_miHelpTopics = new System.Windows.Forms.MenuItem();
			this.m_miAbout = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.m_Grid)).BeginInit();
			this.m_pnlEdit.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_mnuMain
			// 
			this.m_mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.m_miFile,
				this.m_miEdit,
				this.m_miView,
				this.m_miHelp});
			// 
			// m_miFile
			// 
			this.m_miFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.m_miNew,
				this.m_miOpen,
				this.m_miImport,
				this.m_miSep1,
				this.m_miSave,
				this.m_miSaveAs,
				this.m_miExport,
				this.m_miSep2,
				this.m_miProperties,
				this.m_miAttributes,
				this.m_miSep3,
				this.m_miExit});
			this.m_miFile.Text = "&File";
			// 
			// m_miNew
			// 
			this.m_miNew.Text = "&New";
			this.m_miNew.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.m_miNew.Click += new System.EventHandler(this.m_miNew_Click);
			// 
			// m_miOpen
			// 
			this.m_miOpen.Text = "&Open...";
			this.m_miOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.m_miOpen.Click += new System.EventHandler(this.m_miOpen_Click);
			// 
			// m_miImport
			// 
			this.m_miImport.Text = "&Import...";
			this.m_miImport.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
			this.m_miImport.Click += new System.EventHandler(this.m_miImport_Click);
			// 
			// m_miSep1
			// 
			this.m_miSep1.Text = "-";
			// 
			// m_miSave
			// 
			this.m_miSave.Text = "&Save";
			this.m_miSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.m_miSave.Click += new System.EventHandler(this.m_miSave_Click);
			// 
			// m_miSaveAs
			// 
			this.m_miSaveAs.Text = "Save &As...";
			this.m_miSaveAs.Click += new System.EventHandler(this.m_miSaveAs_Click);
			// 
			// m_miExport
			// 
			this.m_miExport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.m_miExportTMX14,
				this.m_miExportTMX11,
				this.m_miExportWF,
				this.m_miExportWFGlossary,
				this.m_miExportTWB});
			this.m_miExport.Text = "&Export";
			// 
			// m_miExportTMX14
			// 
			this.m_miExportTMX14.Text = "TMX &1.4...";
			this.m_miExportTMX14.Click += new System.EventHandler(this.m_miExportTMX14_Click);
			// 
			// m_miExportTMX11
			// 
			this.m_miExportTMX11.Text = "TMX 1.&1...";
			this.m_miExportTMX11.Click += new System.EventHandler(this.m_miExportTMX11_Click);
			// 
			// m_miExportWF
			// 
			this.m_miExportWF.Text = "&Wordfast TM...";
			this.m_miExportWF.Click += new System.EventHandler(this.m_miExportWF_Click);
			// 
			// m_miExportWFGlossary
			// 
			this.m_miExportWFGlossary.Text = "Wordfast &Glossary...";
			this.m_miExportWFGlossary.Click += new System.EventHandler(this.m_miExportWFGlossary_Click);
			// 
			// m_miExportTWB
			// 
			this.m_miExportTWB.Text = "&Trados Text TM...";
			this.m_miExportTWB.Click += new System.EventHandler(this.m_miExportTWB_Click);
			// 
			// m_miSep2
			// 
			this.m_miSep2.Text = "-";
			// 
			// m_miProperties
			// 
			this.m_miProperties.Text = "&Properties...";
			this.m_miProperties.Click += new System.EventHandler(this.m_miProperties_Click);
			// 
			// m_miAttributes
			// 
			this.m_miAttributes.Text = "A&ttributes...";
			this.m_miAttributes.Click += new System.EventHandler(this.m_miAttributes_Click);
			// 
			// m_miSep3
			// 
			this.m_miSep3.Text = "-";
			// 
			// m_miExit
			// 
			this.m_miExit.Text = "E&xit";
			this.m_miExit.Click += new System.EventHandler(this.m_miExit_Click);
			// 
			// m_miEdit
			// 
			this.m_miEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.m_miUpdateChangeInfo,
				this.m_miSep4,
				this.m_miSwapLanguages,
				this.m_miClearAllFlags});
			this.m_miEdit.Text = "&Edit";
			this.m_miEdit.Popup += new System.EventHandler(this.m_miEdit_Popup);
			// 
			// m_miUpdateChangeInfo
			// 
			this.m_miUpdateChangeInfo.Text = "&Update Change Information";
			this.m_miUpdateChangeInfo.Click += new System.EventHandler(this.m_miUpdateChangeInfo_Click);
			// 
			// m_miSep4
			// 
			this.m_miSep4.Text = "-";
			// 
			// m_miSwapLanguages
			// 
			this.m_miSwapLanguages.Text = "&Swap Languages";
			this.m_miSwapLanguages.Click += new System.EventHandler(this.m_miSwapLanguages_Click);
			// 
			// m_miClearAllFlags
			// 
			this.m_miClearAllFlags.Text = "&Clear All Flags";
			this.m_miClearAllFlags.Click += new System.EventHandler(this.m_miClearAllFlags_Click);
			// 
			// m_miView
			// 
			this.m_miView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.m_miFieldSet1,
				this.m_miFieldSet2,
				this.m_miSep5,
				this.m_miFieldsProperties,
				this.m_miSortOrder,
				this.m_miFilter,
				this.m_miSep6,
				this.m_miBrowser});
			this.m_miView.Text = "&View";
			// 
			// m_miFieldSet1
			// 
			this.m_miFieldSet1.Text = "Field Set &1";
			this.m_miFieldSet1.Shortcut = System.Windows.Forms.Shortcut.Ctrl1;
			this.m_miFieldSet1.Click += new System.EventHandler(this.m_miFieldSet1_Click);
			this.m_miFieldSet1.Checked = true;
			this.m_miFieldSet1.RadioCheck = true;
			// 
			// m_miFieldSet2
			// 
			this.m_miFieldSet2.Text = "Field Set &2";
			this.m_miFieldSet2.Shortcut = System.Windows.Forms.Shortcut.Ctrl2;
			this.m_miFieldSet2.Click += new System.EventHandler(this.m_miFieldSet2_Click);
			this.m_miFieldSet2.RadioCheck = true;
			// 
			// m_miSep5
			// 
			this.m_miSep5.Text = "-";
			// 
			// m_miFieldsProperties
			// 
			this.m_miFieldsProperties.Text = "&Fields Properties...";
			this.m_miFieldsProperties.Click += new System.EventHandler(this.m_miFieldsProperties_Click);
			// 
			// m_miSortOrder
			// 
			this.m_miSortOrder.Text = "&Sort Order...";
			this.m_miSortOrder.Click += new System.EventHandler(this.m_miSortOrder_Click);
			// 
			// m_miFilter
			// 
			this.m_miFilter.Text = "F&ilter...";
			this.m_miFilter.Click += new System.EventHandler(this.m_miFilter_Click);
			// 
			// m_miSep6
			// 
			this.m_miSep6.Text = "-";
			// 
			// m_miBrowser
			// 
			this.m_miBrowser.Text = "&Paragraph Browser";
			this.m_miBrowser.Click += new System.EventHandler(this.m_miBrowser_Click);
			// 
			// m_miHelp
			// 
			this.m_miHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.m_miHelpTopics,
				this.m_miAbout});
			this.m_miHelp.Text = "&Help";
			// 
			// m_miHelpTopics
			// 
			this.m_miHelpTopics.Text = "&Help Topics";
			this.m_miHelpTopics.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.m_miHelpTopics.Click += new System.EventHandler(this.m_miHelpTopics_Click);
			// 
			// m_miAbout
			// 
			this.m_miAbout.Text = "&About...";
			this.m_miAbout.Click += new System.EventHandler(this.m_miAbout_Click);
			// 
			// m_Grid
			// 
			this.m_Grid.DataMember = "";
			this.m_Grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_Grid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.m_Grid.Name = "m_Grid";
			this.m_Grid.TabIndex = 0;
			this.m_Grid.TableStyles.Add(this.m_GridStyle);
			this.m_Grid.CurrentCellChanged += new System.EventHandler(this.m_Grid_CurrentCellChanged);
			this.m_Grid.SizeChanged += new System.EventHandler(this.m_Grid_SizeChanged);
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
			this.Menu = this.m_mnuMain;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Olifant";
			((System.ComponentModel.ISupportInitialize)(this.m_Grid)).EndInit();
			this.m_pnlEdit.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void m_Grid_CurrentCellChanged(object sender, System.EventArgs e)
		{
			// The event also fires within a row; only a change of row saves and reloads the boxes.
			if ( GetCurrentRow() == m_CurrentRow ) return;
			SaveEntry();
			ShowEntry();
		}

		private void m_Grid_SizeChanged(object sender, System.EventArgs e)
		{
			// Percentage columns follow the grid's new width.
			SetPercentWidths();
		}

		private void m_miNew_Click(object sender, System.EventArgs e)
		{
			// The boxes' text goes into the old document's row before it is replaced; nothing is
			// written to disk.
			SaveEntry();
			NewDocument();
		}

		private void m_miOpen_Click(object sender, System.EventArgs e)
		{
			string sPath;
			int nFormat;
			if ( AskFileToRead(false, out sPath, out nFormat) ) OpenDocument(sPath, nFormat);
		}

		private void m_miImport_Click(object sender, System.EventArgs e)
		{
			string sPath;
			int nFormat;
			if ( AskFileToRead(true, out sPath, out nFormat) ) ImportDocument(sPath, nFormat);
		}

		private void m_miSave_Click(object sender, System.EventArgs e)
		{
			// A new or pathless document goes to Save As instead.
			if ( m_Doc.m_bIsNew || m_Doc.m_sPath.Length == 0 )
			{
				m_miSaveAs_Click(sender, e);
				return;
			}
			// Wordfast and Trados text documents are written with the encoding they were read in.
			bool bWF = ( m_Doc.m_nFormat == TMDocument.TMFORMAT_WF );
			if ( bWF || m_Doc.m_nFormat == TMDocument.TMFORMAT_TWBTXT )
			{
				(bWF ? m_WFOptions : m_TWBOptions).m_sEncoding = m_Doc.m_sEncoding;
				// Cancel in the options dialog saves nothing.
				if ( !AskWritingOptions(bWF) ) return;
			}
			SaveDocument();
		}

		private void m_miSaveAs_Click(object sender, System.EventArgs e)
		{
			// Save As always writes an .olf document.
			string sPath = AskFileToWrite("Olifant documents (*.olf)|*.olf");
			if ( sPath != null ) SaveDocumentAs(sPath);
		}

		private void m_miExportTMX14_Click(object sender, System.EventArgs e)
		{
			Export("TMX documents (*.tmx)|*.tmx", TMDocument.TMFORMAT_TMX);
		}

		private void m_miExportTMX11_Click(object sender, System.EventArgs e)
		{
			Export("TMX documents (*.tmx)|*.tmx", TMDocument.TMFORMAT_TMX_1_1);
		}

		private void m_miExportWF_Click(object sender, System.EventArgs e)
		{
			Export("Wordfast TM (*.txt)|*.txt", TMDocument.TMFORMAT_WF);
		}

		private void m_miExportWFGlossary_Click(object sender, System.EventArgs e)
		{
			// FORMAT_WFGLOSSARY reaches the default branch of WriteDocument.
			Export("Wordfast glossary (*.txt)|*.txt", FORMAT_WFGLOSSARY);
		}

		private void m_miExportTWB_Click(object sender, System.EventArgs e)
		{
			Export("Trados text TM (*.txt)|*.txt", TMDocument.TMFORMAT_TWBTXT);
		}

		private void m_miProperties_Click(object sender, System.EventArgs e)
		{
			ShowProperties(false);
		}

		private void m_miAttributes_Click(object sender, System.EventArgs e)
		{
			ShowProperties(true);
		}

		private void m_miExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void m_miEdit_Popup(object sender, System.EventArgs e)
		{
			// The check mark follows the current document, which Open or New can replace.
			m_miUpdateChangeInfo.Checked = m_Doc.m_bUpdateChangeInfo;
		}

		private void m_miUpdateChangeInfo_Click(object sender, System.EventArgs e)
		{
			m_Doc.m_bUpdateChangeInfo = !m_Doc.m_bUpdateChangeInfo;
			m_miUpdateChangeInfo.Checked = m_Doc.m_bUpdateChangeInfo;
		}

		private void m_miSwapLanguages_Click(object sender, System.EventArgs e)
		{
			RunOnAllEntries(true);
		}

		private void m_miClearAllFlags_Click(object sender, System.EventArgs e)
		{
			RunOnAllEntries(false);
		}

		private void m_miFieldSet1_Click(object sender, System.EventArgs e)
		{
			SetFieldSet(1);
		}

		private void m_miFieldSet2_Click(object sender, System.EventArgs e)
		{
			SetFieldSet(2);
		}

		private void m_miFieldsProperties_Click(object sender, System.EventArgs e)
		{
			using ( FieldsPropertiesForm Dlg = new FieldsPropertiesForm() )
			{
				Dlg.SetData(m_aFields);
				if ( Dlg.ShowDialog(this) != DialogResult.OK ) return;
				// The dialog may change or replace the list of columns; the grid is then rebuilt
				// from it.
				Dlg.GetData(ref m_aFields);
			}
			SaveEntry();
			RefreshGrid();
		}

		private void m_miSortOrder_Click(object sender, System.EventArgs e)
		{
			using ( SortOrderForm Dlg = new SortOrderForm() )
			{
				// The dialog starts from the view's current sort; SetSort restores it if the new
				// one is refused.
				Dlg.SetData(m_V.Sort, m_aFields);
				if ( Dlg.ShowDialog(this) == DialogResult.OK ) SetSort(Dlg.GetData());
			}
		}

		private void m_miFilter_Click(object sender, System.EventArgs e)
		{
			using ( FilterForm Dlg = new FilterForm() )
			{
				Dlg.SetData(m_Filter);
				if ( Dlg.ShowDialog(this) != DialogResult.OK ) return;
				// A fresh object, so m_Filter is replaced only when SetFilter accepts it.
				FilterSettings Settings = new FilterSettings();
				Dlg.GetData(Settings);
				SetFilter(Settings);
			}
		}

		private void m_miBrowser_Click(object sender, System.EventArgs e)
		{
			ShowBrowser();
		}

		private void m_miHelpTopics_Click(object sender, System.EventArgs e)
		{
			CallHelp("ui_mainwindow.htm");
		}

		private void m_miAbout_Click(object sender, System.EventArgs e)
		{
			using ( AboutForm Dlg = new AboutForm() )
			{
				Dlg.ShowDialog(this);
			}
		}
	}
}
