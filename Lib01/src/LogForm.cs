/*
 * Shows the messages and progress of long operations and passes the user's stop request back
 * through ILog. Call lists errors, warnings and information, shows the window and, unless the mode
 * is HIDE_DIALOG, asks about each error in a message box. A stop request, from the Stop button or
 * a No answer, lasts until the next SetMode and makes every Call return 0. Closing only hides the
 * form, so one instance serves every operation.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Lib01;

namespace RainbowLog
{
	/// <summary>
	/// The log window. Errors, warnings and information go into its list, which shows itself;
	/// progress shows in its status line, and its Stop button asks the running operation to stop.
	/// </summary>
	[ComVisible(false)]
	public class LogForm : System.Windows.Forms.Form, ILog
	{
		/// <summary>
		/// Only HIDE_DIALOG changes anything: with it, errors go to the list without a dialog.
		/// </summary>
		private int m_nMode = Fb.PROGRESS;
		/// <summary>
		/// Set by Stop or by No in the error dialog; only SetMode clears it.
		/// </summary>
		private bool m_bStop = false;

		private System.Windows.Forms.ListBox m_lbMessages;
		private System.Windows.Forms.Panel m_pnlButtons;
		private System.Windows.Forms.Label m_stProgress;
		private System.Windows.Forms.Button m_btStop;
		private System.Windows.Forms.Button m_btClear;
		private System.Windows.Forms.Button m_btClose;
		private System.ComponentModel.Container components = null;

		public LogForm()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Starts an operation: keeps the mode and clears the stop request.
		/// </summary>
		public void SetMode(int p_nMode)
		{
			m_nMode = p_nMode;
			m_bStop = false;
		}

		/// <summary>
		/// Returns 0 once the user has pressed Stop since the last SetMode, or said no to an error
		/// shown in a dialog box; else 1.
		/// </summary>
		public int Call(int p_nType, int p_nValue, string p_sText)
		{
			if ( p_nType == Fb.PROGRESS )
			{
				m_stProgress.Text = p_nValue.ToString();
				// Handles pending window messages, such as a click on Stop, so the flag can change
				// while an operation running on this thread keeps calling.
				Application.DoEvents();
				return m_bStop ? 0 : 1;
			}

			string sPrefix = "";
			if ( p_nType == Fb.ERROR ) sPrefix = "Error: ";
			else if ( p_nType == Fb.WARNING ) sPrefix = "Warning: ";
			m_lbMessages.Items.Add(sPrefix + p_sText);
			// Scrolls so the newest message is in view.
			m_lbMessages.TopIndex = m_lbMessages.Items.Count - 1;
			if ( !Visible ) Show();

			if (( p_nType == Fb.ERROR ) && ( m_nMode != Fb.HIDE_DIALOG ))
			{
				if ( MessageBox.Show(p_sText + "\r\n\r\nDo you want to continue?", Application.ProductName,
					MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No )
				{
					m_bStop = true;
					return 0;
				}
			}
			return m_bStop ? 0 : 1;
		}

		private void InitializeComponent()
		{
			this.m_lbMessages = new System.Windows.Forms.ListBox();
			this.m_pnlButtons = new System.Windows.Forms.Panel();
			this.m_stProgress = new System.Windows.Forms.Label();
			this.m_btStop = new System.Windows.Forms.Button();
			this.m_btClear = new System.Windows.Forms.Button();
			this.m_btClose = new System.Windows.Forms.Button();
			this.m_pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_lbMessages
			// 
			this.m_lbMessages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_lbMessages.HorizontalScrollbar = true;
			this.m_lbMessages.IntegralHeight = false;
			this.m_lbMessages.Name = "m_lbMessages";
			this.m_lbMessages.TabIndex = 0;
			// 
			// m_pnlButtons
			// 
			this.m_pnlButtons.Controls.Add(this.m_stProgress);
			this.m_pnlButtons.Controls.Add(this.m_btStop);
			this.m_pnlButtons.Controls.Add(this.m_btClear);
			this.m_pnlButtons.Controls.Add(this.m_btClose);
			this.m_pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_pnlButtons.Name = "m_pnlButtons";
			this.m_pnlButtons.Size = new System.Drawing.Size(492, 32);
			this.m_pnlButtons.TabIndex = 1;
			// 
			// m_stProgress
			// 
			this.m_stProgress.Location = new System.Drawing.Point(8, 10);
			this.m_stProgress.Name = "m_stProgress";
			this.m_stProgress.Size = new System.Drawing.Size(148, 16);
			this.m_stProgress.TabIndex = 0;
			// 
			// m_btStop
			// 
			this.m_btStop.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.m_btStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btStop.Location = new System.Drawing.Point(168, 4);
			this.m_btStop.Name = "m_btStop";
			this.m_btStop.Size = new System.Drawing.Size(100, 24);
			this.m_btStop.TabIndex = 1;
			this.m_btStop.Text = "&Stop";
			this.m_btStop.Click += new System.EventHandler(this.m_btStop_Click);
			// 
			// m_btClear
			// 
			this.m_btClear.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.m_btClear.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btClear.Location = new System.Drawing.Point(276, 4);
			this.m_btClear.Name = "m_btClear";
			this.m_btClear.Size = new System.Drawing.Size(100, 24);
			this.m_btClear.TabIndex = 2;
			this.m_btClear.Text = "C&lear";
			this.m_btClear.Click += new System.EventHandler(this.m_btClear_Click);
			// 
			// m_btClose
			// 
			this.m_btClose.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.m_btClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btClose.Location = new System.Drawing.Point(384, 4);
			this.m_btClose.Name = "m_btClose";
			this.m_btClose.Size = new System.Drawing.Size(100, 24);
			this.m_btClose.TabIndex = 3;
			this.m_btClose.Text = "&Close";
			this.m_btClose.Click += new System.EventHandler(this.m_btClose_Click);
			// 
			// LogForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(492, 240);
			this.Controls.Add(this.m_lbMessages);
			this.Controls.Add(this.m_pnlButtons);
			this.Name = "LogForm";
			this.ShowInTaskbar = false;
			this.Text = "Log";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.LogForm_Closing);
			this.m_pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void m_btStop_Click(object sender, System.EventArgs e)
		{
			m_bStop = true;
		}

		private void m_btClear_Click(object sender, System.EventArgs e)
		{
			m_lbMessages.Items.Clear();
		}

		private void m_btClose_Click(object sender, System.EventArgs e)
		{
			Hide();
		}

		private void LogForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The window is kept for the next messages: closing only hides it.
			e.Cancel = true;
			Hide();
		}
	}
}
