/*
 * Builds the "I/O Module" and "Box" tabs of Form3. Each tab has a two-column grid of channel
 * settings, buttons that act on the selected row, and an info label. Other code fills the rows
 * through ClearParamRows and AddParamRow, rewrites values through the SetTxt methods, and marks
 * changed cells with ChangeBackColor. Each row's Tag holds an (item, ch) byte key, and every
 * lookup, edit and button action dispatches on that key to Acfrm13. InitChannelTabs must run
 * before any of this, since it creates both grids. The filling flag keeps values written by code
 * from being treated as user edits.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace LwcV2
{
    //Form3 の "I/O Module" と "Box" タブ: 選んだモジュール / ボックスの ch 設定 (行 = 項目と ch)
    public partial class Form3
    {
        /// <summary>
        /// Both grids are null until InitChannelTabs creates them; every row in them carries a
        /// byte[2] Tag of {item, ch}.
        /// </summary>
        public DataGridView dgvMod, dgvBox;
        public Label lblModInfo, lblBoxInfo;
        //出力 (リッスン) ch の設定のコピー / 貼り付け: リッスンのルーティング番号と CP ゲイン 8 個ずつ
        public ToolStripMenuItem mnuChCopy, mnuChPaste;
        /// <summary>
        /// Clipboard for one intercom channel: slots 1 to 8 hold listen routing and CP gain values,
        /// and slot 0 is never used; both stay null until the first copy.
        /// </summary>
        int[] clipRt, clipCp;
        /// <summary>
        /// True while code writes cell values, so the CellValueChanged handler does not send them
        /// on as edits.
        /// </summary>
        bool filling;
        //表示だけの行 255, ホストモジュールのボックス出力順 253 (ch = 順番), ループバック 254
        public const byte ITEM_INFO = 255, ITEM_BOX_ORDER = 253, ITEM_LOOPBACK = 254;

        //行のキー (item, ch) は Tag に. item 255 = 表示だけの行
        DataGridView ParamGrid(bool box)
        {
            DataGridView g = new DataGridView
            {
                Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, Name = box ? "dgvBox" : "dgvMod"
            };
            g.Columns.Add("Item", "Item");
            g.Columns.Add("Value", "Value");
            g.Columns[0].ReadOnly = true;
            // Skips writes made by code, header events (row -1) and the read-only Item column, so
            // only user edits of the Value column reach CellEdited.
            g.CellValueChanged += (s, e) => { if (!filling && e.RowIndex >= 0 && e.ColumnIndex == 1) CellEdited(g, e.RowIndex); };
            // Refreshes the tab's info label each time the selection moves.
            g.CurrentCellChanged += (s, e) => RowInfo(box);
            // Both grids share one context menu, so CopyPasteCh decides which grid to use from the
            // selected tab.
            g.ContextMenuStrip = cmsCh;
            return g;
        }

        Button TabButton(FlowLayoutPanel p, string name, string text, EventHandler click)
        {
            Button b = new Button { Name = name, Text = text, AutoSize = true };
            b.Click += click;
            p.Controls.Add(b);
            return b;
        }

        /// <summary>
        /// Initialised with the field so it already exists when ParamGrid assigns it to each grid.
        /// </summary>
        ContextMenuStrip cmsCh = new ContextMenuStrip();

        void InitChannelTabs()
        {
            // Both items start disabled; paste is enabled only after a copy that succeeds.
            mnuChCopy = new ToolStripMenuItem("Copy output channel settings", null, (s, e) => CopyPasteCh(false)) { Enabled = false };
            mnuChPaste = new ToolStripMenuItem("Paste output channel settings", null, (s, e) => CopyPasteCh(true)) { Enabled = false };
            cmsCh.Items.AddRange(new ToolStripItem[] { mnuChCopy, mnuChPaste });
            dgvMod = ParamGrid(false);
            dgvBox = ParamGrid(true);
            FlowLayoutPanel pm = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            TabButton(pm, "btnModApply", ConstData.LwbStdText[8], (s, e) => Apply(false));
            // Each module button acts on the current row's key; b[1] is the row's channel, and 0,
            // 1 and 2 select the +48V, Pad and Lmt parameter.
            TabButton(pm, "btn48V", "+48V", (s, e) => ModControl(b => Acfrm13.frm3ContMicParamMod(0, b[1])));
            TabButton(pm, "btnPad", "Pad", (s, e) => ModControl(b => Acfrm13.frm3ContMicParamMod(1, b[1])));
            TabButton(pm, "btnLmt", "Lmt", (s, e) => ModControl(b => Acfrm13.frm3ContMicParamMod(2, b[1])));
            TabButton(pm, "btnUp", "+1 dB", (s, e) => ModControl(b => Step(b, 0)));
            TabButton(pm, "btnDn", "-1 dB", (s, e) => ModControl(b => Step(b, 1)));
            TabButton(pm, "btnSrc", "SRC", (s, e) => ModControl(b => Acfrm13.frm3ContSrc(0)));
            // Only channels 0 to 7 are passed on; other rows do nothing.
            TabButton(pm, "btnMadi", "MADI param", (s, e) => ModControl(b => { if (b[1] < 8) Acfrm13.frm3ContMADI_Param(b[1]); }));
            TabButton(pm, "btnModRefresh", "Refresh", (s, e) => ModControl(b => Acfrm13.frm3RefreshMicRemoteDisp()));
            lblModInfo = new Label { Dock = DockStyle.Bottom, Height = 22 };
            // The Fill grid is added before the docked panel and label so that they claim the top
            // and bottom edges first and the grid takes the remaining space.
            tabControl2.TabPages[0].Controls.Add(dgvMod);
            tabControl2.TabPages[0].Controls.Add(pm);
            tabControl2.TabPages[0].Controls.Add(lblModInfo);
            FlowLayoutPanel pb = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            TabButton(pb, "btnBoxApply", ConstData.LwbStdText[8], (s, e) => Apply(true));
            TabButton(pb, "btnBxPad", "Pad", (s, e) => BoxControl(b => Acfrm13.frm3ContMicParamBox(1, b[1])));
            TabButton(pb, "btnBxUp", "+1 dB", (s, e) => BoxControl(b => Step(b, 0)));
            TabButton(pb, "btnBxDn", "-1 dB", (s, e) => BoxControl(b => Step(b, 1)));
            TabButton(pb, "btnBxRemote", "Remote", (s, e) => BoxControl(b => ToggleRemote()));
            TabButton(pb, "btnBoxRefresh", "Refresh", (s, e) => BoxControl(b => Acfrm13.frm3RefreshMicRemoteDisp()));
            lblBoxInfo = new Label { Dock = DockStyle.Bottom, Height = 22 };
            tabControl2.TabPages[1].Controls.Add(dgvBox);
            tabControl2.TabPages[1].Controls.Add(pb);
            tabControl2.TabPages[1].Controls.Add(lblBoxInfo);
            // On a tab switch, the copy/paste menu is disabled first and then the newly shown tab
            // (0 = module, 1 = box) is refreshed.
            tabControl2.SelectedIndexChanged += (s, e) =>
            {
                Acfrm13.frm3DisableCpyPstMenu();
                Acfrm13.frm3UpperTabChanged(tabControl2.SelectedTab.Text);
                if (tabControl2.SelectedIndex == 0) Acfrm13.frm3UpdateModule();
                else if (tabControl2.SelectedIndex == 1) Acfrm13.frm3UpdateBox();
            };
        }

        public void ClearParamRows(bool box)
        {
            (box ? dgvBox : dgvMod).Rows.Clear();
        }

        public void AddParamRow(bool box, byte item, byte ch, string label, string value)
        {
            // Guards the row add so that no change event raised while the row is built counts as
            // an edit.
            filling = true;
            DataGridView g = box ? dgvBox : dgvMod;
            int r = g.Rows.Add(label, value);
            g.Rows[r].Tag = new byte[] { item, ch };
            // Info rows (item 255) cannot be edited.
            g.Rows[r].ReadOnly = item == ITEM_INFO;
            filling = false;
        }

        static bool IsBoxItem(byte item)
        {
            // Decides the grid by enum range: only items lying between these two enum values are
            // looked up in dgvBox.
            return item >= (byte)CHANGED_PNL_ITEM_E.CHG_PNL_BOX_BOX_RT_CH && item <= (byte)CHANGED_PNL_ITEM_E.BOX_ONLINE_CH_NAME;
        }

        DataGridViewRow ParamRow(byte item, byte ch)
        {
            // Linear search by key; returns null when no row matches, and callers skip in that
            // case.
            return (IsBoxItem(item) ? dgvBox : dgvMod).Rows.Cast<DataGridViewRow>()
                .FirstOrDefault(r => ((byte[])r.Tag)[0] == item && ((byte[])r.Tag)[1] == ch);
        }

        public void ChangeBackColor(byte item, byte ch, bool changed)
        {
            // The unit name lives in the txtName boxes rather than the grid, and only channels 0
            // to 15 have one.
            if (item == (byte)CHANGED_PNL_ITEM_E.CHG_PNL_UNIT_NAME)
            {
                if (ch < 16) txtName[ch].BackColor = changed ? Color.Yellow : Color.Empty;
                return;
            }
            DataGridViewRow r = ParamRow(item, ch);
            if (r != null) r.Cells[1].Style.BackColor = changed ? Color.Yellow : Color.Empty;
        }

        void SetParamText(byte item, byte ch, string text)
        {
            DataGridViewRow r = ParamRow(item, ch);
            if (r == null) return;
            filling = true;
            r.Cells[1].Value = text;
            filling = false;
        }

        public void SetTxtModNam(byte ch, string name)
        {
            SetParamText((byte)CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CHNAME, ch, name);
        }

        //Name の添字 n: 0, 1 はボックス ch, 2 以降はオンライン ch n-2
        void SetBoxNameText(int n, string name)
        {
            // For example, n = 3 writes online channel 1, while n = 1 writes box channel 1.
            if (n < 2) SetParamText((byte)CHANGED_PNL_ITEM_E.CHG_PNL_BOX_CH_NAME, (byte)n, name);
            else SetParamText((byte)CHANGED_PNL_ITEM_E.BOX_ONLINE_CH_NAME, (byte)(n - 2), name);
        }

        public void SetTxtBoxAnm(byte ch, string name)
        {
            SetBoxNameText(ch, name);
        }

        public void SetTxtBoxInm(byte ch, string name)
        {
            // Shifted by one, so ch 0 becomes box channel 1 and ch 1 becomes online channel 0.
            SetBoxNameText(ch + 1, name);
        }

        void CellEdited(DataGridView g, int row)
        {
            byte[] k = (byte[])g.Rows[row].Tag;
            // Names use the raw text; the numeric items below run only when the text parses as an
            // int.
            string text = Convert.ToString(g.Rows[row].Cells[1].Value);
            int v;
            bool isNum = int.TryParse(text, out v);
            byte ch = k[1];
            if (isNum && k[0] == ITEM_LOOPBACK) Acfrm13.frm3RecordVsbp(v);
            // Changing any box-order cell re-reads every order row into odr at index ch (so ch
            // must be 0 to 3). For example, values 2, 0, 1, 3 give odr {2, 0, 1, 3}. The order is
            // sent only when every row parses as a byte.
            if (isNum && k[0] == ITEM_BOX_ORDER)
            {
                byte[] odr = new byte[4];
                bool all = true;
                foreach (DataGridViewRow r in g.Rows.Cast<DataGridViewRow>().Where(x => ((byte[])x.Tag)[0] == ITEM_BOX_ORDER))
                    all &= byte.TryParse(Convert.ToString(r.Cells[1].Value), out odr[((byte[])r.Tag)[1]]);
                if (all) Acfrm13.frm3UpdateBoxOrder(odr);
            }
            switch ((CHANGED_PNL_ITEM_E)k[0])
            {
                case CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CHNAME: Acfrm13.frm3ChangingModChName(ch, text); break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_BOX_CH_NAME: Acfrm13.frm3ChangingBoxChName(ch, text, true); break;
                case CHANGED_PNL_ITEM_E.BOX_ONLINE_CH_NAME: Acfrm13.frm3ChangingBoxChName(ch, text, false); break;
            }
            if (!isNum) return;
            switch ((CHANGED_PNL_ITEM_E)k[0])
            {
                case CHANGED_PNL_ITEM_E.CHG_PNL_MOD_RT_CH: Acfrm13.frm3ChangingModRouting(ch, v); break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_MOD_LS_RT_CH: Acfrm13.frm3ChangingModLsnRouting(ch, v); break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_MOD_GRP_CH: Acfrm13.frm3ChangingModGroup(ch, v); break;
                // The check v == (byte)v keeps only 0 to 255: 300 casts to 44 and -1 casts to 255,
                // so both are dropped.
                case CHANGED_PNL_ITEM_E.CHG_PNL_MOD_GAIN: if (v == (byte)v) Acfrm13.frm3ChangingModGain(ch, (byte)v); break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CPGAIN: if (v == (byte)v) Acfrm13.frm3ChangingModCpGain(ch, (byte)v); break;
                // The third argument tells the three box routing kinds apart: 0 for box-to-box, 1
                // for box, 2 for online.
                case CHANGED_PNL_ITEM_E.CHG_PNL_BOX_BOX_RT_CH: Acfrm13.frm3ChangingBoxRouting(ch, v, 0); break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_BOX_RT_CH: Acfrm13.frm3ChangingBoxRouting(ch, v, 1); break;
                case CHANGED_PNL_ITEM_E.BOX_ONLINE_RT_CH: Acfrm13.frm3ChangingBoxRouting(ch, v, 2); break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_BOX_LS_RT_CH: Acfrm13.frm3ChangingBoxLsnRouting(ch, v); break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_BOX_GRP_CH: Acfrm13.frm3ChangingBoxGroup(ch, v, true); break;
                case CHANGED_PNL_ITEM_E.BOX_ONLINE_GRP_CH: Acfrm13.frm3ChangingBoxGroup(ch, v, false); break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_BOX_GAIN: if (v == (byte)v) Acfrm13.frm3ChangingBoxGain(ch, (byte)v); break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_BOX_CPGAIN: if (v == (byte)v) Acfrm13.frm3ChangingBoxCpGain(ch, (byte)v); break;
            }
        }

        void Apply(bool box)
        {
            // Does nothing while busy; otherwise it wraps the push in start (0, 0) and end (0, 2)
            // calls, then reloads the tab.
            if (Acfrm13.frm3ChkBusy2(true)) return;
            Acfrm13.frm3ApplyStaEnd(0, 0);
            if (box) Acfrm13.frm3ApplyPushedBox();
            else Acfrm13.frm3ApplyPushedMod();
            Acfrm13.frm3ApplyStaEnd(0, 2);
            if (box) Acfrm13.frm3UpdateBox();
            else Acfrm13.frm3UpdateModule();
        }

        //選ばれている行のキーで操作 (機器と通信中は何もしない)
        void ModControl(Action<byte[]> act)
        {
            // Does nothing when no row is selected or the busy check returns true.
            if (dgvMod.CurrentRow != null && !Acfrm13.frm3ChkBusy2(true)) act((byte[])dgvMod.CurrentRow.Tag);
        }

        void BoxControl(Action<byte[]> act)
        {
            if (dgvBox.CurrentRow != null && !Acfrm13.frm3ChkBusy2(true)) act((byte[])dgvBox.CurrentRow.Tag);
        }

        //選ばれている行の補足: リッスンの入力元, グループのメンバー数
        void RowInfo(bool box)
        {
            DataGridView g = box ? dgvBox : dgvMod;
            Label info = box ? lblBoxInfo : lblModInfo;
            // Cleared first, so rows of other items leave the label empty.
            info.Text = "";
            if (g.CurrentRow == null || g.CurrentRow.Tag == null) return;
            byte[] k = (byte[])g.CurrentRow.Tag;
            switch ((CHANGED_PNL_ITEM_E)k[0])
            {
                case CHANGED_PNL_ITEM_E.CHG_PNL_MOD_LS_RT_CH:
                case CHANGED_PNL_ITEM_E.CHG_PNL_BOX_LS_RT_CH:
                    string[] src = new string[128];
                    // n counts 8-channel groups, and 255 means no list; a source is shown only for
                    // ch below n*8. For example, n = 2 covers ch 0 to 15.
                    byte n = Acfrm13.frm3GetSrcChStrs(box ? "Box" : "I/O Module", src);
                    if (n != 255 && k[1] < n * 8) info.Text = "Source: " + src[k[1]];
                    break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_MOD_GRP_CH:
                    info.Text = "Group members: " + Acfrm13.frm3GetSeldModGrpMemList(k[1]);
                    break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_BOX_GRP_CH:
                case CHANGED_PNL_ITEM_E.BOX_ONLINE_GRP_CH:
                    // Online group channels are offset by 2, the same indexing SetBoxNameText
                    // uses, so online ch 0 asks for member list 2.
                    byte bc = (byte)(k[0] == (byte)CHANGED_PNL_ITEM_E.CHG_PNL_BOX_GRP_CH ? k[1] : k[1] + 2);
                    info.Text = "Group members: " + Acfrm13.frm3GetSeldBoxGrpMemList(bc);
                    break;
            }
        }

        //選ばれている行のインターカム ch のリッスン設定をコピー, または別の ch へ貼り付け (CP ゲインは Pref > Copy CP Gain のとき)
        void CopyPasteCh(bool paste)
        {
            bool box = tabControl2.SelectedIndex == 1;
            DataGridView g = box ? dgvBox : dgvMod;
            if (g.CurrentRow == null) return;
            byte[] k = (byte[])g.CurrentRow.Tag;
            CHANGED_PNL_ITEM_E it = (CHANGED_PNL_ITEM_E)k[0];
            // Finds the intercom channel ic from the selected row. Listen rows and module CP gain
            // rows come in groups of 8 per channel, box CP gain rows in groups of 9, and routing
            // rows map directly. Any other item returns.
            int ic = it == CHANGED_PNL_ITEM_E.CHG_PNL_MOD_LS_RT_CH || it == CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CPGAIN || it == CHANGED_PNL_ITEM_E.CHG_PNL_BOX_LS_RT_CH ? k[1] / 8
                : it == CHANGED_PNL_ITEM_E.CHG_PNL_BOX_CPGAIN ? k[1] / 9 : it == CHANGED_PNL_ITEM_E.CHG_PNL_MOD_RT_CH || it == CHANGED_PNL_ITEM_E.CHG_PNL_BOX_RT_CH ? k[1] : -1;
            if (ic < 0) return;
            byte ls = (byte)(box ? CHANGED_PNL_ITEM_E.CHG_PNL_BOX_LS_RT_CH : CHANGED_PNL_ITEM_E.CHG_PNL_MOD_LS_RT_CH);
            byte cp = (byte)(box ? CHANGED_PNL_ITEM_E.CHG_PNL_BOX_CPGAIN : CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CPGAIN);
            for (int j = 1; j <= 8; j++)
            {
                // Box CP gain skips the first row of each group of 9. For ic = 2, box listen
                // channels are 16 to 23 and CP channels 19 to 26; for a module, both run 16 to 23.
                byte lsCh = (byte)(ic * 8 + j - 1), cpCh = (byte)(box ? ic * 9 + j : ic * 8 + j - 1);
                DataGridViewRow rl = ParamRow(ls, lsCh), rc = ParamRow(cp, cpCh);
                // A missing row stops the loop; during a paste, channels before it are already
                // written and sent.
                if (rl == null || rc == null) return;
                if (!paste)
                {
                    // The copy starts fresh arrays, and a parse failure leaves them partly filled
                    // but disables paste.
                    if (j == 1) { clipRt = new int[9]; clipCp = new int[9]; }
                    if (!int.TryParse(Convert.ToString(rl.Cells[1].Value), out clipRt[j]) || !int.TryParse(Convert.ToString(rc.Cells[1].Value), out clipCp[j]))
                    {
                        mnuChPaste.Enabled = false;
                        return;
                    }
                    continue;
                }
                // Paste writes the cell under the filling guard, so it sends the change itself
                // rather than through CellEdited.
                SetParamText(ls, lsCh, clipRt[j].ToString());
                if (box) Acfrm13.frm3ChangingBoxLsnRouting(lsCh, clipRt[j]);
                else Acfrm13.frm3ChangingModLsnRouting(lsCh, clipRt[j]);
                // CP gain is pasted only when frm3GetCpCpgStatus returns true; otherwise only
                // listen routing is restored.
                if (!Acfrm13.frm3GetCpCpgStatus()) continue;
                SetParamText(cp, cpCh, clipCp[j].ToString());
                if (box) Acfrm13.frm3ChangingBoxCpGain(cpCh, (byte)clipCp[j]);
                else Acfrm13.frm3ChangingModCpGain(cpCh, (byte)clipCp[j]);
            }
            if (!paste) mnuChPaste.Enabled = true;
        }

        //選んだボックスのリモート ON/OFF (ホストのパネル番号で)
        void ToggleRemote()
        {
            // 255 stays when nothing is selected. Boxes are numbered from 20, so selection 31 is
            // matched against a box ID of "B" on each of the four panels, and every matching panel
            // is clicked.
            byte sltbx = 255, typ = 0;
            Acfrm13.frm3GetSeldDeviceInfo(ref sltbx, ref typ);
            if (sltbx < 20 || sltbx == 255) return;
            for (byte p = 0; p < 4; p++)
                if (Acfrm13.frm3GetBoxId(p) == (sltbx - 20).ToString("X1")) Acfrm13.frm3ClickBtnAppBx(p);
        }

        //ゲイン / CP ゲインの行で ±1 dB (dir 1 = 下げる)
        static void Step(byte[] k, int dir)
        {
            // Packs the channel above a direction bit: ch 5 stepping down gives 5 << 1 | 1 = 11.
            // Channels must be below 128 to fit in the byte.
            byte cd = (byte)(k[1] << 1 | dir);
            // Rows other than the four gain items ignore the step.
            switch ((CHANGED_PNL_ITEM_E)k[0])
            {
                case CHANGED_PNL_ITEM_E.CHG_PNL_MOD_GAIN: Acfrm13.frm3Chg1dBModGain(cd); break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CPGAIN: Acfrm13.frm3Chg1dBModCpGain(cd); break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_BOX_GAIN: Acfrm13.frm3Chg1dBBoxGain(cd); break;
                case CHANGED_PNL_ITEM_E.CHG_PNL_BOX_CPGAIN: Acfrm13.frm3Chg1dBBoxCpGain(cd); break;
            }
        }
    }
}
