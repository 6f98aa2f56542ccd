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
			sbyte b = (sbyte)tagStr[0];
			if (b == 69)
			{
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
			else if (b == 83 || b == 70)
			{
			}
			else if (b == 87)
			{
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
			string text = "\r\n";
			string text2 = mainMsg + text + text + suppMsg;
			lblErr.Text = text2;
			char[] array = new char[1];
			array[0] = '\n';
			string[] array2 = text2.Split(array);
			byte b2 = 0;
			int num6 = 0;
			byte b3 = 0;
			if (0 < array2.Length)
			{
				do
				{
					if (array2[b3] == "\r")
					{
						b2++;
					}
					else if (array2[b3] != "")
					{
						lblDummy.Text = array2[b3];
						if (num6 < lblDummy.PreferredHeight)
						{
							num6 = lblDummy.PreferredHeight;
						}
						int num4 = lblDummy.PreferredWidth;
						int num3 = num6 / 2;
						int num5;
						if (num4 % (lblErr.Width - num3) == 0)
						{
							num5 = 0;
						}
						else
						{
							num5 = 1;
						}
						b2 = (byte)(b2 + (num5 + num4 / (lblErr.Width - num3)));
					}
					b3++;
				}
				while (b3 < array2.Length);
			}
			int num9 = array2.Length;
			if (num9 > 1 && array2[num9 - 1] == "" && array2[array2.Length - 2] == "\r")
			{
				b2 = (byte)(b2 - 1);
			}
			if (b2 < 3)
			{
				b2 = 3;
			}
			int num10 = (int)b2 * num6;
			lblErr.Size = new Size(lblErr.Width, num10);
			this.Size = new Size(500, num10 + 75);
		}

		private void btnErrOptn_Click(object sender, EventArgs e)
		{
			int num = Acfrm15.frm5ErrDlgOptnButton((string)this.Tag);
			if (num == 1)
			{
				btnErrOptn.Enabled = false;
			}
			this.Close();
		}

		private void btnErrOK_Click(object sender, EventArgs e)
		{
			if (lblErr.Text.StartsWith(Acfrm15.frm5GetStrMsg(4)))
			{
				Acfrm15.frm5SetRcvCmpltFlag(true);
			}
			this.Close();
		}

		private void Form5_LocationChanged(object sender, EventArgs e)
		{
			Point loc = default(Point);
			if (!LocChgdByFrm1)
			{
				loc.X = this.Bounds.X;
				loc.Y = this.Bounds.Y;
				Acfrm15.frm5LocationChanged(loc);
			}
		}
	}
}
