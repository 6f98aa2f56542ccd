/*
 * A dialog for adding or copying a unit or adding a box. makeNewAddWindow fills the ID list, shows
 * the controls for a context code, sets the title and stores the code in Tag. btnAdd_Click reads
 * Tag and passes the chosen ID, name and options to Acfrm16, then closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace LwcV2
{

    public class Form6 : Form
	{
		public ComboBox cbxAddId;

		private Button btnAdd;

		private TextBox txtAddName;

		private Label lblAddId;

		private Label lblAddName;

		private Button btnAddCancel;

		private CheckBox chkAddP;

		private GroupBox grpBoxOptn;

		private RadioButton radAdd2Ch;

		private RadioButton radAdd4Ch;

		private CheckBox chkFdr;

		private CheckBox chkAddBx;

		private CheckBox chkAddNm;

		private Container components = null;

		public Form6()
		{
			// If either init call throws, the finally block disposes the half-built form, and the
			// exception still propagates.
			bool flag = false;
			try
			{
				InitializeComponent();
				InitText4MyControl();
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

		private void DisposeComponents()
		{
			Container container = components;
			if (container != null)
			{
				((IDisposable)container).Dispose();
			}
		}

		private void InitializeComponent()
		{
			var componentResourceManager = new ComponentResourceManager(typeof(Form6));
			this.cbxAddId = new System.Windows.Forms.ComboBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.txtAddName = new System.Windows.Forms.TextBox();
			this.lblAddId = new System.Windows.Forms.Label();
			this.lblAddName = new System.Windows.Forms.Label();
			this.btnAddCancel = new System.Windows.Forms.Button();
			this.chkAddP = new System.Windows.Forms.CheckBox();
			this.grpBoxOptn = new System.Windows.Forms.GroupBox();
			this.chkFdr = new System.Windows.Forms.CheckBox();
			this.radAdd2Ch = new System.Windows.Forms.RadioButton();
			this.radAdd4Ch = new System.Windows.Forms.RadioButton();
			this.chkAddBx = new System.Windows.Forms.CheckBox();
			this.chkAddNm = new System.Windows.Forms.CheckBox();
			this.grpBoxOptn.SuspendLayout();
			base.SuspendLayout();
			this.cbxAddId.FormattingEnabled = true;
			this.cbxAddId.Location = new System.Drawing.Point(60, 12);
			this.cbxAddId.Name = "cbxAddId";
			this.cbxAddId.Size = new System.Drawing.Size(40, 20);
			this.cbxAddId.TabIndex = 1;
			this.cbxAddId.Text = "16";
			this.btnAdd.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnAdd.Location = new System.Drawing.Point(105, 70);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(75, 23);
			this.btnAdd.TabIndex = 4;
			this.btnAdd.Text = "Add";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new EventHandler(btnAdd_Click);
			this.txtAddName.Location = new System.Drawing.Point(60, 44);
			this.txtAddName.Name = "txtAddName";
			this.txtAddName.Size = new System.Drawing.Size(300, 19);
			this.txtAddName.TabIndex = 3;
			this.lblAddId.Font = new System.Drawing.Font("MS UI Gothic", 9f, FontStyle.Bold, GraphicsUnit.Point, 128);
			this.lblAddId.Location = new System.Drawing.Point(10, 12);
			this.lblAddId.Name = "lblAddId";
			this.lblAddId.Size = new System.Drawing.Size(24, 20);
			this.lblAddId.TabIndex = 3;
			this.lblAddId.Text = "ID";
			this.lblAddId.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblAddName.Font = new System.Drawing.Font("MS UI Gothic", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblAddName.Location = new System.Drawing.Point(10, 44);
			this.lblAddName.Name = "lblAddName";
			this.lblAddName.Size = new System.Drawing.Size(44, 19);
			this.lblAddName.TabIndex = 4;
			this.lblAddName.Text = "Name";
			this.lblAddName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnAddCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAddCancel.Location = new System.Drawing.Point(196, 70);
			this.btnAddCancel.Name = "btnAddCancel";
			this.btnAddCancel.Size = new System.Drawing.Size(75, 23);
			this.btnAddCancel.TabIndex = 5;
			this.btnAddCancel.Text = "Cancel";
			this.btnAddCancel.UseVisualStyleBackColor = true;
			this.chkAddP.AutoSize = true;
			this.chkAddP.Location = new System.Drawing.Point(120, 5);
			this.chkAddP.Name = "chkAddP";
			this.chkAddP.Size = new System.Drawing.Size(248, 16);
			this.chkAddP.TabIndex = 6;
			this.chkAddP.Text = "Copy Ch Parameters && Output Routing Nos.";
			this.chkAddP.UseVisualStyleBackColor = true;
			this.chkAddP.CheckedChanged += new EventHandler(chkAddP_CheckedChanged);
			this.grpBoxOptn.Controls.Add(this.chkFdr);
			this.grpBoxOptn.Controls.Add(this.radAdd2Ch);
			this.grpBoxOptn.Controls.Add(this.radAdd4Ch);
			this.grpBoxOptn.Location = new System.Drawing.Point(135, 6);
			this.grpBoxOptn.Name = "grpBoxOptn";
			this.grpBoxOptn.Size = new System.Drawing.Size(200, 55);
			this.grpBoxOptn.TabIndex = 2;
			this.grpBoxOptn.TabStop = false;
			this.grpBoxOptn.Text = "Box Options";
			this.chkFdr.AutoSize = true;
			this.chkFdr.Location = new System.Drawing.Point(140, 18);
			this.chkFdr.Name = "chkFdr";
			this.chkFdr.Size = new System.Drawing.Size(53, 16);
			this.chkFdr.TabIndex = 3;
			this.chkFdr.Text = "Fader";
			this.chkFdr.UseVisualStyleBackColor = true;
			this.radAdd2Ch.AutoSize = true;
			this.radAdd2Ch.Location = new System.Drawing.Point(12, 32);
			this.radAdd2Ch.Name = "radAdd2Ch";
			this.radAdd2Ch.Size = new System.Drawing.Size(122, 16);
			this.radAdd2Ch.TabIndex = 2;
			this.radAdd2Ch.Text = "2 Monitor Channels";
			this.radAdd2Ch.UseVisualStyleBackColor = true;
			this.radAdd4Ch.AutoSize = true;
			this.radAdd4Ch.Checked = true;
			this.radAdd4Ch.Location = new System.Drawing.Point(12, 16);
			this.radAdd4Ch.Name = "radAdd4Ch";
			this.radAdd4Ch.Size = new System.Drawing.Size(122, 16);
			this.radAdd4Ch.TabIndex = 1;
			this.radAdd4Ch.TabStop = true;
			this.radAdd4Ch.Text = "4 Monitor Channels";
			this.radAdd4Ch.UseVisualStyleBackColor = true;
			this.chkAddBx.AutoSize = true;
			this.chkAddBx.Location = new System.Drawing.Point(230, 24);
			this.chkAddBx.Name = "chkAddBx";
			this.chkAddBx.Size = new System.Drawing.Size(86, 16);
			this.chkAddBx.TabIndex = 8;
			this.chkAddBx.Text = "Copy Boxes";
			this.chkAddBx.UseVisualStyleBackColor = true;
			this.chkAddNm.AutoSize = true;
			this.chkAddNm.Enabled = false;
			this.chkAddNm.Location = new System.Drawing.Point(120, 24);
			this.chkAddNm.Name = "chkAddNm";
			this.chkAddNm.Size = new System.Drawing.Size(107, 16);
			this.chkAddNm.TabIndex = 9;
			this.chkAddNm.Text = "Copy Ch Names";
			this.chkAddNm.UseVisualStyleBackColor = true;
			base.AcceptButton = this.btnAdd;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			base.CancelButton = this.btnAddCancel;
			base.ClientSize = new System.Drawing.Size(374, 99);
			base.Controls.Add(this.grpBoxOptn);
			base.Controls.Add(this.chkAddP);
			base.Controls.Add(this.btnAddCancel);
			base.Controls.Add(this.lblAddName);
			base.Controls.Add(this.lblAddId);
			base.Controls.Add(this.txtAddName);
			base.Controls.Add(this.btnAdd);
			base.Controls.Add(this.cbxAddId);
			base.Controls.Add(this.chkAddBx);
			base.Controls.Add(this.chkAddNm);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "Form6";
			base.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.grpBoxOptn.ResumeLayout(false);
			this.grpBoxOptn.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void InitText4MyControl()
		{
			// Runs after InitializeComponent, so these texts replace the "Add" and "Cancel"
			// captions set there.
			btnAdd.Text = Acfrm16.frm6GetText4MyControl(0);
			btnAddCancel.Text = Acfrm16.frm6GetText4MyControl(1);
		}

		/// <summary>
		/// Call this before Add can be clicked. idlst needs at least num entries. If num is 0, the
		/// list stays empty and setting SelectedIndex to 0 throws ArgumentOutOfRangeException.
		/// </summary>
		public void makeNewAddWindow(byte cntxt_id, byte num, byte[] idlst, string copied_name, bool bx_exist)
		{
			cbxAddId.Items.Clear();
			for (byte b = 0; b < num; b++)
			{
				// Codes below 4 show 1-based decimals (raw 0 shows "1"). Other codes show hex (raw
				// 10 shows "A").
				if (cntxt_id < 4)
				{
					cbxAddId.Items.Add(idlst[b] + 1);
				}
				else
				{
					cbxAddId.Items.Add(idlst[b].ToString("X1"));
				}
			}
			cbxAddId.SelectedIndex = 0;
			if (cntxt_id == 3)
			{
				chkAddP.Visible = true;
				chkAddNm.Visible = true;
				chkAddBx.Visible = bx_exist;
			}
			else
			{
				chkAddP.Visible = false;
				chkAddNm.Visible = false;
				chkAddBx.Visible = false;
			}
			if (cntxt_id < 4)
			{
				txtAddName.Visible = true;
				lblAddName.Visible = true;
				grpBoxOptn.Visible = false;
				// Codes 0–2 get a fixed default name. Code 3 appends " (Copy)" to copied_name.
				if (cntxt_id < 3)
				{
					var specialType  = cntxt_id;
					if (specialType <= 1)
					{
						if (cntxt_id == 1)
						{
							txtAddName.Text = "LWB-64";
						}
						else
						{
							txtAddName.Text = "LWB-16";
						}
					}
					else
					{
						txtAddName.Text = "ADS-72";
					}
				}
				else
				{
					txtAddName.Text = copied_name + " (Copy)";
				}
			}
			else
			{
				txtAddName.Visible = false;
				lblAddName.Visible = false;
				// The channel-count and fader options appear only for codes 10 and 40.
				if (cntxt_id == 10 || cntxt_id == 40)
				{
					grpBoxOptn.Visible = true;
				}
				else
				{
					grpBoxOptn.Visible = false;
				}
			}
			switch (cntxt_id)
			{
			case 0:
				// The suffix is appended to the current title, so a second call on the same form
				// adds another suffix.
				Text = Text + " - Add LWB-16M";
				break;
			case 1:
				Text = Text + " - Add LWB-64";
				break;
			case 2:
				Text = Text + " - Add ADS-72";
				break;
			case 3:
				Text = Text + " - Copy [" + copied_name + "]";
				break;
			case 10:
			case 40:
				Text = Text + " - Add Commentary Box";
				break;
			case 11:
			case 41:
				Text = Text + " - Add Remote Box";
				break;
			case 12:
			case 42:
				Text = Text + " - Add 4in/4out Audio Box";
				break;
			case 13:
			case 43:
				Text = Text + " - Add 8in Audio Box";
				break;
			case 14:
			case 44:
				Text = Text + " - Add 8out Audio Box";
				break;
			}
			// Stored as a boxed byte. btnAdd_Click unboxes it, and if Tag is still null that
			// unboxing throws NullReferenceException.
			Tag = cntxt_id;
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			var clickedMenuIndex = (byte)Tag;
			if (clickedMenuIndex < 4)
			{
				Acfrm16.frm6AddCopyUnit((byte)Tag, cbxAddId.Text, txtAddName.Text, chkAddP.Checked, chkAddNm.Checked, chkAddBx.Checked, cprn: false);
			}
			else if ((clickedMenuIndex >= 10 && clickedMenuIndex < 15) || (clickedMenuIndex >= 40 && clickedMenuIndex < 45))
			{
				// 2 when the two-channel option is chosen, otherwise 4.
				byte b = ((!radAdd2Ch.Checked)
					? ((byte)4)
					: ((byte)2));
				Acfrm16.frm6AddBox((byte)Tag, cbxAddId.Text, b, chkFdr.Checked);
			}
			// Codes outside both ranges send nothing but still close the form.
			Close();
		}

		private void chkAddP_CheckedChanged(object sender, EventArgs e)
		{
			// Copying names is offered only together with parameter copying, so unchecking this
			// box also clears and disables it.
			if (chkAddP.Checked)
			{
				chkAddNm.Enabled = true;
				return;
			}
			if (chkAddNm.Checked)
			{
				chkAddNm.Checked = false;
			}
			chkAddNm.Enabled = false;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				
					try
					{
						DisposeComponents();
					}
					finally
					{
						base.Dispose(true);
					}
					return;
				
			}
			base.Dispose(false);
		}
	}
}
