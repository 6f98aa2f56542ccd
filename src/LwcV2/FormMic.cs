/*
 * A Windows Forms window for editing microphone head-amp settings on up to 16 units, with each
 * setting held in one packed int. In that int, bit 0x100 is +48v, 0x200 is PAD, 0x400 is Lmt, and
 * the low byte is the gain (17–72). Three preset slots live in haParams. Choosing a preset radio
 * button loads its slot into the toggle buttons and the gain box, and Set packs the controls back
 * and reports them through AcfrmMic. ResetMicPanels must run first to build one group per unit,
 * then AddMicChs fills each group with channel checkboxes. Apply walks the groups and sends the
 * packed value with each group's checked channels.
 */
namespace LwcV2
{
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

public class FormMic : Form
{
    /// <summary>
    /// Three packed preset values, indexed by the Tag of the preset radio buttons. SetUsrHA_Params
    /// fills them, and PresetPattern overwrites the selected slot.
    /// </summary>
    private int[] haParams;

    private RadioButton[] radMicPat;

    private GroupBox[] grpMic;

    private Panel[] pnlMic;

    private CheckBox[] chkMicUnit;

    /// <summary>
    /// The outer index is the group index in creation order, not the unit id. ResetMicPanels
    /// allocates the outer array, and AddMicChs allocates each inner array.
    /// </summary>
    private CheckBox[][] chkMicCh;

    private Panel pnlMicPrm;

    private Label lblMicLmt;

    private Label lblMicPad;

    private Label lblMic48;

    private Button btnMicLmt;

    private Button btnMicPad;

    private Button btnMic48;

    private Label lblMicGan;

    private NumericUpDown numMicGan;

    private GroupBox grpMicCnt;

    private Button btnMicApply;

    private Button btnMicSet;

    private Button btnMic48Only;

    private CheckBox chkMicAlNo;

    private Container components;

