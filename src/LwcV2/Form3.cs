/*
 * Hosts the system configuration window as a borderless form filled by a six-page tab control. The
 * constructor creates the pages and the level-meter channel list on the first page, then runs the
 * Init methods that fill the pages by position. Closing is cancelled and the form is hidden, so
 * the same instance is reused.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LwcV2
{
    //システム構成ウィンドウ (Form1 に内包)
    public partial class Form3 : Form
    {
        //編集セルの種類
        public enum CHANGED_PNL_ITEM_E : byte
        {
            CHG_PNL_MOD_RT_CH, CHG_PNL_MOD_LS_RT_CH, CHG_PNL_MOD_GRP_CH, CHG_PNL_MOD_CPGAIN, CHG_PNL_MOD_CHNAME,
            CHG_PNL_BOX_BOX_RT_CH, CHG_PNL_BOX_RT_CH, BOX_ONLINE_RT_CH, CHG_PNL_BOX_LS_RT_CH, CHG_PNL_BOX_GRP_CH,
            BOX_ONLINE_GRP_CH, CHG_PNL_BOX_GAIN, CHG_PNL_BOX_CPGAIN, CHG_PNL_BOX_CH_NAME, BOX_ONLINE_CH_NAME,
            CHG_PNL_UNIT_NAME, CHG_PNL_MOD_GAIN
        }

        public TabControl tabControl2;
        public bool PadAdded = false;   //ボックスゲインはパッドなしで入力
        public ListBox lbxLvlCh;            //レベルメーター ch

        public Form3()
        {
            // The tabs must exist before the Init methods run, since those methods look pages up
            // by index.
            tabControl2 = new TabControl();
            tabControl2.Dock = DockStyle.Fill;
            foreach (string t in new string[] { "I/O Module", "Box", "Appearance", "Unit Status", "System", "Topology" })
                tabControl2.TabPages.Add(new TabPage(t));
            lbxLvlCh = new ListBox { Dock = DockStyle.Right, Width = 80 };
            // The clicked list position is sent as the channel number.
            lbxLvlCh.MouseClick += (s, e) => { if (lbxLvlCh.SelectedIndex >= 0) Acfrm13.frm3ChLblClicked(250, 250, (byte)lbxLvlCh.SelectedIndex); };
            tabControl2.TabPages[0].Controls.Add(lbxLvlCh);
            InitChannelTabs();
            InitSystemTabs();
            InitAppearanceTab();
            Controls.Add(tabControl2);
            Name = "Form3";
            Text = "System Configuration";
            FormBorderStyle = FormBorderStyle.None;
            Closing += new CancelEventHandler(Form3_Cancel);
        }

        private void Form3_Cancel(object sender, CancelEventArgs e)
        {
            // Cancelling the close keeps the form and its controls alive; it is only hidden.
            e.Cancel = true;
            Hide();
        }

        //ルーティング編集中, HA 適用中は操作不可
        public void ChangeEnabledStsFrm3(bool enbl, byte mode, int fw)
        {
            // Only direct children of each page are toggled; lbxLvlCh is then set on its own and
            // stays disabled while mode is 0.
            foreach (TabPage p in tabControl2.TabPages)
                foreach (Control c in p.Controls) c.Enabled = enbl;
            lbxLvlCh.Enabled = enbl && mode != 0;
        }

        //ユニット名ラベルの背景画像 (画像が無いので空の画像), ユニットのある行だけ
        Image unameImg;
        public void ChgUnameBkgdImg(byte uNum, byte mode, bool e2m)
        {
            // One bitmap is created on the first call and shared by every row that has a unit;
            // rows at or past uNum get no image.
            if (unameImg == null) unameImg = new Bitmap(80, 20);
            for (int u = 0; u < 16; u++) lblId[u].BackgroundImage = u < uNum ? unameImg : null;
        }

        //Form7 ユニットID欄の背景 (画像が無いので空の画像)
        Image uidImg, uidImgDark;
        public Image GetFrm7ChLstUidImage(bool dark)
        {
            // Both images are created together on the first call, so neither is null once
            // returned.
            if (uidImg == null) { uidImg = new Bitmap(33, 33); uidImgDark = new Bitmap(33, 33); }
            return dark ? uidImgDark : uidImg;
        }

        public void IndicateSeldCh(bool set, byte ch, byte chnum)
        {
            lbxLvlCh.Items.Clear();
            for (int i = 0; i < chnum; i++) lbxLvlCh.Items.Add("Ch " + (i + 1));
            // The list is rebuilt with chnum rows; set false or a ch outside the list clears the
            // selection.
            lbxLvlCh.SelectedIndex = set && ch < chnum ? ch : -1;
        }

    }
}
