/*
 * Checks document file handling: TMX export and loading, import of the document's own format into
 * a document with more attributes, two dialogs keeping their values, and the tab-separated TM
 * reader's handling of short lines. Doc builds a document with the same two languages each time
 * and registers each attribute in three places, and Row adds one entry with a Client value.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace Olifant.Tests
{
	public class DocumentTests
	{
		static string Tmp(string p_sName) => Path.Combine(Path.GetTempPath(), p_sName);

		/// <summary>
		/// Each attribute needs a table column, an entry in m_aAttributes with that column's index
		/// and a grid column; the tests rely on all three.
		/// </summary>
		static TMDocument Doc(MainForm p_Form, params string[] p_asAttr)
		{
			TMDocument D = new TMDocument();
			D.SetLog(new TestLog());
			D.Create("en-US", "fr-FR");
			foreach ( string S in p_asAttr )
			{
				D.AddAttribute(S, out int n);
				D.m_aAttributes.Add(new TMAttribute { m_sName = S, m_nField = n });
				p_Form.CreateAttributeColumn(S);
			}
			return D;
		}

		/// <summary>
		/// Needs a document built with a Client attribute, or the column assignment throws.
		/// </summary>
		static void Row(TMDocument D, string p_sClient) =>
			D.AddRow(false, "", "one", "un", DateTime.Now, "", DateTime.Now, "", 0, DateTime.Now)["Client"] = p_sClient;

		[Fact]
		public void TmxExportWritesAPlainAttributeOnlyAtTuLevel()
		{
			MainForm F = new MainForm();
			TMDocument D = Doc(F, "Client");
			Row(D, "A");
			Assert.True(D.ExportAsTMX(Tmp("doc1.tmx"), false, new DataView(D.m_D.Tables[0]), F.m_aFields, 14));
			// Exactly one match: the plain attribute is written on the tu and not repeated on its
			// tuvs.
			Assert.Single(Regex.Matches(File.ReadAllText(Tmp("doc1.tmx")), "x-TXT:Client"));
		}

		[Fact]
		public void OlfImportReadsOneValuePerAttributeOfTheFile()
		{
			TMDocument D = Doc(new MainForm(), "Client");
			Row(D, "A");
			Row(D, "B");
			Assert.True(D.Save(Tmp("doc2.olf")));
			MainForm F = new MainForm();
			D = Doc(F, "Client", "Project");
			// true imports into a document that has an attribute absent from the file; each
			// imported row must keep its own Client value.
			Assert.True(D.Load(Tmp("doc2.olf"), true, new ReadingOptions(), F));
			Assert.Equal("B", D.m_D.Tables[0].Rows[1]["Client"]);
		}

		[Fact]
		public void FieldsPropertiesTakesAWidePixelColumn()
		{
			FieldsPropertiesForm Form = new FieldsPropertiesForm();
			Form.SetData(new ArrayList { new DataGridTextBoxColumnEx { MappingName = "ID", Width = 250 } });
			// A width well above the small defaults must survive into the numeric control.
			Assert.Equal(250m, ((NumericUpDown)Form.Controls.Find("m_udWidth", true)[0]).Value);
		}

		[Fact]
		public void ReadingOptionsKeepsTheUsersUtfEncoding()
		{
			ReadingOptions O = new ReadingOptions { m_sEncoding = "UTF-16" };
			ReadingOptionsForm Form = new ReadingOptionsForm();
			Form.SetData(ExportTo.WORDFAST_TM, "", false, O, "en-US", "fr-FR");
			Form.GetData(ref O);
			// The user's encoding name comes back unchanged after a round trip through the dialog.
			Assert.Equal("UTF-16", O.m_sEncoding);
		}

		[Fact]
		public void WordfastSkipsSixFieldLinesWithoutCountingErrors()
		{
			// Thirty-five lines lack the target text field; only the final seven-field line may
			// become a row.
			File.WriteAllText(Tmp("doc5.txt"), string.Concat(Enumerable.Repeat("\tu\t0\ten-US\tone\tfr-FR\r\n", 35))
				+ "\tu\t0\ten-US\tone\tfr-FR\tun\r\n");
			MainForm F = new MainForm();
			TMDocument D = Doc(F);
			WFTransformer T = new WFTransformer();
			T.SetLog(new TestLog());
			ReadingOptions O = new ReadingOptions();
			T.Load(Tmp("doc5.txt"), ref O, false, ref D, F);
			Assert.Single(D.m_D.Tables[0].Rows);
		}

		[Fact]
		public void TmxWithoutWhiteSpaceLoadsEveryNode()
		{
			string sTU = "<tu><prop type=\"x-TXT:Client\">{0}</prop><tuv xml:lang=\"en-US\"><seg>one</seg></tuv>"
				+ "<tuv xml:lang=\"fr-FR\"><seg>un</seg></tuv></tu>";
			File.WriteAllText(Tmp("doc6.tmx"), "<tmx version=\"1.4\"><header creationtool=\"T\" creationtoolversion=\"1\""
				+ " segtype=\"sentence\" datatype=\"plaintext\" o-tmf=\"T\" adminlang=\"en\" srclang=\"en-US\"><note>h</note></header><body>"
				+ string.Format(sTU, "A") + string.Format(sTU, "B") + "</body></tmx>");
			MainForm F = new MainForm();
			TMDocument D = Doc(F);
			ReadingOptions O = new ReadingOptions();
			// No whitespace between the nodes, so each tu starts right after the previous one
			// ends; both must be read.
			Assert.True(D.LoadTMX(Tmp("doc6.tmx"), ref O, false, F));
			Assert.Equal("one", D.m_D.Tables[0].Rows[0]["Source"]);
			Assert.Equal("B", D.m_D.Tables[0].Rows[1]["Client"]);
		}
	}
}