    public FormMic()
    {
        // flag becomes true only after every setup step succeeds, so the finally block disposes
        // the half-built form if any step throws.
        var flag = false;
        try
        {
            InitializeComponent();

            InitializeOtherComponent();

            // The size 3 matches the three preset radio buttons, whose Tags 0–2 index this array.
            haParams = new int[3];

            btnMicApply.Text = AcfrmMic.frmMicGetString(0);

            btnMicSet.Text = AcfrmMic.frmMicGetString(1);

            btnMic48Only.Text = AcfrmMic.frmMicGetString(3);

            chkMicAlNo.Text = AcfrmMic.frmMicGetString(2);

            // The close request is cancelled in FormMic_Cancel, so the same instance is hidden and
            // can be shown again later.
            Closing += FormMic_Cancel;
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

    /// <summary>
    /// Disposes the per-unit controls built by ResetMicPanels and AddMicChs: channel boxes first,
    /// then the unit checkbox, panel and group. The arrays themselves keep their lengths.
    /// </summary>
    public void Clear()
    {
        if (grpMic != null)
        {
            for (var i = 0; i < grpMic.Length; i++)
            {
                if (chkMicCh[i].Length > 0)
                {
                    for (var j = 0; j < chkMicCh[i].Length; j++)
                    {
                        var checkBox = chkMicCh[i][j];

                        checkBox?.Dispose();
                    }
                }
                var checkBox2 = chkMicUnit[i];

                checkBox2?.Dispose();

                var panel = pnlMic[i];

                panel?.Dispose();

                var groupBox = grpMic[i];

                groupBox?.Dispose();
            }
        }
    }

    private void DisposeComponents()
    {
        var container = components;

        container?.Dispose();

    }

    private void InitializeComponent()
    {
        var componentResourceManager = new ComponentResourceManager(typeof(FormMic));

        pnlMicPrm = new Panel();

        numMicGan = new NumericUpDown();

        lblMicGan = new Label();

        lblMicLmt = new Label();

        lblMicPad = new Label();

        lblMic48 = new Label();

        btnMicLmt = new Button();

        btnMicPad = new Button();

        btnMic48 = new Button();

        grpMicCnt = new GroupBox();

        btnMic48Only = new Button();

        btnMicSet = new Button();

        btnMicApply = new Button();

        chkMicAlNo = new CheckBox();

        pnlMicPrm.SuspendLayout();

        ((ISupportInitialize)numMicGan).BeginInit();

        grpMicCnt.SuspendLayout();

        SuspendLayout();

        pnlMicPrm.BackColor = Color.Transparent;

        pnlMicPrm.BackgroundImage = (Image)componentResourceManager.GetObject("pnlMicPrm.BackgroundImage");

        pnlMicPrm.Controls.Add(numMicGan);

        pnlMicPrm.Controls.Add(lblMicGan);

        pnlMicPrm.Controls.Add(lblMicLmt);

        pnlMicPrm.Controls.Add(lblMicPad);

        pnlMicPrm.Controls.Add(lblMic48);

        pnlMicPrm.Controls.Add(btnMicLmt);

        pnlMicPrm.Controls.Add(btnMicPad);

        pnlMicPrm.Controls.Add(btnMic48);

        pnlMicPrm.Location = new Point(12, 17);

        pnlMicPrm.Name = "pnlMicPrm";

        pnlMicPrm.Size = new Size(185, 45);

        pnlMicPrm.TabIndex = 14;

        numMicGan.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point,
                                 128);

        numMicGan.Location = new Point(140, 21);

        numMicGan.Maximum = 72;

        numMicGan.Minimum = 17;

        numMicGan.Name = "numMicGan";

        numMicGan.Size = new Size(40, 19);

        numMicGan.TabIndex = 4;

        numMicGan.TextAlign = HorizontalAlignment.Center;

        numMicGan.Value = 72;

        lblMicGan.BackColor = Color.Transparent;

        lblMicGan.Font = new Font("MS UI Gothic", 9f, FontStyle.Bold, GraphicsUnit.Point, 128);

        lblMicGan.ForeColor = Color.Khaki;

        lblMicGan.Location = new Point(140, 5);

        lblMicGan.Name = "lblMicGan";

        lblMicGan.Size = new Size(40, 14);

        lblMicGan.TabIndex = 500;

        lblMicGan.Text = "Gain";

        lblMicGan.TextAlign = ContentAlignment.MiddleCenter;

        lblMicLmt.BackColor = Color.Transparent;

        lblMicLmt.Font = new Font("MS UI Gothic", 9f, FontStyle.Bold, GraphicsUnit.Point, 128);

        lblMicLmt.ForeColor = Color.Khaki;

        lblMicLmt.Location = new Point(95, 5);

        lblMicLmt.Name = "lblMicLmt";

        lblMicLmt.Size = new Size(40, 14);

        lblMicLmt.TabIndex = 500;

        lblMicLmt.Text = "Lmt";

        lblMicLmt.TextAlign = ContentAlignment.MiddleCenter;

        lblMicPad.BackColor = Color.Transparent;

        lblMicPad.Font = new Font("MS UI Gothic", 9f, FontStyle.Bold, GraphicsUnit.Point, 128);

        lblMicPad.ForeColor = Color.Khaki;

        lblMicPad.Location = new Point(50, 5);

        lblMicPad.Name = "lblMicPad";

        lblMicPad.Size = new Size(40, 14);

        lblMicPad.TabIndex = 500;

        lblMicPad.Text = "PAD";

        lblMicPad.TextAlign = ContentAlignment.MiddleCenter;

        lblMic48.BackColor = Color.Transparent;

        lblMic48.Font = new Font("MS UI Gothic", 9f, FontStyle.Bold, GraphicsUnit.Point, 128);

        lblMic48.ForeColor = Color.Khaki;

        lblMic48.Location = new Point(5, 5);

        lblMic48.Name = "lblMic48";

        lblMic48.Size = new Size(40, 14);

        lblMic48.TabIndex = 500;

        lblMic48.Text = "+48v";

        lblMic48.TextAlign = ContentAlignment.MiddleCenter;

        btnMicLmt.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point,
                                  128);

        btnMicLmt.Location = new Point(95, 21);

        btnMicLmt.Name = "btnMicLmt";

        btnMicLmt.Size = new Size(40, 19);

        btnMicLmt.TabIndex = 3;

        btnMicLmt.Text = "OFF";

        btnMicLmt.UseVisualStyleBackColor = true;

        btnMicLmt.Click += btnMicLmt_Click;

        btnMicPad.Font = new Font("MS UI Gothic", 9f, FontStyle.Bold, GraphicsUnit.Point, 128);

        btnMicPad.Location = new Point(50, 21);

        btnMicPad.Name = "btnMicPad";

        btnMicPad.Size = new Size(40, 19);

        btnMicPad.TabIndex = 2;

        btnMicPad.Text = "ON";

        btnMicPad.UseVisualStyleBackColor = true;

        btnMicPad.Click += btnMicPad_Click;

        btnMic48.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point,
                                 128);

