/*
 * A modal dialog for adding or editing a named attribute that carries an extra-data string. The
 * caller first calls SetData, which fills the two text boxes from a private copy of the attribute,
 * then shows the dialog. When it is closed by OK, the Closing handler checks the typed name
 * against the users-list attribute and the attribute list, and keeps the dialog open on any
 * failure. After an OK result the caller calls GetData to take the edited fields back.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Olifant
{
	/// <summary>
	/// Keeps this form out of COM type exposure.
	/// </summary>
	[ComVisible(false)]
	public class EditAttributeForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Working copy: its name stays the original name until GetData, so in edit mode the
		/// closing check can tell the attribute being edited apart from the others.
		/// </summary>
		private TMAttribute m_Attr = new TMAttribute();
		/// <summary>
		/// Must be set before an OK close, since the closing check reads its name in both modes.
		/// </summary>
		private TMAttribute m_Users;
		/// <summary>
		/// Each item is cast to TMAttribute in the closing loops.
		/// </summary>
		private ArrayList m_aAttributes;
		/// <summary>
		/// Chooses the title and which uniqueness check runs on close.
		/// </summary>
		private bool m_bNew;

		private Panel m_pnlButtons;
		private Button m_btHelp;
		private Button m_btCancel;
		private Button m_btOK;
		private TextBox m_edName;
		private Label m_stName;
		private Label m_stExtraData;
		private TextBox m_edExtraData;
		private System.ComponentModel.Container components = null;

		public EditAttributeForm()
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
		/// Must run before the dialog is shown, since the closing check reads the users attribute
		/// and list set here. The attribute is copied, so the caller's object changes only in
		/// GetData.
		/// </summary>
		public void SetData(TMAttribute p_Attr, bool p_bNew, TMAttribute p_Users, ArrayList p_aAttributes)
		{
			m_bNew = p_bNew;
			if (m_bNew)
			{
				this.Text = "Add Attribute";
			}
			else
			{
				this.Text = "Edit Attribute";
			}
			m_Users = p_Users;
			m_aAttributes = p_aAttributes;
			m_Attr.Copy(p_Attr);
			m_edName.Text = m_Attr.m_sName;
			m_edExtraData.Text = m_Attr.m_sExtraData;
		}

		public void GetData(TMAttribute p_Attr)
		{
			m_Attr.m_sName = m_edName.Text;
			m_Attr.m_sExtraData = m_edExtraData.Text;
			p_Attr.Copy(m_Attr);
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditAttributeForm));
			this.m_pnlButtons = new System.Windows.Forms.Panel();
			this.m_btHelp = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_edName = new System.Windows.Forms.TextBox();
			this.m_stName = new System.Windows.Forms.Label();
			this.m_stExtraData = new System.Windows.Forms.Label();
			this.m_edExtraData = new System.Windows.Forms.TextBox();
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
			// m_edName
			// 
			this.m_edName.Anchor = ((System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.m_edName.Location = new System.Drawing.Point(72, 8);
			this.m_edName.Name = "m_edName";
			this.m_edName.Size = new System.Drawing.Size(208, 20);
			this.m_edName.TabIndex = 1;
			this.m_edName.Text = "";
			// 
			// m_stName
			// 
			this.m_stName.Location = new System.Drawing.Point(8, 12);
			this.m_stName.Name = "m_stName";
			this.m_stName.Size = new System.Drawing.Size(64, 16);
			this.m_stName.TabIndex = 0;
			this.m_stName.Text = "&Name:";
			// 
			// m_stExtraData
			// 
			this.m_stExtraData.Location = new System.Drawing.Point(8, 36);
			this.m_stExtraData.Name = "m_stExtraData";
			this.m_stExtraData.Size = new System.Drawing.Size(64, 16);
			this.m_stExtraData.TabIndex = 2;
			this.m_stExtraData.Text = "&Extra data:";
			// 
			// m_edExtraData
			// 
			this.m_edExtraData.Anchor = ((System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.m_edExtraData.Location = new System.Drawing.Point(72, 32);
			this.m_edExtraData.Name = "m_edExtraData";
			this.m_edExtraData.Size = new System.Drawing.Size(208, 20);
			this.m_edExtraData.TabIndex = 3;
			this.m_edExtraData.Text = "";
			// 
			// EditAttributeForm
			// 
			this.AcceptButton = this.m_btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_btCancel;
			this.ClientSize = new System.Drawing.Size(288, 94);
			this.Controls.Add(this.m_stExtraData);
			this.Controls.Add(this.m_edExtraData);
			this.Controls.Add(this.m_edName);
			this.Controls.Add(this.m_stName);
			this.Controls.Add(this.m_pnlButtons);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(268, 128);
			this.Name = "EditAttributeForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.EditAttributeForm_Closing);
			this.m_pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void EditAttributeForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only a close by OK is validated; Cancel and the title bar close unchecked. The
			// dialog result is read because Mono raises Closing before the OK button's Click.
			if (this.DialogResult == DialogResult.OK)
			{
				// Names are compared in lower case, so names that differ only in case collide.
				string sName = m_edName.Text.ToLower();
				// Only an empty string fails here; a name of one space has length 1 and passes.
				if (sName.Length == 0)
				{
					MessageBox.Show("The name of the attribute cannot be empty.", 
						System.Windows.Forms.Application.ProductName,
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
						m_edName.Focus();
					m_edName.SelectAll();
					// Cancelling the close keeps the dialog open even though OK carries
					// DialogResult.OK.
					e.Cancel = true;
					return;
				}
				// A new name must not match the users-list name or any listed attribute.
				if (m_bNew)
				{
					// Cannot add it
					bool bFound = false;
					// A new name equal to the users-list attribute is reported as already
					// existing.
					if (m_Users.m_sName.ToLower() != sName)
					{
						foreach (TMAttribute Attr in m_aAttributes)
						{
							if (Attr.m_sName.ToLower() == sName)
							{
								bFound = true;
								break;
							}
						}
					}
					else
					{
						bFound = true;
					}
					if (bFound)
					{
						MessageBox.Show(string.Format("An attribute named '{0}' already exists.", sName), 
							System.Windows.Forms.Application.ProductName,
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
							m_edName.Focus();
						m_edName.SelectAll();
						e.Cancel = true;
						return;
					}
				}
				else
				{
					// An edited name is checked against the reserved users-list name, and against the
					// other attributes: the edited one still holds its old name, the name of m_Attr.
					if (m_Users.m_sName.ToLower() == sName)
					{
						MessageBox.Show(string.Format("The attribute name for the users list ('{0}') is reserved.", m_Users.m_sName), 
							System.Windows.Forms.Application.ProductName,
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
							m_edName.Focus();
						m_edName.SelectAll();
						e.Cancel = true;
						return;
					}
					foreach (TMAttribute Attr in m_aAttributes)
					{
						// Example: original name "Size", list "Size" and "Color", typed "SIZE";
						// the "Size" entry is skipped as the edited one and "color" differs, so
						// the case-only rename is accepted.
						if ((Attr.m_sName != m_Attr.m_sName) && (Attr.m_sName.ToLower() == sName))
						{
							MessageBox.Show(string.Format("An attribute named '{0}' already exists.", sName), 
								System.Windows.Forms.Application.ProductName,
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
							m_edName.Focus();
							m_edName.SelectAll();
							e.Cancel = true;
							return;
						}
					}
				}
			}
		}

		private void m_btHelp_Click(object sender, System.EventArgs e)
		{
			// Opens the help topic for this dialog; nothing else on the form changes.
			MainForm.CallHelp("ui_editattribute.htm");		
		}

	}
}
