/*
 * Tests reading, importing and writing documents through MainForm, with each test writing a file
 * to the temp folder and then reopening or importing it. The checks cover languages, user lists,
 * unset dates and characters outside the document's encoding. Open writes the text as UTF-8, sets
 * the reading encoding to match, and opens the file in the given format.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Olifant.Tests
{
	public class ReadWriteTests
	{
		/// <summary>
		/// Every file goes in the temp folder with an rw_ prefix, and a rerun overwrites the same
		/// fixed names.
		/// </summary>
		static string Tmp(string p_sName) => Path.Combine(Path.GetTempPath(), "rw_" + p_sName);

		/// <summary>
		/// Builds a TMX 1.4 file with one unit whose srclang and first tuv use p_sSrc, holding
		/// "One" and its p_sTrg translation "Un".
		/// </summary>
		static string Tmx(string p_sSrc, string p_sTrg) => "<tmx version=\"1.4\"><header creationtool=\"T\" creationtoolversion=\"1\" "
			+ "segtype=\"sentence\" datatype=\"plaintext\" o-tmf=\"x\" adminlang=\"en\" srclang=\"" + p_sSrc + "\"/><body>"
			+ "<tu><tuv xml:lang=\"" + p_sSrc + "\"><seg>One</seg></tuv><tuv xml:lang=\"" + p_sTrg + "\"><seg>Un</seg></tuv></tu></body></tmx>";

		static MainForm Open(string p_sName, string p_sText, int p_nFormat)
		{
			File.WriteAllText(Tmp(p_sName), p_sText);
			MainForm F = new MainForm();
			// File.WriteAllText writes UTF-8, so the reader is set to utf-8 before OpenDocument.
			F.m_ReadingOptions.m_sEncoding = "utf-8";
			F.OpenDocument(Tmp(p_sName), p_nFormat);
			return F;
		}

		[Fact]
		public void ReadingOptionsLetsTheTypedLanguagesBeChanged()
		{
			ReadingOptions O = new ReadingOptions { m_bAutoLanguages = false };
			ReadingOptionsForm Form = new ReadingOptionsForm();
			// With automatic languages off, the typed source box must be editable and the target
			// box must show the passed target.
			Form.SetData(ExportTo.TMX, "", false, O, "en-US", "de-DE");
			Assert.True(Form.Controls.Find("m_edSource", true)[0].Enabled);
			Assert.Equal("de-DE", Form.Controls.Find("m_edTarget", true)[0].Text);
		}

		[Fact]
		public void TmxImportKeepsTheSourceLanguageOfTheDocument()
		{
			MainForm F = Open("fr.tmx", Tmx("en-US", "fr-FR"), ExportTo.TMX);
			File.WriteAllText(Tmp("it.tmx"), Tmx("de-DE", "it-IT"));
			// The imported file has different source and target languages from the open
			// en-US/fr-FR document.
			F.ImportDocument(Tmp("it.tmx"), ExportTo.TMX);
			Assert.Equal("en-US", F.m_Doc.m_sSrcLang);
			// The view still shows one unit, while the document is flagged as holding other
			// entries.
			Assert.Single(F.m_V);
			Assert.True(F.m_Doc.m_bHasOtherEntries);
		}

		[Fact]
		public void OlfImportMergesTheUserLists()
		{
			// The Wordfast header lists the user IDs AB and CD.
			MainForm F = Open("users.txt", "%20240101~100000\t%User ID,AB,AB Alice,CD Carl\t%TU=00000000\t%EN-US\t%Wordfast TM v4/00\t%FR-FR\t%x\r\n"
				+ "20240101~100000\tAB\t0\tEN-US\tDate\tFR-FR\tDatte\r\n", ExportTo.WORDFAST_TM);
			MainForm G = new MainForm();
			G.NewDocument();
			G.m_Doc.m_Users.m_aOrder.Add("EF");
			G.m_Doc.m_Users.m_htPairs.Add("EF", "Eve");
			G.SaveDocumentAs(Tmp("users.olf"));
			F.ImportDocument(Tmp("users.olf"), ExportTo.OLF);
			// Expected order: AB and CD from the opened file, then EF merged from the OLF.
			Assert.Equal(new object[] { "AB", "CD", "EF" }, F.m_Doc.m_Users.m_aOrder.ToArray());
		}

		[Fact]
		public void UnsetDatesStayUnsetThroughOlfEastOfUtc()
		{
			string sTZ = Environment.GetEnvironmentVariable("TZ");
			// TZ is set to a zone east of UTC and the cache is cleared so local-time conversions
			// use it; finally restores both.
			Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
			TimeZoneInfo.ClearCachedData();
			try
			{
				MainForm F = new MainForm();
				F.NewDocument();
				DateTime dt = new DateTime(2024, 5, 1, 12, 0, 0);
				// DateTime.MinValue marks the change and usage dates as unset; a local-to-UTC
				// shift east of UTC would go below it.
				F.m_Doc.AddRow(false, "", "one", "un", dt, "", DateTime.MinValue, "", 0, DateTime.MinValue);
				F.SaveDocumentAs(Tmp("dates.olf"));
				MainForm G = new MainForm();
				Assert.True(G.OpenDocument(Tmp("dates.olf"), ExportTo.OLF));
				Assert.Equal(DateTime.MinValue, G.m_V[0]["ChangeDate"]);
				Assert.Equal(DateTime.MinValue, G.m_V[0]["UsageDate"]);
				Assert.Equal(dt, G.m_V[0]["CreationDate"]);
			}
			finally
			{
				Environment.SetEnvironmentVariable("TZ", sTZ);
				TimeZoneInfo.ClearCachedData();
			}
		}

		[Fact]
		public void TmxExportOfAnAnsiDocumentKeepsEveryCharacter()
		{
			MainForm F = Open("ansi.txt", "%20240101~100000\t%User ID,AB\t%TU=00000000\t%EN-US\t%Wordfast TM v4/00\t%RU-RU\t%x\r\n"
				+ "20240101~100000\tAB\t0\tEN-US\t5 \u20ac\tRU-RU\t5 \u0435\u0432\u0440\u043e\r\n", ExportTo.WORDFAST_TM);
			// windows-1252 cannot hold the Cyrillic target, so the TMX export must still bring
			// both strings back whole.
			F.m_Doc.m_sEncoding = "windows-1252";
			Assert.True(F.WriteDocument(Tmp("ansi.tmx"), TMDocument.TMFORMAT_TMX, true));
			MainForm G = new MainForm();
			Assert.True(G.OpenDocument(Tmp("ansi.tmx"), ExportTo.TMX));
			Assert.Equal("5 \u20ac", G.m_V[0]["Source"]);
			Assert.Equal("5 \u0435\u0432\u0440\u043e", G.m_V[0]["Target"]);
		}
	}
}