        btnMic48.Location = new Point(5, 21);

        btnMic48.Name = "btnMic48";

        btnMic48.Size = new Size(40, 19);

        btnMic48.TabIndex = 1;

        btnMic48.Text = "OFF";

        btnMic48.UseVisualStyleBackColor = true;

        btnMic48.Click += btnMic48_Click;

        grpMicCnt.BackColor = Color.WhiteSmoke;

        grpMicCnt.Controls.Add(btnMic48Only);

        grpMicCnt.Controls.Add(btnMicSet);

        grpMicCnt.Controls.Add(btnMicApply);

        grpMicCnt.Controls.Add(pnlMicPrm);

        grpMicCnt.Location = new Point(12, 0);

        grpMicCnt.Name = "grpMicCnt";

        grpMicCnt.Size = new Size(415, 97);

        grpMicCnt.TabIndex = 500;

        grpMicCnt.TabStop = false;

        btnMic48Only.Enabled = false;

        btnMic48Only.Location = new Point(310, 66);

        btnMic48Only.Name = "btnMic48Only";

        btnMic48Only.Size = new Size(95, 22);

        btnMic48Only.TabIndex = 16;

        btnMic48Only.UseVisualStyleBackColor = true;

        btnMic48Only.Click += btnMic48Only_Click;

        btnMicSet.Location = new Point(355, 14);

        btnMicSet.Name = "btnMicSet";

        btnMicSet.Size = new Size(50, 22);

        btnMicSet.TabIndex = 15;

        btnMicSet.UseVisualStyleBackColor = true;

        btnMicSet.Click += btnMicSet_Click;

        btnMicApply.Enabled = false;

        btnMicApply.Location = new Point(355, 40);

        btnMicApply.Name = "btnMicApply";

        btnMicApply.Size = new Size(50, 22);

        btnMicApply.TabIndex = 8;

        btnMicApply.UseVisualStyleBackColor = true;

        btnMicApply.Click += btnMicApply_Click;

        chkMicAlNo.AutoSize = true;

        chkMicAlNo.Location = new Point(15, 110);

        chkMicAlNo.Name = "chkMicAlNo";

        chkMicAlNo.Size = new Size(184, 16);

        chkMicAlNo.TabIndex = 9;

        chkMicAlNo.Text = "Select or Deselect all channels";

        chkMicAlNo.UseVisualStyleBackColor = true;

        chkMicAlNo.CheckedChanged += chkMicAlNo_CheckedChanged;

        AutoScaleDimensions = new SizeF(6f, 12f);

        AutoScaleMode = AutoScaleMode.Font;

        AutoScroll = true;

        BackColor = Color.WhiteSmoke;

        ClientSize = new Size(441, 352);

        Controls.Add(chkMicAlNo);

        Controls.Add(grpMicCnt);

        FormBorderStyle = FormBorderStyle.FixedSingle;

        MaximizeBox = false;

        Name = "FormMic";

        StartPosition = FormStartPosition.Manual;

        Text = "FormMic";

        LocationChanged += FormMic_LocationChanged;

        pnlMicPrm.ResumeLayout(false);

        ((ISupportInitialize)numMicGan).EndInit();

        grpMicCnt.ResumeLayout(false);

        ResumeLayout(false);

        PerformLayout();
    }

