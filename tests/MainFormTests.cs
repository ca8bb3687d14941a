/*
 * Drives the main form end to end: opening, importing, saving and exporting in several formats,
 * attribute changes, entry editing, filters, grid layout, operations on all entries and the
 * paragraph browser. Open writes a shared temporary TMX file and opens it in a new form, so each
 * test starts from the same three entries. DialogTests.Drive answers the message boxes that a save
 * raises.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Olifant.Tests
{
	public class MainFormTests
	{
		static string Tmp(string p_sName) => Path.Combine(Path.GetTempPath(), "mf_" + p_sName);

		/// <summary>
		/// Three entries: one with a tu-level attribute, one flagged with an attribute inside its
		/// source tuv, and one with neither.
		/// </summary>
		const string TMX = "<?xml version=\"1.0\"?><tmx version=\"1.4\"><header creationtool=\"T\" creationtoolversion=\"1\" "
			+ "segtype=\"sentence\" datatype=\"plaintext\" o-tmf=\"x\" adminlang=\"en\" srclang=\"en-US\"/><body>"
			+ "<tu><prop type=\"x-TXT:Client\">Acme</prop><tuv xml:lang=\"en-US\"><seg>Apple</seg></tuv><tuv xml:lang=\"fr-FR\"><seg>Pomme</seg></tuv></tu>"
			+ "<tu><prop type=\"x-olf-flag\">1</prop><tuv xml:lang=\"en-US\"><prop type=\"x-TXT:Note\">n</prop><seg>Banana</seg></tuv><tuv xml:lang=\"fr-FR\"><seg>Banane</seg></tuv></tu>"
			+ "<tu><tuv xml:lang=\"en-US\"><seg>Cherry</seg></tuv><tuv xml:lang=\"fr-FR\"><seg>Cerise</seg></tuv></tu></body></tmx>";

		/// <summary>
		/// One entry in the same languages as the TMX, so importing it is accepted.
		/// </summary>
		const string WF = "%20240101~100000\t%User ID,AB,AB Alice\t%TU=00000000\t%EN-US\t%Wordfast TM v4/00\t%FR-FR\t%x\r\n"
			+ "20240101~100000\tAB\t0\tEN-US\tDate\tFR-FR\tDatte\r\n";

		static MainForm Open(string p_sText)
		{
			File.WriteAllText(Tmp("in.tmx"), p_sText);
			MainForm F = new MainForm();
			Assert.True(F.OpenDocument(Tmp("in.tmx"), ExportTo.TMX));
			return F;
		}

		static string Column(MainForm F, int i) => ((DataGridTextBoxColumnEx)F.m_aFields[i]).MappingName;

		[Fact]
		public void OpenReadsTheEntriesAndTheAttributeColumns()
		{
			MainForm F = Open(TMX);
			// The tu-level attribute gets a column under its plain name, and the attribute inside
			// the source tuv gets an "@src" suffix.
			Assert.Equal(3, F.m_V.Count);
			Assert.Equal("fr-FR", F.m_Doc.m_sTrgLang);
			Assert.Equal("Client", Column(F, 9));
			Assert.Equal("Note@src", Column(F, 10));
			Assert.True((bool)F.m_V[1]["Flag"]);
			Assert.Equal("Apple", F.m_edSource.Text);
		}

		[Fact]
		public void ImportAppendsWithEachFlagChoiceAndRefusesOtherLanguages()
		{
			File.WriteAllText(Tmp("imp.txt"), WF);
			// Importing the same TMX into itself doubles it to six rows. Row 4 is the copy of the
			// flagged entry and row 3 the copy of an unflagged one.
			int[] aChoices = { ReadingOptions.FLAG_KEEP, ReadingOptions.FLAG_ALWAYS, ReadingOptions.FLAG_NEVER };
			bool[] aFlagged = { true, false, false };
			for ( int i=0; i<3; i++ )
			{
				MainForm F = Open(TMX);
				F.m_ReadingOptions.m_nFlagEntries = aChoices[i];
				F.ImportDocument(Tmp("in.tmx"), ExportTo.TMX);
				Assert.Equal(6, F.m_V.Count);
				// The keep option copies the file's flag and the always option flags every copy;
				// the never option leaves both unflagged.
				Assert.Equal(i == 1 || (i == 0 && aFlagged[0]), (bool)F.m_V[4]["Flag"]);
				Assert.Equal(i == 1, (bool)F.m_V[3]["Flag"]);
			}
			MainForm G = Open(TMX);
			G.m_ReadingOptions.m_sEncoding = "utf-8";
			G.m_ReadingOptions.m_nFlagEntries = ReadingOptions.FLAG_ALWAYS;
			G.ImportDocument(Tmp("imp.txt"), ExportTo.WORDFAST_TM);
			Assert.Equal(4, G.m_V.Count);
			Assert.True((bool)G.m_V[3]["Flag"]);
			MainForm H = new MainForm();
			H.m_ReadingOptions.m_sTrgLang = "de-DE";
			H.NewDocument();
			H.SaveDocumentAs(Tmp("de.olf"));
			// A document with another target language is refused and the row count does not
			// change.
			Assert.False(G.ImportDocument(Tmp("de.olf"), ExportTo.OLF));
			Assert.Equal(4, G.m_V.Count);
		}

		[Fact]
		public void SaveWritesTheWholeDocumentInItsFormat()
		{
			MainForm F = Open(TMX);
			F.SetFilter(new FilterSettings { m_bUseFilter = true });
			// The filter's default settings leave only the flagged entry visible.
			Assert.Single(F.m_V);
			// Save As writes every row despite the filter, as the reopened file shows, and
			// switches the document to its own format.
			Assert.True(F.SaveDocumentAs(Tmp("save.olf")));
			Assert.Equal(TMDocument.TMFORMAT_OLIFANT, F.m_Doc.m_nFormat);
			MainForm G = new MainForm();
			Assert.True(G.OpenDocument(Tmp("save.olf"), ExportTo.OLF));
			Assert.Equal(3, G.m_V.Count);
			Assert.Equal("Acme", G.m_V[0]["Client"]);
			Assert.Equal("Client", Column(G, 9));

			// Saving over a TMX 1.1 file keeps that version and writes rows hidden by the filter.
			F = Open(TMX.Replace("version=\"1.4\"", "version=\"1.1\""));
			F.m_V.RowFilter = "[Flag] = true";
			Assert.True(F.SaveDocument());
			string sText = File.ReadAllText(Tmp("in.tmx"));
			Assert.Contains("version=\"1.1\"", sText);
			Assert.Contains("Cherry", sText);

			// A save stopped through the log is not reported as done, in TMX or in .olf.
			F.m_Doc.SetLog(new TestLog { m_nProgress = 0 });
			// A log that answers 0 to progress stops the TMX save, and the save reports failure.
			Assert.False(F.SaveDocument());
			// 500 extra rows are added before the save in the document's own format is stopped the
			// same way.
			for ( int i=0; i<500; i++ ) F.m_Doc.AddRow(false, "", "s", "t", DateTime.Now, "", DateTime.Now, "", 0, DateTime.Now);
			Assert.False(F.SaveDocumentAs(Tmp("stop.olf")));
		}

		[Fact]
		public void SaveOfAPartlyReadFileAsksFirst()
		{
			// A third-language tuv is added, which the two-language document does not keep.
			string sText = TMX.Replace("<seg>Cerise</seg></tuv>", "<seg>Cerise</seg></tuv><tuv xml:lang=\"de-DE\"><seg>Kirsche</seg></tuv>");
			MainForm F = Open(sText);
			bool bRes = true;
			// Answering No cancels the save and leaves the file unchanged; answering Yes writes it
			// without the third language.
			Assert.Equal(1, DialogTests.Drive(() => bRes = F.SaveDocument(), DialogResult.No));
			Assert.False(bRes);
			Assert.Equal(sText, File.ReadAllText(Tmp("in.tmx")));
			Assert.Equal(1, DialogTests.Drive(() => bRes = F.SaveDocument(), DialogResult.Yes));
			Assert.True(bRes);
			Assert.DoesNotContain("Kirsche", File.ReadAllText(Tmp("in.tmx")));
		}

		[Fact]
		public void ExportsWriteTheViewWithItsSortOrder()
		{
			MainForm F = Open(TMX);
			Assert.True(F.SetSort("[Source] DESC"));
			((DataGridTextBoxColumnEx)F.m_aFields[9]).m_bExport = true;
			F.m_WFOptions.m_sEncoding = "utf-8";
			F.m_TWBOptions.m_sEncoding = "utf-8";
			int[] aFormats = { TMDocument.TMFORMAT_TMX, TMDocument.TMFORMAT_TMX_1_1, TMDocument.TMFORMAT_WF,
				MainForm.FORMAT_WFGLOSSARY, TMDocument.TMFORMAT_TWBTXT };
			foreach ( int nFormat in aFormats )
			{
				string sPath = Tmp("exp" + nFormat);
				Assert.True(F.WriteDocument(sPath, nFormat, true));
				string sText = File.ReadAllText(sPath);
				// Every format follows the descending source sort, so "Cherry" comes before
				// "Apple".
				Assert.True(sText.IndexOf("Cherry") < sText.IndexOf("Apple"), sText);
			}
			Assert.Contains("version=\"1.1\"", File.ReadAllText(Tmp("exp" + TMDocument.TMFORMAT_TMX_1_1)));
			Assert.StartsWith("Cherry\tCerise\t", File.ReadAllText(Tmp("exp" + MainForm.FORMAT_WFGLOSSARY)));

			MainForm G = new MainForm();
			G.m_ReadingOptions.m_sEncoding = "utf-8";
			G.OpenDocument(Tmp("exp" + TMDocument.TMFORMAT_WF), ExportTo.WORDFAST_TM);
			Assert.Equal(3, G.m_V.Count);
			// With the descending sort the entry with the Client value is last, and it keeps its
			// value after the reopen.
			Assert.Equal("Acme", G.m_V[2]["Client"]);
		}

		[Fact]
		public void PropertiesChangesFollowInTheTableAndTheGrid()
		{
			MainForm F = Open(TMX);
			TMAttribute A = new TMAttribute { m_sName = "Project" };
			F.m_Doc.m_aAttributes.RemoveAt(1);
			((TMAttribute)F.m_Doc.m_aAttributes[0]).m_sName = "Customer";
			F.m_Doc.m_aAttributes.Add(A);
			F.m_Doc.m_aAttributes.Add(new TMAttribute { m_sName = "Y" });
			// Afterwards the source-tuv column is gone, no column X remains, the renamed attribute
			// keeps its data and the attribute columns follow m_aAttributes.
			F.ApplyAttributeChanges(new ArrayList { "Project", "X" }, new ArrayList { "Note@src" },
				new ArrayList { "Client", "X" }, new ArrayList { "Customer", "Y" });
			DataColumnCollection C = F.m_Doc.m_D.Tables[0].Columns;
			Assert.False(C.Contains("Note@src"));
			Assert.False(C.Contains("X"));
			Assert.Equal("Acme", F.m_V[0]["Customer"]);
			Assert.Equal(12, F.m_aFields.Count);
			for ( int i=0; i<3; i++ )
				Assert.Equal(((TMAttribute)F.m_Doc.m_aAttributes[i]).m_sName, Column(F, 9 + i));
		}

		[Fact]
		public void EditsWriteBackWithChangeInformationWhenAsked()
		{
			MainForm F = Open(TMX);
			F.Show();
			F.m_Doc.m_sUserID = "ME";
			F.m_edTarget.Text = "Pomme rouge";
			// With change tracking on, saving the entry writes the text, the document's user ID
			// and the current time.
			F.SaveEntry();
			Assert.Equal("Pomme rouge", F.m_V[0]["Target"]);
			Assert.Equal("ME", F.m_V[0]["ChangeUser"]);
			Assert.True((DateTime)F.m_V[0]["ChangeDate"] > DateTime.Now.AddMinutes(-1));

			F.m_Doc.m_bUpdateChangeInfo = false;
			// Moving to another row commits the pending edit; with tracking off, the change user
			// stays empty.
			F.m_Grid.CurrentRowIndex = 1;
			F.m_edSource.Text = "Banana split";
			F.m_Grid.CurrentRowIndex = 2;
			Assert.Equal("Banana split", F.m_V[1]["Source"]);
			Assert.Equal("", F.m_V[1]["ChangeUser"]);
			Assert.Equal("Cherry", F.m_edSource.Text);
		}

		[Fact]
		public void FilterSettingsGiveTheRowFilter()
		{
			FilterSettings S = new FilterSettings { m_bUseSQL = true, m_sSQL = "[Source] LIKE 'A%'" };
			// Nothing applies while the filter is off. Once on, the SQL is wrapped in parentheses
			// and joined by AND to the flag clause; with neither the flag nor the SQL part, the
			// filter is empty.
			Assert.Equal("", MainForm.BuildRowFilter(S));
			S.m_bUseFilter = true;
			Assert.Equal("([Source] LIKE 'A%') AND [Flag] = true", MainForm.BuildRowFilter(S));
			S.m_bFlaggedEntries = false;
			MainForm F = Open(TMX);
			Assert.True(F.SetFilter(S));
			Assert.Single(F.m_V);
			S.m_bUseSQL = false;
			Assert.Equal("", MainForm.BuildRowFilter(S));
		}

		[Fact]
		public void FieldSetsAndPercentWidthsLayTheGridOut()
		{
			MainForm F = Open(TMX);
			F.ClientSize = new System.Drawing.Size(800, 500);
			F.RefreshGrid();
			GridColumnStylesCollection C = F.m_GridStyle.GridColumnStyles;
			int nPixels = 0;
			foreach ( DataGridTextBoxColumnEx Col in C )
				if ( Col.m_nPercent == 0 ) nPixels += Col.Width;
			// Percent columns share what is left after the row header, a 20-pixel margin and the
			// pixel-width columns; Source gets half of it, but at least 15.
			int nRemain = F.m_Grid.ClientSize.Width - F.m_Grid.RowHeaderWidth - 20 - nPixels;
			Assert.Equal(Math.Max(15, nRemain / 2), C["Source"].Width);
			int nSet1 = C.Count;
			F.SetFieldSet(2);
			Assert.True(C.Count < nSet1);
			// The second field set keeps Source and Target and drops the attribute columns.
			Assert.True(C.Contains("Source") && C.Contains("Target") && !C.Contains("Client"));
		}

		[Fact]
		public void SwapAndClearFlagsChangeEveryEntry()
		{
			MainForm F = Open(TMX);
			// true swaps the texts and the languages of every entry; false clears every flag.
			F.RunOnAllEntries(true);
			Assert.Equal("Pomme", F.m_V[0]["Source"]);
			Assert.Equal("en-US", F.m_Doc.m_sTrgLang);
			F.RunOnAllEntries(false);
			Assert.False((bool)F.m_V[1]["Flag"]);
		}

		[Fact]
		public void BrowserRebuildsTheParagraphs()
		{
			// Paragraph number and sequence are stored as attributes. Sequence 0 holds the
			// skeleton with numbered placeholders, which the browser fills from the other entries
			// of the same paragraph.
			string sTU = "<tu><prop type=\"x-TXT:ParaID\">{0}</prop><prop type=\"x-TXT:ParaSeq\">{1}</prop>"
				+ "<tuv xml:lang=\"en-US\"><seg>{2}</seg></tuv><tuv xml:lang=\"fr-FR\"><seg>{3}</seg></tuv></tu>";
			string sBody = string.Format(sTU, "P1", "0", "[$1$] [$2$]", "[$1$] [$2$]") + string.Format(sTU, "P1", "1", "One.", "Un.")
				+ string.Format(sTU, "P1", "2", "Two.", "Deux.");
			string sTen = "", sSkeleton = "";
			for ( int i=1; i<=10; i++ )
			{
				sTen += " S" + i;
				sSkeleton += " [$" + i + "$]";
				sBody += string.Format(sTU, "P2", i, "S" + i, "T" + i);
			}
			// The second paragraph's skeleton comes after its ten segments and has ten
			// placeholders, so [$1$] must not be matched inside [$10$].
			sBody += string.Format(sTU, "P2", "0", sSkeleton.Trim(), sSkeleton.Trim());
			MainForm F = Open(TMX.Substring(0, TMX.IndexOf("<tu>")) + sBody + "</body></tmx>");
			Assert.True(F.ShowBrowser());
			// The browser is held in a private field and is reached through reflection.
			Form B = (Form)typeof(MainForm).GetField("m_Browser", System.Reflection.BindingFlags.NonPublic
				| System.Reflection.BindingFlags.Instance).GetValue(F);
			Assert.Equal("One. Two.", B.Controls.Find("m_edSourceGroup", true)[0].Text);
			Assert.Equal("Un. Deux.", B.Controls.Find("m_edTargetGroup", true)[0].Text);
			((BrowserForm)B).MoveToNext();
			Assert.Equal(sTen.Trim(), B.Controls.Find("m_edSourceGroup", true)[0].Text);
		}
	}
}
