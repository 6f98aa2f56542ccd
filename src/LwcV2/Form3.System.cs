/*
 * Builds and drives the Unit Status, System and Topology tabs of Form3. InitSystemTabs creates the
 * unit rows (up to 16), the serial-format radio buttons, the clock combos, the bulk action buttons
 * and the topology list, and wires each control to Acfrm13. User edits go out through the event
 * handlers and apply methods, each of which first checks frm3ChkBusy2 and starts with
 * frm3ApplyStaEnd(id, 0). Values come back in through the public update methods;
 * updateE2MaskSetting, updateKeyLockStsDisplay, updateSerialFmtRdb and updateSerialSet_UnitName
 * set filling while they write, so their writes are not reported back out. unitE2 keeps the last
 * mask received per unit.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace LwcV2
{
    //Form3 の "Unit Status", "System", "Topology" タブ
    public partial class Form3
    {
        //Unit Status: ユニットごとの行 (最大 16)
        Label[] lblId = new Label[16];
        TextBox[] txtName = new TextBox[16];
        CheckBox[] chkLock = new CheckBox[16];
        /// <summary>
        /// Seven mask check boxes per unit; the flat index sent out is u * 7 + k, e.g. unit 2 box 3
        /// is 17.
        /// </summary>
        CheckBox[,] chkE2 = new CheckBox[16, 7];
        /// <summary>
        /// Last E2P mask received per unit through updateE2MaskSetting; ApplyUnitStatus keeps its
        /// 0x80 bit and rebuilds the lower seven bits from the check boxes.
        /// </summary>
        byte[] unitE2 = new byte[16];
        /// <summary>
        /// Row index of the unit last reported as PC-connected by updateUnitStsDisplay, 0 until
        /// then; passed on by ChgSerialFormat.
        /// </summary>
        int pcIdx;
        /// <summary>
        /// Item 0 is "none" and item i + 1 is unit i (see SetUnitList).
        /// </summary>
        ComboBox cbxSerUnit;
        //System
        RadioButton[] rdbSer = new RadioButton[6];
        ComboBox cbxSysCmr, cbxClkSrc, cbxFs;
        //Topology
        ListBox lbxTpg;
        Label lblLoop;
        /// <summary>
        /// Unit indices of the topology list rows in display order, with 255 entries removed; row i
        /// of lbxTpg maps to tpgMap[i].
        /// </summary>
        byte[] tpgMap = new byte[0];

        static Label Caption(Control parent, string text, int x, int y)
        {
            // Text is placed 3 pixels lower so it lines up with a control added at the same y.
            Label l = new Label { Text = text, Location = new Point(x, y + 3), AutoSize = true };
            parent.Controls.Add(l);
            return l;
        }

        static ComboBox Combo(Control parent, string name, int x, int y, params string[] items)
        {
            ComboBox c = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(x, y), Width = 140 };
            c.Items.AddRange(items);
            parent.Controls.Add(c);
            return c;
        }

        static Button Btn(Control parent, string name, string text, int x, int y, EventHandler click)
        {
            Button b = new Button { Name = name, Text = text, Location = new Point(x, y), AutoSize = true };
            b.Click += click;
            parent.Controls.Add(b);
            return b;
        }

        void InitSystemTabs()
        {
            // Pages 3, 4 and 5 are looked up by position, so tabControl2 must already hold at
            // least six pages.
            TabPage us = tabControl2.TabPages[3], sy = tabControl2.TabPages[4], tp = tabControl2.TabPages[5];
            us.AutoScroll = true;
            Caption(us, "Serial port unit", 8, 8);
            cbxSerUnit = Combo(us, "cbxSerUnit", 120, 8);
            Btn(us, "btnUntApply", ConstData.LwbStdText[8], 280, 6, (s, e) => ApplyUnitStatus());
            for (int u = 0; u < 16; u++)
            {
                // y and uu are copied in each pass so every lambda keeps its own row index instead
                // of the shared loop variable; rows are 26 pixels apart, starting at 44.
                int y = 44 + u * 26, uu = u;
                lblId[u] = Caption(us, "", 8, y);
                txtName[u] = new TextBox { Name = "txtName" + u, Location = new Point(90, y), Width = 160 };
                // The filling guard stops writes made by the update methods from being sent back
                // as user edits.
                txtName[u].TextChanged += (s, e) => { if (!filling) Acfrm13.frm3ChangingUnitName((byte)uu, txtName[uu].Text); };
                chkLock[u] = new CheckBox { Name = "chkLock" + u, Text = "Lock", Location = new Point(260, y), AutoSize = true };
                chkLock[u].CheckedChanged += (s, e) => { if (!filling) Acfrm13.frm3UntChkBoxChanged(false, (byte)uu, chkLock[uu].Checked); };
                us.Controls.Add(txtName[u]);
                us.Controls.Add(chkLock[u]);
                for (int k = 0; k < 7; k++)
                {
                    int kk = k;
                    chkE2[u, k] = new CheckBox { Location = new Point(330 + k * 22, y), Size = new Size(20, 20) };
                    // Mask boxes report the flat index uu * 7 + kk, so unit 1 box 0 is 7;
                    // ChangeBackColorOfChkBox turns it back into a row and column with idx / 7 and
                    // idx % 7.
                    chkE2[u, k].CheckedChanged += (s, e) => { if (!filling) Acfrm13.frm3UntChkBoxChanged(true, (byte)(uu * 7 + kk), chkE2[uu, kk].Checked); };
                    us.Controls.Add(chkE2[u, k]);
                }
            }
            // All rows start hidden, since uNum 0 makes u < uNum false for every row.
            ShowHideE2MaskSetting(false, 0);

            Caption(sy, "Serial format", 8, 8);
            for (int i = 0; i < 6; i++)
            {
                int ii = i;
                rdbSer[i] = new RadioButton { Name = "rdbSer" + i, Text = SerialFormatText((byte)i), Location = new Point(120 + i * 90, 6), Width = 86 };
                // CheckedChanged fires both for the button being cleared and for the one being
                // set; only the newly checked one calls ChgSerialFormat.
                rdbSer[i].CheckedChanged += (s, e) => { if (!filling && rdbSer[ii].Checked) ChgSerialFormat((byte)ii); };
                sy.Controls.Add(rdbSer[i]);
            }
            Caption(sy, ConstData.TextForFrm3[0], 8, 44);
            cbxSysCmr = Combo(sy, "cbxSysCmr", 120, 44);
            cbxClkSrc = Combo(sy, "cbxClkSrc", 270, 44, "Source 1", "Source 2", "Source 3", "Source 4");
            cbxFs = Combo(sy, "cbxFs", 420, 44, "44.1/48 kHz", "88.2/96 kHz");
            Btn(sy, "btnClkApply", ConstData.LwbStdText[8], 570, 42, (s, e) => ApplyClock());
            Btn(sy, "btnDelRt", ConstData.TextForFrm3[4], 8, 90, (s, e) => Execute(1, ConstData.TextForFrm3[4]));
            Btn(sy, "btnDelGrp", "Delete all group numbers", 8, 124, (s, e) => Execute(6, "Delete all group numbers"));
            Btn(sy, "btnInitPrm", ConstData.TextForFrm3[1], 8, 158, (s, e) => Execute(2, ConstData.TextForFrm3[1]));
            Btn(sy, "btnInitNm", ConstData.TextForFrm3[3], 8, 192, (s, e) => Execute(3, ConstData.TextForFrm3[3]));

            lblLoop = Caption(tp, "", 8, 8);
            lbxTpg = new ListBox { Name = "lbxTpg", Location = new Point(8, 36), Size = new Size(200, 240) };
            // The selected row is translated through tpgMap, so the unit index is sent rather than
            // the list position.
            lbxTpg.MouseClick += (s, e) => { if (lbxTpg.SelectedIndex >= 0) Acfrm13.frm3SelectUnitonTpg(tpgMap[lbxTpg.SelectedIndex]); };
            tp.Controls.Add(lbxTpg);
            Btn(tp, "btnTpgReset", "Reset", 220, 36, (s, e) => Acfrm13.frm3ResetUnitPos());

            // Each tab reloads its data when it is selected; the Topology tab reloads only when
            // frm3DoUpdateOpticLines returns true.
            tabControl2.SelectedIndexChanged += (s, e) =>
            {
                if (tabControl2.SelectedIndex == 3) Acfrm13.frm3UpdateUnitStatus();
                else if (tabControl2.SelectedIndex == 4) Acfrm13.frm3UpdateSystemParams(true, true);
                else if (tabControl2.SelectedIndex == 5 && Acfrm13.frm3DoUpdateOpticLines())
                {
                    Acfrm13.frm3UpdateSystemParams(false, true);
                    Acfrm13.frm3ResetUnitPos();
                }
            };
        }

        //ユニット一覧 (時計マスター, シリアルポートのユニット)
        public void SetUnitList(string[] labels)
        {
            // cbxSysCmr indices map straight to units, while cbxSerUnit is shifted by one because
            // of its leading none entry.
            cbxSysCmr.Items.Clear();
            cbxSysCmr.Items.AddRange(labels);
            cbxSerUnit.Items.Clear();
            cbxSerUnit.Items.Add("none");
            cbxSerUnit.Items.AddRange(labels);
        }

        void ApplyUnitStatus()
        {
            // Gathers the whole Unit Status tab into one request: serial formats of the shown
            // rows, a lock bitmask and per-unit E2P masks.
            if (Acfrm13.frm3ChkBusy2(true)) return;
            Acfrm13.frm3ApplyStaEnd(5, 0);
            byte[] serFmts = new byte[17], e2Masks = new byte[16];
            int lockBits = 0;
            for (int u = 0; u < 16; u++)
            {
                // Hidden rows keep format 0; only the high nibble of the format is taken, e.g.
                // 0x35 gives 3.
                if (lblId[u].Visible) serFmts[u] = (byte)(Acfrm13.frm3GetSerialFormat((byte)u) >> 4);
                // Bit u is set for each locked unit, e.g. units 0 and 3 locked gives 0x9.
                if (chkLock[u].Checked) lockBits |= 1 << u;
                // Bit 0x80 is carried over from the last received mask; an unchecked box k sets
                // bit 0x40 >> k, so unchecked boxes 0 and 6 with 0x80 kept give 0xC1.
                e2Masks[u] = (byte)(unitE2[u] & 0x80);
                for (int k = 0; k < 7; k++) if (!chkE2[u, k].Checked) e2Masks[u] |= (byte)(0x40 >> k);
            }
            bool unChg = false;
            // No selection or the none item maps to 255; otherwise the item index minus one is the
            // unit, e.g. item 3 is unit 2.
            byte serUidx = (byte)(cbxSerUnit.SelectedIndex <= 0 ? 255 : cbxSerUnit.SelectedIndex - 1);
            // Only a return of 1 marks the apply as finished with (5, 2).
            if (Acfrm13.frm3ExecuteChangeUnitStatus(serUidx, serFmts, lockBits, e2Masks, ref unChg, Acfrm13.frm3ChkAllUnitsVerNew(330)) == 1)
                Acfrm13.frm3ApplyStaEnd(5, 2);
            // Status is re-read whatever the result, so the rows are refreshed from
            // frm3UpdateUnitStatus either way.
            Acfrm13.frm3UpdateUnitStatus();
        }

        void ChgSerialFormat(byte fmt)
        {
            if (Acfrm13.frm3ChkBusy2(true)) return;
            Acfrm13.frm3ApplyStaEnd(7, 0);
            Acfrm13.frm3ChgSerialFormat(fmt, pcIdx);
        }

        void ApplyClock()
        {
            if (Acfrm13.frm3ChkBusy2(true)) return;
            Acfrm13.frm3ApplyStaEnd(4, 0);
            // An unselected combo sends a value just past its range, 4 for clock source and 2 for
            // sampling rate; cbxSysCmr passes -1 unchanged.
            if (Acfrm13.frm3ChangeClockSetting(cbxSysCmr.SelectedIndex, (byte)(cbxClkSrc.SelectedIndex < 0 ? 4 : cbxClkSrc.SelectedIndex),
                (byte)(cbxFs.SelectedIndex < 0 ? 2 : cbxFs.SelectedIndex)) != 1) return;
            // Completion and the re-read happen only when the change returned 1.
            Acfrm13.frm3ApplyStaEnd(4, 2);
            Acfrm13.frm3UpdateSystemParams(false, true);
        }

        //全ルーティング / グループ番号の削除, ch パラメーター / 名前の初期化 (全ユニット)
        void Execute(byte id, string what)
        {
            if (Acfrm13.frm3ChkBusy2(true)) return;
            // Asks for confirmation with the action text plus a question mark; any answer but Yes
            // stops before any state call.
            if (Acfrm13.frm3ShowWarDialog(what + "?", 3, 1, true) != DialogResult.Yes) return;
            Acfrm13.frm3ApplyStaEnd(id, 0);
            // id picks the action: 1 and 6 both delete routings, with different arguments; 2
            // initialises channel parameters; any other id, 3 here, initialises names, passing the
            // current tab's caption.
            int r = id == 1 ? Acfrm13.frm3DelAllRoutings(0xFE) : id == 6 ? Acfrm13.frm3DelAllRoutings(255)
                : id == 2 ? Acfrm13.frm3InitAllChParams(0xFE, true, true) : Acfrm13.frm3InitNames(0xFE, tabControl2.SelectedTab.Text);
            // The routing list is reloaded and completion sent only when the action returned 1.
            if (r != 1) return;
            Acfrm13.frm3InitializeRoutingList();
            Acfrm13.frm3ApplyStaEnd(id, 2);
        }

        public void ChangeBackColorOfChkBox(bool lkE2, byte idx, bool changed)
        {
            // Indices past the range are ignored: below 112 for mask boxes, below 16 for lock
            // boxes.
            if (lkE2 ? idx >= 16 * 7 : idx >= 16) return;
            (lkE2 ? chkE2[idx / 7, idx % 7] : chkLock[idx]).BackColor = changed ? Color.Yellow : Color.Empty;
        }

        public int CnvtSerData2CbxIdx(byte serData, byte fver)
        {
            // Values above 5 fall back to the last radio button, index 5, so the result always
            // fits rdbSer.
            return serData <= 5 ? serData : 5;
        }

        public string SerialFormatText(byte fmt)
        {
            // The zero-based format is shown one-based, e.g. 0 gives Format 1.
            return "Format " + (fmt + 1);
        }

        public void SetFsAndClkSrc(byte clkSrc, byte fs)
        {
            // Values past each list clear the selection with -1.
            cbxClkSrc.SelectedIndex = clkSrc < 4 ? clkSrc : -1;
            cbxFs.SelectedIndex = fs < 2 ? fs : -1;
        }

        public void SetTextOfCbxSysCmr(int uidx)
        {
            // An index at or past the item count clears the selection.
            cbxSysCmr.SelectedIndex = uidx < cbxSysCmr.Items.Count ? uidx : -1;
        }

        public void resetCheckBoxChecked()
        {
            cbxSysCmr.BackColor = cbxClkSrc.BackColor = cbxFs.BackColor = Color.Empty;
        }

        public void ShowHideE2MaskSetting(bool show, byte uNum)
        {
            for (int u = 0; u < 16; u++)
            {
                // Rows 0 to uNum - 1 are shown, e.g. uNum 3 shows rows 0, 1 and 2; mask boxes also
                // need show, so with show false only ID, name and lock stay visible.
                lblId[u].Visible = txtName[u].Visible = chkLock[u].Visible = u < uNum;
                for (int k = 0; k < 7; k++) chkE2[u, k].Visible = show && u < uNum;
            }
        }

        //E2P マスク: ビット 0x40>>k が 0 のときチェック
        public void updateE2MaskSetting(byte uidx, byte e2mask)
        {
            // filling keeps the Checked writes below from going back out through CheckedChanged.
            filling = true;
            unitE2[uidx] = e2mask;
            for (int k = 0; k < 7; k++)
            {
                // Shift binds tighter than &, so this tests e2mask & (0x40 >> k); box k is checked
                // when that bit is clear, e.g. mask 0x41 leaves boxes 0 and 6 unchecked.
                chkE2[uidx, k].Checked = (e2mask & 0x40 >> k) == 0;
                // Clears any yellow changed marking set by ChangeBackColorOfChkBox.
                chkE2[uidx, k].BackColor = Color.Empty;
            }
            filling = false;
        }

        public void updateKeyLockStsDisplay(byte uidx, bool locked)
        {
            filling = true;
            chkLock[uidx].Checked = locked;
            chkLock[uidx].BackColor = Color.Empty;
            filling = false;
        }

        public void updateSerialFmtRdb(byte serialFmt, byte mfgProgVer, byte mode, int fw, byte sverMaj)
        {
            filling = true;
            // Every button is cleared first, so 255 leaves none selected.
            foreach (RadioButton r in rdbSer) r.Checked = false;
            if (serialFmt != 255) rdbSer[CnvtSerData2CbxIdx(serialFmt, 0)].Checked = true;
            filling = false;
        }

        public void updateSerialSet_UnitName(byte uidx, string name, byte serial, byte mode, byte fver)
        {
            filling = true;
            txtName[uidx].Text = name;
            txtName[uidx].BackColor = Color.Empty;
            // Row 0 resets the serial port choice to none; a later unit with bit 0 of serial set
            // then selects itself, and only the first such unit takes effect while the choice is
            // still none.
            if (uidx == 0) cbxSerUnit.SelectedIndex = 0;
            if ((serial & 1) != 0 && cbxSerUnit.SelectedIndex == 0 && uidx + 1 < cbxSerUnit.Items.Count) cbxSerUnit.SelectedIndex = uidx + 1;
            filling = false;
        }

        public void updateUnitStsDisplay(byte uidx, byte id, bool pcConnected, byte mode)
        {
            // id is zero-based and shown as ID id + 1; (PC) is added only when pcConnected is true
            // and mode is non-zero.
            lblId[uidx].Text = "ID " + (id + 1) + (pcConnected && mode != 0 ? " (PC)" : "");
            if (pcConnected) pcIdx = uidx;
        }

        //ループ順のユニット (255 = なし) と矢印
        public void UpdateTopologyMap(byte[] map, Point[] pos, bool loop, bool reset)
        {
            // 255 entries are dropped, so the rows are packed, e.g. map {2, 255, 0} gives rows ID
            // 3 and ID 1.
            tpgMap = map.Where(x => x != 255).ToArray();
            lbxTpg.Items.Clear();
            for (int i = 0; i < tpgMap.Length; i++)
            {
                // The arrow is asked for by row position i, not by unit; 1 shows ->, 2 shows <-,
                // any other value shows none.
                byte a = Acfrm13.frm3GetArrowDirection((byte)i);
                lbxTpg.Items.Add("ID " + (tpgMap[i] + 1) + (a == 1 ? " ->" : a == 2 ? " <-" : ""));
            }
            lblLoop.Text = loop ? "Loop" : "Chain";
        }
    }
}