    /// <summary>
    /// Builds the three preset radio buttons inside grpMicCnt. Each button's Tag holds its slot
    /// index, and radMicPat_CheckedChanged uses that index to pick the haParams entry to show.
    /// </summary>
    private void InitializeOtherComponent()
    {
        radMicPat = new RadioButton[3];

        for (var i = 0; i < 3; i++)
        {
            radMicPat[i] = new RadioButton();

            grpMicCnt.Controls.Add(radMicPat[i]);
        }
        var j = 0;

        // k takes the values 15, 31 and 47, so the three buttons stack 16 px apart and are
        // labelled Preset Memory 1, 2 and 3.
        for (var k = 15; k < 63; k += 16)
        {
            var next = j + 1;

            radMicPat[j].AutoSize = true;

            radMicPat[j].Location = new Point(224, k);

            radMicPat[j].Name = "radMicPat" + j;

            radMicPat[j].Size = new Size(112, 16);

            radMicPat[j].TabIndex = 15;

            radMicPat[j].TabStop = true;

            radMicPat[j].Text = "Preset Memory: " + (next);

            radMicPat[j].UseVisualStyleBackColor = true;

            radMicPat[j].Tag = j;

            radMicPat[j].CheckedChanged += radMicPat_CheckedChanged;

            j = next;
        }
    }

    /// <summary>
    /// The close is always cancelled. While AcfrmMic reports busy the window stays visible;
    /// otherwise it is hidden and AcfrmMic is notified.
    /// </summary>
    private void FormMic_Cancel(object sender, CancelEventArgs e)
    {
        e.Cancel = true;
        if (AcfrmMic.frmMicChkBusy2(true))
        {
            return;
        }
        Hide();

        AcfrmMic.frmMicCloseComment();

    }

    public void MicWndwCompulsiveClose()
    {
        Hide();
    }

    /// <summary>
    /// Counts the set bits among the low 16 of UnitBM, then sizes a grid of 215×225 cells. It
    /// starts from what fits on the primary screen and shrinks columns and rows in turn while every
    /// unit still fits. Example on a 1920×1080 screen: fitCols=1895/215=8 and fitRows=918/225=4.
    /// For 5 units the loop shrinks to 5 columns by 1 row, and the form becomes 1091×380.
    /// </summary>
    public void ResetMicPanels(int UnitBM, string[] name)
    {
        var unitCnt = 0;
        for (var i = 0; i < 16; i++)
        {
            if ((1 << i & UnitBM) != 0)
            {
                unitCnt++;
            }
        }
        var width = Screen.PrimaryScreen.Bounds.Width;

        var height = Screen.PrimaryScreen.Bounds.Height;

        var fitCols = (width - 25) / 215;

        var fitRows = (height - 162) / 225;

        var cols = fitCols;

        var rows = fitRows;

        var fitCnt = fitRows * fitCols;

        // The loop stops at 2×1, or when removing a row or column would leave too few cells; in
        // that case the last step is undone.
        if (unitCnt < fitCnt)
        {
            for (var j = 0;; j++)
            {
                if (cols == 2 && rows == 1)
                {
                    break;
                }
                if (j % 2 != 0 && rows >= 2)
                {
                    rows--;

                    if (rows * cols < unitCnt)
                    {
                        rows++;

                        break;
                    }
                }
                else if (cols > 2)
                {
                    cols--;

                    if (rows * cols < unitCnt)
                    {
                        cols++;

                        break;
                    }
                }
            }
        }
        // When the units fill or exceed the screen grid, a wider margin is used; AutoScroll is on,
        // so the groups may extend past the window.
        var margin = unitCnt >= fitCnt ? 28 : 16;

        Size = new Size(cols * 215 + margin, rows * 225 + 155);

        // These arrays have one entry per set bit. Group index l counts only units that are
        // present, and each group's Tag keeps the unit id i used by DetectGrpIdx.
        grpMic = new GroupBox[unitCnt];

        pnlMic = new Panel[unitCnt];

        chkMicUnit = new CheckBox[unitCnt];

        for (var k = 0; k < unitCnt; k++)
        {
            grpMic[k] = new GroupBox();

            pnlMic[k] = new Panel();

            chkMicUnit[k] = new CheckBox();

            Controls.Add(grpMic[k]);

            pnlMic[k].SuspendLayout();

            grpMic[k].SuspendLayout();
        }
        var l = 0;

        for (var i = 0; i < 16; i++)
        {
            if ((1 << i & UnitBM) == 0)
            {
                continue;
            }
            grpMic[l].BackColor = Color.WhiteSmoke;

            grpMic[l].Controls.Add(chkMicUnit[l]);

            grpMic[l].Controls.Add(pnlMic[l]);

            // Groups fill row by row. Example: l=6 with cols=5 gives x=1*215+12=227 and
            // y=1*225+131=356.
            grpMic[l].Location = new Point(l % cols * 215 + 12, l / cols * 225 + 131);

            grpMic[l].Name = "grpMic" + l;

            grpMic[l].Size = new Size(200, 210);

            // name is indexed by unit id, so it needs an entry for every set bit position.
            grpMic[l].Text = "Unit ID " + (i + 1) + ": " + name[i];

            grpMic[l].TabIndex = 500;

            grpMic[l].TabStop = false;

            grpMic[l].Tag = i;

            l++;
        }
        for (var m = 0; m < unitCnt; m++)
        {
            chkMicUnit[m].AutoSize = true;

            chkMicUnit[m].Location = new Point(10, 20);

            chkMicUnit[m].Name = "chkMicUnit" + m;

            chkMicUnit[m].Size = new Size(184, 16);

            chkMicUnit[m].TabIndex = m;

            chkMicUnit[m].Text = AcfrmMic.frmMicGetString(2);

            chkMicUnit[m].UseVisualStyleBackColor = true;

            chkMicUnit[m].Tag = m;

            chkMicUnit[m].CheckedChanged += chkMicUnit_CheckedChanged;
        }
        for (var n = 0; n < unitCnt; n++)
        {
            pnlMic[n].AutoScroll = true;

            pnlMic[n].BackColor = Color.Transparent;

            pnlMic[n].Location = new Point(10, 45);

            pnlMic[n].Name = "pnlMic" + n;

            pnlMic[n].Size = new Size(180, 160);

            pnlMic[n].TabIndex = 500;
        }
        for (var o = 0; o < unitCnt; o++)
        {
            pnlMic[o].ResumeLayout(false);

            grpMic[o].ResumeLayout(false);

            pnlMic[o].PerformLayout();
        }
        // Only the outer array is created here; each unit's channel array comes later from
        // AddMicChs.
        chkMicCh = new CheckBox[unitCnt][];
    }

