/*
 * Preferences dialog built in code. The constructor lays out controls from top to bottom by
 * advancing y and reads current values from AcfrmPref. The OK button's Apply packs the check boxes
 * and change flags into one bitmask and the thresholds into an array for frmPrefUpdatePrefValues.
 * changed records which numeric groups the user edited.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LwcV2
{
    //環境設定ダイアログ (Pref > Preferences...)
    public class FrmPref : Form
    {
        CheckBox chkABup, chkCpCpg, chkE2m;
        NumericUpDown nudAa, nudFdr, nudMon;
        NumericUpDown[] nudLvl = new NumericUpDown[3];
        /// <summary>
        /// Indexed by the chg argument of Number and set by ValueChanged.
        /// </summary>
        bool[] changed = new bool[4];     //Aa, Fdr, Mon, Lvl
        /// <summary>
        /// Next free row; Check and Number move it down after placing a control.
        /// </summary>
        int y = 10;

        CheckBox Check(byte txtId, bool on)
        {
            CheckBox c = new CheckBox { Text = AcfrmPref.frmPrefGetText(txtId), Checked = on, Location = new Point(12, y), AutoSize = true };
            Controls.Add(c);
            y += 26;
            return c;
        }

        //label が空なら同じ行に並べる
        NumericUpDown Number(string label, int min, int max, int value, int chg, int x = 250)
        {
            // An empty label places the control next to the previous one on the same row, and y is
            // not advanced.
            if (label != "") Controls.Add(new Label { Text = label, Location = new Point(12, y + 3), AutoSize = true });
            NumericUpDown n = new NumericUpDown { Minimum = min, Maximum = max, Location = new Point(x, y), Width = 60 };
            // Value is clamped first because an out-of-range value throws, e.g. 150 with max 100
            // becomes 100.
            n.Value = Math.Max(min, Math.Min(max, value));
            // The handler is attached after the first Value write, so the starting value does not
            // count as a change.
            n.ValueChanged += (s, e) => changed[chg] = true;
            Controls.Add(n);
            if (label != "") y += 30;
            return n;
        }

        public FrmPref(int chkBm, byte aaNo_m1)
        {
            Text = AcfrmPref.frmPrefGetText(0);
            // Bits 1, 2 and 4 of chkBm map to the three check boxes.
            chkABup = Check(1, (chkBm & 1) != 0);
            chkCpCpg = Check(2, (chkBm & 2) != 0);
            chkE2m = Check(7, (chkBm & 4) != 0);
            y += 6;
            // aaNo_m1 is shown plus one, e.g. 0 shows 1; Apply subtracts one again.
            nudAa = Number(AcfrmPref.frmPrefGetText(3), 1, 256, aaNo_m1 + 1, 0);
            int boxes = AcfrmPref.frmPrefFdrChgblBoxExst();
            byte fdr = AcfrmPref.frmPrefGetFdrThr();
            // Stored values out of range fall back to 0 here and to -60 for the monitor and level
            // fields.
            nudFdr = Number(AcfrmPref.frmPrefGetText(4), 0, 100, fdr <= 100 ? fdr : 0, 1);
            // Bit 1 of boxes enables the fader field and bit 2 the monitor field.
            nudFdr.Enabled = (boxes & 1) != 0;
            sbyte mon = AcfrmPref.frmPrefGetMonCallThr();
            nudMon = Number(AcfrmPref.frmPrefGetText(5), -60, 1, mon <= 1 ? mon : -60, 2);
            nudMon.Enabled = (boxes & 2) != 0;
            sbyte[] lvl = new sbyte[3];
            // A non-zero return enables all three level fields.
            bool lvlOn = AcfrmPref.frmPrefGetLvlRYG_Thr(ref lvl) != 0;
            Controls.Add(new Label { Text = AcfrmPref.frmPrefGetText(6), Location = new Point(12, y + 3), AutoSize = true });
            for (int i = 0; i < 3; i++)
            {
                nudLvl[i] = Number("", -60, 1, lvl[i] <= 1 ? lvl[i] : -60, 3, 250 + i * 66);
                nudLvl[i].Enabled = lvlOn;
            }
            y += 40;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(250, y), Size = new Size(80, 26) };
            Button cancel = new Button { Text = AcfrmPref.frmPrefGetText(9), DialogResult = DialogResult.Cancel, Location = new Point(340, y), Size = new Size(80, 26) };
            ok.Click += (s, e) => Apply();
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            for (int i = 0; i < 4; i++) changed[i] = false;
            Name = "FrmPref";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(450, y + 40);
            // Runs on every close, OK or Cancel.
            FormClosed += (s, e) => AcfrmPref.frmPrefCloseComment();
        }

        void Apply()
        {
            // Low bits carry the check boxes; 32768, 16384, 8192 and 4096 flag edited groups, each
            // but the first only while its field is enabled, e.g. two first boxes checked and
            // monitor edited gives 3 | 8192 = 8195.
            int chkBm = (chkABup.Checked ? 1 : 0) | (chkCpCpg.Checked ? 2 : 0) | (chkE2m.Checked ? 4 : 0);
            if (changed[0]) chkBm |= 32768;
            if (changed[1] && nudFdr.Enabled) chkBm |= 16384;
            if (changed[2] && nudMon.Enabled) chkBm |= 8192;
            if (changed[3] && nudLvl[0].Enabled) chkBm |= 4096;
            // The monitor value is shifted by 60, so -60..1 becomes 0..61; level values are sent
            // as they are.
            int[] thrVal = { (int)nudFdr.Value, (int)nudMon.Value + 60, (int)nudLvl[0].Value, (int)nudLvl[1].Value, (int)nudLvl[2].Value };
            // The count is sent zero-based, e.g. 1 becomes 0.
            AcfrmPref.frmPrefUpdatePrefValues(chkBm, (byte)(nudAa.Value - 1), thrVal);
        }
    }
}
