/*
 * Builds the Appearance tab of Form3. Two buttons switch the display between routing numbers and
 * line selectors. A white panel holds a picture box carrying 88 module channel labels, plus 36 box
 * labels and 4 per-panel box buttons below it. Every label and button event is handed to Acfrm13,
 * which also supplies the text for the labels through SetAppLblText. RefreshAppearance redraws
 * everything and runs whenever the tab is selected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LwcV2
{
    //Form3 の "Appearance" タブ: ユニットの絵 (画像が無いので空白) と ch ごとのラベル
    public partial class Form3
    {
        public PictureBox picApp;
        public Panel pnlApp;
        /// <summary>
        /// 88 module labels (11 slots × 8) and 36 box labels (4 panels × 9).
        /// </summary>
        public Label[] lblApp = new Label[88], lblAppBx = new Label[36];
        /// <summary>
        /// Labels per slot; SetAppLblText uses it to turn a label index into a slot column and a
        /// channel row.
        /// </summary>
        public int AppSpt = 4;              //スロットあたりのラベル数 (LWB-64 は 8)
        Button btnDispRt, btnDispLs;
        Button[] btnBx = new Button[4];
        ToolTip tipApp = new ToolTip();

        void InitAppearanceTab()
        {
            // The third tab of tabControl2 holds this view.
            TabPage tp = tabControl2.TabPages[2];
            btnDispRt = Btn(tp, "btnDispRt", "Routing No.", 8, 6, (s, e) => Acfrm13.frm3ShowParamsOnImg(disp_param.DISP_PARAM_ROUTING, true, false));
            btnDispLs = Btn(tp, "btnDispLs", "Line selector", 120, 6, (s, e) => Acfrm13.frm3ShowParamsOnImg(disp_param.DISP_PARAM_LINE_SELECTOR, true, false));
            pnlApp = new Panel { Location = new Point(8, 40), Size = new Size(620, 470), BackColor = Color.White };
            picApp = new PictureBox { Location = new Point(0, 0), Size = new Size(620, 240) };
            for (int i = 0; i < 88; i++)
            {
                // Copied to a local variable so each lambda keeps its own label index; a for-loop
                // variable is shared by every iteration.
                byte ii = (byte)i;
                lblApp[i] = new Label { BorderStyle = BorderStyle.FixedSingle, Size = new Size(52, 24), Visible = false, TextAlign = ContentAlignment.MiddleCenter };
                lblApp[i].MouseEnter += (s, e) => Acfrm13.frm3ShowParamsSupplement(ii);
                // Passes the label index divided by 4 and by 8, the slot under 4 or 8 labels per
                // slot. Label 20 gives 5 and 2.
                lblApp[i].Click += (s, e) => Acfrm13.frm3SelectSlotonApp(ii / 4, ii / 8);
                picApp.Controls.Add(lblApp[i]);
            }
            for (int i = 0; i < 36; i++)
            {
                byte ii = (byte)i;
                // Box labels form 4 columns 150 px apart, each with 9 rows of 22 px starting at y
                // 272. Label 10 sits in column 1, row 1, at (160, 294).
                lblAppBx[i] = new Label { BorderStyle = BorderStyle.FixedSingle, Size = new Size(52, 22), Visible = false, TextAlign = ContentAlignment.MiddleCenter,
                    Location = new Point(10 + i / 9 * 150, 272 + i % 9 * 22) };
                lblAppBx[i].MouseEnter += (s, e) => Acfrm13.frm3ShowParamsSupplementBox(ii);
                // ii / 9 is the panel number and is passed for all three arguments.
                lblAppBx[i].Click += (s, e) => Acfrm13.frm3SelectBoxonApp(ii / 9, ii / 9, ii / 9);
                pnlApp.Controls.Add(lblAppBx[i]);
            }
            for (int p = 0; p < 4; p++)
            {
                byte pp = (byte)p;
                // Each panel's button sits right of its label column. After a click, the buttons
                // are refreshed because the box Ids may have changed.
                btnBx[p] = Btn(pnlApp, "btnBx" + p, "", 70 + p * 150, 272, (s, e) => { Acfrm13.frm3ClickBtnAppBx(pp); ShowBoxButtons(); });
                btnBx[p].Visible = false;
            }
            pnlApp.Controls.Add(picApp);
            tp.Controls.Add(pnlApp);
            // The tab is redrawn only when it is selected, not while it stays hidden.
            tabControl2.SelectedIndexChanged += (s, e) => { if (tabControl2.SelectedIndex == 2) RefreshAppearance(); };
        }

        //絵とラベルを選んだユニットで描き直す
        public void RefreshAppearance()
        {
            Acfrm13.frm3UpdateAppearance();
            Acfrm13.frm3ShowParamsOnImg(disp_param.KEEP_CURRENT_DISP, true, false);
            ShowBoxButtons();
        }

        //選んだスロットがボックスのホストならパネルごとのボタン (ボックスID)
        void ShowBoxButtons()
        {
            byte sltbx = 255, typ = 0;
            // Also fills sltbx and typ for the selected device.
            byte uid = Acfrm13.frm3GetSeldDeviceInfo(ref sltbx, ref typ);
            for (byte p = 0; p < 4; p++)
            {
                // Box buttons appear only when a unit is selected, sltbx is below 20 and typ is
                // 22. "FF" hides a panel's button.
                string id = uid != 255 && sltbx < 20 && typ == 22 ? Acfrm13.frm3GetBoxId(p) : "FF";
                btnBx[p].Visible = id != "FF";
                btnBx[p].Text = "Box " + id;
            }
        }

        //ラベル idx に文字を出す (モジュールはスロット idx/AppSpt の ch idx%AppSpt)
        public void SetAppLblText(bool box, byte idx, string text)
        {
            Label l = box ? lblAppBx[idx] : lblApp[idx];
            // Module labels are placed in one column per slot, 56 px apart, with one row per
            // channel, 28 px apart. With AppSpt 4, label 9 is slot 2, channel 1, at (122, 38).
            if (!box) l.Location = new Point(10 + idx / AppSpt * 56, 10 + idx % AppSpt * 28);
            l.Text = text;
            l.Visible = true;
        }

        public void MonAppLblVisi(bool box, byte idx, bool visible)
        {
            Label[] ls = box ? lblAppBx : lblApp;
            for (int i = 0; i < ls.Length; i++)
                if (idx == 255 || i == idx) ls[i].Visible = visible;
        }

        public void MonPnlButtonColor(bool on, disp_param p)
        {
            Button b = p == disp_param.DISP_PARAM_ROUTING ? btnDispRt : btnDispLs;
            // Both buttons are reset before one is highlighted, so at most one shows as active.
            btnDispRt.BackColor = btnDispLs.BackColor = SystemColors.Control;
            if (on) b.BackColor = Color.LightSkyBlue;
        }

        public void SetToolTip2lblApp(bool box, byte lblIdx, string tip)
        {
            tipApp.SetToolTip(box ? lblAppBx[lblIdx] : lblApp[lblIdx], tip);
        }
    }
}