    /// <summary>
    /// Does nothing when the unit id has no group in the current layout.
    /// </summary>
    public void ChgUnitName(int uid, string name)
    {
        var grpIdx = DetectGrpIdx(uid);
        if (grpIdx != byte.MaxValue)
        {
            grpMic[grpIdx].Text = "Unit ID " + (uid + 1) + ": " + name;

        }
    }

    /// <summary>
    /// A linear search for the group whose Tag equals uid. It returns 255 when no group matches or
    /// no layout exists yet; at most 16 groups exist, so 255 cannot clash with a real index.
    /// </summary>
    private int DetectGrpIdx(int uid)
    {
        if (this != null && grpMic != null)
        {
            int grpIdx;
            for (grpIdx = 0; grpIdx < grpMic.Length && (int)grpMic[grpIdx].Tag != uid; grpIdx++)
            {
            }
            if (grpIdx != grpMic.Length)
            {
                return grpIdx;
            }
            return byte.MaxValue;
        }
        return byte.MaxValue;
    }

    /// <summary>
    /// chIdx_inUnit must lie within the channel array that AddMicChs built for this unit.
    /// </summary>
    public void ChgChName(int uid, int chIdx_inUnit, string name)
    {
        var grpIdx = DetectGrpIdx(uid);
        if (grpIdx != byte.MaxValue)
        {
            chkMicCh[grpIdx][chIdx_inUnit].Text = name;

        }
    }

    /// <summary>
    /// Replaces the channel array for uid's group and adds one checkbox per name. Rows are 19 px
    /// apart, with an extra 5 px before each new block of four. Example: channel 5 sits at
    /// y=95+5+1=101.
    /// </summary>
    public void AddMicChs(int uid, string[] ch_name)
    {
        var grpIdx = DetectGrpIdx(uid);

        if (grpIdx == byte.MaxValue)
        {
            return;
        }
        var chCnt = ch_name.Length;

        chkMicCh[grpIdx] = new CheckBox[chCnt];

        pnlMic[grpIdx].SuspendLayout();

        for (var i = 0; i < chCnt; i++)
        {
            chkMicCh[grpIdx][i] = new CheckBox();

            pnlMic[grpIdx].Controls.Add(chkMicCh[grpIdx][i]);
        }
        var l = 0;

        var y = 0;

        while (l < chCnt)
        {
            chkMicCh[grpIdx][l].AutoSize = true;

            chkMicCh[grpIdx][l].Location = new Point(12, y + (l >> 2) * 5 + 1);

            chkMicCh[grpIdx][l].Name = "chkMicCh" + grpIdx + l;

            chkMicCh[grpIdx][l].Size = new Size(80, 16);

            chkMicCh[grpIdx][l].TabIndex = l + 1;

            chkMicCh[grpIdx][l].Text = ch_name[l];

            chkMicCh[grpIdx][l].UseVisualStyleBackColor = true;

            l++;

            y += 19;
        }
        pnlMic[grpIdx].ResumeLayout(false);

        pnlMic[grpIdx].PerformLayout();

    }

