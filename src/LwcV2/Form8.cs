/*
 * Shows a dialog of fourteen keyword check boxes whose states move in and out as an int bitmask,
 * with bit i standing for chkBoxes[i]. A caller sets which boxes are enabled and pre-checked
 * through EnblDsblKeyWord, shows the form, then reads the checked mask and the keep-setting box
 * through GetChkBoxStatus. Every keyword box's CheckedChanged handler compares the live mask with
 * the stored saved mask to enable or disable the keep-setting box. The three buttons carry the
 * DialogResult values OK, Cancel and Yes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace LwcV2 {
	public class Form8 : Form {
		/// <summary>
		/// Bit order follows this array, not the on-screen order: GPN is bit 3 and GPD is bit 13,
		/// and bit 12 (0x1000) is NRN.
		/// </summary>
		private CheckBox[] chkBoxes;

		private Button btnKeyNRN;

		/// <summary>
		/// Mask last passed in with keywd_saved true. It stays 0 until then, so any checked box
		/// makes the current mask differ from it.
		/// </summary>
		private int ChkSvdKeyBM;

		private Label lblKwd;

		private CheckBox chkKeyCFG;

		private CheckBox chkKeyCLK;

		private CheckBox chkKeyART;

		private CheckBox chkKeyMIC;

		private CheckBox chkKeyAIN;

		private CheckBox chkKeyIC4;

		private CheckBox chkKeyIC2;

		private CheckBox chkKeyCBX;

		private CheckBox chkKeyABX;

		private CheckBox chkKeyGRP;

		private PictureBox pictureBox1;

		private Button btnKeyOK;

		private CheckBox chkKeyGPN;

		private Button btnKeyCc;
		private CheckBox chkKeyMAD;

		private CheckBox chkKeyNRN;

		private CheckBox chkKeySave;

		private CheckBox chkKeyGPD;

		private IContainer components;

		public Form8() {
			bool should_dispose_components = false;
			try {
				this.InitializeComponent();
				this.OtherInitialize();
				should_dispose_components = true;
			} finally {
				// If initialization throws, the partly built form is disposed before the exception
				// propagates.
				if (!should_dispose_components) base.Dispose(true);
			}
		}

		private void DisposeComponents() {
			IContainer container = this.components;
			if (container != null) container.Dispose();
		}

		private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Form8));
			this.lblKwd = new Label();
			this.chkKeyCFG = new CheckBox();
			this.chkKeyCLK = new CheckBox();
			this.chkKeyART = new CheckBox();
			this.chkKeyMIC = new CheckBox();
			this.chkKeyAIN = new CheckBox();
			this.chkKeyIC4 = new CheckBox();
			this.chkKeyIC2 = new CheckBox();
			this.chkKeyCBX = new CheckBox();
			this.chkKeyABX = new CheckBox();
			this.chkKeyGRP = new CheckBox();
			this.pictureBox1 = new PictureBox();
			this.btnKeyOK = new Button();
			this.chkKeyGPN = new CheckBox();
			this.btnKeyCc = new Button();
			this.chkKeyMAD = new CheckBox();
			this.chkKeyNRN = new CheckBox();
			this.chkKeySave = new CheckBox();
			this.chkKeyGPD = new CheckBox();
			this.btnKeyNRN = new Button();
			((ISupportInitialize)this.pictureBox1).BeginInit();
			base.SuspendLayout();
			this.lblKwd.Location = new Point(69, 9);
			this.lblKwd.Name = "lblKwd";
			this.lblKwd.Size = new Size(270, 42);
			this.lblKwd.TabIndex = 0;
			this.lblKwd.Text = "The following keywords were detected.";
			this.lblKwd.TextAlign = ContentAlignment.MiddleLeft;
			this.chkKeyCFG.Location = new Point(20, 58);
			this.chkKeyCFG.Name = "chkKeyCFG";
			this.chkKeyCFG.Size = new Size(320, 30);
			this.chkKeyCFG.TabIndex = 4;
			this.chkKeyCFG.Text = "CFG:";
			this.chkKeyCFG.UseVisualStyleBackColor = true;
			this.chkKeyCFG.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.chkKeyCLK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeyCLK.AutoSize = true;
			this.chkKeyCLK.Location = new Point(20, 88);
			this.chkKeyCLK.Name = "chkKeyCLK";
			this.chkKeyCLK.Size = new Size(47, 16);
			this.chkKeyCLK.TabIndex = 5;
			this.chkKeyCLK.Text = "CLK:";
			this.chkKeyCLK.UseVisualStyleBackColor = true;
			this.chkKeyCLK.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.chkKeyART.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeyART.AutoSize = true;
			this.chkKeyART.Location = new Point(20, 106);
			this.chkKeyART.Name = "chkKeyART";
			this.chkKeyART.Size = new Size(49, 16);
			this.chkKeyART.TabIndex = 6;
			this.chkKeyART.Text = "ART:";
			this.chkKeyART.UseVisualStyleBackColor = true;
			this.chkKeyART.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.chkKeyMIC.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeyMIC.AutoSize = true;
			this.chkKeyMIC.Location = new Point(20, 124);
			this.chkKeyMIC.Name = "chkKeyMIC";
			this.chkKeyMIC.Size = new Size(46, 16);
			this.chkKeyMIC.TabIndex = 7;
			this.chkKeyMIC.Text = "MIC:";
			this.chkKeyMIC.UseVisualStyleBackColor = true;
			this.chkKeyMIC.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.chkKeyAIN.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeyAIN.AutoSize = true;
			this.chkKeyAIN.Location = new Point(20, 142);
			this.chkKeyAIN.Name = "chkKeyAIN";
			this.chkKeyAIN.Size = new Size(45, 16);
			this.chkKeyAIN.TabIndex = 8;
			this.chkKeyAIN.Text = "AIN:";
			this.chkKeyAIN.UseVisualStyleBackColor = true;
			this.chkKeyAIN.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.chkKeyIC4.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeyIC4.AutoSize = true;
			this.chkKeyIC4.Location = new Point(20, 160);
			this.chkKeyIC4.Name = "chkKeyIC4";
			this.chkKeyIC4.Size = new Size(43, 16);
			this.chkKeyIC4.TabIndex = 9;
			this.chkKeyIC4.Text = "IC4:";
			this.chkKeyIC4.UseVisualStyleBackColor = true;
			this.chkKeyIC4.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.chkKeyIC2.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeyIC2.AutoSize = true;
			this.chkKeyIC2.Location = new Point(20, 178);
			this.chkKeyIC2.Name = "chkKeyIC2";
			this.chkKeyIC2.Size = new Size(43, 16);
			this.chkKeyIC2.TabIndex = 10;
			this.chkKeyIC2.Text = "IC2:";
			this.chkKeyIC2.UseVisualStyleBackColor = true;
			this.chkKeyIC2.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.chkKeyCBX.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeyCBX.AutoSize = true;
			this.chkKeyCBX.Location = new Point(20, 196);
			this.chkKeyCBX.Name = "chkKeyCBX";
			this.chkKeyCBX.Size = new Size(49, 16);
			this.chkKeyCBX.TabIndex = 11;
			this.chkKeyCBX.Text = "CBX:";
			this.chkKeyCBX.UseVisualStyleBackColor = true;
			this.chkKeyCBX.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.chkKeyABX.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeyABX.AutoSize = true;
			this.chkKeyABX.Location = new Point(20, 214);
			this.chkKeyABX.Name = "chkKeyABX";
			this.chkKeyABX.Size = new Size(49, 16);
			this.chkKeyABX.TabIndex = 12;
			this.chkKeyABX.Text = "ABX:";
			this.chkKeyABX.UseVisualStyleBackColor = true;
			this.chkKeyABX.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.chkKeyGRP.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeyGRP.AutoSize = true;
			this.chkKeyGRP.Location = new Point(20, 232);
			this.chkKeyGRP.Name = "chkKeyGRP";
			this.chkKeyGRP.Size = new Size(49, 16);
			this.chkKeyGRP.TabIndex = 13;
			this.chkKeyGRP.Text = "GRP:";
			this.chkKeyGRP.UseVisualStyleBackColor = true;
			this.chkKeyGRP.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.pictureBox1.BackColor = Color.Transparent;
			this.pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
			this.pictureBox1.Location = new Point(20, 9);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(32, 32);
			this.pictureBox1.TabIndex = 11;
			this.pictureBox1.TabStop = false;
			this.btnKeyOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.btnKeyOK.DialogResult = DialogResult.OK;
			this.btnKeyOK.FlatStyle = FlatStyle.System;
			this.btnKeyOK.Location = new Point(135, 367);
			this.btnKeyOK.Name = "btnKeyOK";
			this.btnKeyOK.Size = new Size(88, 21);
			this.btnKeyOK.TabIndex = 1;
			this.btnKeyOK.Text = "OK";
			this.btnKeyOK.TextAlign = ContentAlignment.TopCenter;
			this.btnKeyOK.UseVisualStyleBackColor = true;
			this.chkKeyGPN.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeyGPN.AutoSize = true;
			this.chkKeyGPN.Location = new Point(20, 268);
			this.chkKeyGPN.Name = "chkKeyGPN";
			this.chkKeyGPN.Size = new Size(49, 16);
			this.chkKeyGPN.TabIndex = 15;
			this.chkKeyGPN.Text = "GPN:";
			this.chkKeyGPN.UseVisualStyleBackColor = true;
			this.chkKeyGPN.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.btnKeyCc.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.btnKeyCc.DialogResult = DialogResult.Cancel;
			this.btnKeyCc.FlatStyle = FlatStyle.System;
			this.btnKeyCc.Location = new Point(239, 367);
			this.btnKeyCc.Name = "btnKeyCc";
			this.btnKeyCc.Size = new Size(88, 21);
			this.btnKeyCc.TabIndex = 2;
			this.btnKeyCc.Text = "Cancel";
			this.btnKeyCc.TextAlign = ContentAlignment.TopCenter;
			this.btnKeyCc.UseVisualStyleBackColor = true;
			this.chkKeyMAD.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeyMAD.AutoSize = true;
			this.chkKeyMAD.Location = new Point(20, 250);
			this.chkKeyMAD.Name = "chkKeyMAD";
			this.chkKeyMAD.Size = new Size(51, 16);
			this.chkKeyMAD.TabIndex = 14;
			this.chkKeyMAD.Text = "MAD:";
			this.chkKeyMAD.UseVisualStyleBackColor = true;
			this.chkKeyMAD.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.chkKeyNRN.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeyNRN.Location = new Point(20, 303);
			this.chkKeyNRN.Name = "chkKeyNRN";
			this.chkKeyNRN.Size = new Size(320, 30);
			this.chkKeyNRN.TabIndex = 17;
			this.chkKeyNRN.Text = "NRN: ";
			this.chkKeyNRN.UseVisualStyleBackColor = true;
			this.chkKeyNRN.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.chkKeySave.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeySave.AutoSize = true;
			this.chkKeySave.Location = new Point(77, 340);
			this.chkKeySave.Name = "chkKeySave";
			this.chkKeySave.Size = new Size(111, 16);
			this.chkKeySave.TabIndex = 18;
			this.chkKeySave.Text = "Keep this setting";
			this.chkKeySave.UseVisualStyleBackColor = true;
			this.chkKeyGPD.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chkKeyGPD.AutoSize = true;
			this.chkKeyGPD.Location = new Point(20, 286);
			this.chkKeyGPD.Name = "chkKeyGPD";
			this.chkKeyGPD.Size = new Size(49, 16);
			this.chkKeyGPD.TabIndex = 16;
			this.chkKeyGPD.Text = "GPD:";
			this.chkKeyGPD.UseVisualStyleBackColor = true;
			this.chkKeyGPD.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.btnKeyNRN.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.btnKeyNRN.DialogResult = DialogResult.Yes;
			this.btnKeyNRN.Enabled = false;
			this.btnKeyNRN.FlatStyle = FlatStyle.System;
			this.btnKeyNRN.Location = new Point(31, 367);
			this.btnKeyNRN.Name = "btnKeyNRN";
			this.btnKeyNRN.Size = new Size(88, 21);
			this.btnKeyNRN.TabIndex = 3;
			this.btnKeyNRN.TextAlign = ContentAlignment.TopCenter;
			this.btnKeyNRN.UseVisualStyleBackColor = true;
			base.AutoScaleMode = AutoScaleMode.None;
			base.CancelButton = this.btnKeyCc;
			base.ClientSize = new Size(359, 396);
			base.Controls.Add(this.btnKeyNRN);
			base.Controls.Add(this.chkKeyGPD);
			base.Controls.Add(this.chkKeySave);
			base.Controls.Add(this.chkKeyNRN);
			base.Controls.Add(this.chkKeyMAD);
			base.Controls.Add(this.btnKeyCc);
			base.Controls.Add(this.chkKeyGPN);
			base.Controls.Add(this.btnKeyOK);
			base.Controls.Add(this.pictureBox1);
			base.Controls.Add(this.chkKeyGRP);
			base.Controls.Add(this.chkKeyABX);
			base.Controls.Add(this.chkKeyCBX);
			base.Controls.Add(this.chkKeyIC2);
			base.Controls.Add(this.chkKeyIC4);
			base.Controls.Add(this.chkKeyAIN);
			base.Controls.Add(this.chkKeyMIC);
			base.Controls.Add(this.chkKeyART);
			base.Controls.Add(this.chkKeyCLK);
			base.Controls.Add(this.chkKeyCFG);
			base.Controls.Add(this.lblKwd);
			base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			base.Icon = (Icon)resources.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "Form8";
			base.StartPosition = FormStartPosition.Manual;
			((ISupportInitialize)this.pictureBox1).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void OtherInitialize() {
			this.chkBoxes = new CheckBox[14];
			this.chkBoxes[0] = this.chkKeyCFG;
			this.chkBoxes[1] = this.chkKeyCLK;
			this.chkBoxes[2] = this.chkKeyART;
			this.chkBoxes[3] = this.chkKeyGPN;
			this.chkBoxes[4] = this.chkKeyMIC;
			this.chkBoxes[5] = this.chkKeyAIN;
			this.chkBoxes[6] = this.chkKeyIC4;
			this.chkBoxes[7] = this.chkKeyIC2;
			this.chkBoxes[8] = this.chkKeyCBX;
			this.chkBoxes[9] = this.chkKeyABX;
			this.chkBoxes[10] = this.chkKeyGRP;
			this.chkBoxes[11] = this.chkKeyMAD;
			this.chkBoxes[12] = this.chkKeyNRN;
			this.chkBoxes[13] = this.chkKeyGPD;
			this.lblKwd.Text = Acfrm18.frm8GetText4MyControl(0);
			this.chkKeyCFG.Text = "CFG: " + Acfrm18.frm8GetText4MyControl(1);
			this.chkKeyCLK.Text = "CLK: " + Acfrm18.frm8GetText4MyControl(3);
			this.chkKeyART.Text = "ART: " + Acfrm18.frm8GetText4MyControl(4);
			this.chkKeyMIC.Text = "MIC: " + Acfrm18.frm8GetText4MyControl(5);
			this.chkKeyAIN.Text = "AIN: " + Acfrm18.frm8GetText4MyControl(6);
			this.chkKeyIC4.Text = "IC4: " + Acfrm18.frm8GetText4MyControl(7);
			this.chkKeyIC2.Text = "IC2: " + Acfrm18.frm8GetText4MyControl(8);
			this.chkKeyCBX.Text = "CBX: " + Acfrm18.frm8GetText4MyControl(9);
			this.chkKeyABX.Text = "ABX: " + Acfrm18.frm8GetText4MyControl(10);
			this.chkKeyGRP.Text = "GRP: " + Acfrm18.frm8GetText4MyControl(11);
			this.chkKeyMAD.Text = "MAD: " + Acfrm18.frm8GetText4MyControl(13);
			this.chkKeyGPN.Text = "GPN: " + Acfrm18.frm8GetText4MyControl(15);
			this.chkKeyGPD.Text = "GPD: " + Acfrm18.frm8GetText4MyControl(2);
			this.chkKeyNRN.Text = "NRN: " + Acfrm18.frm8GetText4MyControl(14);
			this.chkKeySave.Text = Acfrm18.frm8GetText4MyControl(16);
			this.btnKeyCc.Text = Acfrm18.frm8GetText4MyControl(50);
			this.btnKeyNRN.Text = Acfrm18.frm8GetText4MyControl(17);
		}

		/// <summary>
		/// For example, EnblKeyBM 0x1005 with saved mask 0x0001 and keywd_saved true checks CFG,
		/// leaves ART and NRN unchecked, and disables the rest. With keywd_saved false, CFG and ART
		/// are checked and NRN stays unchecked.
		/// </summary>
		public void EnblDsblKeyWord(int EnblKeyBM, int ChkSvdKeyBm, bool keywd_saved) {
			int chk_svd_kbm = ChkSvdKeyBm;
			if (!keywd_saved)
				chk_svd_kbm &= ~0x1000;
			for (byte i_cb = 0; i_cb < 14; i_cb++) {
				int tmp = 1 << i_cb;
				if ((tmp & EnblKeyBM) != 0) {
					this.chkBoxes[i_cb].Enabled = true;
					// When nothing is saved, only NRN can be left unchecked. Its bit was cleared
					// above, so it always is, and every other enabled box is checked.
					if ((tmp & chk_svd_kbm) == 0 && (keywd_saved || i_cb == 12)) {
						this.chkBoxes[i_cb].Checked = false;
						continue;
					}
					this.chkBoxes[i_cb].Checked = true;
					continue;
				}
				this.chkBoxes[i_cb].Enabled = false;
				this.chkBoxes[i_cb].Checked = false;
			}
			this.chkKeySave.Checked = keywd_saved;
			// Setting Checked in the loop fires the handler, which may enable the keep box.
			// Disabling it here, after the loop, overrides that.
			if (keywd_saved) {
				this.ChkSvdKeyBM = chk_svd_kbm;
				this.chkKeySave.Enabled = false;
			}
			if ((EnblKeyBM & 0x1000) != 0) {
				this.btnKeyNRN.Enabled = true;
			} else {
				this.btnKeyNRN.Enabled = false;
			}
		}

		/// <summary>
		/// Builds the same bitmask layout that EnblDsblKeyWord consumes.
		/// </summary>
		public int GetChkBoxStatus(ref bool checked_save) {
			byte ui_cb;
			int result = 0;
			for (ui_cb = 0; ui_cb < 14; ui_cb++) {
				if (this.chkBoxes[ui_cb].Checked)
					result |= 1 << ui_cb;
			}
			checked_save = this.chkKeySave.Checked;
			return result;
		}

		private void chkKey_CheckedChanged(object sender, EventArgs e) {
			int chk_kbm = 0;
			for (byte ui_cb = 0; ui_cb < 14; ui_cb++) {
				if (this.chkBoxes[ui_cb].Checked)
					chk_kbm |= 1 << ui_cb;
			}
			// The keep box becomes available only when the selection differs from the saved mask.
			bool enbl_save = this.ChkSvdKeyBM != chk_kbm;
			this.chkKeySave.Enabled = enbl_save;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing) {
			// Owned components are released first. The finally block then ensures the base
			// disposal runs even if that step throws.
			if (disposing)
				try {
					DisposeComponents();
					return;
				} finally {
					base.Dispose(true);
				}
			base.Dispose(false);
		}
	}
}
