/*
 * A modal dialog for adding or editing one value of an attribute together with its data text.
 * SetData copies the attribute, records the position of the value being edited and fills both text
 * boxes. When it is closed by OK, the Closing handler rejects an empty value, forbidden separator
 * characters, and a value already present in the attribute's value order, keeping the dialog open
 * on failure. GetData then hands back both texts.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Olifant
{
	[ComVisible(false)]
	public class EditValueForm : System.Windows.Forms.Form
	{
		private TMAttribute m_Attr = new TMAttribute();
		private bool m_bNew;
		/// <summary>
		/// Position of the edited value in m_aOrder; it is skipped by the duplicate check, while a
		/// position no entry has, such as -1, compares against every value.
		/// </summary>
		private int m_nIndex;

		private Panel m_pnlButtons;
		private Button m_btHelp;
		private Button m_btCancel;
		private Button m_btOK;
		private Label m_stValue;
		private Label m_stData;
		private TextBox m_edData;
		private TextBox m_edValue;
		private System.ComponentModel.Container components = null;

		public EditValueForm()
		{
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The attribute is copied. Only its name and value order are read, for the duplicate check
		/// and its message.
		/// </summary>
		public void SetData(TMAttribute p_Attr, int p_nIndex, bool p_bNew, string p_sValue, string p_sData)
		{
			m_nIndex = p_nIndex;
			m_bNew = p_bNew;
			if (m_bNew)
			{
				this.Text = "Add Value";
			}
			else
			{
				this.Text = "Edit Value";
			}
			// Copied so the duplicate check sees the value order as it was when the dialog opened.
			m_Attr.Copy(p_Attr);
			m_edValue.Text = p_sValue;
			m_edData.Text = p_sData;
		}
		/// <summary>
		/// Reads the boxes whatever the dialog result, so callers should call it only after OK.
		/// </summary>
		public void GetData(out string p_sValue, out string p_sData)
		{
			p_sValue = m_edValue.Text;
			p_sData = m_edData.Text;
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditValueForm));
			this.m_pnlButtons = new System.Windows.Forms.Panel();
			this.m_btHelp = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_edValue = new System.Windows.Forms.TextBox();
			this.m_stValue = new System.Windows.Forms.Label();
			this.m_stData = new System.Windows.Forms.Label();
			this.m_edData = new System.Windows.Forms.TextBox();
			this.m_pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_pnlButtons
			// 
			this.m_pnlButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.m_pnlButtons.Controls.Add(this.m_btHelp);
			this.m_pnlButtons.Controls.Add(this.m_btCancel);
			this.m_pnlButtons.Controls.Add(this.m_btOK);
			this.m_pnlButtons.Location = new System.Drawing.Point(36, 64);
			this.m_pnlButtons.Name = "m_pnlButtons";
			this.m_pnlButtons.Size = new System.Drawing.Size(236, 28);
			this.m_pnlButtons.TabIndex = 4;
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
			// m_edValue
			// 
			this.m_edValue.Anchor = ((System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.m_edValue.Location = new System.Drawing.Point(72, 8);
			this.m_edValue.Name = "m_edValue";
			this.m_edValue.Size = new System.Drawing.Size(208, 20);
			this.m_edValue.TabIndex = 1;
			this.m_edValue.Text = "";
			// 
			// m_stValue
			// 
			this.m_stValue.Location = new System.Drawing.Point(8, 12);
			this.m_stValue.Name = "m_stValue";
			this.m_stValue.Size = new System.Drawing.Size(64, 16);
			this.m_stValue.TabIndex = 0;
			this.m_stValue.Text = "&Value:";
			// 
			// m_stData
			// 
			this.m_stData.Location = new System.Drawing.Point(8, 36);
			this.m_stData.Name = "m_stData";
			this.m_stData.Size = new System.Drawing.Size(64, 16);
			this.m_stData.TabIndex = 2;
			this.m_stData.Text = "&Data:";
			// 
			// m_edData
			// 
			this.m_edData.Anchor = ((System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.m_edData.Location = new System.Drawing.Point(72, 32);
			this.m_edData.Name = "m_edData";
			this.m_edData.Size = new System.Drawing.Size(208, 20);
			this.m_edData.TabIndex = 3;
			this.m_edData.Text = "";
			// 
			// EditValueForm
			// 
			this.AcceptButton = this.m_btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_btCancel;
			this.ClientSize = new System.Drawing.Size(288, 94);
			this.Controls.Add(this.m_stData);
			this.Controls.Add(this.m_edData);
			this.Controls.Add(this.m_edValue);
			this.Controls.Add(this.m_stValue);
			this.Controls.Add(this.m_pnlButtons);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(268, 128);
			this.Name = "EditValueForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.EditValueForm_Closing);
			this.m_pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void EditValueForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only a close by OK is validated; Cancel and the title bar close unchecked. The
			// dialog result is read because Mono raises Closing before the OK button's Click.
			if (this.DialogResult == DialogResult.OK)
			{
				// The lowered copy is used only for the checks. GetData returns the text as typed.
				string sValue = m_edValue.Text.ToLower();
				if (sValue.Length == 0)
				{
					MessageBox.Show("An attribute value cannot be empty.", 
						System.Windows.Forms.Application.ProductName,
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
						m_edValue.Focus();
					m_edValue.SelectAll();
					e.Cancel = true;
					return;
				}
				// A value may hold no space, comma, tab or semicolon, a stricter set than the data
				// field allows.
				if (sValue.IndexOfAny(" ,\t;".ToCharArray()) != -1)
				{
					MessageBox.Show("Invalid character in the attribute value.", 
						System.Windows.Forms.Application.ProductName,
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
						m_edValue.Focus();
					m_edValue.SelectAll();
					e.Cancel = true;
					return;
				}
				// Lowering has no effect on this check; it looks only for commas and semicolons,
				// and empty data is allowed.
				string sData = m_edData.Text.ToLower();
				// Data may hold spaces and tabs, but no comma or semicolon.
				if (sData.IndexOfAny(",;".ToCharArray()) != -1)
				{
					MessageBox.Show("Invalid character in the attribute data.", 
						System.Windows.Forms.Application.ProductName,
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
						m_edData.Focus();
					m_edData.SelectAll();
					e.Cancel = true;
					return;
				}
				// Values are checked for duplicates without regard to case; an edited value is not
				// compared with itself, at m_nIndex (-1 for a new one). The message names the
				// existing value in its stored spelling.
				int nIndex = 0;
				// check if the value exists already
				foreach (string sAttrValue in m_Attr.m_aOrder)
				{
					// nIndex++ runs on every pass because it is the left operand, so positions
					// stay aligned. Example: order "Red", "Blue", m_nIndex 1, typed "blue":
					// position 0 gives "red", no match; position 1 is skipped, so the edit is
					// accepted.
					if ((nIndex++ != m_nIndex) && (sValue == sAttrValue.ToLower()))
					{
						MessageBox.Show(string.Format("The value '{0}' exists already for the attribute '{1}'.", sAttrValue, m_Attr.m_sName), 
							System.Windows.Forms.Application.ProductName,
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						m_edValue.Focus();
						m_edValue.SelectAll();
						e.Cancel = true;
						return;
					}
				}
			}
		}

		private void m_btHelp_Click(object sender, System.EventArgs e)
		{
			// Opens the help topic for this dialog.
			MainForm.CallHelp("ui_editvalue.htm");		
		}
	}
}
