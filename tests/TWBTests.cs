/*
 * Tests the TWB text format and its RTF-style markup. RTFReader turns font-table charsets, hex,
 * Unicode and symbol escapes into text and turns style groups into ph tags. TWBTransformer exports
 * a TMDocument with MainForm's field list and reads it back with Load. TestLog collects each
 * "type:text" message so tests can look for errors (type 0) and warnings (type 1).
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Lib01;
using Xunit;

namespace Olifant.Tests
{
	public class TWBTests
	{
		[Fact]
		public void RTFReaderDecodesCodesetsUnicodeEscapesSymbolsAndTags()
		{
			RTFReader R = new RTFReader();
			R.ReadFontTable(@"{\fonttbl {\f1 \fmodern\fprq1 \fcharset0 Courier New;}{\f2 \fswiss \fcharset204 Arial;}{\f3 \fcharset128 MS Mincho;}}");
			// The font table is keyed by font number, so \f2 maps to Arial.
			Assert.Equal("Arial", ((RTFReaderFont)R.m_htFonts[2]).m_sName);
			// Charset 204 makes \f2 read hex escapes as windows-1251, giving Cyrillic.
			Assert.Equal("AНаB", R.Decode(@"A{\f2 \'cd\'e0}B"));
			// Closing a group restores the outer font, so the same \'e0 byte becomes à, then
			// Cyrillic а, then à again.
			Assert.Equal("\u00e0\u0430\u00e0", R.Decode(@"\f1\'e0{\f2\'e0}\'e0"));
			// Charset 128 reads the two bytes as one Shift-JIS character.
			Assert.Equal("\u3042", R.Decode(@"{\f3 \'82\'a0}"));
			Assert.Equal("ЖaЖb\uD800", R.Decode(@"\u1046?a{\uc2\u1046??b}\u-10240?"));
			Assert.Equal(@"\{}", R.Decode(@"\\\{\}"));
			Assert.Equal("\u2022\u2013\u2014\u2018\u2019\u201C\u201D\tx", R.Decode(@"\bullet\endash\emdash\lquote\rquote\ldblquote\rdblquote\tab\par x"));
			// Plain <, & and > become entities.
			Assert.Equal("a &lt; b &amp; c&gt;", R.Decode("a < b & c>"));
			// A \cs6 style group becomes a ph tag whose content is escaped.
			Assert.Equal("Press <ph>&lt;b&gt;</ph>Start<ph>&lt;/b&gt;</ph>.", R.Decode(@"Press {\cs6\f1\cf6\lang1024 <b>}Start{\cs6\f1\cf6\lang1024 </b>}."));
		}

		[Fact]
		public void ExportThenLoadKeepsEntriesInWindows1251()
		{
			TestLog Log = new TestLog();
			TWBTransformer T = new TWBTransformer();
			T.SetLog(Log);
			string sPath = Path.Combine(Path.GetTempPath(), "twb-roundtrip.txt");
			string sSrc = "Press <ph>&lt;b&gt;</ph> {A} &amp; \\ \u2713";
			string sTrg = "Нажмите <ph x=\"1\">&lt;b&gt;</ph> «Пуск» – да";
			DateTime dt = new DateTime(2026, 12, 14, 9, 30, 0);
			using ( MainForm F = new MainForm() )
			{
				TMDocument D = new TMDocument();
				D.SetLog(Log);
				D.Create("en-US", "ru-RU");
				int nAttr;
				D.AddAttribute("Client", out nAttr);
				F.CreateAttributeColumn("Client");
				((DataGridTextBoxColumnEx)F.m_aFields[9]).m_bExport = true;
				// AddRow returns the new row, so the attribute value is set by its index.
				D.AddRow(false, "", sSrc, sTrg, dt, "ABC", dt.AddSeconds(65), "XYZ", 2, dt)[nAttr] = "ACME";
				TWBOptions WO = new TWBOptions();
				WO.m_sEncoding = "windows-1251";
				// A time difference of 2 writes times two hours earlier, so 09:30:00 becomes
				// 07:30:00 and the change time 09:31:05 becomes 07:31:05.
				WO.m_fTimeDifference = 2;
				Assert.True(T.Export(sPath, false, new DataView(D.m_D.Tables[0]), F.m_aFields, D, WO));
			}
			string sFile = File.ReadAllText(sPath, Encoding.GetEncoding(1251));
			Assert.Contains("\\fcharset204 Arial", sFile);
			Assert.Contains("<CrD>14122026, 07:30:00", sFile);
			Assert.Contains("<ChD>14122026, 07:31:05", sFile);
			Assert.Contains(@"<Seg L=EN-US>Press {\cs6\f1\cf6\lang1024 <b>} \{A\} & \\ \u10003?", sFile);
			Assert.Contains("<Seg L=RU-RU>Нажмите {\\cs6\\f1\\cf6\\lang1024 <b>} «Пуск» – да", sFile);

			using ( MainForm F = new MainForm() )
			{
				TMDocument D = new TMDocument();
				D.SetLog(Log);
				// The target fr-FR is set on purpose: a plain load replaces it with the file's
				// RU-RU.
				D.Create("en-US", "fr-FR");
				ReadingOptions RO = new ReadingOptions();
				RO.m_sEncoding = "windows-1251";
				// The same difference of 2 on reading restores the original times.
				RO.m_fTimeDifference = 2;
				T.Load(sPath, ref RO, false, ref D, F);
				// No "0:" text in the log means no type-0 message was logged.
				Assert.DoesNotContain("0:", Log.All());
				Assert.Equal(1, D.m_D.Tables[0].Rows.Count);
				DataRow R = D.m_D.Tables[0].Rows[0];
				Assert.Equal(sSrc, R[TMDocument.COL_SOURCE]);
				// The ph x attribute is not kept on the round trip.
				Assert.Equal(sTrg.Replace(" x=\"1\"", ""), R[TMDocument.COL_TARGET]);
				Assert.Equal(dt, R[TMDocument.COL_CREATIONDATE]);
				Assert.Equal(dt.AddSeconds(65), R[TMDocument.COL_CHANGEDATE]);
				Assert.Equal("ABC", R[TMDocument.COL_CREATIONUSER]);
				Assert.Equal("XYZ", R[TMDocument.COL_CHANGEUSER]);
				Assert.Equal(2, R[TMDocument.COL_USAGECOUNT]);
				Assert.Equal("ACME", R["Client"]);
				Assert.Equal("Client", ((DataGridTextBoxColumnEx)F.m_aFields[9]).MappingName);
				Assert.Equal("RU-RU", D.m_sTrgLang);
				Assert.Equal(TMDocument.TMFORMAT_TWBTXT, D.m_nFormat);
				Assert.Equal("windows-1251", D.m_sEncoding);
				Assert.True(D.m_bIsOpen);
			}
		}

		[Fact]
		public void LoadSkipsABadTrUAndImportRefusesOtherLanguages()
		{
			string sPath = Path.Combine(Path.GetTempPath(), "twb-bad.txt");
			// The first TrU has day 99 in its creation date, so it cannot be parsed.
			File.WriteAllText(sPath, "<TrU>\n<CrD>99122026, 09:30:00\n<Seg L=EN-US>a\n<Seg L=DE-DE>b\n</TrU>\n"
				+ "<TrU>\n<CrD>14122026, 09:30:00\n<Seg L=EN-US>c\n<Seg L=DE-DE>d\n</TrU>\n");
			TWBTransformer T = new TWBTransformer();
			ReadingOptions RO = new ReadingOptions();
			using ( MainForm F = new MainForm() )
			{
				// The same file is read twice, first opened and then imported, each time with a
				// fresh log and document.
				foreach ( bool bImport in new bool[] { false, true } )
				{
					TestLog Log = new TestLog();
					T.SetLog(Log);
					TMDocument D = new TMDocument();
					D.SetLog(Log);
					D.Create("en-US", "ru-RU");
					T.Load(sPath, ref RO, bImport, ref D, F);
					if ( bImport )
					{
						// An import refuses a file whose DE-DE target differs from the document's
						// ru-RU and adds no rows.
						Assert.Contains("0:The target language of the TM you want to import ('DE-DE')", Log.All());
						Assert.Equal(0, D.m_D.Tables[0].Rows.Count);
					}
					else
					{
						Assert.Contains("1:Line 1. ", Log.All());
						Assert.Equal("c", D.m_D.Tables[0].Rows[0][TMDocument.COL_SOURCE]);
						Assert.Equal(1, D.m_D.Tables[0].Rows.Count);
					}
				}
			}
		}
	}
}
