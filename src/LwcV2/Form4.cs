/*
 * Shows a read-only, auto-scrolling log of status messages in a resizable tool window.
 * AddStatusComment builds each entry from mode bits, optionally colours it, appends it and scrolls
 * to the end. Moving or resizing the window is reported to Acfrm14.frm4IsResized, and a close
 * request is cancelled and reported to Acfrm14.frm4IsClosed. RptStr and lastStr are static, so
 * every Form4 instance shares them, and each constructor resets them.
 */
namespace LwcV2
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.ExceptionServices;
	using System.Windows.Forms;

	public class Form4 : Form
	{
		/// <summary>
		/// Only entries 0 and 1 are touched here: AddStatusComment clears them unless rpt is true.
		/// </summary>
		private static string[] RptStr;

		/// <summary>
		/// The previous entry as built, still using "\r" line ends, so a timestamped entry can tell
		/// whether it must start a new line.
		/// </summary>
		private static string lastStr;

		public RichTextBox richTextBox1;

		private Container components;

		public Form4()
			: base()
		{
			// flag stays false if initialization throws, so the finally block disposes the partly
			// built form before the exception propagates.
			bool flag = false;
			try
			{
				InitializeComponent();
				MyInitializeComponent();
				richTextBox1.LanguageOption = RichTextBoxLanguageOptions.UIFonts;
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		[HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		private void DisposeComponents()
		{
			Container container = components;
			if (container != null)
			{
				container.Dispose();
			}
		}

		private void InitializeComponent()
		{
			richTextBox1 = new RichTextBox();
			this.SuspendLayout();
			richTextBox1.BackColor = Color.MidnightBlue;
			richTextBox1.Dock = DockStyle.Fill;
			richTextBox1.ForeColor = Color.WhiteSmoke;
			richTextBox1.Location = new Point(0, 0);
			richTextBox1.Name = "richTextBox1";
			richTextBox1.ReadOnly = true;
			richTextBox1.ScrollBars = RichTextBoxScrollBars.Vertical;
			richTextBox1.Size = new Size(795, 88);
			richTextBox1.TabIndex = 0;
			richTextBox1.Text = "";
			richTextBox1.Resize += new EventHandler(richTextBox1_Resize);
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new Size(795, 88);
			this.Controls.Add(richTextBox1);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form4";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Status & Messages";
			this.Move += new EventHandler(Form4_Move);
			this.Resize += new EventHandler(Form4_Resize);
			this.ResumeLayout(false);
		}

		private void MyInitializeComponent()
		{
			RptStr = new string[10];
			this.Closing += new CancelEventHandler(Form4_Cancel);
			byte b = 0;
			do
			{
				RptStr[b] = "";
				b++;
			}
			while (b < 10);
			lastStr = "\r";
		}

		/// <summary>
		/// Mode 0x20 adds a leading tab, 0x10 adds a timestamp, and 1 ends the entry with a line
		/// break. For example, mode 0x31 with comment "Done" after an unterminated entry gives
		/// "\r\t(now) Done\r".
		/// </summary>
		public void AddStatusComment(string comment, byte mode, string color, bool rpt = false)
		{
			string text;
			Color selectionColor;
			if (!rpt)
			{
				RptStr[0] = "";
				RptStr[1] = "";
			}
			text = "";
			if ((byte)(mode & 0x20) != 0)
			{
				text = "\t";
			}
			if ((byte)(mode & 0x10) != 0)
			{
				if (!lastStr.EndsWith("\r"))
				{
					text = "\r" + text;
				}
				text = text + ("(" + DateTime.Now.ToString() + ") ");
			}
			text += comment.Replace("\r\n", " ");
			if ((byte)(mode & 1) != 0)
			{
				text += "\r";
			}
			try
			{
				if (color != "")
				{
					selectionColor = Color.FromName(color);
					richTextBox1.SelectionColor = selectionColor;
				}
				// "\r" becomes "\n" for the control. If a NullReferenceException is thrown it is
				// swallowed, but lastStr is still updated.
				richTextBox1.AppendText(text.Replace("\r", "\n"));
				richTextBox1.SelectionStart = richTextBox1.TextLength;
				richTextBox1.ScrollToCaret();
			}
			catch (NullReferenceException)
			{
			}
			lastStr = text;
		}

		private void Form4_Move(object sender, EventArgs e)
		{
			Acfrm14.frm4IsResized();
		}

		private void Form4_Resize(object sender, EventArgs e)
		{
			Acfrm14.frm4IsResized();
		}

		private void richTextBox1_Resize(object sender, EventArgs e)
		{
			Size size = this.ClientSize;
			richTextBox1.Size = new Size(size.Width, size.Height);
		}

		private void Form4_Cancel(object sender, CancelEventArgs e)
		{
			// The close is always cancelled, so the window stays alive and Acfrm14 decides what
			// happens.
			e.Cancel = true;
			Acfrm14.frm4IsClosed();
		}
	}
}
