using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Olifant.Tests
{
	public class DialogTests
	{
		/// <summary>
		/// Runs p_Show while a timer, at each tick, answers an open message box with p_nAnswer, or
		/// else hands the form on top to the next step. Returns the number of message boxes.
		/// </summary>
		public static int Drive(Action p_Show, DialogResult p_nAnswer, params Action<Form>[] p_aSteps)
		{
			int nBoxes = 0, nStep = 0;
			Timer T = new Timer { Interval = 100 };
			T.Tick += (s, e) =>
			{
				if ( Application.OpenForms.Count == 0 ) return;
				Form Top = Application.OpenForms[Application.OpenForms.Count - 1];
				if ( Top.GetType().Name == "MessageBoxForm" )
				{
					++nBoxes;
					Top.DialogResult = p_nAnswer;
				}
				// A step that opens a dialog runs outside the tick, so the timer goes on.
				else if ( nStep < p_aSteps.Length ) Top.BeginInvoke(p_aSteps[nStep++], Top);
			};
			T.Start();
			try { p_Show(); }
			finally { T.Dispose(); }
			return nBoxes;
		}

		static Control Find(Form p_Form, string p_sName) => p_Form.Controls.Find(p_sName, true)[0];

		static void Click(Form p_Form, string p_sName) => ((Button)Find(p_Form, p_sName)).PerformClick();

		[Fact]
		public void PropertiesKeepsTheValuesOfTheSelectedAttribute()
		{
			TMDocument D = new TMDocument();
			D.Create("en-US", "fr-FR");
			D.m_aAttributes.Add(new TMAttribute { m_sName = "Client" });
			D.m_aAttributes.Add(new TMAttribute { m_sName = "Project", m_sDefault = "P1" });
			PropertiesForm P = new PropertiesForm();
			P.SetData(D, true);
			// A value added twice, or renamed to another value, is refused by the Edit Value check.
			// The renamed default stays the default, and a typed default is kept.
			Assert.Equal(2, Drive(() => P.ShowDialog(), DialogResult.OK,
				F => { ((ListBox)Find(F, "m_lbAttributes")).SelectedIndex = 1; ((CheckBox)Find(F, "m_chkHasPickList")).Checked = true;
					Find(F, "m_edExtraData").Text = "note"; Click(F, "m_btAddValue"); },
				F => { Find(F, "m_edValue").Text = "ACME"; Find(F, "m_edData").Text = "Acme Corp"; Click(F, "m_btOK"); },
				F => Click(F, "m_btAddValue"),
				F => { Find(F, "m_edValue").Text = "acme"; Click(F, "m_btOK"); },
				F => { Find(F, "m_edValue").Text = "BETA"; Find(F, "m_edData").Text = "Beta Ltd"; Click(F, "m_btOK"); },
				F => { ((ListBox)Find(F, "m_lbAttrValues")).SelectedIndex = 1; Click(F, "m_btEditValue"); },
				F => { Find(F, "m_edValue").Text = "Acme"; Click(F, "m_btOK"); },
				F => Click(F, "m_btCancel"),
				F => { ((ListBox)Find(F, "m_lbAttrValues")).SelectedIndex = 0; Click(F, "m_btEditValue"); },
				F => { Find(F, "m_edValue").Text = "ACE"; Click(F, "m_btOK"); },
				F => { ((ListBox)Find(F, "m_lbAttributes")).SelectedIndex = 2; Find(F, "m_cbAttrDefault").Text = "P2"; Click(F, "m_btOK"); }));
			P.GetData(ref D);
			TMAttribute A = (TMAttribute)D.m_aAttributes[0];
			Assert.Equal("Client;note,ACE,ACE Acme Corp,BETA Beta Ltd", A.ToStringWF());
			Assert.Equal("P2", ((TMAttribute)D.m_aAttributes[1]).m_sDefault);
		}

		[Fact]
		public void EditDialogsRunTheirChecksOnOK()
		{
			EditAttributeForm A = new EditAttributeForm();
			A.SetData(new TMAttribute(), true, new TMAttribute { m_sName = "User ID" }, new ArrayList());
			DialogResult nRes = DialogResult.None;
			Assert.Equal(1, Drive(() => nRes = A.ShowDialog(), DialogResult.OK, F => Click(F, "m_btOK"),
				F => { Find(F, "m_edName").Text = "Client"; Click(F, "m_btOK"); }));
			Assert.Equal(DialogResult.OK, nRes);
			// An edited attribute takes no other attribute's name, but may change the case of its own.
			TMAttribute Client = new TMAttribute { m_sName = "Client" }, Project = new TMAttribute { m_sName = "Project" };
			A = new EditAttributeForm();
			A.SetData(Project, false, new TMAttribute { m_sName = "User ID" }, new ArrayList { Client, Project });
			Assert.Equal(1, Drive(() => nRes = A.ShowDialog(), DialogResult.OK,
				F => { Find(F, "m_edName").Text = "client"; Click(F, "m_btOK"); },
				F => { Find(F, "m_edName").Text = "PROJECT"; Click(F, "m_btOK"); }));
			Assert.Equal(DialogResult.OK, nRes);

			EditValueForm V = new EditValueForm();
			TMAttribute Attr = new TMAttribute { m_sName = "Client" };
			Attr.AddValue("ACME", false);
			V.SetData(Attr, -1, true, "acme", "");
			Assert.Equal(1, Drive(() => nRes = V.ShowDialog(), DialogResult.OK, F => Click(F, "m_btOK"), F => Click(F, "m_btCancel")));
			Assert.Equal(DialogResult.Cancel, nRes);
		}
	}
}
