/*
 * Shows a fixed-size About dialog: InitializeComponent builds and lays out its controls, then the
 * constructor writes the application's product version into the version label, and the OK button
 * closes the dialog with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Olifant {

[System.Runtime.InteropServices.ComVisibleAttribute(false)]
public class AboutForm : Form
{
    private GroupBox m_grpMain;
    private Label m_stCopyright;
    private Label m_stEditionLabel;
    private GroupBox m_grpSeparator;
    private Label m_stVersion;
    private Button m_btOK;
    private PictureBox m_PicLogo;
    private System.ComponentModel.Container components = null;

    #region Constructors and Destructor
    
    public AboutForm()
    {
        // This must run before m_stVersion.Text is set, because that label is only created here.
        InitializeComponent();

        // Update version label.
        Version appVersion = new Version(Application.ProductVersion);

        m_stVersion.Text = String.Format("Translation Memory Editor - Version {0}.{1} build {2}",
            appVersion.Major.ToString(),
            appVersion.Minor.ToString(),
            appVersion.Build.ToString());
    }

    /// <summary>
    ///  Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // The component container is released only on explicit disposal, not from the finalizer.
        if (disposing)
        {
            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }
    #endregion

    /// <summary>
    ///  Required method for Designer support - do not modify
    ///  the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        ResourceManager resources = new ResourceManager(typeof(AboutForm));
        this.m_grpMain = new System.Windows.Forms.GroupBox();
        this.m_PicLogo = new System.Windows.Forms.PictureBox();
        this.m_stCopyright = new System.Windows.Forms.Label();
        this.m_stEditionLabel = new System.Windows.Forms.Label();
        this.m_grpSeparator = new System.Windows.Forms.GroupBox();
        this.m_stVersion = new System.Windows.Forms.Label();
        this.m_btOK = new System.Windows.Forms.Button();
        this.m_grpMain.SuspendLayout();
        this.SuspendLayout();
        // 
        // m_grpMain
        // 
        this.m_grpMain.Controls.Add(this.m_PicLogo);
        this.m_grpMain.Controls.Add(this.m_stCopyright);
        this.m_grpMain.Controls.Add(this.m_stEditionLabel);
        this.m_grpMain.Controls.Add(this.m_grpSeparator);
        this.m_grpMain.Controls.Add(this.m_stVersion);
        this.m_grpMain.Location = new System.Drawing.Point(8, 4);
        this.m_grpMain.Name = "m_grpMain";
        this.m_grpMain.Size = new System.Drawing.Size(404, 112);
        this.m_grpMain.TabIndex = 3;
        this.m_grpMain.TabStop = false;
        // 
        // m_PicLogo
        // 
        this.m_PicLogo.Image = ((System.Drawing.Image)(resources.GetObject("m_PicLogo.Image")));
        this.m_PicLogo.Location = new System.Drawing.Point(18, 20);
        this.m_PicLogo.Name = "m_PicLogo";
        this.m_PicLogo.Size = new System.Drawing.Size(32, 32);
        this.m_PicLogo.TabIndex = 4;
        this.m_PicLogo.TabStop = false;
        // 
        // m_stCopyright
        // 
        this.m_stCopyright.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.m_stCopyright.Location = new System.Drawing.Point(16, 72);
        this.m_stCopyright.Name = "m_stCopyright";
        this.m_stCopyright.Size = new System.Drawing.Size(364, 32);
        this.m_stCopyright.TabIndex = 3;
        this.m_stCopyright.Text = "Copyright © 2004-2005 -- Northwind Lexica Corporation -- lexica.example\r\nSpringfield, Example State" +
            " - United States of America";
        // 
        // m_stEditionLabel
        // 
        this.m_stEditionLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.m_stEditionLabel.Location = new System.Drawing.Point(68, 36);
        this.m_stEditionLabel.Name = "m_stEditionLabel";
        this.m_stEditionLabel.Size = new System.Drawing.Size(164, 16);
        this.m_stEditionLabel.TabIndex = 1;
        this.m_stEditionLabel.Text = "Public Edition [Beta]";
        // 
        // m_grpSeparator
        // 
        this.m_grpSeparator.Location = new System.Drawing.Point(16, 62);
        this.m_grpSeparator.Name = "m_grpSeparator";
        this.m_grpSeparator.Size = new System.Drawing.Size(368, 3);
        this.m_grpSeparator.TabIndex = 2;
        this.m_grpSeparator.TabStop = false;
        // 
        // m_stVersion
        // 
        this.m_stVersion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.m_stVersion.Location = new System.Drawing.Point(68, 20);
        this.m_stVersion.Name = "m_stVersion";
        this.m_stVersion.Size = new System.Drawing.Size(308, 16);
        this.m_stVersion.TabIndex = 0;
        // 
        // m_btOK
        // 
        this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.m_btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.m_btOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.m_btOK.Location = new System.Drawing.Point(336, 124);
        this.m_btOK.Name = "m_btOK";
        this.m_btOK.Size = new System.Drawing.Size(76, 24);
        this.m_btOK.TabIndex = 2;
        this.m_btOK.Text = "OK";
        // 
        // AboutForm
        // 
        this.AcceptButton = this.m_btOK;
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        this.ClientSize = new System.Drawing.Size(418, 156);
        this.Controls.Add(this.m_grpMain);
        this.Controls.Add(this.m_btOK);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "AboutForm";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "About Olifant [Beta]";
        this.m_grpMain.ResumeLayout(false);
        this.ResumeLayout(false);

    }
}

}
