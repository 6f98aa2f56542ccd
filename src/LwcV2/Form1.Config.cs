/*
 * Backs the configuration window (frm3). It fills the module and box tabs from the selected unit,
 * and when Mode is nonzero it first reads the record from the device with DevRequest. Each row
 * shows the edited value (the T twin) and is colored when that value differs from the committed
 * one. Single edits such as toggles, gain steps and masked commits move the edit into the
 * committed field and write the record with WriteRecord, putting the old value back if the write
 * fails; ApplyPushed instead commits a whole module or box at once. SeldUnit, SeldSlot and
 * SeldBoxIdx hold the selection (255 = none), and IdxOfUid maps a unit ID to its list index.
 * Records are addressed by slot for modules and by 20 + box Id for boxes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace LwcV2
{
    //構成ウィンドウ (Form3) の裏側
    public partial class Form1
    {
        //出力 ch 設定のコピー / 貼り付けメニュー
        public void EnblCpyPstOutChSetteing(bool copy, bool paste)
        {
            frm3.mnuChCopy.Enabled = copy;
            frm3.mnuChPaste.Enabled = paste;
        }

        //ツリーで選んだモジュール / ボックスを Form3 のタブに
        void ShowSelectionInForm3()
        {
            // Tab index 2 is refreshed in place and is never switched away from. With no slot
            // selected (255) the tabs are left unchanged.
            if (frm3.tabControl2.SelectedIndex == 2) frm3.RefreshAppearance();
            if (SeldSlot == 255 || frm3.tabControl2.SelectedIndex == 2) return;
            // A selected box (index not 255) takes precedence over the module. If the tab already
            // shows the right page, that page is refilled directly; otherwise only the index is
            // changed.
            int tab = SeldBoxIdx != 255 ? 1 : 0;
            if (frm3.tabControl2.SelectedIndex != tab) frm3.tabControl2.SelectedIndex = tab;
            else if (tab == 1) UpdateBoxParams();
            else UpdateModParams();
        }

        //選ばれたユニット
        LwbUnit SeldLwb { get { return LWBs.Units[IdxOfUid[SeldUnit]]; } }

        //Form3 の行: 編集値を表示し, 確定値と違えば色を付ける
        void ParamRow(bool box, Form3.CHANGED_PNL_ITEM_E item, int ch, string label, object t, object cur)
        {
            // The row always shows the edited value. Equals compares the boxed objects, so t and
            // cur must have the same type: a byte and an int holding the same number count as
            // different and get colored.
            frm3.AddParamRow(box, (byte)item, (byte)ch, label, Convert.ToString(t));
            if (!Equals(t, cur)) frm3.ChangeBackColor((byte)item, (byte)ch, true);
        }

        static string OnOff(int bits, int ch)
        {
            // Shift binds tighter than &, so this reads bit ch. Example: bits 5 (binary 101) and
            // ch 2 give (5 >> 2) & 1 = 1, which shows "ON".
            return (bits >> ch & 1) != 0 ? "ON" : "OFF";
        }

        //"I/O Module" タブを選んだモジュールで埋める (オンラインは機器から読む)
        public int UpdateModParams()
        {
            // The rows are cleared first, so every early return leaves an empty tab. The method
            // returns 1 when nothing usable is selected or when a box is selected.
            frm3.ClearParamRows(false);
            if (SeldUnit == 255 || SeldSlot == 255 || SeldBoxIdx != 255 || IdxOfUid[SeldUnit] == 255) return 1;
            Module m = SeldLwb.LwbMod[SeldSlot];
            if (Mode != 0)
            {
                string[] f;
                // When online, the device record replaces the model before anything is shown. Any
                // result other than 1 is passed back unchanged, and the tab stays empty.
                int r = DevRequest("MOD " + SeldUnit + " " + SeldSlot, out f);
                if (r != 1) return r;
                LdMod(m, f);
            }
            // A table value of 4 marks intercom modules. Their routing and gain arrays hold 9
            // entries per channel: index ch*9 is the channel's own routing and ch*9+1..8 are its
            // listens. Example: ch 2 uses index 18 for routing and 19..26 for listens.
            bool ic = ConstData.IOTYPE_TBL[m.type] == 4;
            for (int ch = 0; ch < m.chnum; ch++)
            {
                string c = " " + (ch + 1);
                // Type 13 keeps two names per channel: input at ch*2 and output at ch*2+1.
                if (m.type == 13)
                {
                    ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CHNAME, ch * 2, "Name in" + c, m.nameT[ch * 2], m.name[ch * 2]);
                    ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CHNAME, ch * 2 + 1, "Name out" + c, m.nameT[ch * 2 + 1], m.name[ch * 2 + 1]);
                }
                else ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CHNAME, ch, "Name" + c, m.nameT[ch], m.name[ch]);
                if (ic) ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_RT_CH, ch, "Routing No." + c, m.intcmRtnoT[ch * 9], m.intcmRtno[ch * 9]);
                else ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_RT_CH, ch, "Routing No." + c, m.rtnoT[ch], m.rtno[ch]);
                // The Group row appears only when the array exists and covers this channel.
                if (m.grp_exslt_dir != null && ch < m.grp_exslt_dir.Length)
                    ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_GRP_CH, ch, "Group" + c, m.grp_exslt_dirT[ch], m.grp_exslt_dir[ch]);
                if (m.type == 1)
                {
                    ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_GAIN, ch, "Gain" + c, m.gain_bxiT[ch], m.gain_bxi[ch]);
                    // Item 255 is never compared, so this row is not colored. It packs the three
                    // per-channel bit flags into one text.
                    frm3.AddParamRow(false, 255, (byte)ch, "HA" + c, "+48V " + OnOff(m.ptm_emp_pow_bxt, ch) + ", Pad "
                        + OnOff(m.pad_src_trm_nob, ch) + ", Lmt " + OnOff(m.lmt_err_typ_rmt, ch));
                }
                // The form key for a listen row is ch*8+k-1 and the data index is ch*9+k. Example:
                // ch 1, k 1 gives form key 8 and data index 10.
                for (int k = 1; ic && k <= 8; k++)
                {
                    ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_LS_RT_CH, ch * 8 + k - 1, "Listen " + k + c, m.intcmRtnoT[ch * 9 + k], m.intcmRtno[ch * 9 + k]);
                    ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CPGAIN, ch * 8 + k - 1, "CP gain " + k + c, m.intcmGainT[ch * 9 + k], m.intcmGain[ch * 9 + k]);
                }
            }
            // Copy is enabled only for intercom modules. Paste stays enabled only if it already
            // was enabled and the module is intercom.
            EnblCpyPstOutChSetteing(ic, ic && frm3.mnuChPaste.Enabled);
            // Type 23 shows bit 0 of pad_src_trm_nob as SRC and lmt_err_typ_rmt as eight binary
            // digits, for example 5 gives "00000101".
            if (m.type == 23) frm3.AddParamRow(false, 255, 0, "SRC", OnOff(m.pad_src_trm_nob, 0) + ", MADI params " + Convert.ToString(m.lmt_err_typ_rmt, 2).PadLeft(8, '0'));
            // Type 22 modules also show four box-order entries and the vsbp loopback value.
            for (int i = 0; m.type == 22 && i < 4; i++) frm3.AddParamRow(false, Form3.ITEM_BOX_ORDER, (byte)i, "Box output order " + (i + 1), m.bxodr[i].ToString());
            if (m.type == 22) frm3.AddParamRow(false, Form3.ITEM_LOOPBACK, 0, "Loopback", m.vsbp.ToString());
            Acfrm13.frm3UpdateLvlCh(SeldUnit, SeldSlot, 0);
            return 1;
        }

        //"Box" タブを選んだボックスで埋める
        public int UpdateBoxParams()
        {
            // The early returns mirror UpdateModParams: the tab is cleared and 1 is returned.
            frm3.ClearParamRows(true);
            if (SeldUnit == 255 || SeldBoxIdx == 255 || IdxOfUid[SeldUnit] == 255) return 1;
            CcsBox b = SeldLwb.Boxes[SeldBoxIdx];
            if (Mode != 0)
            {
                string[] f;
                // The device is asked by box Id, not by the box's list index.
                int r = DevRequest("BOX " + SeldUnit + " " + b.Id, out f);
                if (r != 1) return r;
                LdBox(b, f);
            }
            //Name, RtNo, Grp の添字 n (0, 1 = ボックス ch, 2 以降 = オンライン ch n-2)
            Action<int, bool, bool> chRows = (n, rt, inp) =>
            {
                // Indexes 0 and 1 are the box's own channels and are labeled "M1"/"M2"; index 2
                // and up are intercom channels labeled "IC 1" and so on. Type 4 boxes use plain
                // numbers instead. The form key is n-2 for the intercom rows.
                bool bc = n < 2;
                string c = bc ? " " + (b.Type == 4 ? (n + 1).ToString() : "M" + (n + 1)) : " " + (b.Type == 4 ? (n + 1).ToString() : "IC " + (n - 1));
                ParamRow(true, bc ? Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_CH_NAME : Form3.CHANGED_PNL_ITEM_E.BOX_ONLINE_CH_NAME, bc ? n : n - 2, "Name" + c, b.NameT[n], b.Name[n]);
                if (rt) ParamRow(true, bc ? Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_BOX_RT_CH : Form3.CHANGED_PNL_ITEM_E.BOX_ONLINE_RT_CH, bc ? n : n - 2, "Routing No." + c, b.RtNoT[n], b.RtNo[n]);
                if (inp) ParamRow(true, bc ? Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_GRP_CH : Form3.CHANGED_PNL_ITEM_E.BOX_ONLINE_GRP_CH, bc ? n : n - 2, "Group" + c, b.GrpT[n], b.Grp[n]);
                // Gain is stored with an offset of 72, so the displayed dB is value − 72. Example:
                // 101 shows as 29.
                if (inp && bc) ParamRow(true, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_GAIN, n, "Gain (dB)" + c, b.GainT[n] - 72, b.Gain[n] - 72);
                if (inp && bc) frm3.AddParamRow(true, 255, (byte)n, "Pad" + c, OnOff(b.Pad, n));
            };
            Module host = SeldLwb.LwbMod[b.Slt];
            // The panel is the position of the box Id in the host's gain_bxi. This bit of
            // lmt_err_typ_rmt is the Remote flag.
            int pnl = Array.IndexOf(host.gain_bxi, b.Id);
            frm3.AddParamRow(true, Form3.ITEM_INFO, 0, "Remote", OnOff(host.lmt_err_typ_rmt, pnl) + (b.NoFdr ? "" : ", fader"));
            if (b.Type == 4)
            {
                // In ChNum, the low nibble counts input channels and the high nibble counts extra
                // channels. Rows are capped at 10, and only inputs get Group, Gain and Pad rows.
                // Example: ChNum 0x24 gives 6 rows, with n 0..3 as inputs.
                for (int n = 0; n < (b.ChNum & 0xF) + (b.ChNum >> 4) && n < 10; n++) chRows(n, true, n < (b.ChNum & 0xF));
                return 1;
            }
            // For the other box types the high nibble counts intercom channels, and the copy/paste
            // menu depends on there being at least one.
            EnblCpyPstOutChSetteing(b.ChNum >> 4 != 0, b.ChNum >> 4 != 0 && frm3.mnuChPaste.Enabled);
            // Type 1 boxes have one channel of their own, or two when Rev is nonzero.
            for (int n = 0; b.Type == 1 && n < (b.Rev != 0 ? 2 : 1); n++) chRows(n, true, true);
            // Intercom channel k uses index k+2 in Name/RtNo/Grp. In the IntCm arrays it uses a
            // 9-wide block: k*9 is talk and k*9+1..8 are listens.
            for (int k = 0; k < b.ChNum >> 4; k++)
            {
                string c = " IC " + (k + 1);
                chRows(k + 2, false, true);
                ParamRow(true, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_RT_CH, k, "Talk routing No." + c, b.IntCmRtNoT[k * 9], b.IntCmRtNo[k * 9]);
                for (int j = 1; j <= 8; j++)
                {
                    ParamRow(true, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_LS_RT_CH, k * 8 + j - 1, "Listen " + j + c, b.IntCmRtNoT[k * 9 + j], b.IntCmRtNo[k * 9 + j]);
                    ParamRow(true, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_CPGAIN, k * 9 + j, "CP gain " + j + c, b.IntCmGainT[k * 9 + j], b.IntCmGain[k * 9 + j]);
                }
            }
            return 1;
        }

        public bool ChangingModGain(byte ch, byte gain)
        {
            Module m = SeldLwb.LwbMod[SeldSlot];
            // Only the edited value changes; the committed gain stays as it is until something
            // commits it. The return value reports whether the two now differ.
            m.gain_bxiT[ch] = gain;
            bool changed = gain != m.gain_bxi[ch];
            frm3.ChangeBackColor((byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_GAIN, ch, changed);
            return changed;
        }

        //確定値をモジュール / ボックスへ送る (オフラインは何もしない)
        int SendCurrent(LwbUnit u, int sb)
        {
            // Offline (Mode 0) nothing is sent, and success (1) is reported.
            return Mode != 0 ? WriteRecord(u, sb, false) : 1;
        }

        //ゲイン ±1 dB (bit0 = 1 で下げる, 17..72) をすぐ送る
        public void Chg1dBModGain(byte chAndDir)
        {
            LwbUnit u = SeldLwb;
            Module m = u.LwbMod[SeldSlot];
            // chAndDir packs the channel above bit 0, and bit 0 = 1 means down. Example: 7 is ch
            // 3, down. The value is held within 17..72; at a limit it does not move but is still
            // sent.
            int ch = chAndDir >> 1;
            if ((chAndDir & 1) != 0 && m.gain_bxiT[ch] > 17) m.gain_bxiT[ch]--;
            else if ((chAndDir & 1) == 0 && m.gain_bxiT[ch] < 72) m.gain_bxiT[ch]++;
            // The stepped value is committed at once. If the send fails, the old committed value
            // comes back, but the edited value keeps the step.
            byte old = m.gain_bxi[ch];
            m.gain_bxi[ch] = m.gain_bxiT[ch];
            if (SendCurrent(u, SeldSlot) != 1) m.gain_bxi[ch] = old;
            // Redraws the tab, which re-reads from the device when online.
            UpdateModParams();
        }

        //keep のビットが 0 の添字だけ編集値を確定して送る
        static void CommitMasked(byte[] cur, byte[] t, Func<int, bool> send)
        {
            // t must be at least as long as cur. Indexes that send rejects keep their committed
            // value.
            for (int i = 0; i < cur.Length; i++)
                if (send(i)) cur[i] = t[i];
        }

        public void ApplyIntcmGainChgMod(LwbUnit u, byte slot, bool redraw, int keep)
        {
            Module m = u.LwbMod[slot];
            // Bit i of keep protects index i, so keep 0 commits every intercom gain.
            CommitMasked(m.intcmGain, m.intcmGainT, i => (keep >> i & 1) == 0);
            SendCurrent(u, slot);
            if (redraw) UpdateModParams();
        }

        public void ApplyMicGainChgBox(LwbUnit u, CcsBox b, bool redraw, byte keep)
        {
            // Only the first 8 gains can be committed; higher indexes are always kept.
            CommitMasked(b.Gain, b.GainT, i => i < 8 && (keep >> i & 1) == 0);
            // Box records are written at 20 + Id.
            SendCurrent(u, 20 + b.Id);
            if (redraw) UpdateBoxParams();
        }

        public void ApplyIntcmGainChgBox(LwbUnit u, CcsBox b, bool redraw, int[] keep)
        {
            // keep supplies 16 bits per element: index i uses bit i%16 of keep[i/16]. Example: i
            // 20 uses keep[1] bit 4.
            CommitMasked(b.IntCmGain, b.IntCmGainT, i => (keep[i >> 4] >> (i & 15) & 1) == 0);
            SendCurrent(u, 20 + b.Id);
            if (redraw) UpdateBoxParams();
        }

        //ビットを切り替えて送る. 送れなければ戻す
        int ToggleAndSend(LwbUnit u, int sb, Action toggle)
        {
            // Every toggle passed in is an XOR, so calling it a second time restores the previous
            // value.
            toggle();
            int r = SendCurrent(u, sb);
            if (r != 1) toggle();
            return r;
        }

        //param 0: +48V, 1: Pad, 2: リミッタ
        public int ContMicParamMod(byte param, LwbUnit u, byte slot, byte ch)
        {
            Module m = u.LwbMod[slot];
            return ToggleAndSend(u, slot, () =>
            {
                // Each branch sets the committed field and its edit twin together. Example: ch 2
                // flips bit 4 (1 << 2). Param 2's twin is lmt_err_typT.
                if (param == 0) m.ptm_emp_pow_bxt = m.ptm_emp_pow_bxtT = (byte)(m.ptm_emp_pow_bxt ^ 1 << ch);
                else if (param == 1) m.pad_src_trm_nob = m.pad_src_trm_nobT = (byte)(m.pad_src_trm_nob ^ 1 << ch);
                else m.lmt_err_typ_rmt = m.lmt_err_typT = (byte)(m.lmt_err_typ_rmt ^ 1 << ch);
            });
        }

        public int ContMicParamBox(LwbUnit u, CcsBox b, byte ch, byte param)
        {
            // param is not used; only the Pad bit of ch is flipped.
            return ToggleAndSend(u, 20 + b.Id, () => b.Pad ^= (byte)(1 << ch));
        }

        public void UpdateMicParamMod(byte uidx, byte slot, byte param, bool x, byte[] chBits)
        {
            // The arguments are ignored; the whole module tab is redrawn.
            UpdateModParams();
        }

        public void UpdateParamDisplay_BOX(LwbUnit u, CcsBox b, byte param, int x, int y)
        {
            // The arguments are ignored; the whole box tab is redrawn.
            UpdateBoxParams();
        }

        //SRC: pad_src_trm_nob のビット param
        public int ExecuteChgSrcMod(LwbUnit u, byte slot, byte param)
        {
            Module m = u.LwbMod[slot];
            // Here param is a bit index of pad_src_trm_nob.
            return ToggleAndSend(u, slot, () => m.pad_src_trm_nob = m.pad_src_trm_nobT = (byte)(m.pad_src_trm_nob ^ 1 << param));
        }

        //MADI: 8 = SRC (pad_src_trm_nob ビット 0), 0..7 = lmt_err_typ_rmt のビット
        public int ExecuteChgMADI_Params(LwbUnit u, byte slot, byte param)
        {
            // MADI bits 0..7 reuse the limiter path (param 2 = lmt_err_typ_rmt), so they are
            // toggled and reverted the same way.
            return param == 8 ? ExecuteChgSrcMod(u, slot, 0)
                : ContMicParamMod(2, u, slot, param);
        }

        public void UpdateSrcMod(byte uidx, byte slot)
        {
            // The arguments are ignored; the module tab is redrawn.
            UpdateModParams();
        }

        public void UpdateMADI_Params(byte uidx, byte slot, byte param)
        {
            // The arguments are ignored; the module tab is redrawn.
            UpdateModParams();
        }

        //編集値を確定 (オンラインは機器へ送り応答を確定値に)
        void ApplyPushed(LwbUnit u, int sb, Action fromT, Action toT)
        {
            // Online, the whole record is written. If the unit rejects it, nothing is committed
            // and a warning is logged. On success, toT copies the accepted committed values back
            // into the edit copies. Offline, fromT commits the edit copies instead.
            if (Mode != 0)
            {
                if (WriteRecord(u, sb, true, true) != 1)
                {
                    frm4.AddStatusComment("The settings were not accepted by the unit.", 17, "OrangeRed", false);
                    return;
                }
                toT();
            }
            else fromT();
            // The routing and group lists are rebuilt because committed routing or group numbers
            // may have changed. cnt is not used afterwards.
            int cnt = 0;
            RestructRoutingList(LWBs, false, false);
            RestructRtGrpUserList(LWBs, false, false, ref cnt);
            UpdateRoutingListView(false);
            UpdateChannelList(false, false);
        }

        public void ApplyPushedMod()
        {
            Module m = SeldLwb.LwbMod[SeldSlot];
            ApplyPushed(SeldLwb, SeldSlot, () =>
            {
                CopyArr(m.rtnoT, m.rtno); CopyArr(m.gain_bxiT, m.gain_bxi); CopyArr(m.intcmGainT, m.intcmGain);
                CopyArr(m.intcmRtnoT, m.intcmRtno); CopyArr(m.grp_exslt_dirT, m.grp_exslt_dir); CopyArr(m.nameT, m.name);
                m.ptm_emp_pow_bxt = m.ptm_emp_pow_bxtT; m.pad_src_trm_nob = m.pad_src_trm_nobT; m.lmt_err_typ_rmt = m.lmt_err_typT;
            }, () => SetModuleT(m));
        }

        public void ApplyPushedBox()
        {
            CcsBox b = SeldLwb.Boxes[SeldBoxIdx];
            ApplyPushed(SeldLwb, 20 + b.Id, () =>
            {
                CopyArr(b.NameT, b.Name); CopyArr(b.RtNoT, b.RtNo); CopyArr(b.GrpT, b.Grp);
                CopyArr(b.IntCmRtNoT, b.IntCmRtNo); CopyArr(b.GainT, b.Gain); CopyArr(b.IntCmGainT, b.IntCmGain);
            }, () => SetBoxT(b));
        }

        //ch のグループのメンバー数 (グループなし 0)
        public byte GetSeldModGrpMemList(byte ch)
        {
            byte[] g = SeldLwb.LwbMod[SeldSlot].grp_exslt_dir;
            // A group of 0 means no group, and a channel outside the array also gives 0.
            return g == null || ch >= g.Length || g[ch] == 0 ? (byte)0 : RtGrpLst.NumOfMemberOfTheGroup(g[ch]);
        }

        public byte GetSeldBoxGrpMemList(byte ch)
        {
            byte g = SeldLwb.Boxes[SeldBoxIdx].Grp[ch];
            return g == 0 ? (byte)0 : RtGrpLst.NumOfMemberOfTheGroup(g);
        }

        public void RecordVsbp(int vsbp)
        {
            SeldLwb.LwbMod[SeldSlot].vsbp = vsbp;
        }

        //HA / リモートの表示を機器から読み直す
        public int RefreshMicRemoteDisp()
        {
            // The tab matching the selection is refilled; both refreshers re-read from the device
            // when online.
            return SeldBoxIdx != 255 ? UpdateBoxParams() : UpdateModParams();
        }

        //ボックスのスイッチ / フェーダー状態を読み直す (ホストモジュールとボックス)
        public int UpdateBoxSwFdrStatus(LwbUnit u)
        {
            string[] f;
            int r;
            // Online only. Only type 22 (box host) modules are re-read. The first failure returns
            // its code, so later records stay unread.
            for (int s = 0; s < u.Nos && Mode != 0; s++)
            {
                if (u.LwbMod[s].type != 22) continue;
                if ((r = DevRequest("MOD " + u.Id + " " + s, out f)) != 1) return r;
                LdMod(u.LwbMod[s], f);
            }
            foreach (CcsBox b in u.Boxes.Where(x => Mode != 0))
            {
                // Every box of the unit is re-read next, stopping at the first failed request.
                if ((r = DevRequest("BOX " + u.Id + " " + b.Id, out f)) != 1) return r;
                LdBox(b, f);
            }
            // Only the box tab is redrawn, and only when a box is selected.
            if (SeldBoxIdx != 255) UpdateBoxParams();
            return 1;
        }

        //ボックスのリモート ON/OFF: ボックス bxi のパネルのビット (lmt_err_typ_rmt)
        public int cmdGpiParamCont(byte uid, byte slot, byte bxi, byte p4, byte kind, byte onOff)
        {
            LwbUnit u = LWBs.Units[IdxOfUid[uid]];
            Module m = u.LwbMod[slot];
            // The panel is found by locating bxi in the host's gain_bxi. An unknown box returns 0
            // without sending anything. p4 and kind are not used.
            int pnl = Array.IndexOf(m.gain_bxi, bxi);
            if (pnl < 0) return 0;
            byte old = m.lmt_err_typ_rmt;
            // SetBit sets or clears the panel's bit according to onOff. The previous byte is
            // restored if the send fails.
            m.lmt_err_typ_rmt = m.lmt_err_typT = SetBit(m.lmt_err_typ_rmt, pnl, onOff != 0);
            int r = SendCurrent(u, slot);
            if (r != 1) m.lmt_err_typ_rmt = m.lmt_err_typT = old;
            return r;
        }

        //ユニットの絵: 画像が無いので空白
        public void UpdateLwbPicture()
        {
            // A blank bitmap the size of the picture box is created only once.
            if (frm3.picApp.Image == null) frm3.picApp.Image = new Bitmap(frm3.picApp.Width, frm3.picApp.Height);
        }

        public void CopyLwbImg2ClipBoard()
        {
            Bitmap bmp = new Bitmap(frm3.pnlApp.Width, frm3.pnlApp.Height);
            // Renders the panel, including its child controls, into the bitmap before it is put on
            // the clipboard.
            frm3.pnlApp.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
            Clipboard.SetImage(bmp);
        }

        bool dispShown;
        //p が表示中なら消して true (表示切り替えの2回目)
        public bool ClearMonitorLabel(disp_param p, bool b)
        {
            // Returns true only when the same display p is requested again while it is shown, so a
            // second request turns the labels off. KEEP_CURRENT_DISP never clears. b is not used.
            if (p == disp_param.KEEP_CURRENT_DISP || p != dispParam || !dispShown) return false;
            // Hides both label sets: the unit picture's (false) and the box panels' (true).
            frm3.MonAppLblVisi(false, 255, false);
            frm3.MonAppLblVisi(true, 255, false);
            dispShown = false;
            return true;
        }

        static string RtText(int rt)
        {
            // Routing number 0 means no routing and shows as empty.
            return rt == 0 ? "" : rt.ToString();
        }

        static string GrpText(byte[] grp, int ch)
        {
            // Example: group 3 gives "L3". A missing array, an out-of-range channel or 0 gives "".
            return grp != null && ch < grp.Length && grp[ch] != 0 ? "L" + grp[ch] : "";
        }

        //ユニットの絵の ch ラベル: ルーティング番号またはグループ (ラベル = スロット * spt + ch)
        public void ShowParamsOnLwbImg(LwbUnit u, disp_param p, bool update)
        {
            // LWB-64 units get 8 labels per slot and other units get 4. The label index is s*spt +
            // c, so slot 2 ch 5 on an LWB-64 is label 21. Channels beyond spt are not shown.
            int spt = u.Type == "LWB-64" ? 8 : 4;
            frm3.AppSpt = spt;
            frm3.MonAppLblVisi(false, 255, false);
            for (int s = 0; s < u.Nos; s++)
            {
                Module m = u.LwbMod[s];
                byte io = ConstData.IOTYPE_TBL[m.type];
                for (int c = 0; io != 0 && c < m.chnum && c < spt; c++)
                {
                    // IO types 1 and 4 are all inputs, and type 3 treats its first half as inputs.
                    // Group text is shown only for inputs. IO type 0 shows nothing.
                    bool input = io == 1 || io == 4 || (io == 3 && c < m.chnum / 2);
                    // Intercom modules (4) show their own talk routing from index c*9.
                    string t = p == disp_param.DISP_PARAM_LINE_SELECTOR ? (input ? GrpText(m.grp_exslt_dir, c) : "")
                        : RtText(io == 4 ? m.intcmRtno[c * 9] : m.rtno[c]);
                    frm3.SetAppLblText(false, (byte)(s * spt + c), t);
                }
            }
            dispShown = true;
        }

        //選んだホストのボックスパネル (ラベル = パネル * 9 + ch)
        public void ShowParamsOnBoxImg(LwbUnit u, disp_param p, bool update)
        {
            // The host is the module at SeldSlot; its gain_bxi lists the box Id for each of its 4
            // panels.
            Module host = u.LwbMod[SeldSlot];
            frm3.MonAppLblVisi(true, 255, false);
            // Each panel has 9 labels, with index pnl*9 + i. Panels that have no box are skipped.
            for (int pnl = 0; pnl < 4; pnl++)
            {
                CcsBox b = u.Boxes.Find(x => x.Id == host.gain_bxi[pnl]);
                if (b == null) continue;
                int ic = b.ChNum >> 4;
                for (int i = 0; i < 9; i++)
                {
                    int rt;
                    byte g = 0;
                    // For Type 4 and above, labels run over own then extra channels from RtNo/Grp.
                    // For Type 1, labels 0–1 are own channels and 2 and up take the intercom talk
                    // routing at (i-2)*9. For other types, label 0 is unused and i ≥ 1 takes talk
                    // routing at (i-1)*9.
                    if (b.Type >= 4) { if (i >= (b.ChNum & 0xF) + ic) continue; rt = b.RtNo[i]; g = b.Grp[i]; }
                    else if (b.Type == 1) { if (i > 1 && i - 2 >= ic) continue; rt = i > 1 ? b.IntCmRtNo[(i - 2) * 9] : b.RtNo[i]; g = b.Grp[i]; }
                    else { if (i == 0 || i - 1 >= ic) continue; rt = b.IntCmRtNo[(i - 1) * 9]; g = b.Grp[i + 1]; }
                    frm3.SetAppLblText(true, (byte)(pnl * 9 + i), p == disp_param.DISP_PARAM_LINE_SELECTOR ? (g != 0 ? "L" + g : "") : RtText(rt));
                }
            }
        }

        //ツールチップ: ルーティング番号の入力 (srcOnly でなければ出力も). "" なし
        public string strRtLst4Tip(int rtno, bool srcOnly)
        {
            // Valid routing numbers are 1..256. 0 gives "" and any other out-of-range value gives
            // "err".
            if (rtno < 1 || rtno > 256) return rtno == 0 ? "" : "err";
            Routing rt = RtLst.Rtgs[rtno - 1];
            // Unit IDs are shown one-based, so Uid 0 appears as "Unit Id: 1".
            Func<ChItem, string> txt = c => InSqar("Unit Id: " + (c.Uid + 1)) + InSqar(c.SltBxText) + InSqar("Ch: " + c.ChText) + " " + c.Name;
            ChItem src = ItemOf(rt.Src, true);
            string s = "Routing No. " + rtno + (rt.Name != "" ? " " + rt.Name : "") + (src != null ? "\r\n" + txt(src) : "");
            // srcOnly returns only the source line, without the routing header. When there is no
            // source it returns a fixed text.
            if (srcOnly) return src != null ? txt(src) : ConstData.TextForFrm3[22];
            // Each resolvable destination is added on its own "-> " line; unresolved ones are
            // skipped.
            foreach (RtCh d in rt.Dsn)
            {
                ChItem c = ItemOf(d, false);
                if (c != null) s += "\r\n-> " + txt(c);
            }
            return s;
        }

        //ツールチップ: グループのメンバー
        public string strGrpLst4Tip(byte grp)
        {
            // Only groups 1..12 exist; anything else returns "".
            if (grp < 1 || grp > 12) return "";
            RtGroup g = RtGrpLst.Grps[grp - 1];
            string s = "Group L" + grp;
            for (int i = 0; i < g.NumOfmem; i++)
            {
                GrpMem m = g.Member[i];
                // Members whose unit is not in the list (IdxOfUid 255) are skipped.
                ChItem c = IdxOfUid[m.uid] == 255 ? null : ItemAt(m.uid, m.slot, m.ch, 0, true);
                if (c != null) s += "\r\n" + InSqar("Unit Id: " + (m.uid + 1)) + InSqar(c.SltBxText) + InSqar("Ch: " + c.ChText) + " " + c.Name;
            }
            return s;
        }

        //sysParams_tmp の時計設定を送る (オフラインは写すだけ). fsUpdated = 1: Fs が変わった
        public int SetTmpClkSettingsActually(bool loop, bool x, ref byte fsUpdated)
        {
            // The old Fs is kept so that fsUpdated can be derived after the change.
            byte fs = sysParams.Fs;
            if (Mode != 0)
            {
                string[] f;
                // WSYS sends the pending clock values together with the current level thresholds.
                // Reply fields 3..5 become the committed values.
                int r = DevRequest(string.Join(" ", "WSYS", sysParams_tmp.ClkMstrUnit, sysParams_tmp.ClkSrc, sysParams_tmp.Fs, ListStr(sysParams.LvlThr)), out f);
                if (r != 1) return r;
                sysParams.ClkMstrUnit = byte.Parse(f[3]);
                sysParams.ClkSrc = byte.Parse(f[4]);
                sysParams.Fs = byte.Parse(f[5]);
            }
            else
            {
                sysParams.ClkMstrUnit = sysParams_tmp.ClkMstrUnit;
                sysParams.ClkSrc = sysParams_tmp.ClkSrc;
                sysParams.Fs = sysParams_tmp.Fs;
            }
            // Example: Fs going from 0 to 1 sets fsUpdated to 1; an unchanged Fs sets it to 0.
            fsUpdated = (byte)(fs != sysParams.Fs ? 1 : 0);
            return 1;
        }

        //ユニットの値を変える (オンラインは WUNIT で). set はモデルへ直接
        int SetUnit(LwbUnit u, int field, object value, Action set)
        {
            // Online, set is not called; the model changes only through whatever SetUnitField
            // does.
            if (Mode != 0) return SetUnitField(u, field, value);
            set();
            return 1;
        }

        //uid 255: 書式 fmt を target (ファーム 330 未満はユニット番号, それ以外は ID ビット, 0 = 全部) へ.
        //uid < 16: そのユニットをシリアルポートのユニットに, 238: なし
        public int cmdSetSerialFormat(byte fmt, byte uid, int target)
        {
            // Below firmware 330, target is a list index; otherwise it is a bit mask of unit IDs.
            bool byIdx = FirmwareVersion(255, sysParams.PcConnectedUnit) < 330;
            for (int i = 0; i < LWBs.uNum; i++)
            {
                LwbUnit u = LWBs.Units[i];
                byte ser;
                // In uid mode, bit 0 of Serial marks the serial-port unit: it is set on the unit
                // with that Id and cleared on all others, so 238 clears every unit. In format mode
                // the high nibble becomes fmt. Example: Serial 0x21 with fmt 3 gives 0x31.
                if (uid != 255) ser = (byte)(u.Serial & ~1 | (u.Id == uid ? 1 : 0));
                else if (byIdx ? i == target : target == 0 || (target >> u.Id & 1) != 0) ser = (byte)(fmt << 4 | u.Serial & 0x0F);
                else continue;
                // Units whose value would not change are not sent.
                if (ser == u.Serial) continue;
                int r = SetUnit(u, 10, ser, () => u.Serial = ser);
                if (r != 1) return r;
            }
            return 1;
        }

        //編集されたユニット名を確定 (target: ID のビット, 65535 = 全部)
        public int ExecuteChangeUnitName(int target, ref bool unChg)
        {
            foreach (LwbUnit u in LWBs.Units)
            {
                // Skips units outside the target bits and units whose edited name equals the
                // committed one. 65535 covers IDs 0..15.
                if ((target >> u.Id & 1) == 0 || u.NameT == u.Name) continue;
                // The name goes out as field 16 with a leading "=" after Enc.
                int r = SetUnit(u, 16, "=" + Enc(u.NameT), () => u.Name = u.NameT);
                if (r != 1) return r;
                // The edit copy is re-synced to the committed name, and the tree, mic form and
                // unit list are updated to match.
                u.NameT = u.Name;
                unChg = true;
                frmMic.ChgUnitName(u.Id, u.Name);
                lwbTreeUnit[IdxOfUid[u.Id]].Text = "ID " + (u.Id + 1) + ": " + u.Name;
                SetUnitListOfFrm3();
                set_changed = true;
            }
            return 1;
        }

        public int cmdWrE2Mask(byte uid, byte mask)
        {
            LwbUnit u = LWBs.Units[IdxOfUid[uid]];
            return SetUnit(u, 11, mask, () => u.E2Mask = mask);
        }

        public int cmdWrKeyLock(byte on, int uidBits)
        {
            foreach (LwbUnit u in LWBs.Units.Where(x => (uidBits >> x.Id & 1) != 0))
            {
                // A local copy is captured for the lambda.
                LwbUnit unit = u;
                int r = SetUnit(u, 9, on, () => unit.Lock = on != 0);
                if (r != 1) return r;
            }
            return 1;
        }

        //target (ID, 16 以上は全ユニット) のモジュールとボックスを変えて (確定値と編集値), オンラインは変わった記録を送る
        int ChangeRecords(byte target, Func<Module, bool> mod, Func<CcsBox, bool> box)
        {
            // Units whose Id matches target are changed, or all units when target is 16 or above.
            foreach (LwbUnit u in LWBs.Units.Where(x => target >= 16 || x.Id == target))
            {
                for (int s = 0; s < u.Nos; s++)
                    if (mod(u.LwbMod[s]) && Mode != 0 && WriteRecord(u, s, false) != 1) return -1;
                foreach (CcsBox b in u.Boxes)
                    if (box(b) && Mode != 0 && WriteRecord(u, 20 + b.Id, false) != 1) return -1;
            }
            // The routing and group lists are rebuilt from the changed model, offline as well.
            int cnt = 0;
            RestructRoutingList(LWBs, false, false);
            RestructRtGrpUserList(LWBs, false, false, ref cnt);
            return 1;
        }

        //配列を v にして変わったか
        static bool Fill<T>(T v, params T[][] arrs)
        {
            // Null arrays are skipped. Values are compared with boxed Equals, so v must have the
            // element type exactly, which is why the callers cast (byte)0.
            bool chg = false;
            foreach (T[] a in arrs.Where(x => x != null))
                for (int i = 0; i < a.Length; i++)
                    if (!Equals(a[i], v)) { a[i] = v; chg = true; }
            return chg;
        }

        public int CmdDelAllRoutings(byte target)
        {
            // The non-short-circuit | makes both Fill calls run even when the first reports a
            // change.
            return ChangeRecords(target,
                m => Fill(0, m.rtno, m.rtnoT, m.intcmRtno, m.intcmRtnoT) | Fill((byte)0, m.grp_exslt_dir, m.grp_exslt_dirT),
                b => Fill(0, b.RtNo, b.RtNoT, b.IntCmRtNo, b.IntCmRtNoT) | Fill((byte)0, b.Grp, b.GrpT));
        }

        public int CmdDelOnlyAllGrpNos()
        {
            return ChangeRecords(255, m => Fill((byte)0, m.grp_exslt_dir, m.grp_exslt_dirT), b => Fill((byte)0, b.Grp, b.GrpT));
        }

        //ch パラメーター (HA, ゲイン, CP ゲイン, パッド) を初期値に
        public int CmdInitAllChParams(byte target)
        {
            return ChangeRecords(target, m =>
            {
                // For type 1, the gains go to 72 and the three flag bytes are checked before they
                // are cleared on the next line; this order matters.
                bool chg = m.type == 1 && (Fill((byte)72, m.gain_bxi, m.gain_bxiT) | m.ptm_emp_pow_bxt != 0 | m.pad_src_trm_nob != 0 | m.lmt_err_typ_rmt != 0);
                if (m.type == 1) m.ptm_emp_pow_bxt = m.ptm_emp_pow_bxtT = m.pad_src_trm_nob = m.pad_src_trm_nobT = m.lmt_err_typ_rmt = m.lmt_err_typT = 0;
                return Fill((byte)0, m.intcmGain, m.intcmGainT) | chg;
            }, b =>
            {
                bool chg = b.Pad != 0;
                b.Pad = 0;
                // Box gains become 101, which shows as 29 dB with the 72 offset, and Pad is
                // cleared.
                return Fill((byte)101, b.Gain, b.GainT) | Fill((byte)0, b.IntCmGain, b.IntCmGainT) | chg;
            });
        }

        //ch 名を消す
        public int InitNames(byte target, string tabName)
        {
            // tabName is not used.
            return ChangeRecords(target, m => Fill("", m.name, m.nameT), b => Fill("", b.Name, b.NameT));
        }

        private void menuToolCopyLWB_Click(object sender, EventArgs e)
        {
            CopyLwbImg2ClipBoard();
        }
    }
}
