/*
 * Checks attribute definitions in their comma-separated form and their round trips through the
 * document formats. The form is a name with an optional ";extra data", then a default code, then
 * one "CODE text" item per value. SetFromWF reads it and fills a table mapping each code to its
 * text, or to the code itself when there is no text. ToStringWF writes the same form, AddPairsWF
 * merges a second definition into an attribute and AddValue adds values. The last two tests save
 * and reopen a document in its own format and read a tab-separated TM whose header carries user
 * and attribute definitions.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using Xunit;

namespace Olifant.Tests
{
	public class AttributeTests
	{
		/// <summary>
		/// Parses a definition and asserts success; the code-to-display table comes back through
		/// the out parameter.
		/// </summary>
		private static TMAttribute Read(string p_sDef, out Hashtable p_ht)
		{
			TMAttribute A = new TMAttribute();
			p_ht = new Hashtable();
			Assert.True(A.SetFromWF(p_sDef, ref p_ht));
			return A;
		}

		/// <summary>
		/// Compares names, extra data, default and code order, and the text of each expected code;
		/// the pick-list and multi-value flags are not compared.
		/// </summary>
		private static void AssertSame(TMAttribute p_Exp, TMAttribute p_Act)
		{
			Assert.Equal(p_Exp.m_sName, p_Act.m_sName);
			Assert.Equal(p_Exp.m_sExtraData, p_Act.m_sExtraData);
			Assert.Equal(p_Exp.m_sDefault, p_Act.m_sDefault);
			Assert.Equal(p_Exp.m_aOrder.ToArray(), p_Act.m_aOrder.ToArray());
			foreach ( string V in p_Exp.m_aOrder ) Assert.Equal(p_Exp.m_htPairs[V], p_Act.m_htPairs[V]);
		}

		[Fact]
		public void WFDefinitionRoundTrips()
		{
			Hashtable ht;
			// The definition parts are the name with its extra data, the default code, one code
			// with a text and one code without a text.
			TMAttribute A = Read("Client;extra data,AC,AC Acme Corp,BE", out ht);
			Assert.Equal("Client", A.ToString());
			Assert.Equal("extra data", A.m_sExtraData);
			Assert.Equal("AC", A.m_sDefault);
			Assert.True(A.m_bPickList);
			Assert.Equal(new object[] { "AC", "BE" }, A.m_aOrder.ToArray());
			Assert.Equal("Acme Corp", A.m_htPairs["AC"]);
			// A code without a text keeps an empty text, while the table below maps it to the code
			// itself.
			Assert.Equal("", A.m_htPairs["BE"]);
			// The default is one of the listed codes, not an extra entry, so there are two
			// entries.
			Assert.Equal(2, ht.Count);
			Assert.Equal("Acme Corp", ht["AC"]);
			Assert.Equal("BE", ht["BE"]);
			Assert.Equal("Client;extra data,AC,AC Acme Corp,BE", A.ToStringWF());
			TMAttribute B = new TMAttribute();
			// Clearing A afterwards checks that the copy keeps its own order list and pair table.
			B.Copy(A);
			A.m_aOrder.Clear(); A.m_htPairs.Clear();
			AssertSame(B, Read(B.ToStringWF(), out ht));
		}

		[Fact]
		public void AddPairsWFMergesIntoAnExistingAttribute()
		{
			Hashtable ht;
			TMAttribute A = Read("Client,AC,AC Acme Corp,BE Beta", out ht);
			ht = new Hashtable();
			// The merge keeps the existing text of a repeated code, appends new codes in order and
			// ignores the repeated name and the default. The returned table lists the three codes
			// of the pairs part that the attribute now holds.
			Assert.True(A.AddPairsWF("Client,XX,DE Delta,BE Other,FG", ref ht));
			Assert.Equal(new object[] { "AC", "BE", "DE", "FG" }, A.m_aOrder.ToArray());
			Assert.Equal("Beta", A.m_htPairs["BE"]);
			Assert.Equal("Delta", A.m_htPairs["DE"]);
			Assert.Equal(3, ht.Count);
			Assert.Equal("Beta", ht["BE"]);
			Assert.Equal("Delta", ht["DE"]);
			Assert.Equal("FG", ht["FG"]);
		}

		[Fact]
		public void AddValueMakesWritableCodesOnce()
		{
			Hashtable ht;
			// Empty default; one existing code with a text.
			TMAttribute A = Read("Tags,,AC Acme Corp", out ht);
			A.m_bMultiValues = true;
			A.AddValue("red, Acme Corp, big car", true);
			A.AddValue("red", true);
			A.AddValue("big car", false);
			A.AddValue("a,b;c", false);
			// After these calls only four codes exist: a repeated value adds nothing and
			// separators inside a value turn into underscores.
			Assert.Equal(new object[] { "AC", "red", "big_car", "a_b_c" }, A.m_aOrder.ToArray());
			Assert.Equal("", A.m_htPairs["red"]);
			Assert.Equal("big car", A.m_htPairs["big_car"]);
			foreach ( string V in A.m_aOrder )
			{
				// Every code is free of space, comma, tab and semicolon, and every text is free of
				// comma and semicolon, so the definition can be written and read back.
				Assert.Equal(-1, V.IndexOfAny(" ,\t;".ToCharArray()));
				Assert.Equal(-1, A.m_htPairs[V].ToString().IndexOfAny(",;".ToCharArray()));
			}
			A.m_bMultiValues = false;
			A.AddValue("x, y", true);
			// With multiple values off the input is not split: comma and space each become '_',
			// giving two underscores.
			Assert.Equal("x__y", A.m_aOrder[4]);
			TMAttribute B = Read(A.ToStringWF(), out ht);
			AssertSame(A, B);
			Assert.Equal("big car", ht["big_car"]);
			Assert.Equal("red", ht["red"]);
		}

		[Fact]
		public void SetFromWFRefusesWhatItCannotRead()
		{
			Hashtable ht = new Hashtable();
			TMAttribute A = new TMAttribute();
			// Each call is refused: null, empty, a missing name, a semicolon inside a code and a
			// pair starting with a tab.
			Assert.False(A.SetFromWF(null, ref ht));
			Assert.False(A.SetFromWF("", ref ht));
			Assert.False(A.SetFromWF(",AC,AC Acme", ref ht));
			Assert.False(A.SetFromWF("Client,AC,A;C Acme", ref ht));
			Assert.False(A.SetFromWF("Client,AC,\tAC", ref ht));
		}

		[Fact]
		public void OlfKeepsUsersAttributesAndTexts()
		{
			TestLog Log = new TestLog();
			using ( MainForm F = new MainForm() )
			{
				TMDocument D = new TMDocument();
				D.SetLog(Log);
				D.Create("en-US", "fr-FR");
				Hashtable ht = new Hashtable();
				// The users definition is kept by the document and round-tripped separately from
				// the attributes.
				Assert.True(D.m_Users.SetFromWF("User ID,AB,AB Alice Brown,CD Carl Dunn", ref ht));
				int n1, n2;
				Assert.True(D.AddAttribute("Client", out n1));
				TMAttribute C = Read("Client,BE,AC Acme Corp,BE Beta,GA", out ht);
				// Links the attribute to the table column that AddAttribute created for it.
				C.m_nField = n1;
				D.m_aAttributes.Add(C);
				Assert.True(D.AddAttribute("Note", out n2));
				D.m_aAttributes.Add(new TMAttribute { m_sName = "Note", m_sExtraData = "free text", m_sDefault = "none", m_bMultiValues = true, m_nField = n2 });
				DataRow R = D.AddRow(false, "1", "Hello", "Bonjour", DateTime.Now, "Alice Brown", DateTime.Now, "Carl Dunn", 1, DateTime.Now);
				R["Client"] = "Acme Corp"; R["Note"] = "first one";
				R = D.AddRow(true, "2", "Bye", "Au revoir", DateTime.Now, "Carl Dunn", DateTime.Now, "Carl Dunn", 0, DateTime.Now);
				// A code without a text is stored as the bare code.
				R["Client"] = "GA";
				R = D.AddRow(false, "3", "Yes", "Oui", DateTime.Now, "", DateTime.Now, "", 0, DateTime.Now);
				R["Client"] = "Beta";
				string sPath = Path.Combine(Path.GetTempPath(), "olifant-attr-test.olf");
				Assert.True(D.Save(sPath), Log.All());

				TMDocument D2 = new TMDocument();
				D2.SetLog(Log);
				D2.Create("en-US", "fr-FR");
				// false opens the file rather than importing it.
				Assert.True(D2.Load(sPath, false, new ReadingOptions(), F), Log.All());
				File.Delete(sPath);
				AssertSame(D.m_Users, D2.m_Users);
				Assert.Equal(2, D2.m_aAttributes.Count);
				for ( int i=0; i<2; i++ )
				{
					TMAttribute A = (TMAttribute)D.m_aAttributes[i], A2 = (TMAttribute)D2.m_aAttributes[i];
					AssertSame(A, A2);
					Assert.Equal(A.m_bPickList, A2.m_bPickList);
					Assert.Equal(A.m_bMultiValues, A2.m_bMultiValues);
					// Each reloaded attribute must point at the table column of its own name.
					Assert.Equal(A.m_sName, D2.m_D.Tables[0].Columns[A2.m_nField].ColumnName);
				}
				DataRowCollection Rows = D2.m_D.Tables[0].Rows;
				Assert.Equal(3, Rows.Count);
				Assert.Equal("Acme Corp", Rows[0]["Client"]);
				Assert.Equal("first one", Rows[0]["Note"]);
				Assert.Equal("GA", Rows[1]["Client"]);
				Assert.Equal("Beta", Rows[2]["Client"]);
				Assert.Equal("Carl Dunn", Rows[1][TMDocument.COL_CREATIONUSER]);
			}
		}

		[Fact]
		public void WordfastTMTurnsCodesIntoTexts()
		{
			string sPath = Path.Combine(Path.GetTempPath(), "olifant-attr-test.txt");
			// The header line holds the users definition and, after the fixed fields, one
			// attribute definition per column; each entry line ends with one attribute code per
			// attribute.
			File.WriteAllText(sPath,
				"%20240101~120000\t%User ID,AB,AB Alice Brown,CD Carl Dunn\t%TU=00000000\t%EN-US\t%Wordfast TM v4/00\t%FR-FR\t%x\tClient;extra,AC,AC Acme Corp,BE Beta,GA\t%Domain,,MED Medicine\r\n"
				+ "20240102~093000\tAB\t2\tEN-US\tHello\tFR-FR\tBonjour\tAC\tMED\r\n"
				+ "20240102~093000\tCD\t0\tEN-US\tBye\tFR-FR\tAu revoir\tGA\tXX\r\n", new UTF8Encoding(false));
			TestLog Log = new TestLog();
			using ( MainForm F = new MainForm() )
			{
				TMDocument D = new TMDocument();
				D.SetLog(Log);
				D.Create("en-US", "fr-FR");
				ReadingOptions O = new ReadingOptions { m_sEncoding = "utf-8" };
				WFTransformer W = new WFTransformer();
				W.SetLog(Log);
				W.Load(sPath, ref O, false, ref D, F);
				File.Delete(sPath);
				// The users' default code comes from the header.
				Assert.Equal("AB", D.m_Users.m_sDefault);
				Assert.Equal(2, D.m_aAttributes.Count);
				TMAttribute A = (TMAttribute)D.m_aAttributes[0];
				Assert.Equal("Client", A.m_sName);
				Assert.Equal("extra", A.m_sExtraData);
				Assert.Equal("Domain", ((TMAttribute)D.m_aAttributes[1]).m_sName);
				DataRowCollection Rows = D.m_D.Tables[0].Rows;
				Assert.True(Rows.Count == 2, Log.All());
				// The stored user code is replaced by that user's text.
				Assert.Equal("Alice Brown", Rows[0][TMDocument.COL_CHANGEUSER]);
				Assert.Equal("Acme Corp", Rows[0]["Client"]);
				Assert.Equal("Medicine", Rows[0]["Domain"]);
				Assert.Equal("Carl Dunn", Rows[1][TMDocument.COL_CHANGEUSER]);
				// A code that has no text, or is not defined at all (as in the next check), is
				// kept as written.
				Assert.Equal("GA", Rows[1]["Client"]);
				Assert.Equal("XX", Rows[1]["Domain"]);
			}
		}
	}
}
