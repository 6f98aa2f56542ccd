using System;
using System.Drawing;
using System.Windows.Forms;

namespace LwcV2
{
    //構成ウィンドウ (Form3) の裏側
    public partial class Form1
    {
        public void EnblCpyPstOutChSetteing(bool a, bool b)
        {
            throw new NotImplementedException();
        }

        //ツリーで選んだモジュール / ボックスを Form3 のタブに
        void ShowSelectionInForm3()
        {
            if (SeldSlot == 255) return;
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
            frm3.AddParamRow(box, (byte)item, (byte)ch, label, Convert.ToString(t));
            if (!Equals(t, cur)) frm3.ChangeBackColor((byte)item, (byte)ch, true);
        }

        static string OnOff(int bits, int ch)
        {
            return (bits >> ch & 1) != 0 ? "ON" : "OFF";
        }

        //"I/O Module" タブを選んだモジュールで埋める (オンラインは機器から読む)
        public int UpdateModParams()
        {
            frm3.ClearParamRows(false);
            if (SeldUnit == 255 || SeldSlot == 255 || SeldBoxIdx != 255 || IdxOfUid[SeldUnit] == 255) return 1;
            Module m = SeldLwb.LwbMod[SeldSlot];
            if (Mode != 0)
            {
                string[] f;
                int r = DevRequest("MOD " + SeldUnit + " " + SeldSlot, out f);
                if (r != 1) return r;
                LdMod(m, f);
            }
            bool ic = ConstData.IOTYPE_TBL[m.type] == 4;
            for (int ch = 0; ch < m.chnum; ch++)
            {
                string c = " " + (ch + 1);
                if (m.type == 13)
                {
                    ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CHNAME, ch * 2, "Name in" + c, m.nameT[ch * 2], m.name[ch * 2]);
                    ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CHNAME, ch * 2 + 1, "Name out" + c, m.nameT[ch * 2 + 1], m.name[ch * 2 + 1]);
                }
                else ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CHNAME, ch, "Name" + c, m.nameT[ch], m.name[ch]);
                if (ic) ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_RT_CH, ch, "Routing No." + c, m.intcmRtnoT[ch * 9], m.intcmRtno[ch * 9]);
                else ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_RT_CH, ch, "Routing No." + c, m.rtnoT[ch], m.rtno[ch]);
                if (m.grp_exslt_dir != null && ch < m.grp_exslt_dir.Length)
                    ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_GRP_CH, ch, "Group" + c, m.grp_exslt_dirT[ch], m.grp_exslt_dir[ch]);
                if (m.type == 1)
                {
                    ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_GAIN, ch, "Gain" + c, m.gain_bxiT[ch], m.gain_bxi[ch]);
                    frm3.AddParamRow(false, 255, (byte)ch, "HA" + c, "+48V " + OnOff(m.ptm_emp_pow_bxt, ch) + ", Pad "
                        + OnOff(m.pad_src_trm_nob, ch) + ", Lmt " + OnOff(m.lmt_err_typ_rmt, ch));
                }
                for (int k = 1; ic && k <= 8; k++)
                {
                    ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_LS_RT_CH, ch * 8 + k - 1, "Listen " + k + c, m.intcmRtnoT[ch * 9 + k], m.intcmRtno[ch * 9 + k]);
                    ParamRow(false, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CPGAIN, ch * 8 + k - 1, "CP gain " + k + c, m.intcmGainT[ch * 9 + k], m.intcmGain[ch * 9 + k]);
                }
            }
            if (m.type == 23) frm3.AddParamRow(false, 255, 0, "SRC", OnOff(m.pad_src_trm_nob, 0));
            Acfrm13.frm3UpdateLvlCh(SeldUnit, SeldSlot, 0);
            return 1;
        }

        //"Box" タブを選んだボックスで埋める
        public int UpdateBoxParams()
        {
            frm3.ClearParamRows(true);
            if (SeldUnit == 255 || SeldBoxIdx == 255 || IdxOfUid[SeldUnit] == 255) return 1;
            CcsBox b = SeldLwb.Boxes[SeldBoxIdx];
            if (Mode != 0)
            {
                string[] f;
                int r = DevRequest("BOX " + SeldUnit + " " + b.Id, out f);
                if (r != 1) return r;
                LdBox(b, f);
            }
            //Name, RtNo, Grp の添字 n (0, 1 = ボックス ch, 2 以降 = オンライン ch n-2)
            Action<int, bool, bool> chRows = (n, rt, inp) =>
            {
                bool bc = n < 2;
                string c = " " + (n + 1);
                ParamRow(true, bc ? Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_CH_NAME : Form3.CHANGED_PNL_ITEM_E.BOX_ONLINE_CH_NAME, bc ? n : n - 2, "Name" + c, b.NameT[n], b.Name[n]);
                if (rt) ParamRow(true, bc ? Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_BOX_RT_CH : Form3.CHANGED_PNL_ITEM_E.BOX_ONLINE_RT_CH, bc ? n : n - 2, "Routing No." + c, b.RtNoT[n], b.RtNo[n]);
                if (inp) ParamRow(true, bc ? Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_GRP_CH : Form3.CHANGED_PNL_ITEM_E.BOX_ONLINE_GRP_CH, bc ? n : n - 2, "Group" + c, b.GrpT[n], b.Grp[n]);
                if (inp && bc) ParamRow(true, Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_GAIN, n, "Gain (dB)" + c, b.GainT[n] - 72, b.Gain[n] - 72);
                if (inp && bc) frm3.AddParamRow(true, 255, (byte)n, "Pad" + c, OnOff(b.Pad, n));
            };
            if (b.Type == 4)
            {
                for (int n = 0; n < (b.ChNum & 0xF) + (b.ChNum >> 4) && n < 10; n++) chRows(n, true, n < (b.ChNum & 0xF));
                return 1;
            }
            for (int n = 0; b.Type == 1 && n < (b.Rev != 0 ? 2 : 1); n++) chRows(n, true, true);
            for (int k = 0; k < b.ChNum >> 4; k++)
            {
                string c = " " + (k + 1);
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
            m.gain_bxiT[ch] = gain;
            bool changed = gain != m.gain_bxi[ch];
            frm3.ChangeBackColor((byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_GAIN, ch, changed);
            return changed;
        }

        //確定値をモジュール / ボックスへ送る (オフラインは何もしない)
        int SendCurrent(LwbUnit u, int sb)
        {
            return Mode != 0 ? WriteRecord(u, sb, false) : 1;
        }

        //ゲイン ±1 dB (bit0 = 1 で下げる, 17..72) をすぐ送る
        public void Chg1dBModGain(byte chAndDir)
        {
            LwbUnit u = SeldLwb;
            Module m = u.LwbMod[SeldSlot];
            int ch = chAndDir >> 1;
            if ((chAndDir & 1) != 0 && m.gain_bxiT[ch] > 17) m.gain_bxiT[ch]--;
            else if ((chAndDir & 1) == 0 && m.gain_bxiT[ch] < 72) m.gain_bxiT[ch]++;
            byte old = m.gain_bxi[ch];
            m.gain_bxi[ch] = m.gain_bxiT[ch];
            if (SendCurrent(u, SeldSlot) != 1) m.gain_bxi[ch] = old;
            UpdateModParams();
        }

        //keep のビットが 0 の添字だけ編集値を確定して送る
        static void CommitMasked(byte[] cur, byte[] t, Func<int, bool> send)
        {
            for (int i = 0; i < cur.Length; i++)
                if (send(i)) cur[i] = t[i];
        }

        public void ApplyIntcmGainChgMod(LwbUnit u, byte slot, bool redraw, int keep)
        {
            Module m = u.LwbMod[slot];
            CommitMasked(m.intcmGain, m.intcmGainT, i => (keep >> i & 1) == 0);
            SendCurrent(u, slot);
            if (redraw) UpdateModParams();
        }

        public void ApplyMicGainChgBox(LwbUnit u, CcsBox b, bool redraw, byte keep)
        {
            CommitMasked(b.Gain, b.GainT, i => i < 8 && (keep >> i & 1) == 0);
            SendCurrent(u, 20 + b.Id);
            if (redraw) UpdateBoxParams();
        }

        public void ApplyIntcmGainChgBox(LwbUnit u, CcsBox b, bool redraw, int[] keep)
        {
            CommitMasked(b.IntCmGain, b.IntCmGainT, i => (keep[i >> 4] >> (i & 15) & 1) == 0);
            SendCurrent(u, 20 + b.Id);
            if (redraw) UpdateBoxParams();
        }

        //ビットを切り替えて送る. 送れなければ戻す
        int ToggleAndSend(LwbUnit u, int sb, Action toggle)
        {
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
                if (param == 0) m.ptm_emp_pow_bxt = m.ptm_emp_pow_bxtT = (byte)(m.ptm_emp_pow_bxt ^ 1 << ch);
                else if (param == 1) m.pad_src_trm_nob = m.pad_src_trm_nobT = (byte)(m.pad_src_trm_nob ^ 1 << ch);
                else m.lmt_err_typ_rmt = m.lmt_err_typT = (byte)(m.lmt_err_typ_rmt ^ 1 << ch);
            });
        }

        public int ContMicParamBox(LwbUnit u, CcsBox b, byte ch, byte param)
        {
            return ToggleAndSend(u, 20 + b.Id, () => b.Pad ^= (byte)(1 << ch));
        }

        public void UpdateMicParamMod(byte uidx, byte slot, byte param, bool x, byte[] chBits)
        {
            UpdateModParams();
        }

        public void UpdateParamDisplay_BOX(LwbUnit u, CcsBox b, byte param, int x, int y)
        {
            UpdateBoxParams();
        }

        //SRC: pad_src_trm_nob のビット param
        public int ExecuteChgSrcMod(LwbUnit u, byte slot, byte param)
        {
            Module m = u.LwbMod[slot];
            return ToggleAndSend(u, slot, () => m.pad_src_trm_nob = m.pad_src_trm_nobT = (byte)(m.pad_src_trm_nob ^ 1 << param));
        }

        //MADI: 8 = SRC (pad_src_trm_nob ビット 0), 0..7 = lmt_err_typ_rmt のビット
        public int ExecuteChgMADI_Params(LwbUnit u, byte slot, byte param)
        {
            return param == 8 ? ExecuteChgSrcMod(u, slot, 0)
                : ContMicParamMod(2, u, slot, param);
        }

        public void UpdateSrcMod(byte uidx, byte slot)
        {
            UpdateModParams();
        }

        public void UpdateMADI_Params(byte uidx, byte slot, byte param)
        {
            UpdateModParams();
        }

        //編集値を確定 (オンラインは機器へ送り応答を確定値に)
        void ApplyPushed(LwbUnit u, int sb, Action fromT, Action toT)
        {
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
            return SeldBoxIdx != 255 ? UpdateBoxParams() : UpdateModParams();
        }

        public int UpdateBoxSwFdrStatus(LwbUnit u)
        {
            throw new NotImplementedException();
        }

        public int cmdGpiParamCont(byte uid, byte slot, byte bxi, byte p4, byte kind, byte onOff)
        {
            throw new NotImplementedException();
        }

        public void UpdateLwbPicture()
        {
            throw new NotImplementedException();
        }

        public void CopyLwbImg2ClipBoard()
        {
            throw new NotImplementedException();
        }

        public bool ClearMonitorLabel(disp_param p, bool b)
        {
            throw new NotImplementedException();
        }

        public void ShowParamsOnLwbImg(LwbUnit u, disp_param p, bool update)
        {
            throw new NotImplementedException();
        }

        public void ShowParamsOnBoxImg(LwbUnit u, disp_param p, bool update)
        {
            throw new NotImplementedException();
        }

        public string strRtLst4Tip(int rtno, bool srcOnly)
        {
            throw new NotImplementedException();
        }

        public string strGrpLst4Tip(byte grp)
        {
            throw new NotImplementedException();
        }

        public int SetTmpClkSettingsActually(bool loop, bool x, ref byte fsUpdated)
        {
            throw new NotImplementedException();
        }

        public int cmdSetSerialFormat(byte fmt, byte uid, int target)
        {
            throw new NotImplementedException();
        }

        public int ExecuteChangeUnitName(int target, ref bool unChg)
        {
            throw new NotImplementedException();
        }

        public int cmdWrE2Mask(byte uid, byte mask)
        {
            throw new NotImplementedException();
        }

        public int cmdWrKeyLock(byte on, int uidBits)
        {
            throw new NotImplementedException();
        }

        public int CmdDelAllRoutings(byte target)
        {
            throw new NotImplementedException();
        }

        public int CmdDelOnlyAllGrpNos()
        {
            throw new NotImplementedException();
        }

        public int CmdInitAllChParams(byte target)
        {
            throw new NotImplementedException();
        }

        public int InitNames(byte target, string tabName)
        {
            throw new NotImplementedException();
        }

        private void menuToolCopyLWB_Click(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
