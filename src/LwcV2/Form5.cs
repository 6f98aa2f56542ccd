/*
 * Builds and sizes a message dialog from a tag string, a main and a supplementary message, a title
 * and an icon image. makeNewDialog picks the button layout from the tag's first characters, with
 * button captions fetched from Acfrm15. It then measures each message line with the hidden
 * lblDummy label to estimate how many wrapped lines lblErr needs, and it sizes the label and the
 * form from that estimate. The buttons and location changes report back to Acfrm15, and the Tag
 * keeps the tag string for the option button.
 */
namespace LwcV2
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.ExceptionServices;
	using System.Windows.Forms;

	public class Form5 : Form
	{
		public bool LocChgdByFrm1;

		private PictureBox picErrDisp;

		private Label lblErr;

		private Button btnErrOK;

		private Button btnErrOptn;

		private Label lblDummy;

		private PictureBox picHASP;

		private Container components;

		public Form5()
			: base()
		{
			bool flag = false;
			try
			{
				InitializeComponent();
				LocChgdByFrm1 = false;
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
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Form5));
			picErrDisp = new PictureBox();
			lblErr = new Label();
			btnErrOK = new Button();
			btnErrOptn = new Button();
			lblDummy = new Label();
			picHASP = new PictureBox();
			((ISupportInitialize)picErrDisp).BeginInit();
			((ISupportInitialize)picHASP).BeginInit();
			this.SuspendLayout();
			picErrDisp.BackColor = Color.Transparent;
			picErrDisp.Location = new Point(15, 12);
			picErrDisp.Name = "picErrDisp";
			picErrDisp.Size = new Size(32, 32);
			picErrDisp.TabIndex = 0;
			picErrDisp.TabStop = false;
			lblErr.AutoEllipsis = true;
			lblErr.BackColor = Color.Transparent;
			lblErr.Location = new Point(56, 12);
			lblErr.Name = "lblErr";
			lblErr.Size = new Size(424, 50);
			lblErr.TabIndex = 1;
			lblErr.Text = "Error";
			btnErrOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnErrOK.DialogResult = DialogResult.OK;
			btnErrOK.Location = new Point(203, 72);
			btnErrOK.Name = "btnErrOK";
			btnErrOK.Size = new Size(88, 23);
			btnErrOK.TabIndex = 2;
			btnErrOK.Text = "OK";
			btnErrOK.TextAlign = ContentAlignment.TopCenter;
			btnErrOK.UseVisualStyleBackColor = true;
			btnErrOK.Click += new EventHandler(btnErrOK_Click);
			btnErrOptn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnErrOptn.Location = new Point(58, 72);
			btnErrOptn.Name = "btnErrOptn";
			btnErrOptn.Size = new Size(88, 23);
			btnErrOptn.TabIndex = 4;
			btnErrOptn.TextAlign = ContentAlignment.TopCenter;
			btnErrOptn.UseVisualStyleBackColor = true;
			btnErrOptn.Visible = false;
			btnErrOptn.Click += new EventHandler(btnErrOptn_Click);
			lblDummy.Location = new Point(472, 9);
			lblDummy.Name = "lblDummy";
			lblDummy.Size = new Size(10, 12);
			lblDummy.TabIndex = 5;
			lblDummy.Text = "D";
			lblDummy.Visible = false;
			picHASP.BackColor = Color.Transparent;
			picHASP.BackgroundImageLayout = ImageLayout.None;
			picHASP.Image = (Image)componentResourceManager.GetObject("picHASP.Image");
			picHASP.Location = new Point(56, 12);
			picHASP.Name = "picHASP";
			picHASP.Size = new Size(105, 76);
			picHASP.TabIndex = 6;
			picHASP.TabStop = false;
			picHASP.Visible = false;
			this.AcceptButton = btnErrOK;
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new Size(494, 101);
			this.Controls.Add(picHASP);
			this.Controls.Add(lblDummy);
			this.Controls.Add(btnErrOptn);
			this.Controls.Add(btnErrOK);
			this.Controls.Add(lblErr);
			this.Controls.Add(picErrDisp);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form5";
			this.StartPosition = FormStartPosition.Manual;
			this.LocationChanged += new EventHandler(Form5_LocationChanged);
			((ISupportInitialize)picErrDisp).EndInit();
			((ISupportInitialize)picHASP).EndInit();
			this.ResumeLayout(false);
		}

		public void makeNewDialog(string mainMsg, string suppMsg, string tagStr, byte mode, string txt, Image img)
		{
			picErrDisp.Image = img;
			this.Text = txt;
			// tagStr must not be empty, and a 'W' tag needs a second character, or indexing
			// throws.
			sbyte kind = (sbyte)tagStr[0];
			if (kind == 'E')
			{
				// E21- tags, and E32- tags whose suppMsg lacks "Slot", get a wide option button at
				// the left with OK moved right.
				if (tagStr.StartsWith("E21-") || (tagStr.StartsWith("E32-") && suppMsg.IndexOf("Slot") == -1))
				{
					btnErrOptn.Text = Acfrm15.frm5GetStrMsg(0);
					btnErrOptn.Location = new Point(15, btnErrOptn.Location.Y);
					btnErrOptn.Width = 200;
					btnErrOK.Location = new Point(227, btnErrOK.Location.Y);
					btnErrOptn.Visible = true;
				}
				else
				{
					btnErrOK.Location = new Point(203, btnErrOK.Location.Y);
				}
			}
			else if (kind == 'S' || kind == 'F')
			{
			}
			else if (kind == 'W')
			{
				// Tags starting "W0" keep the normal two-button layout. "W1" narrows the label to
				// make room for picHASP and recaptions both buttons. Any 'W' tag shows the option
				// button.
				if (tagStr[1] == '0')
				{
					btnErrOptn.Text = Acfrm15.frm5GetStrMsg(1);
					btnErrOptn.Location = new Point(58, btnErrOptn.Location.Y);
					btnErrOptn.Width = 88;
					btnErrOK.Location = new Point(203, btnErrOK.Location.Y);
				}
				else if (tagStr[1] == '1')
				{
					lblErr.Location = new Point(166, lblErr.Location.Y);
					lblErr.Width = 314;
					picHASP.Visible = true;
					btnErrOK.Text = Acfrm15.frm5GetStrMsg(2);
					btnErrOK.Location = new Point(338, btnErrOK.Location.Y);
					btnErrOptn.Text = Acfrm15.frm5GetStrMsg(3);
					btnErrOptn.Location = new Point(203, btnErrOptn.Location.Y);
				}
				btnErrOptn.Visible = true;
			}
			else
			{
				this.Text = "Lightwinder Commander Undefined Dialog";
				btnErrOK.Location = new Point(203, btnErrOK.Location.Y);
			}
			this.Tag = tagStr;
			string text = mainMsg + "\r\n\r\n" + suppMsg;
			lblErr.Text = text;
			// Text is split on '\n', so a blank line appears as a lone "\r" and counts as one
			// line. Other lines count as ceil(width / (lblErr.Width - lineHeight/2)): at width
			// 900, label width 424 and line height 12, 900/418 rounds up to 3.
			string[] lines = text.Split('\n');
			byte lineCnt = 0;
			int lineHeight = 0;
			byte idx = 0;
			if (0 < lines.Length)
			{
				do
				{
					if (lines[idx] == "\r")
					{
						lineCnt++;
					}
					else if (lines[idx] != "")
					{
						lblDummy.Text = lines[idx];
						if (lineHeight < lblDummy.PreferredHeight)
						{
							lineHeight = lblDummy.PreferredHeight;
						}
						int width = lblDummy.PreferredWidth;
						int halfHeight = lineHeight / 2;
						int rest;
						if (width % (lblErr.Width - halfHeight) == 0)
						{
							rest = 0;
						}
						else
						{
							rest = 1;
						}
						lineCnt = (byte)(lineCnt + (rest + width / (lblErr.Width - halfHeight)));
					}
					idx++;
				}
				while (idx < lines.Length);
			}
			int cnt = lines.Length;
			// An empty suppMsg leaves the text ending in "\r\n\r\n", which splits into a final
			// "\r" then "". That unused blank line is not counted.
			if (cnt > 1 && lines[cnt - 1] == "" && lines[lines.Length - 2] == "\r")
			{
				lineCnt--;
			}
			// At least three lines are allowed, and the form is 75 pixels taller than the label to
			// fit the buttons.
			if (lineCnt < 3)
			{
				lineCnt = 3;
			}
			int height = lineCnt * lineHeight;
			lblErr.Size = new Size(lblErr.Width, height);
			this.Size = new Size(500, height + 75);
		}

		private void btnErrOptn_Click(object sender, EventArgs e)
		{
			// A result of 1 from Acfrm15 disables the option button before the dialog closes.
			int num = Acfrm15.frm5ErrDlgOptnButton((string)this.Tag);
			if (num == 1)
			{
				btnErrOptn.Enabled = false;
			}
			this.Close();
		}

		private void btnErrOK_Click(object sender, EventArgs e)
		{
			// OK sets the completion flag in Acfrm15 only when the label text starts with message
			// 4.
			if (lblErr.Text.StartsWith(Acfrm15.frm5GetStrMsg(4)))
			{
				Acfrm15.frm5SetRcvCmpltFlag(true);
			}
			this.Close();
		}

		private void Form5_LocationChanged(object sender, EventArgs e)
		{
			Point loc = default(Point);
			// While LocChgdByFrm1 is true, moves are not reported to Acfrm15.
			if (!LocChgdByFrm1)
			{
				loc.X = this.Bounds.X;
				loc.Y = this.Bounds.Y;
				Acfrm15.frm5LocationChanged(loc);
			}
		}
	}
}
