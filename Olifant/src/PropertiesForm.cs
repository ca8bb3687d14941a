/*
 * A modal dialog edits a TMDocument's header fields and its attribute definitions, working only on
 * copies. SetData loads the document's fields, user list and attributes into the form, and GetData
 * writes them back after SaveData flushes the attribute on screen. On the Attributes tab every
 * change of selection goes through DisplayValues, which saves the attribute held in m_Current
 * before loading the newly selected one. Pick-list values live in the values list box as
 * "value\t\tdata" strings, with the default combo kept index-aligned, and are rebuilt into the
 * attribute only when m_bValuesChanged is set. Attribute additions, removals and renames are
 * recorded by name in four public lists.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Olifant
{
	/// <summary>
	/// Keeps this form out of COM type exposure even when the assembly itself is COM-visible.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class PropertiesForm : System.Windows.Forms.Form
	{
		//--- Members -------------------------------------------------
		private TMAttribute			m_Users = null;
		/// <summary>
		/// Working copies of the document's attributes in list order. Attributes list box index n
		/// holds element n - 1, because index 0 is the user list.
		/// </summary>
		private ArrayList			m_aAttributes = null;
		private System.Windows.Forms.Panel m_pnlButtons;
		private System.Windows.Forms.Button m_btCancel;
		private System.Windows.Forms.Button m_btOK;
		private System.Windows.Forms.Label m_stSrcLangLabel;
		private System.Windows.Forms.TextBox m_edSrcLang;
		private System.Windows.Forms.TextBox m_edTrgLang;
		private System.Windows.Forms.Label m_stTrgLangLabel;
		private System.Windows.Forms.TextBox m_edCreationTool;
		private System.Windows.Forms.Label m_stCreationToolLabel;
		private System.Windows.Forms.TextBox m_edCreationToolVersion;
		private System.Windows.Forms.Label m_stCreationToolVersionLabel;
		private System.Windows.Forms.TextBox m_edSegType;
		private System.Windows.Forms.Label m_stSegTypeLabel;
		private System.Windows.Forms.TextBox m_edDataType;
		private System.Windows.Forms.Label m_stDataTypeLabel;
		private System.Windows.Forms.TextBox m_edOTmf;
		private System.Windows.Forms.Label m_stOTmfLabel;
		private System.Windows.Forms.TextBox m_edAdminLang;
		private System.Windows.Forms.Label m_stAdminLangLabel;
		private System.Windows.Forms.Button m_btHelp;
		private System.Windows.Forms.TextBox m_edHeader;
		private System.Windows.Forms.Label m_stHeaderLabel;
		private System.Windows.Forms.Label m_stEncodingLabel;
		private System.Windows.Forms.ComboBox m_cbEncoding;
		private System.Windows.Forms.TabControl m_Tab;
		private System.Windows.Forms.TabPage m_tbCommon;
		private System.Windows.Forms.TabPage m_tbAttributes;
		private System.Windows.Forms.Label m_stCurrentUser;
		private System.Windows.Forms.TextBox m_edCurrentUser;
		private System.Windows.Forms.ListBox m_lbAttrValues;
		private System.Windows.Forms.Panel m_pnlValuesButtons;
		private System.Windows.Forms.Button m_btAddValue;
		private System.Windows.Forms.Panel m_pnlAttributesButtons;
		private System.Windows.Forms.Button m_btRemoveAttribute;
		private System.Windows.Forms.Button m_btAddAttribute;
		private System.Windows.Forms.ListBox m_lbAttributes;
		private System.Windows.Forms.Label m_stAttrDefault;
		private System.Windows.Forms.Label m_stAttributes;
		private System.Windows.Forms.ComboBox m_cbAttrDefault;
		private System.Windows.Forms.Label m_stExtraData;
		private System.Windows.Forms.TextBox m_edExtraData;
		private System.Windows.Forms.CheckBox m_chkHasPickList;
		private System.Windows.Forms.Button m_btEditAttribute;
		private System.Windows.Forms.Button m_btEditValue;
		private System.Windows.Forms.Button m_btRemoveValue;
		private System.Windows.Forms.CheckBox m_chkMultiValues;
		/// <summary>
		/// Attribute whose extra data, default and values the editing controls currently show.
		/// SaveData writes back into it, and it stays null until the first DisplayValues.
		/// </summary>
		private TMAttribute			m_Current = null;
		/// <summary>
		/// Set by the add, edit and remove value handlers and cleared whenever DisplayPickListInfo
		/// reloads the values list from the attribute.
		/// </summary>
		private bool				m_bValuesChanged = false;

		/// <summary>
		/// Names of attributes added during this dialog session. Removing an attribute drops its
		/// name from here.
		/// </summary>
		public ArrayList			m_aAdd = new ArrayList();
		/// <summary>
		/// Names of attributes removed during this session. Adding the same name again takes it
		/// back out.
		/// </summary>
		public ArrayList			m_aRemove = new ArrayList();
		/// <summary>
		/// Old names of edited attributes. The entry at each index pairs with the one at the same
		/// index in m_aRenameTo.
		/// </summary>
		public ArrayList			m_aRenameFrom = new ArrayList();
		public ArrayList			m_aRenameTo = new ArrayList();

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		//---------------------------------------------- Members ------

		//--- Methods -------------------------------------------------
		public PropertiesForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Created once and filled by SetData. It is always the first entry of the attributes
			// list box.
			m_Users = new TMAttribute();
			// The 4 is only an initial capacity; the list grows as attributes are added.
			m_aAttributes = new ArrayList(4);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Lists are appended to, so this should be called once per form. Attributes are copied, so
		/// Cancel leaves p_Doc untouched.
		/// </summary>
		public void SetData(TMDocument p_Doc, bool p_bAttributes)
		{
			// Copy the data
			m_edSrcLang.Text = p_Doc.m_sSrcLang;
			m_edTrgLang.Text = p_Doc.m_sTrgLang;
			m_edCreationTool.Text = p_Doc.m_sCreationTool;
			m_edCreationToolVersion.Text = p_Doc.m_sCreationToolVersion;
			m_edSegType.Text = p_Doc.m_sSegType;
			m_edDataType.Text = p_Doc.m_sDataType;
			m_edOTmf.Text = p_Doc.m_sOTmf;
			m_edAdminLang.Text = p_Doc.m_sAdminLang;
			m_edHeader.Text = p_Doc.m_sHeader;
			m_cbEncoding.Text = p_Doc.m_sEncoding;
			m_edCurrentUser.Text = p_Doc.m_sUserID;

			// Copy the user list
			m_Users.Copy(p_Doc.m_Users);

			// Copy the attribute list
			foreach (TMAttribute Attr in p_Doc.m_aAttributes)
			{
				TMAttribute NewAttr = new TMAttribute();
				NewAttr.Copy(Attr);
				m_aAttributes.Add(NewAttr);
			}

			// Fill the attributes listbox
			m_lbAttributes.Items.Add(m_Users);
			// Attributes follow the user list, in the same order as m_aAttributes, so the index
			// mapping n to n - 1 holds.
			foreach (TMAttribute Attr in m_aAttributes)
				m_lbAttributes.Items.Add(Attr);
			// The user list was just added, so this is always true. Setting SelectedIndex raises
			// SelectedIndexChanged, and DisplayValues then shows the user list first.
			if (m_lbAttributes.Items.Count > 0)
				m_lbAttributes.SelectedIndex = 0;

			// Select the right tab page
			if (p_bAttributes)
				m_Tab.SelectedIndex = 1;
		}
		/// <summary>
		/// Overwrites every field of p_Doc with what the form holds. The attribute list is replaced
		/// with fresh copies, so the form's own objects are never shared with the document.
		/// </summary>
		public void GetData(ref TMDocument p_Doc)
		{
			// What the dialog shows for the selected attribute is kept, as on a change of selection.
			SaveData();

			// Copy the data
			p_Doc.m_sSrcLang = m_edSrcLang.Text;
			p_Doc.m_sTrgLang = m_edTrgLang.Text;
			p_Doc.m_sCreationTool = m_edCreationTool.Text;
			p_Doc.m_sCreationToolVersion = m_edCreationToolVersion.Text;
			p_Doc.m_sSegType = m_edSegType.Text;
			p_Doc.m_sDataType = m_edDataType.Text;
			p_Doc.m_sOTmf = m_edOTmf.Text;
			p_Doc.m_sAdminLang = m_edAdminLang.Text;
			p_Doc.m_sHeader = m_edHeader.Text;
			p_Doc.m_sEncoding = m_cbEncoding.Text;
			p_Doc.m_sUserID = m_edCurrentUser.Text;

			// Copy the user list
			p_Doc.m_Users.Copy(m_Users);

			// Copy the attribute list
			p_Doc.m_aAttributes.Clear();
			// Each attribute is copied again, so p_Doc does not hold references to this form's
			// working copies.
			foreach (TMAttribute Attr in m_aAttributes)
			{
				TMAttribute NewAttr = new TMAttribute();
				NewAttr.Copy(Attr);
				p_Doc.m_aAttributes.Add(NewAttr);
			}
		}

		/// <summary>
		/// Writes the on-screen state for m_Current back into it. Extra data and default are always
		/// written, and values only for a pick-list attribute whose list was changed.
		/// </summary>
		private void SaveData()
		{
			// Nothing has been shown yet, so there is nothing to save.
			if (m_Current == null) return;

			// Copy the data. The default is what the combo box shows, picked or typed.
			m_Current.m_sExtraData = m_edExtraData.Text;
			m_Current.m_sDefault = m_cbAttrDefault.Text;

			// Update the attribute values
			if (m_Current.m_bPickList)
			{
				// Order and pairs are rebuilt only after an add, edit or remove, so simply viewing
				// an attribute never rewrites its values.
				if (m_bValuesChanged)
				{
					// Get the values from the list
					m_Current.m_aOrder.Clear();
					m_Current.m_htPairs.Clear();
					string sValue, sData;
					int nIndex;
					foreach (string sBoth in m_lbAttrValues.Items)
					{
						// Every item this form adds contains the two tabs, so nIndex is not -1
						// here.
						nIndex = sBoth.IndexOf('\t');
						sValue = sBoth.Substring(0, nIndex);
						// Items are stored as "value\t\tdata". For "red\t\tR", IndexOf gives 3, so
						// the value is "red" and the data starts at 3 + 2 = 5, giving "R". A value
						// must not itself contain a tab.
						sData = sBoth.Substring(nIndex + 2); // 2 because of the two tabs
						m_Current.m_aOrder.Add(sValue);
						// Hashtable.Add throws on a duplicate key, so the values list must not
						// hold the same value twice.
						m_Current.m_htPairs.Add(sValue, sData);
					}
				}
			}
		}

		/// <summary>
		/// Returns true only when the dialog ends with OK. Only then is the dialog's data copied
		/// into p_Attr.
		/// </summary>
		private bool EditAttribute(TMAttribute p_Attr, bool p_bNew, TMAttribute p_Users, ArrayList p_aAttributes)
		{
			// A dialog shown with ShowDialog is not disposed on close, hence the using block.
			using (EditAttributeForm Dlg = new EditAttributeForm())
			{
				Dlg.SetData(p_Attr, p_bNew, p_Users, p_aAttributes);
				// Returning from inside the using block still disposes the dialog.
				if (Dlg.ShowDialog() != DialogResult.OK) return false;
				Dlg.GetData(p_Attr);
			}
			return true;
		}

		/// <summary>
		/// p_nIndex is -1 for a new value and the list position for an existing one. It is passed
		/// on to the dialog together with the attribute.
		/// </summary>
		private bool EditValue(TMAttribute p_Attr, int p_nIndex, bool p_bNew, ref string p_sValue, ref string p_sData)
		{
			using (EditValueForm Dlg = new EditValueForm())
			{
				Dlg.SetData(p_Attr, p_nIndex, p_bNew, p_sValue, p_sData);
				if (Dlg.ShowDialog() != DialogResult.OK) return false;
				// On Cancel the ref strings keep their incoming values.
				Dlg.GetData(out p_sValue, out p_sData);
			}
			return true;
		}

		private void DisplayValues()
		{
			// This must run before m_Current moves on, or edits to the previously shown
			// attribute's extra data and values are lost.
			SaveData();
			// With nothing selected, m_Current keeps pointing at the last attribute shown.
			if (m_lbAttributes.SelectedItem == null) return;

			m_Current = (TMAttribute)m_lbAttributes.SelectedItem;
			// Edit and Remove depend on the new selection, so they are refreshed before the
			// controls are filled.
			UpdateAttributeButtons();
			
			m_edExtraData.Text = m_Current.m_sExtraData;

			// The checkbox state before the update, used to tell whether setting Checked will
			// raise CheckedChanged.
			bool bPickList = m_chkHasPickList.Checked;
			m_chkHasPickList.Checked = m_Current.m_bPickList;
			m_chkMultiValues.Checked = m_Current.m_bMultiValues;
			// Changing Checked raises CheckedChanged, whose handler already calls
			// DisplayPickListInfo. The call is made here only when the state did not change, so it
			// runs exactly once.
			if (bPickList == m_chkHasPickList.Checked)
				DisplayPickListInfo();
		}

		/// <summary>
		/// Reloads the values list and the default combo from the selected attribute and enables
		/// the value controls only for a pick-list attribute.
		/// </summary>
		private void DisplayPickListInfo()
		{
			if (m_lbAttributes.SelectedItem == null) return;

			// Get the current attribute
			TMAttribute Attr = (TMAttribute)m_lbAttributes.SelectedItem;

			// Fill the values list and combo box
			m_lbAttrValues.Enabled = m_chkHasPickList.Checked;
			m_chkMultiValues.Enabled = m_chkHasPickList.Checked;
			// Unchecking raises m_chkMultiValues_CheckedChanged, which also clears m_bMultiValues
			// on the attribute whenever it has no pick-list.
			if (!m_chkMultiValues.Enabled)
				m_chkMultiValues.Checked = false;
			// The greyed background below matches the disabled state, because a disabled list box
			// alone does not show it.
			m_pnlValuesButtons.Enabled = m_chkHasPickList.Checked;
			if (m_lbAttrValues.Enabled)
				m_lbAttrValues.BackColor = Color.FromKnownColor(KnownColor.Window);
			else
				m_lbAttrValues.BackColor = Color.FromKnownColor(KnownColor.Control);
			// Both lists are cleared and refilled together so that item n of each refers to the
			// same value.
			m_lbAttrValues.Items.Clear();
			m_cbAttrDefault.Items.Clear();
			if (Attr.m_bPickList)
			{
				foreach (string sValue in Attr.m_aOrder)
				{
					// This must stay the same format that SaveData and m_btEditValue_Click split
					// on the first tab.
					m_lbAttrValues.Items.Add(String.Format("{0}\t\t{1}", sValue, Attr.m_htPairs[sValue].ToString()));
					m_cbAttrDefault.Items.Add(sValue);
				}
			}
			else
				m_cbAttrDefault.Items.Add(Attr.m_sDefault);
			// The lists now match the attribute exactly, so SaveData has nothing to rebuild until
			// another edit.
			m_bValuesChanged = false;

			// Find the default value
			m_cbAttrDefault.SelectedIndex = m_cbAttrDefault.FindStringExact(Attr.m_sDefault);
			// A default that is not among the values is shown as free text. Otherwise the values
			// list selects the same index, since combo and list box items are kept index-aligned.
			if (m_cbAttrDefault.SelectedIndex == -1)
			{
				m_cbAttrDefault.Text = Attr.m_sDefault;
				// Set the buttons
				UpdateValueButtons();
			}
			else if (m_lbAttrValues.Items.Count > 0)
				m_lbAttrValues.SelectedIndex = m_cbAttrDefault.SelectedIndex;
		}

		/// <summary>
		/// Enables Edit and Remove Attribute only for a real attribute, never for the user list
		/// entry.
		/// </summary>
		private void UpdateAttributeButtons()
		{
			bool bOk = (m_lbAttributes.SelectedItem != null);
			// Index 0 is the user list, which can be neither edited nor removed, only its values.
			if (bOk) bOk = (m_lbAttributes.SelectedIndex > 0);
			m_btEditAttribute.Enabled = bOk;
			m_btRemoveAttribute.Enabled = bOk;
		}

		/// <summary>
		/// Add Value needs only a selected attribute. Edit and Remove Value also need a selected
		/// value.
		/// </summary>
		private void UpdateValueButtons()
		{
			bool bOk = (m_lbAttributes.SelectedItem != null);
			bool bOk2 = bOk;
			if (bOk2) bOk2 = (m_lbAttrValues.SelectedItem != null);
			m_btAddValue.Enabled = bOk;
			m_btEditValue.Enabled = bOk2;
			m_btRemoveValue.Enabled = bOk2;
		}
		//---------------------------------------------- Methods ------

		//--- Events responders ---------------------------------------
		#region Windows Forms UI
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PropertiesForm));
			this.m_pnlButtons = new System.Windows.Forms.Panel();
			this.m_btHelp = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_cbEncoding = new System.Windows.Forms.ComboBox();
			this.m_stEncodingLabel = new System.Windows.Forms.Label();
			this.m_stHeaderLabel = new System.Windows.Forms.Label();
			this.m_edHeader = new System.Windows.Forms.TextBox();
			this.m_edAdminLang = new System.Windows.Forms.TextBox();
			this.m_stAdminLangLabel = new System.Windows.Forms.Label();
			this.m_edOTmf = new System.Windows.Forms.TextBox();
			this.m_stOTmfLabel = new System.Windows.Forms.Label();
			this.m_edDataType = new System.Windows.Forms.TextBox();
			this.m_stDataTypeLabel = new System.Windows.Forms.Label();
			this.m_edSegType = new System.Windows.Forms.TextBox();
			this.m_stSegTypeLabel = new System.Windows.Forms.Label();
			this.m_edCreationToolVersion = new System.Windows.Forms.TextBox();
			this.m_stCreationToolVersionLabel = new System.Windows.Forms.Label();
			this.m_edCreationTool = new System.Windows.Forms.TextBox();
			this.m_stCreationToolLabel = new System.Windows.Forms.Label();
			this.m_edTrgLang = new System.Windows.Forms.TextBox();
			this.m_stTrgLangLabel = new System.Windows.Forms.Label();
			this.m_edSrcLang = new System.Windows.Forms.TextBox();
			this.m_stSrcLangLabel = new System.Windows.Forms.Label();
			this.m_Tab = new System.Windows.Forms.TabControl();
			this.m_tbCommon = new System.Windows.Forms.TabPage();
			this.m_tbAttributes = new System.Windows.Forms.TabPage();
			this.m_chkMultiValues = new System.Windows.Forms.CheckBox();
			this.m_chkHasPickList = new System.Windows.Forms.CheckBox();
			this.m_edExtraData = new System.Windows.Forms.TextBox();
			this.m_stExtraData = new System.Windows.Forms.Label();
			this.m_cbAttrDefault = new System.Windows.Forms.ComboBox();
			this.m_stAttributes = new System.Windows.Forms.Label();
			this.m_pnlAttributesButtons = new System.Windows.Forms.Panel();
			this.m_btEditAttribute = new System.Windows.Forms.Button();
			this.m_btRemoveAttribute = new System.Windows.Forms.Button();
			this.m_btAddAttribute = new System.Windows.Forms.Button();
			this.m_pnlValuesButtons = new System.Windows.Forms.Panel();
			this.m_btEditValue = new System.Windows.Forms.Button();
			this.m_btRemoveValue = new System.Windows.Forms.Button();
			this.m_btAddValue = new System.Windows.Forms.Button();
			this.m_lbAttrValues = new System.Windows.Forms.ListBox();
			this.m_stAttrDefault = new System.Windows.Forms.Label();
			this.m_lbAttributes = new System.Windows.Forms.ListBox();
			this.m_edCurrentUser = new System.Windows.Forms.TextBox();
			this.m_stCurrentUser = new System.Windows.Forms.Label();
			this.m_pnlButtons.SuspendLayout();
			this.m_Tab.SuspendLayout();
			this.m_tbCommon.SuspendLayout();
			this.m_tbAttributes.SuspendLayout();
			this.m_pnlAttributesButtons.SuspendLayout();
			this.m_pnlValuesButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_pnlButtons
			// 
			this.m_pnlButtons.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.m_pnlButtons.Controls.Add(this.m_btHelp);
			this.m_pnlButtons.Controls.Add(this.m_btCancel);
			this.m_pnlButtons.Controls.Add(this.m_btOK);
			this.m_pnlButtons.Location = new System.Drawing.Point(324, 328);
			this.m_pnlButtons.Name = "m_pnlButtons";
			this.m_pnlButtons.Size = new System.Drawing.Size(236, 28);
			this.m_pnlButtons.TabIndex = 1;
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
			// m_cbEncoding
			// 
			this.m_cbEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cbEncoding.IntegralHeight = false;
			this.m_cbEncoding.Items.AddRange(new object[] {
															 "UTF-16",
															 "UTF-8",
															 "windows-1250",
															 "windows-1251",
															 "windows-1252",
															 "windows-1253",
															 "windows-1254",
															 "windows-1255",
															 "windows-1256",
															 "windows-1257",
															 "windows-1258",
															 "Johab",
															 "macintosh",
															 "x-mac-japanese",
															 "x-mac-chinesetrad",
															 "x-mac-korean",
															 "x-mac-arabic",
															 "x-mac-hebrew",
															 "x-mac-greek",
															 "x-mac-cyrillic",
															 "x-mac-chinesesimp",
															 "x-mac-romanian",
															 "x-mac-ukrainian",
															 "x-mac-thai",
															 "x-mac-ce",
															 "x-mac-icelandic",
															 "x-mac-turkish",
															 "x-mac-croatian",
															 "x-Chinese-CNS",
															 "windows-874",
															 "cp875",
															 "shift_jis",
															 "gb2312",
															 "ks_c_5601-1987",
															 "big5"});
			this.m_cbEncoding.Location = new System.Drawing.Point(124, 216);
			this.m_cbEncoding.Name = "m_cbEncoding";
			this.m_cbEncoding.Size = new System.Drawing.Size(164, 21);
			this.m_cbEncoding.TabIndex = 19;
			// 
			// m_stEncodingLabel
			// 
			this.m_stEncodingLabel.Location = new System.Drawing.Point(12, 220);
			this.m_stEncodingLabel.Name = "m_stEncodingLabel";
			this.m_stEncodingLabel.Size = new System.Drawing.Size(112, 16);
			this.m_stEncodingLabel.TabIndex = 18;
			this.m_stEncodingLabel.Text = "En&coding:";
			// 
			// m_stHeaderLabel
			// 
			this.m_stHeaderLabel.Location = new System.Drawing.Point(244, 12);
			this.m_stHeaderLabel.Name = "m_stHeaderLabel";
			this.m_stHeaderLabel.Size = new System.Drawing.Size(48, 16);
			this.m_stHeaderLabel.TabIndex = 16;
			this.m_stHeaderLabel.Text = "&Header:";
			// 
			// m_edHeader
			// 
			this.m_edHeader.AcceptsReturn = true;
			this.m_edHeader.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.m_edHeader.Location = new System.Drawing.Point(300, 8);
			this.m_edHeader.Multiline = true;
			this.m_edHeader.Name = "m_edHeader";
			this.m_edHeader.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.m_edHeader.Size = new System.Drawing.Size(256, 272);
			this.m_edHeader.TabIndex = 17;
			this.m_edHeader.Text = "";
			// 
			// m_edAdminLang
			// 
			this.m_edAdminLang.Location = new System.Drawing.Point(124, 148);
			this.m_edAdminLang.Name = "m_edAdminLang";
			this.m_edAdminLang.Size = new System.Drawing.Size(164, 20);
			this.m_edAdminLang.TabIndex = 11;
			this.m_edAdminLang.Text = "";
			// 
			// m_stAdminLangLabel
			// 
			this.m_stAdminLangLabel.Location = new System.Drawing.Point(12, 148);
			this.m_stAdminLangLabel.Name = "m_stAdminLangLabel";
			this.m_stAdminLangLabel.Size = new System.Drawing.Size(112, 16);
			this.m_stAdminLangLabel.TabIndex = 10;
			this.m_stAdminLangLabel.Text = "&Notes language:";
			// 
			// m_edOTmf
			// 
			this.m_edOTmf.Location = new System.Drawing.Point(124, 124);
			this.m_edOTmf.Name = "m_edOTmf";
			this.m_edOTmf.Size = new System.Drawing.Size(164, 20);
			this.m_edOTmf.TabIndex = 9;
			this.m_edOTmf.Text = "";
			// 
			// m_stOTmfLabel
			// 
			this.m_stOTmfLabel.Location = new System.Drawing.Point(12, 124);
			this.m_stOTmfLabel.Name = "m_stOTmfLabel";
			this.m_stOTmfLabel.Size = new System.Drawing.Size(112, 16);
			this.m_stOTmfLabel.TabIndex = 8;
			this.m_stOTmfLabel.Text = "&Original TM format:";
			// 
			// m_edDataType
			// 
			this.m_edDataType.Location = new System.Drawing.Point(124, 196);
			this.m_edDataType.Name = "m_edDataType";
			this.m_edDataType.Size = new System.Drawing.Size(164, 20);
			this.m_edDataType.TabIndex = 15;
			this.m_edDataType.Text = "";
			// 
			// m_stDataTypeLabel
			// 
			this.m_stDataTypeLabel.Location = new System.Drawing.Point(12, 196);
			this.m_stDataTypeLabel.Name = "m_stDataTypeLabel";
			this.m_stDataTypeLabel.Size = new System.Drawing.Size(112, 16);
			this.m_stDataTypeLabel.TabIndex = 14;
			this.m_stDataTypeLabel.Text = "&Data type:";
			// 
			// m_edSegType
			// 
			this.m_edSegType.Location = new System.Drawing.Point(124, 172);
			this.m_edSegType.Name = "m_edSegType";
			this.m_edSegType.Size = new System.Drawing.Size(164, 20);
			this.m_edSegType.TabIndex = 13;
			this.m_edSegType.Text = "";
			// 
			// m_stSegTypeLabel
			// 
			this.m_stSegTypeLabel.Location = new System.Drawing.Point(12, 172);
			this.m_stSegTypeLabel.Name = "m_stSegTypeLabel";
			this.m_stSegTypeLabel.Size = new System.Drawing.Size(112, 16);
			this.m_stSegTypeLabel.TabIndex = 12;
			this.m_stSegTypeLabel.Text = "S&egment type:";
			// 
			// m_edCreationToolVersion
			// 
			this.m_edCreationToolVersion.Location = new System.Drawing.Point(124, 100);
			this.m_edCreationToolVersion.Name = "m_edCreationToolVersion";
			this.m_edCreationToolVersion.Size = new System.Drawing.Size(164, 20);
			this.m_edCreationToolVersion.TabIndex = 7;
			this.m_edCreationToolVersion.Text = "";
			// 
			// m_stCreationToolVersionLabel
			// 
			this.m_stCreationToolVersionLabel.Location = new System.Drawing.Point(12, 100);
			this.m_stCreationToolVersionLabel.Name = "m_stCreationToolVersionLabel";
			this.m_stCreationToolVersionLabel.Size = new System.Drawing.Size(112, 16);
			this.m_stCreationToolVersionLabel.TabIndex = 6;
			this.m_stCreationToolVersionLabel.Text = "Creation tool &version:";
			// 
			// m_edCreationTool
			// 
			this.m_edCreationTool.Location = new System.Drawing.Point(124, 76);
			this.m_edCreationTool.Name = "m_edCreationTool";
			this.m_edCreationTool.Size = new System.Drawing.Size(164, 20);
			this.m_edCreationTool.TabIndex = 5;
			this.m_edCreationTool.Text = "";
			// 
			// m_stCreationToolLabel
			// 
			this.m_stCreationToolLabel.Location = new System.Drawing.Point(12, 76);
			this.m_stCreationToolLabel.Name = "m_stCreationToolLabel";
			this.m_stCreationToolLabel.Size = new System.Drawing.Size(112, 16);
			this.m_stCreationToolLabel.TabIndex = 4;
			this.m_stCreationToolLabel.Text = "Creation &tool:";
			// 
			// m_edTrgLang
			// 
			this.m_edTrgLang.Location = new System.Drawing.Point(124, 40);
			this.m_edTrgLang.Name = "m_edTrgLang";
			this.m_edTrgLang.Size = new System.Drawing.Size(84, 20);
			this.m_edTrgLang.TabIndex = 3;
			this.m_edTrgLang.Text = "";
			// 
			// m_stTrgLangLabel
			// 
			this.m_stTrgLangLabel.Location = new System.Drawing.Point(12, 40);
			this.m_stTrgLangLabel.Name = "m_stTrgLangLabel";
			this.m_stTrgLangLabel.Size = new System.Drawing.Size(112, 16);
			this.m_stTrgLangLabel.TabIndex = 2;
			this.m_stTrgLangLabel.Text = "&Target language:";
			// 
			// m_edSrcLang
			// 
			this.m_edSrcLang.Location = new System.Drawing.Point(124, 16);
			this.m_edSrcLang.Name = "m_edSrcLang";
			this.m_edSrcLang.Size = new System.Drawing.Size(84, 20);
			this.m_edSrcLang.TabIndex = 1;
			this.m_edSrcLang.Text = "";
			// 
			// m_stSrcLangLabel
			// 
			this.m_stSrcLangLabel.Location = new System.Drawing.Point(12, 16);
			this.m_stSrcLangLabel.Name = "m_stSrcLangLabel";
			this.m_stSrcLangLabel.Size = new System.Drawing.Size(112, 16);
			this.m_stSrcLangLabel.TabIndex = 0;
			this.m_stSrcLangLabel.Text = "&Source language:";
			// 
			// m_Tab
			// 
			this.m_Tab.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.m_Tab.Controls.Add(this.m_tbCommon);
			this.m_Tab.Controls.Add(this.m_tbAttributes);
			this.m_Tab.Location = new System.Drawing.Point(4, 4);
			this.m_Tab.Name = "m_Tab";
			this.m_Tab.SelectedIndex = 0;
			this.m_Tab.Size = new System.Drawing.Size(568, 316);
			this.m_Tab.TabIndex = 0;
			// 
			// m_tbCommon
			// 
			this.m_tbCommon.Controls.Add(this.m_edHeader);
			this.m_tbCommon.Controls.Add(this.m_stHeaderLabel);
			this.m_tbCommon.Controls.Add(this.m_edCreationTool);
			this.m_tbCommon.Controls.Add(this.m_edSrcLang);
			this.m_tbCommon.Controls.Add(this.m_stTrgLangLabel);
			this.m_tbCommon.Controls.Add(this.m_stAdminLangLabel);
			this.m_tbCommon.Controls.Add(this.m_edAdminLang);
			this.m_tbCommon.Controls.Add(this.m_stCreationToolVersionLabel);
			this.m_tbCommon.Controls.Add(this.m_edCreationToolVersion);
			this.m_tbCommon.Controls.Add(this.m_stSegTypeLabel);
			this.m_tbCommon.Controls.Add(this.m_cbEncoding);
			this.m_tbCommon.Controls.Add(this.m_edSegType);
			this.m_tbCommon.Controls.Add(this.m_edDataType);
			this.m_tbCommon.Controls.Add(this.m_stOTmfLabel);
			this.m_tbCommon.Controls.Add(this.m_edOTmf);
			this.m_tbCommon.Controls.Add(this.m_stDataTypeLabel);
			this.m_tbCommon.Controls.Add(this.m_edTrgLang);
			this.m_tbCommon.Controls.Add(this.m_stSrcLangLabel);
			this.m_tbCommon.Controls.Add(this.m_stEncodingLabel);
			this.m_tbCommon.Controls.Add(this.m_stCreationToolLabel);
			this.m_tbCommon.Location = new System.Drawing.Point(4, 22);
			this.m_tbCommon.Name = "m_tbCommon";
			this.m_tbCommon.Size = new System.Drawing.Size(560, 290);
			this.m_tbCommon.TabIndex = 0;
			this.m_tbCommon.Text = "Common";
			// 
			// m_tbAttributes
			// 
			this.m_tbAttributes.Controls.Add(this.m_chkMultiValues);
			this.m_tbAttributes.Controls.Add(this.m_chkHasPickList);
			this.m_tbAttributes.Controls.Add(this.m_edExtraData);
			this.m_tbAttributes.Controls.Add(this.m_stExtraData);
			this.m_tbAttributes.Controls.Add(this.m_cbAttrDefault);
			this.m_tbAttributes.Controls.Add(this.m_stAttributes);
			this.m_tbAttributes.Controls.Add(this.m_pnlAttributesButtons);
			this.m_tbAttributes.Controls.Add(this.m_pnlValuesButtons);
			this.m_tbAttributes.Controls.Add(this.m_lbAttrValues);
			this.m_tbAttributes.Controls.Add(this.m_stAttrDefault);
			this.m_tbAttributes.Controls.Add(this.m_lbAttributes);
			this.m_tbAttributes.Controls.Add(this.m_edCurrentUser);
			this.m_tbAttributes.Controls.Add(this.m_stCurrentUser);
			this.m_tbAttributes.Location = new System.Drawing.Point(4, 22);
			this.m_tbAttributes.Name = "m_tbAttributes";
			this.m_tbAttributes.Size = new System.Drawing.Size(560, 290);
			this.m_tbAttributes.TabIndex = 1;
			this.m_tbAttributes.Text = "Attributes";
			// 
			// m_chkMultiValues
			// 
			this.m_chkMultiValues.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkMultiValues.Location = new System.Drawing.Point(220, 76);
			this.m_chkMultiValues.Name = "m_chkMultiValues";
			this.m_chkMultiValues.Size = new System.Drawing.Size(244, 16);
			this.m_chkMultiValues.TabIndex = 10;
			this.m_chkMultiValues.Text = "Attribute accepts m&ultiple values";
			this.m_chkMultiValues.CheckedChanged += new System.EventHandler(this.m_chkMultiValues_CheckedChanged);
			// 
			// m_chkHasPickList
			// 
			this.m_chkHasPickList.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkHasPickList.Location = new System.Drawing.Point(220, 60);
			this.m_chkHasPickList.Name = "m_chkHasPickList";
			this.m_chkHasPickList.Size = new System.Drawing.Size(244, 16);
			this.m_chkHasPickList.TabIndex = 9;
			this.m_chkHasPickList.Text = "Attribute &has a pick-list of values";
			this.m_chkHasPickList.CheckedChanged += new System.EventHandler(this.m_chkHasPickList_CheckedChanged);
			// 
			// m_edExtraData
			// 
			this.m_edExtraData.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.m_edExtraData.Location = new System.Drawing.Point(304, 8);
			this.m_edExtraData.Name = "m_edExtraData";
			this.m_edExtraData.Size = new System.Drawing.Size(252, 20);
			this.m_edExtraData.TabIndex = 6;
			this.m_edExtraData.Text = "";
			// 
			// m_stExtraData
			// 
			this.m_stExtraData.Location = new System.Drawing.Point(220, 12);
			this.m_stExtraData.Name = "m_stExtraData";
			this.m_stExtraData.Size = new System.Drawing.Size(84, 16);
			this.m_stExtraData.TabIndex = 5;
			this.m_stExtraData.Text = "E&xtra data:";
			// 
			// m_cbAttrDefault
			// 
			this.m_cbAttrDefault.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.m_cbAttrDefault.Location = new System.Drawing.Point(304, 32);
			this.m_cbAttrDefault.MaxDropDownItems = 30;
			this.m_cbAttrDefault.Name = "m_cbAttrDefault";
			this.m_cbAttrDefault.Size = new System.Drawing.Size(252, 21);
			this.m_cbAttrDefault.TabIndex = 8;
			this.m_cbAttrDefault.SelectionChangeCommitted += new System.EventHandler(this.m_cbAttrDefault_SelectionChangeCommitted);
			// 
			// m_stAttributes
			// 
			this.m_stAttributes.Location = new System.Drawing.Point(4, 32);
			this.m_stAttributes.Name = "m_stAttributes";
			this.m_stAttributes.Size = new System.Drawing.Size(80, 16);
			this.m_stAttributes.TabIndex = 2;
			this.m_stAttributes.Text = "A&ttributes:";
			// 
			// m_pnlAttributesButtons
			// 
			this.m_pnlAttributesButtons.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.m_pnlAttributesButtons.Controls.Add(this.m_btEditAttribute);
			this.m_pnlAttributesButtons.Controls.Add(this.m_btRemoveAttribute);
			this.m_pnlAttributesButtons.Controls.Add(this.m_btAddAttribute);
			this.m_pnlAttributesButtons.Location = new System.Drawing.Point(4, 204);
			this.m_pnlAttributesButtons.Name = "m_pnlAttributesButtons";
			this.m_pnlAttributesButtons.Size = new System.Drawing.Size(148, 84);
			this.m_pnlAttributesButtons.TabIndex = 4;
			// 
			// m_btEditAttribute
			// 
			this.m_btEditAttribute.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btEditAttribute.Location = new System.Drawing.Point(0, 28);
			this.m_btEditAttribute.Name = "m_btEditAttribute";
			this.m_btEditAttribute.Size = new System.Drawing.Size(108, 24);
			this.m_btEditAttribute.TabIndex = 1;
			this.m_btEditAttribute.Text = "&Edit Attribute...";
			this.m_btEditAttribute.Click += new System.EventHandler(this.m_btEditAttribute_Click);
			// 
			// m_btRemoveAttribute
			// 
			this.m_btRemoveAttribute.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btRemoveAttribute.Location = new System.Drawing.Point(0, 56);
			this.m_btRemoveAttribute.Name = "m_btRemoveAttribute";
			this.m_btRemoveAttribute.Size = new System.Drawing.Size(108, 24);
			this.m_btRemoveAttribute.TabIndex = 2;
			this.m_btRemoveAttribute.Text = "&Remove Attribute";
			this.m_btRemoveAttribute.Click += new System.EventHandler(this.m_btRemoveAttribute_Click);
			// 
			// m_btAddAttribute
			// 
			this.m_btAddAttribute.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btAddAttribute.Location = new System.Drawing.Point(0, 0);
			this.m_btAddAttribute.Name = "m_btAddAttribute";
			this.m_btAddAttribute.Size = new System.Drawing.Size(108, 24);
			this.m_btAddAttribute.TabIndex = 0;
			this.m_btAddAttribute.Text = "&Add Attribute...";
			this.m_btAddAttribute.Click += new System.EventHandler(this.m_btAddAttribute_Click);
			// 
			// m_pnlValuesButtons
			// 
			this.m_pnlValuesButtons.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.m_pnlValuesButtons.Controls.Add(this.m_btEditValue);
			this.m_pnlValuesButtons.Controls.Add(this.m_btRemoveValue);
			this.m_pnlValuesButtons.Controls.Add(this.m_btAddValue);
			this.m_pnlValuesButtons.Location = new System.Drawing.Point(224, 260);
			this.m_pnlValuesButtons.Name = "m_pnlValuesButtons";
			this.m_pnlValuesButtons.Size = new System.Drawing.Size(336, 28);
			this.m_pnlValuesButtons.TabIndex = 12;
			// 
			// m_btEditValue
			// 
			this.m_btEditValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btEditValue.Location = new System.Drawing.Point(112, 0);
			this.m_btEditValue.Name = "m_btEditValue";
			this.m_btEditValue.Size = new System.Drawing.Size(108, 24);
			this.m_btEditValue.TabIndex = 1;
			this.m_btEditValue.Text = "E&dit Value...";
			this.m_btEditValue.Click += new System.EventHandler(this.m_btEditValue_Click);
			// 
			// m_btRemoveValue
			// 
			this.m_btRemoveValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btRemoveValue.Location = new System.Drawing.Point(224, 0);
			this.m_btRemoveValue.Name = "m_btRemoveValue";
			this.m_btRemoveValue.Size = new System.Drawing.Size(108, 24);
			this.m_btRemoveValue.TabIndex = 2;
			this.m_btRemoveValue.Text = "Re&move Value";
			this.m_btRemoveValue.Click += new System.EventHandler(this.m_btRemoveValue_Click);
			// 
			// m_btAddValue
			// 
			this.m_btAddValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btAddValue.Location = new System.Drawing.Point(0, 0);
			this.m_btAddValue.Name = "m_btAddValue";
			this.m_btAddValue.Size = new System.Drawing.Size(108, 24);
			this.m_btAddValue.TabIndex = 0;
			this.m_btAddValue.Text = "Add &Value...";
			this.m_btAddValue.Click += new System.EventHandler(this.m_btAddValue_Click);
			// 
			// m_lbAttrValues
			// 
			this.m_lbAttrValues.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.m_lbAttrValues.HorizontalScrollbar = true;
			this.m_lbAttrValues.IntegralHeight = false;
			this.m_lbAttrValues.Location = new System.Drawing.Point(220, 96);
			this.m_lbAttrValues.Name = "m_lbAttrValues";
			this.m_lbAttrValues.Size = new System.Drawing.Size(336, 156);
			this.m_lbAttrValues.TabIndex = 11;
			this.m_lbAttrValues.SelectedIndexChanged += new System.EventHandler(this.m_lbAttrValues_SelectedIndexChanged);
			// 
			// m_stAttrDefault
			// 
			this.m_stAttrDefault.Location = new System.Drawing.Point(220, 36);
			this.m_stAttrDefault.Name = "m_stAttrDefault";
			this.m_stAttrDefault.Size = new System.Drawing.Size(84, 16);
			this.m_stAttrDefault.TabIndex = 7;
			this.m_stAttrDefault.Text = "&Default value:";
			// 
			// m_lbAttributes
			// 
			this.m_lbAttributes.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left)));
			this.m_lbAttributes.HorizontalScrollbar = true;
			this.m_lbAttributes.IntegralHeight = false;
			this.m_lbAttributes.Location = new System.Drawing.Point(4, 52);
			this.m_lbAttributes.Name = "m_lbAttributes";
			this.m_lbAttributes.Size = new System.Drawing.Size(204, 144);
			this.m_lbAttributes.TabIndex = 3;
			this.m_lbAttributes.SelectedIndexChanged += new System.EventHandler(this.m_lbAttributes_SelectedIndexChanged);
			// 
			// m_edCurrentUser
			// 
			this.m_edCurrentUser.Location = new System.Drawing.Point(84, 8);
			this.m_edCurrentUser.Name = "m_edCurrentUser";
			this.m_edCurrentUser.Size = new System.Drawing.Size(124, 20);
			this.m_edCurrentUser.TabIndex = 1;
			this.m_edCurrentUser.Text = "";
			// 
			// m_stCurrentUser
			// 
			this.m_stCurrentUser.Location = new System.Drawing.Point(4, 12);
			this.m_stCurrentUser.Name = "m_stCurrentUser";
			this.m_stCurrentUser.Size = new System.Drawing.Size(80, 16);
			this.m_stCurrentUser.TabIndex = 0;
			this.m_stCurrentUser.Text = "&Current user:";
			// 
			// PropertiesForm
			// 
			this.AcceptButton = this.m_btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_btCancel;
			this.ClientSize = new System.Drawing.Size(576, 358);
			this.Controls.Add(this.m_Tab);
			this.Controls.Add(this.m_pnlButtons);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(552, 352);
			this.Name = "PropertiesForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "TM Properties";
			this.m_pnlButtons.ResumeLayout(false);
			this.m_Tab.ResumeLayout(false);
			this.m_tbCommon.ResumeLayout(false);
			this.m_tbAttributes.ResumeLayout(false);
			this.m_pnlAttributesButtons.ResumeLayout(false);
			this.m_pnlValuesButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Raised for user clicks and for every programmatic change of SelectedIndex in this form,
		/// so each of those saves and reloads the attribute.
		/// </summary>
		private void m_lbAttributes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DisplayValues();
		}

		/// <summary>
		/// SelectionChangeCommitted fires only when the user picks an item. A typed default reaches
		/// the attribute through SaveData, which reads the combo's Text.
		/// </summary>
		private void m_cbAttrDefault_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			if (m_lbAttributes.SelectedItem == null) return;
			TMAttribute Attr = (TMAttribute)m_lbAttributes.SelectedItem;
			// Combo items are always strings, so this cast holds.
			Attr.m_sDefault = (string)m_cbAttrDefault.SelectedItem;
		}

		/// <summary>
		/// Raised both by user clicks and by DisplayValues loading another attribute. In the latter
		/// case it writes the same value the attribute already has.
		/// </summary>
		private void m_chkHasPickList_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_lbAttributes.SelectedItem == null) return;
			TMAttribute Attr = (TMAttribute)m_lbAttributes.SelectedItem;
			Attr.m_bPickList = m_chkHasPickList.Checked;
			DisplayPickListInfo();
		}

		private void m_btHelp_Click(object sender, System.EventArgs e)
		{
			// Opens the help page for this dialog through the main form.
			MainForm.CallHelp("ui_properties.htm");
		}

		private void m_btAddAttribute_Click(object sender, System.EventArgs e)
		{
			TMAttribute NewAttr = new TMAttribute();
			// The dialog receives the user list and the current attributes. On Cancel nothing is
			// added or recorded.
			if (!EditAttribute(NewAttr, true, m_Users, m_aAttributes)) return;
			// Fields are numbered consecutively from 12 in list order. With three attributes, the
			// new one gets 15.
			NewAttr.m_nField = m_aAttributes.Count + TMDocument.COL_FIRSTATTR;
			m_aAttributes.Add(NewAttr);
			m_lbAttributes.Items.Add(NewAttr);
			// Selecting the new entry raises SelectedIndexChanged, which saves the previous
			// attribute and shows the new one.
			m_lbAttributes.SelectedIndex = m_lbAttributes.Items.Count - 1;
			m_aAdd.Add(NewAttr.m_sName);
			// Adding a name that was removed earlier in this session cancels the pending removal.
			if (m_aRemove.Contains(NewAttr.m_sName))
				m_aRemove.Remove(NewAttr.m_sName);
		}

		private void m_btEditAttribute_Click(object sender, System.EventArgs e)
		{
			if (m_lbAttributes.SelectedItem == null) return;
			TMAttribute Attr = (TMAttribute)m_lbAttributes.SelectedItem;
			int nIndex = m_lbAttributes.SelectedIndex;
			string sOldName = Attr.m_sName;
			// On Cancel the list box, selection and rename lists stay as they were.
			if (!EditAttribute(Attr, false, m_Users, m_aAttributes)) return;
			// The item is removed and reinserted so the list box shows the possibly renamed
			// attribute's text.
			m_lbAttributes.Items.RemoveAt(nIndex);
			m_lbAttributes.Items.Insert(nIndex, Attr);
			// Re-selecting runs DisplayValues again, so the controls show the edited attribute.
			m_lbAttributes.SelectedIndex = nIndex;
			// From and to lists stay aligned by index. A pair is recorded on every OK, even when
			// the name did not change.
			m_aRenameFrom.Add(sOldName);
			m_aRenameTo.Add(Attr.m_sName);
		}

		private void m_btRemoveAttribute_Click(object sender, System.EventArgs e)
		{
			if (m_lbAttributes.SelectedItem == null) return;
			TMAttribute Attr = (TMAttribute)m_lbAttributes.SelectedItem;
			int nIndex = m_lbAttributes.SelectedIndex;
			// The name is recorded for removal, and a pending add of the same name is dropped.
			m_aRemove.Add(Attr.m_sName);
			if (m_aAdd.Contains(Attr.m_sName))
				m_aAdd.Remove(Attr.m_sName);
			// The attributes list box holds the user list at index 0, so list box index n maps to
			// m_aAttributes index n - 1. The Remove button is disabled at index 0, so nIndex is at
			// least 1 here.
			m_aAttributes.RemoveAt(nIndex - 1);
			m_lbAttributes.Items.RemoveAt(nIndex);			
			// This keeps field numbers contiguous. For 12, 13, 14, removing 13 turns 14 into 13.
			for (int i = nIndex - 1; i < m_aAttributes.Count; i++)
				((TMAttribute)m_aAttributes[i]).m_nField--;
			// The user entry always remains, so the new selection never drops below 0.
			if (nIndex > m_lbAttributes.Items.Count - 1)
				nIndex = m_lbAttributes.Items.Count - 1;
			// Selects the entry that moved into the removed position, or the new last entry when
			// the removed one was last.
			m_lbAttributes.SelectedIndex = nIndex;
		}

		private void m_btAddValue_Click(object sender, System.EventArgs e)
		{
			// A new value starts empty in both parts. The dialog fills them on OK.
			string sValue = "", sData = "";

			if (m_lbAttributes.SelectedItem == null) return;
			TMAttribute Attr = (TMAttribute)m_lbAttributes.SelectedItem;

			// The values shown go into the attribute first, for the dialog's duplicate check.
			SaveData();
			if (!EditValue(Attr, -1, true, ref sValue, ref sData)) return;

			// Add to the list
			m_bValuesChanged = true;
			// Uses the same "value\t\tdata" format as DisplayPickListInfo, so SaveData can split
			// it.
			m_lbAttrValues.Items.Add(String.Format("{0}\t\t{1}", sValue, sData));
			m_cbAttrDefault.Items.Add(sValue);
			// The first value added becomes the default.
			if (m_lbAttrValues.Items.Count == 1)
			{
				// The default is set on the attribute directly, and the combo is made to show it
				// too.
				Attr.m_sDefault = sValue;
				m_cbAttrDefault.SelectedItem = Attr.m_sDefault;
			}
			// Selecting the new value raises SelectedIndexChanged, which refreshes the value
			// buttons.
			m_lbAttrValues.SelectedIndex = m_lbAttrValues.Items.Count - 1;
		}

		private void m_btEditValue_Click(object sender, System.EventArgs e)
		{
			if (m_lbAttributes.SelectedItem == null) return;
			TMAttribute Attr = (TMAttribute)m_lbAttributes.SelectedItem;
			if (m_lbAttrValues.SelectedItem == null) return;	

			// Edit it
			int nIndex = m_lbAttrValues.SelectedIndex;
			// The selected item is split the same way as in SaveData. The old value is kept to
			// track a default typed as free text.
			string sBoth = m_lbAttrValues.SelectedItem.ToString();
			int nTab = sBoth.IndexOf('\t');
			string sValue = sBoth.Substring(0, nTab);
			string sOldValue = sValue;
			string sData = sBoth.Substring(nTab + 2); // 2 because of the two tabs

			// The values shown go into the attribute first, for the dialog's duplicate check by index.
			SaveData();
			if (!EditValue(Attr, nIndex, false, ref sValue, ref sData)) return;

			// Update the list and the default
			m_bValuesChanged = true;
			m_lbAttrValues.Items.RemoveAt(nIndex);
			m_lbAttrValues.Items.Insert(nIndex, sValue + "\t\t" + sData);
			m_lbAttrValues.SelectedIndex = nIndex;
			// Read before the combo item is replaced, while the selection is still intact.
			int nDefIndex = m_cbAttrDefault.SelectedIndex;
			// Combo items mirror value list items by index. Replacing the item can drop the
			// combo's selection, so it is restored below.
			m_cbAttrDefault.Items.RemoveAt(nIndex);
			// The combo entry is replaced at the same index as the list entry, so the two lists
			// stay aligned.
			m_cbAttrDefault.Items.Insert(nIndex, sValue);
			if (nDefIndex < 0)
			{
				// If the default was shown as free text matching the old value, the renamed entry
				// is selected instead.
				if (m_cbAttrDefault.Text == sOldValue)
					m_cbAttrDefault.SelectedIndex = nIndex;
			}
			else
				m_cbAttrDefault.SelectedIndex = nDefIndex;
		}

		private void m_btRemoveValue_Click(object sender, System.EventArgs e)
		{
			if (m_lbAttributes.SelectedItem == null) return;
			TMAttribute Attr = (TMAttribute)m_lbAttributes.SelectedItem;
			if (m_lbAttrValues.SelectedItem == null) return;	

			// Remove the value
			m_bValuesChanged = true;
			int nIndex = m_lbAttrValues.SelectedIndex;
			m_lbAttrValues.Items.RemoveAt(nIndex);
			// The combo entry at the same index is removed too, keeping both lists aligned.
			m_cbAttrDefault.Items.RemoveAt(nIndex);
			// After the last value is removed this becomes -1, which clears the selection.
			if (nIndex > m_lbAttrValues.Items.Count - 1)
				nIndex = m_lbAttrValues.Items.Count - 1;
			// Setting the selection raises SelectedIndexChanged, which disables Edit and Remove
			// once the list is empty.
			m_lbAttrValues.SelectedIndex = nIndex;
		}

		private void m_lbAttrValues_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateValueButtons();
		}

		/// <summary>
		/// Stores the flag on the selected attribute. DisplayPickListInfo unchecks and disables
		/// this box for attributes without a pick-list.
		/// </summary>
		private void m_chkMultiValues_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_lbAttributes.SelectedItem == null) return;
			TMAttribute Attr = (TMAttribute)m_lbAttributes.SelectedItem;
			Attr.m_bMultiValues = m_chkMultiValues.Checked;
		}
	}
}