    /// <summary>
    /// The button text doubles as its on/off state: PresetPattern and the click handlers compare it
    /// with "ON". When on, +48v turns dark red and the other buttons turn dark green.
    /// </summary>
    private void ChangeBtnText(ref Button btn, bool on_off)
    {
        btn.Text = on_off ? "ON" : "OFF";

        if (on_off)
        {
            btn.Font = new Font("MS UI Gothic", 9f, FontStyle.Bold, GraphicsUnit.Point, 128);

            btn.ForeColor = Color.Ivory;

            if (btn == btnMic48)
            {
                btn.BackColor = Color.DarkRed;
            }
            else
            {
                btn.BackColor = Color.DarkGreen;
            }
        }
        else
        {
            btn.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);

            btn.ForeColor = Color.Black;

            btn.BackColor = Color.Transparent;
        }
    }

    /// <summary>
    /// Unpacks one preset into the controls. Example: 0x148 gives +48v ON, PAD OFF, Lmt OFF and
    /// gain 0x48=72. A low byte outside 17–72 makes the NumericUpDown assignment throw.
    /// </summary>
    private void ShowSelectedPattern(int pat)
    {
        var param = haParams[pat];

        btnMic48.Text = (param & 0x100) != 0 ? "ON" : "OFF";

        btnMicPad.Text = (param & 0x200) != 0 ? "ON" : "OFF";

        btnMicLmt.Text = (param & 0x400) != 0 ? "ON" : "OFF";

        ChangeBtnText(ref btnMic48, btnMic48.Text == "ON");

        ChangeBtnText(ref btnMicPad, btnMicPad.Text == "ON");

        ChangeBtnText(ref btnMicLmt, btnMicLmt.Text == "ON");

        numMicGan.Value = param & 0xFF;

    }

    /// <summary>
    /// Copies the first three entries, then checks preset 1, whose CheckedChanged handler shows
    /// that preset.
    /// </summary>
    public void SetUsrHA_Params(int[] ha_params)
    {
        for (var i = 0; i < 3; i++)
        {
            haParams[i] = ha_params[i];
        }
        radMicPat[0].Checked = true;

    }

    private void radMicPat_CheckedChanged(object sender, EventArgs e)
    {
        ShowSelectedPattern((int)((RadioButton)sender).Tag);
    }

    /// <summary>
    /// Apply follows enbl alone; +48v-only also needs a nonzero mode.
    /// </summary>
    public void ChangeEnabledStsFrmMic(bool enbl, byte mode)
    {
        if (this == null)
        {
            return;
        }
        btnMicApply.Enabled = enbl;

        var enabled = mode != 0 && enbl;

        btnMic48Only.Enabled = enabled;

    }

    private void btnMic48_Click(object sender, EventArgs e)
    {
        ChangeBtnText(ref btnMic48, btnMic48.Text != "ON");

    }

    private void btnMicPad_Click(object sender, EventArgs e)
    {
        ChangeBtnText(ref btnMicPad, btnMicPad.Text != "ON");

    }

    private void btnMicLmt_Click(object sender, EventArgs e)
    {
        ChangeBtnText(ref btnMicLmt, btnMicLmt.Text != "ON");

    }

    /// <summary>
    /// Packs the current controls into one int, e.g. +48v ON, Lmt ON, gain 40 gives
    /// 0x100|0x400|0x28=0x528. The gain maximum of 72 fits in the low byte. Only when only48 is
    /// false does it store the value in the selected slot and report it to AcfrmMic.
    /// </summary>
    private int PresetPattern(bool only48)
    {
        int param;
        int i;

        // Stops at the first checked preset radio button, leaving i as its slot index.
        for (i = 0; !radMicPat[i].Checked && ++i < 3;)
        {
        }
        if (btnMic48.Text == "ON")
        {
            param = 0x100;
        }
        else
        {
            param = 0;
        }
        if (btnMicPad.Text == "ON")
        {
            param |= 512;
        }

        if (btnMicLmt.Text == "ON")
        {
            param |= 0x400;
        }

        param |= (int)numMicGan.Value;

        if (!only48)
        {
            AcfrmMic.frmMicChangeParams(i, param);

            haParams[i] = param;
        }
        return param;
    }

    private void btnMicSet_Click(object sender, EventArgs e)
    {
        PresetPattern(false);
    }

    /// <summary>
    /// Returns early if no units are laid out or AcfrmMic reports busy. Otherwise it disables the
    /// other form, packs the controls, and sends the value unit by unit with each unit's
    /// checked-channel list. frmMicParamsSetFinished and re-enabling run after the loop ends.
    /// </summary>
    private void ExecuteSettingMicParams(bool only48)
    {
        if (grpMic.Length == 0)
        {
            return;
        }
        if (AcfrmMic.frmMicChkBusy2(true))
        {
            return;
        }
        AcfrmMic.frmMicReqForm3EnblSts(false);

        AcfrmMic.frmMicApplyPushed();

        var param = PresetPattern(only48);
        bool[] checkedList = { false };

        for (var i = 0; i < grpMic.Length; i++)
        {
            var anyChecked = false;
            var uid = (int)grpMic[i].Tag;
            // The same buffer is reused and resized to the current unit's channel count, so
            // checkedList[j] lines up with chkMicCh[i][j].
            Array.Resize(ref checkedList, chkMicCh[i].Length);

            for (var j = 0;; j++)
            {
                if (j >= chkMicCh[i].Length)
                {
                    break;
                }
                checkedList[j] = chkMicCh[i][j].Checked;
                if (!anyChecked && checkedList[j])
                {
                    anyChecked = true;
                }
            }
            // Units with no checked channel are skipped without a call. Any result other than 1
            // stops the remaining units from being sent.
            if (!anyChecked || AcfrmMic.frmMicExeSetParams(param, uid, checkedList, only48) == 1)
            {
                continue;
            }
            break;
        }
        AcfrmMic.frmMicParamsSetFinished();

        AcfrmMic.frmMicReqForm3EnblSts(true);

    }

    private void btnMicApply_Click(object sender, EventArgs e)
    {
        ExecuteSettingMicParams(false);
    }

    private void btnMic48Only_Click(object sender, EventArgs e)
    {
        ExecuteSettingMicParams(true);
    }

    /// <summary>
    /// Setting each unit checkbox fires chkMicUnit_CheckedChanged, which passes the state down to
    /// that unit's channel boxes.
    /// </summary>
    private void chkMicAlNo_CheckedChanged(object sender, EventArgs e)
    {
        for (var i = 0; i < pnlMic.Length; i++)
        {
            chkMicUnit[i].Checked = chkMicAlNo.Checked;
        }
    }

    /// <summary>
    /// The sender's Tag is its group index, set in ResetMicPanels.
    /// </summary>
    private void chkMicUnit_CheckedChanged(object sender, EventArgs e)
    {
        var grpIdx = (int)((CheckBox)sender).Tag;

        for (var i = 0; i < chkMicCh[grpIdx].Length; i++)
        {
            chkMicCh[grpIdx][i].Checked = chkMicUnit[grpIdx].Checked;
        }
    }

    /// <summary>
    /// Reports the window's top-left screen position to AcfrmMic on every move.
    /// </summary>
    private void FormMic_LocationChanged(object sender, EventArgs e)
    {
        var point = default(Point);

        var bounds = Bounds;

        point.X = bounds.X;

        bounds = Bounds;

        point.Y = bounds.Y;

        AcfrmMic.frmMicLocationChanged(point);

    }

    /// <summary>
    /// When A_0 is true, the container's components are disposed first, and base disposal runs in
    /// finally even if that step throws.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool A_0)
    {
        if (A_0)
        {
            try
            {
                DisposeComponents();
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
}
}
