/*
 * Turns the module and box arrays of LWBs into flat channel items (ChItem) and builds from them
 * the 256-entry routing list, the group list and the Form7 views. Each item reaches into the
 * model's routing and group arrays through Pos, holding both the confirmed copy (Rt, Grp) and the
 * edit copy (RtT, GrpT). Views therefore read the model directly, and edits write to it directly.
 * Drag and drop in Form7 changes only the edit copies and RtLst. ExecuteWholeRoutings then writes
 * each record whose copies differ and rolls every edit back on failure. Panel numbers below 20 are
 * module slots, and 20 + id are boxes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace LwcV2
{
    //ルーティング: ルーティングリスト, ルーティングウィンドウ (Form7), グループ
    public partial class Form1
    {
        //チャンネルリストの1項目とモデル上の位置
        class ChItem
        {
            public byte Uid, SltBx, Ch, Subch;     //Subch: 0 = 入力/通常 ch, 1..8 = インターカム出力
            public bool Input;
            /// <summary>
            /// Rt and RtT are the model's own arrays, not copies, so writing through them changes
            /// the module or box. Pos is the index into both.
            /// </summary>
            public int[] Rt, RtT;               //ルーティング配列 (確定値, 編集値) と位置
            public int Pos;
            public byte[] Grp, GrpT;            //グループ配列 (Ch で参照, 無ければ null)
            public string[] Names;
            public int NameIdx;
            public string Label, SltBxText, ChText;
            /// <summary>
            /// A null name reads as empty.
            /// </summary>
            public string Name { get { return Names[NameIdx] ?? ""; } }
            /// <summary>
            /// Only inputs carry a group, and only when the group array is long enough for Ch.
            /// </summary>
            public bool HasGrp { get { return Input && Grp != null && Ch < Grp.Length; } }
        }

        //パネル (モジュールスロット sb < 20, ボックス sb = 20 + Id) の項目, リスト順
        IEnumerable<ChItem> Items(LwbUnit u, int sb)
        {
            // The order of items is the panel line order. DragDropRouting and ChkInOut address
            // items by their index in this sequence.
            if (sb < 20)
            {
                Module m = u.LwbMod[sb];
                byte io = ConstData.IOTYPE_TBL[m.type];
                string sbText = ConstData.ASCII_ABC[sb] + ": " + ConstData.MOD_STR[m.type];
                // Intercom modules (io 4) use the intercom arrays with nine entries per channel,
                // Pos = ch * 9 + sub, so channel 2 sub 3 is Pos 21. Type 13 has two names per
                // channel: one for sub 0 and one for the outputs.
                Func<int, int, bool, string, ChItem> mk = (ch, sub, inp, label) => new ChItem
                {
                    Uid = u.Id, SltBx = (byte)sb, Ch = (byte)ch, Subch = (byte)sub, Input = inp, Label = label,
                    Rt = io == 4 ? m.intcmRtno : m.rtno, RtT = io == 4 ? m.intcmRtnoT : m.rtnoT, Pos = io == 4 ? ch * 9 + sub : ch,
                    Grp = m.grp_exslt_dir, GrpT = m.grp_exslt_dirT, Names = m.name,
                    NameIdx = m.type == 13 ? ch * 2 + (sub == 0 ? 0 : 1) : ch, SltBxText = sbText, ChText = (ch + 1).ToString()
                };
                if (io == 4)
                {
                    // Sub 0 is the input, labelled "1i". Subs 1..8 are the outputs "1o1".."1o8".
                    for (int c = 0; c < m.chnum; c++)
                        for (int s = 0; s < 9; s++) yield return mk(c, s, s == 0, s == 0 ? (c + 1) + "i" : (c + 1) + "o" + s);
                }
                else if (io == 3 && m.type == 23 && sysParams.Fs != 0)
                {
                    // With Fs non-zero, a type 23 module shows half its channels. The first
                    // quarter are inputs, and the quarter starting at chnum / 2 are outputs; chnum
                    // 16 gives inputs 0..3 and outputs 8..11.
                    for (int i = 0; i < m.chnum / 2; i++)
                    {
                        int ch = i < m.chnum / 4 ? i : i + m.chnum / 4;
                        yield return mk(ch, 0, i < m.chnum / 4, (ch + 1).ToString());
                    }
                }
                else if (io != 0)
                {
                    // io 1 is all inputs, io 3 puts inputs in the first half and outputs in the
                    // second, and other non-zero types are all outputs.
                    for (int ch = 0; ch < m.chnum; ch++)
                        yield return mk(ch, 0, io == 1 || (io == 3 && ch < m.chnum / 2), (ch + 1).ToString());
                }
                yield break;
            }
            CcsBox b = u.Boxes.Find(x => x.Id == sb - 20);
            string bText = BoxIdStr(b.Id) + ": " + BoxTypeStr[b.Type];
            // Channels 0 and 1 use RtNo. From channel 2 on, types below 4 use the intercom arrays
            // with nine entries per channel, at Pos (ch - 2) * 9 + sub.
            Func<int, int, bool, string, string, ChItem> bx = (ch, sub, inp, label, chText) => new ChItem
            {
                Uid = u.Id, SltBx = (byte)sb, Ch = (byte)ch, Subch = (byte)sub, Input = inp, Label = label,
                Rt = ch >= 2 && b.Type < 4 ? b.IntCmRtNo : b.RtNo, RtT = ch >= 2 && b.Type < 4 ? b.IntCmRtNoT : b.RtNoT,
                Pos = ch >= 2 && b.Type < 4 ? (ch - 2) * 9 + sub : ch, Grp = b.Grp, GrpT = b.GrpT, Names = b.Name,
                NameIdx = ch, SltBxText = bText, ChText = chText
            };
            if (b.Type == 4)
            {
                // For type 4, the low nibble of ChNum is the input count and the high nibble the
                // output count. 0x24 gives inputs 0..3, then outputs 4 and 5.
                for (int ch = 0; ch < (b.ChNum & 0xF) + (b.ChNum >> 4); ch++)
                    yield return bx(ch, 0, ch < (b.ChNum & 0xF), (ch + 1).ToString(), (ch + 1).ToString());
                yield break;
            }
            if (b.Type == 1)
            {
                // Type 1 has input M1 at ch 0, and M2 at ch 1 only when Rev is non-zero.
                yield return bx(0, 0, true, "M1", ConstData.LwbStdText[4]);
                if (b.Rev != 0) yield return bx(1, 0, true, "M2", ConstData.LwbStdText[11]);
            }
            // The high nibble counts intercom channels, placed from ch 2. For type 1, only the
            // first low-nibble channels get outputs: 0x21 gives nine items for the first and just
            // the input for the second.
            for (int k = 0; k < b.ChNum >> 4; k++)
                for (int s = 0; s < 9; s++)
                    if (s != 0 || b.Type != 1 || k < (b.ChNum & 0xF))
                        yield return bx(k + 2, s, s == 0, s == 0 ? (k + 1) + "i" : (k + 1) + "o" + s, (k + 1).ToString());
        }

        //ユニットのパネル番号 (sb) の並び: モジュール, ボックス (種別 1, 2, 4)
        static IEnumerable<int> Panels(LwbUnit u)
        {
            // Modules with I/O type 0 get no panel, and boxes of other types are left out.
            for (int s = 0; s < u.Nos; s++)
                if (ConstData.IOTYPE_TBL[u.LwbMod[s].type] != 0) yield return s;
            foreach (CcsBox b in u.Boxes)
                if (b.Type == 1 || b.Type == 2 || b.Type == 4) yield return 20 + b.Id;
        }

        IEnumerable<ChItem> AllItems(LwbList l)
        {
            // Order is unit order, then Panels order, then item order.
            return l.Units.SelectMany(u => Panels(u).SelectMany(sb => Items(u, sb)));
        }

        //(ch, subch) の項目
        ChItem ItemAt(byte uid, int sb, byte ch, byte subch, bool input)
        {
            // Items are rebuilt on every call. uid must be present in LWBs; ItemOf and
            // UpdateGrpGridView check IdxOfUid before calling.
            return Items(LWBs.Units[IdxOfUid[uid]], sb).FirstOrDefault(i => i.Ch == ch && i.Subch == subch && i.Input == input);
        }

        //ルーティングリストのチャンネル (出力の Subch: インターカム 0..7, それ以外 255)
        ChItem ItemOf(RtCh c, bool src)
        {
            if (c.Unit == 255 || IdxOfUid[c.Unit] == 255) return null;
            // Inputs are looked up at sub 0. An output's Subch 255 becomes item sub 0, and n
            // becomes n + 1.
            return ItemAt(c.Unit, c.SltBx, c.Ch, src ? (byte)0 : c.Subch == 255 ? (byte)0 : (byte)(c.Subch + 1), src);
        }

        static RtCh ToRtCh(ChItem i)
        {
            // Reverses ItemOf: intercom output "3o5" (Subch 5) becomes Subch 4, a plain output
            // becomes 255 and every input 0.
            return new RtCh { Unit = i.Uid, SltBx = i.SltBx, Ch = i.Ch, Subch = i.Input ? (byte)0 : i.Subch == 0 ? (byte)255 : (byte)(i.Subch - 1) };
        }

        static bool Same(RtCh a, RtCh b)
        {
            return a.Unit == b.Unit && a.SltBx == b.SltBx && a.Ch == b.Ch && a.Subch == b.Subch;
        }

        public void RestructRoutingList(LwbList l, bool useT, bool toBk)
        {
            RoutingList lst = toBk ? RtLstBk : RtLst;
            // Every entry is rebuilt with its name taken from RtLst, so the backup list gets the
            // same names.
            for (int i = 0; i < 256; i++) lst.Rtgs[i] = new Routing { Name = RtLst.Rtgs[i].Name };
            foreach (ChItem c in AllItems(l))
            {
                // Numbers outside 1..256, including 0 for unrouted, are skipped.
                int r = (useT ? c.RtT : c.Rt)[c.Pos];
                if (r < 1 || r > 256) continue;
                Routing rt = lst.Rtgs[r - 1];
                // A later input with the same number replaces the earlier source.
                if (c.Input) rt.Src = ToRtCh(c);
                else { rt.Dsn.Add(ToRtCh(c)); rt.dNum++; }
            }
        }

        public void RestructRtGrpUserList(LwbList l, bool a, bool b, ref int cnt)
        {
            cnt = 0;
            // Groups 1..12 are emptied first. Then every input with a group and a non-zero
            // confirmed routing number is added, and cnt counts members AddGrpMember did not
            // accept.
            for (byte g = 1; g <= 12; g++) RtGrpLst.GrpMemberNumZero(g);
            foreach (ChItem c in AllItems(l).Where(x => x.HasGrp && x.Grp[x.Ch] != 0 && x.Rt[x.Pos] != 0))
                if (RtGrpLst.AddGrpMember(c.Grp[c.Ch], c.Uid, c.SltBx, c.Ch, c.Rt[c.Pos]) != 1) cnt++;
            // 255 redraws the group shown last.
            UpdateGrpGridView(255);
        }

        //ルーティングとグループの配列: 確定値と編集値
        static IEnumerable<Tuple<Array, Array>> RoutingArrays(Module m)
        {
            yield return Tuple.Create<Array, Array>(m.rtno, m.rtnoT);
            yield return Tuple.Create<Array, Array>(m.intcmRtno, m.intcmRtnoT);
            yield return Tuple.Create<Array, Array>(m.grp_exslt_dir, m.grp_exslt_dirT);
        }

        static IEnumerable<Tuple<Array, Array>> RoutingArrays(CcsBox b)
        {
            yield return Tuple.Create<Array, Array>(b.RtNo, b.RtNoT);
            yield return Tuple.Create<Array, Array>(b.IntCmRtNo, b.IntCmRtNoT);
            yield return Tuple.Create<Array, Array>(b.Grp, b.GrpT);
        }

        static bool Differs(IEnumerable<Tuple<Array, Array>> arrs)
        {
            // Arrays that are null on the confirmed side are skipped. The rest are compared
            // element by element as boxed values.
            return arrs.Any(t => t.Item1 != null && !t.Item1.Cast<object>().SequenceEqual(t.Item2.Cast<object>()));
        }

        static void CopyArrays(IEnumerable<Tuple<Array, Array>> arrs, bool toT)
        {
            // toT true copies confirmed over edit, false copies edit over confirmed. The length
            // copied is that of the confirmed array.
            foreach (Tuple<Array, Array> t in arrs)
                if (t.Item1 != null) Array.Copy(toT ? t.Item1 : t.Item2, toT ? t.Item2 : t.Item1, t.Item1.Length);
        }

        public int RdAllRtNoAndGrp(bool showMsg, bool savOnCss, bool saveToHw)
        {
            foreach (LwbUnit u in LWBs.Units)
            {
                string[] f;
                int r;
                for (byte s = 0; s < u.Nos; s++)
                {
                    Module m = u.LwbMod[s];
                    if (Mode != 0)
                    {
                        // Online, reloads only the routing, group and intercom routing fields. A
                        // failed request returns at once, and records already read stay updated.
                        if ((r = DevRequest("MOD " + u.Id + " " + s, out f)) != 1) return r;
                        Ld(m.rtno, f[7]); Ld(m.grp_exslt_dir, f[8]); Ld(m.intcmRtno, f[10]);
                    }
                    // In either mode the edit copies are then reset from the confirmed ones, which
                    // drops pending edits.
                    CopyArrays(RoutingArrays(m), true);
                }
                foreach (CcsBox b in u.Boxes)
                {
                    if (Mode != 0)
                    {
                        if ((r = DevRequest("BOX " + u.Id + " " + b.Id, out f)) != 1) return r;
                        Ld(b.RtNo, f[6]); Ld(b.Grp, f[7]); Ld(b.IntCmRtNo, f[9]);
                    }
                    CopyArrays(RoutingArrays(b), true);
                }
            }
            return 1;
        }

        //グループ番号があるのにルーティング番号の無い入力
        public string DtctDelGrpNoHasNoRtNo(bool exec, ref bool delGrpCount)
        {
            // Checks the confirmed routing number.
            List<ChItem> found = AllItems(LWBs).Where(c => c.HasGrp && c.Grp[c.Ch] != 0 && c.Rt[c.Pos] == 0).ToList();
            // With exec false this only reports: "" when nothing is found, else a prompt listing
            // the channels.
            if (!exec)
                return found.Count == 0 ? "" : "These inputs have a group number but no routing number. Delete their group numbers?\r"
                    + string.Join("\r", found.Select(c => StrUidSltCh(c.Uid, c.SltBx, c.Ch, 0)));
            foreach (ChItem c in found)
            {
                // Both copies are cleared, so the record does not show as edited.
                c.Grp[c.Ch] = c.GrpT[c.Ch] = 0;
                delGrpCount = true;
            }
            // Each affected module or box is written once, since Distinct merges channels of the
            // same record by value. Returns "" on the first failed write and "ok" otherwise.
            foreach (var rec in found.Select(c => new { c.Uid, c.SltBx }).Distinct())
                if (Mode != 0 && WriteRecord(LWBs.Units[IdxOfUid[rec.Uid]], rec.SltBx, false) != 1) return "";
            return "ok";
        }

        //モジュール (sb < 20) またはボックスを機器へ書く. rtT: ルーティングとグループは編集値, allT: T のある項目すべて編集値.
        //応答を確定値に (編集値はそのまま)
        int WriteRecord(LwbUnit u, int sb, bool rtT, bool allT = false)
        {
            // allT implies rtT.
            rtT |= allT;
            string[] f;
            int r;
            if (sb < 20)
            {
                Module m = u.LwbMod[sb];
                // Fields follow the MOD reply order from f[3] on, with ver left out. vsbp and
                // bxodr always go as confirmed values.
                r = DevRequest(string.Join(" ", "WMOD", u.Id, sb, allT ? m.ptm_emp_pow_bxtT : m.ptm_emp_pow_bxt,
                    allT ? m.pad_src_trm_nobT : m.pad_src_trm_nob, allT ? m.lmt_err_typT : m.lmt_err_typ_rmt, m.vsbp,
                    ListStr(rtT ? m.rtnoT : m.rtno), ListStr(rtT ? m.grp_exslt_dirT : m.grp_exslt_dir), ListStr(allT ? m.gain_bxiT : m.gain_bxi),
                    ListStr(rtT ? m.intcmRtnoT : m.intcmRtno), ListStr(allT ? m.intcmGainT : m.intcmGain), ListStr(m.bxodr), Names(allT ? m.nameT : m.name)), out f);
                // Only a successful reply is loaded, and only into the confirmed values; on
                // failure the model is not changed.
                if (r == 1) LdMod(m, f, false);
                return r;
            }
            CcsBox b = u.Boxes.Find(x => x.Id == sb - 20);
            // Sends pad, NoFdr as 0 or 1, then the lists and names in BOX reply order from f[6].
            r = DevRequest(string.Join(" ", "WBOX", u.Id, b.Id, b.Pad, b.NoFdr ? 1 : 0, ListStr(rtT ? b.RtNoT : b.RtNo),
                ListStr(rtT ? b.GrpT : b.Grp), ListStr(allT ? b.GainT : b.Gain), ListStr(rtT ? b.IntCmRtNoT : b.IntCmRtNo), ListStr(allT ? b.IntCmGainT : b.IntCmGain),
                Names(allT ? b.NameT : b.Name)), out f);
            if (r == 1) LdBox(b, f, false);
            return r;
        }

        static string ListStr<T>(T[] a)
        {
            // {1,0,5} gives "1,0,5". Null or empty gives "-", which Ld skips.
            return a == null || a.Length == 0 ? "-" : string.Join(",", a);
        }

        static string Names(string[] a)
        {
            // The '=' marker is what DecText and LdNames strip: {"Mic 1", ""} gives "=Mic%201,".
            return a == null || a.Length == 0 ? "-" : "=" + string.Join(",", a.Select(Enc));
        }

        public void UpdateRtLstGridView(bool order)
        {
            rtLstOrder = order;
            // Saves the first visible row and restores it after the rebuild.
            int top = frm7.GetFirstRowIdx();
            frm7.ClearDgvRtLst();
            int row = 0;
            Action<int> addRouting = r =>
            {
                Routing rt = RtLst.Rtgs[r];
                ChItem src = ItemOf(rt.Src, true);
                List<ChItem> dsn = rt.Dsn.Select(d => ItemOf(d, false)).ToList();
                // Adds one row per destination and at least one row, so a routing without
                // destinations still shows its number.
                for (int k = 0; k == 0 || k < dsn.Count; k++)
                {
                    object[] cells = new object[12];
                    // Column 1 is the 1-based routing number, 2..6 the source, and 7..11 the
                    // destination, with 11 the intercom output number. Number and source appear
                    // only on a routing's first row.
                    cells[1] = k == 0 ? (object)(r + 1) : "";
                    SrcCells(cells, k == 0 ? src : null, k == 0 ? rt.Name ?? "" : "");
                    ChItem d = k < dsn.Count ? dsn[k] : null;
                    cells[7] = d != null ? (d.Uid + 1).ToString() : "";
                    cells[8] = d != null ? d.SltBxText : "";
                    cells[9] = d != null ? d.ChText : "";
                    cells[10] = d != null ? d.Name : "";
                    cells[11] = d != null && d.Subch != 0 ? d.Subch.ToString() : "";
                    frm7.ExecuteAddDgvRtLstRow(cells);
                    frm7.SetDgvRtlstRowColorInit(row++, r, rt.Src.Unit, rt.dNum);
                }
            };
            // order true lists numbers 1..256. false follows input channels in panel order,
            // showing each input's routing or a "--" row, then adds routings that have no source.
            if (order)
                for (int r = 0; r < 256; r++) addRouting(r);
            else
            {
                foreach (ChItem c in AllItems(LWBs).Where(x => x.Input))
                {
                    int r = Array.FindIndex(RtLst.Rtgs, x => Same(x.Src, ToRtCh(c)));
                    if (r >= 0) { addRouting(r); continue; }
                    object[] cells = { null, "--", null, null, null, null, null, "", "", "", "", "" };
                    SrcCells(cells, c, "");
                    frm7.ExecuteAddDgvRtLstRow(cells);
                    // -1 marks a row that belongs to no routing.
                    frm7.SetDgvRtlstRowColorInit(row++, -1, c.Uid, 1);
                }
                for (int r = 0; r < 256; r++)
                    if (RtLst.Rtgs[r].Src.Unit == 255) addRouting(r);
            }
            frm7.SetFirstRowIdx(top);
            frm7.SetTxt_lblRtOdr(ConstData.TextForFrm7[order ? 4 : 5]);
        }

        //入力側のセル 2..6 (入力が無ければ名前欄は nrn)
        static void SrcCells(object[] cells, ChItem src, string nrn)
        {
            cells[2] = src != null ? (src.Uid + 1).ToString() : "";
            cells[3] = src != null ? src.SltBxText : "";
            cells[4] = src != null ? src.ChText : "";
            cells[5] = src != null ? src.Name : nrn;
            // The group shown is the confirmed one.
            byte g = src != null && src.HasGrp ? src.Grp[src.Ch] : (byte)0;
            cells[6] = g != 0 ? "L" + g : "";
        }

        //Form7 のドロップ: 0 入力をルーティング, 1 出力を追加, -10 同じ番号, -11 別の番号 (rtnData), -12 入力あり
        int DragDropRouting(LwbUnit u, int sb, byte idx, int rtno, ref int rtnData, ref string[] getStr)
        {
            ChItem c = Items(u, sb).ElementAtOrDefault(idx);
            if (c == null || rtno < 1 || rtno > 256) return -1;
            // Checks the edit copy, so a channel given a number earlier in this edit is also
            // refused.
            int cur = c.RtT[c.Pos];
            if (cur == rtno) return -10;
            if (cur != 0) { rtnData = cur; return -11; }
            Routing rt = RtLst.Rtgs[rtno - 1];
            // A routing keeps one source, so an input is refused when it already has one.
            if (c.Input && rt.Src.Unit != 255) return -12;
            // RtLst takes the edit at once; RtLstBk is not touched.
            c.RtT[c.Pos] = rtno;
            if (c.Input) rt.Src = ToRtCh(c);
            else { rt.Dsn.Add(ToRtCh(c)); rt.dNum++; }
            // getStr needs at least six entries. [3] holds the confirmed group for inputs or the
            // output subch; [5] holds the edit group and is set only for inputs.
            getStr[0] = c.SltBxText;
            getStr[1] = c.ChText;
            getStr[2] = c.Name;
            getStr[3] = c.Input ? (c.HasGrp && c.Grp[c.Ch] != 0 ? "L" + c.Grp[c.Ch] : "") : c.Subch != 0 ? c.Subch.ToString() : "";
            getStr[4] = "";
            if (c.Input) getStr[5] = c.HasGrp && c.GrpT[c.Ch] != 0 ? "L" + c.GrpT[c.Ch] : "";
            return c.Input ? 0 : 1;
        }

        public int DragDropRoutingMod(byte uid, byte slot, byte idx, int rtno, ref int rtnData, ref string[] getStr)
        {
            return DragDropRouting(LWBs.Units[IdxOfUid[uid]], slot, idx, rtno, ref rtnData, ref getStr);
        }

        public int DragDropRoutingBox(byte uid, byte boxId, byte idx, int rtno, ref int rtnData, ref string[] getStr)
        {
            return DragDropRouting(LWBs.Units[IdxOfUid[uid]], boxId + 20, idx, rtno, ref rtnData, ref getStr);
        }

        //1 入力, 2 出力, 0 ルーティングできない
        int ChkInOut(LwbUnit u, int sb, byte idx)
        {
            ChItem c = Items(u, sb).ElementAtOrDefault(idx);
            // Also 0 for an idx past the last item.
            return c == null ? 0 : c.Input ? 1 : 2;
        }

        public int ChkInOutMod(LwbUnit u, byte slot, byte idx, ref byte ioType, ref byte warning)
        {
            ioType = ConstData.IOTYPE_TBL[u.LwbMod[slot].type];
            warning = 0;
            return ChkInOut(u, slot, idx);
        }

        public int ChkInOutBox(CcsBox b, byte idx, ref byte ioType, ref byte warning)
        {
            ioType = b.Type;
            warning = 0;
            // The owning unit is found by reference.
            return ChkInOut(LWBs.Units.Find(u => u.Boxes.Contains(b)), 20 + b.Id, idx);
        }

        //確定値のルーティング番号 (入力: subch 0 の入力項目, 出力: subch の出力項目)
        int CurrRtNo(byte uid, int sb, byte ch, byte subch)
        {
            // Matches ch and subch only, so subch decides input or output: on intercom channels 0
            // is the input, elsewhere the channel itself. Returns the confirmed value, or 0 when
            // not found.
            ChItem c = Items(LWBs.Units[IdxOfUid[uid]], sb).FirstOrDefault(i => i.Ch == ch && i.Subch == subch);
            return c == null ? 0 : c.Rt[c.Pos];
        }

        public int CurrRtNoMod(byte uid, byte slot, byte ch, byte subch, byte mbType)
        {
            return CurrRtNo(uid, slot, ch, subch);
        }

        public int CurrRtNoBox(byte uid, byte boxId, byte ch, byte subch, byte mbType)
        {
            return CurrRtNo(uid, boxId + 20, ch, subch);
        }

        byte CurrGrp(byte uid, int sb, byte ch, ref byte grpT)
        {
            ChItem c = ItemAt(uid, sb, ch, 0, true);
            // Returns the confirmed group and passes the edit group out through grpT. Both are 0
            // for outputs and missing items.
            grpT = c != null && c.HasGrp ? c.GrpT[ch] : (byte)0;
            return c != null && c.HasGrp ? c.Grp[ch] : (byte)0;
        }

        public byte CurrGrpMod(byte uid, byte slot, byte ch, byte mbType, ref byte grpT)
        {
            return CurrGrp(uid, slot, ch, ref grpT);
        }

        public byte CurrGrpBox(byte uid, byte boxId, byte ch, byte mbType, ref byte grpT)
        {
            return CurrGrp(uid, boxId + 20, ch, ref grpT);
        }

        void SetGrpT(byte uid, int sb, byte ch, byte grp)
        {
            ChItem c = ItemAt(uid, sb, ch, 0, true);
            // Only the edit copy changes.
            if (c != null && c.HasGrp) c.GrpT[ch] = grp;
        }

        public void SetGrpTMod(byte uid, byte slot, byte ch, byte mbType, byte grp)
        {
            SetGrpT(uid, slot, ch, grp);
        }

        public void SetGrpTBox(byte uid, byte boxId, byte ch, byte mbType, byte grp)
        {
            SetGrpT(uid, boxId + 20, ch, grp);
        }

        void DisconnectChByDAD(byte uid, int sb, byte ch, byte subch, bool isInput)
        {
            ChItem c = ItemAt(uid, sb, ch, subch, isInput);
            if (c == null) return;
            int old = c.RtT[c.Pos];
            // The edit copy is cleared. RtLst changes only when the old number was in 1..256.
            c.RtT[c.Pos] = 0;
            if (old < 1 || old > 256) return;
            Routing rt = RtLst.Rtgs[old - 1];
            // Unit 255 means no source. An output removes every matching destination, and dNum is
            // recounted.
            if (isInput) rt.Src.Unit = 255;
            else if (rt.Dsn.RemoveAll(d => Same(d, ToRtCh(c))) > 0) rt.dNum = rt.Dsn.Count;
        }

        public void DisconnectChByDADMod(byte uid, byte slot, byte ch, byte subch, byte mbType, bool isInput)
        {
            DisconnectChByDAD(uid, slot, ch, subch, isInput);
        }

        public void DisconnectChByDADBox(byte uid, byte boxId, byte ch, byte subch, byte mbType, bool isInput)
        {
            DisconnectChByDAD(uid, boxId + 20, ch, subch, isInput);
        }

        public bool ChkChInfoOfRtLst(int rtno, Acfrm17.ChInfo ci, bool isSrc)
        {
            // rtno is 1-based and is checked against RtLstBk, the list built from confirmed
            // values. Unit 255 in ci expects no source.
            Routing rt = RtLstBk.Rtgs[rtno - 1];
            RtCh c = new RtCh { Unit = ci.Unit, SltBx = ci.SltBx, Ch = ci.Ch, Subch = ci.Subch };
            if (isSrc) return ci.Unit == 255 ? rt.Src.Unit == 255 : Same(rt.Src, c);
            return rt.Dsn.Any(d => Same(d, c));
        }

        public void DelNameOfRtNo(int rtIdx)
        {
            // rtIdx is 0-based.
            RtLst.Rtgs[rtIdx].Name = "";
        }

        //編集値 ≠ 確定値 のモジュール, ボックスを適用 (オンラインは機器へ)
        public int ExecuteWholeRoutings(bool x)
        {
            int result = 1;
            foreach (LwbUnit u in LWBs.Units)
            {
                // Once a write fails, result stops both loops from writing any further record.
                for (int s = 0; s < u.Nos && result == 1; s++)
                    if (Differs(RoutingArrays(u.LwbMod[s])))
                    {
                        if (Mode != 0) result = WriteRecord(u, s, true);
                        // Online, the reply has just been loaded into the confirmed copy, so
                        // confirmed is copied over edit. Offline, edit becomes confirmed.
                        if (result == 1) CopyArrays(RoutingArrays(u.LwbMod[s]), Mode != 0);
                    }
                foreach (CcsBox b in u.Boxes)
                    if (result == 1 && Differs(RoutingArrays(b)))
                    {
                        if (Mode != 0) result = WriteRecord(u, 20 + b.Id, true);
                        if (result == 1) CopyArrays(RoutingArrays(b), Mode != 0);
                    }
            }
            if (result != 1)
            {
                frm4.AddStatusComment("Routing settings were not accepted by the unit.", 17, "OrangeRed", false);
                // On failure, every pending edit in every record is dropped, including records not
                // yet reached.
                foreach (LwbUnit u in LWBs.Units)
                {
                    foreach (Module m in u.LwbMod) CopyArrays(RoutingArrays(m), true);
                    foreach (CcsBox b in u.Boxes) CopyArrays(RoutingArrays(b), true);
                }
            }
            int cnt = 0;
            // Both lists and the group list are rebuilt from confirmed values, whether or not the
            // writes succeeded.
            RestructRoutingList(LWBs, false, false);
            RestructRoutingList(LWBs, false, true);
            RestructRtGrpUserList(LWBs, false, false, ref cnt);
            return result;
        }

        //グループごとのメンバー数 (編集値) が 9 を超えないか
        public int ChkGrpMemCountAftRouted(byte uid, byte sb)
        {
            // Groups by edit group among inputs with a non-zero edit routing number, across all
            // units. The first group with more than 9 members gets a warning and 0.
            foreach (var g in AllItems(LWBs).Where(c => c.HasGrp && c.GrpT[c.Ch] != 0 && c.RtT[c.Pos] != 0).GroupBy(c => c.GrpT[c.Ch]))
                if (g.Count() > 9)
                {
                    ShowWarningDialog("Group L" + g.Key + " has more than 9 members.", 1, 1, false);
                    return 0;
                }
            return 1;
        }

        public string StrUidSltCh(byte uid, byte sb, byte ch, byte boxType)
        {
            string s = InSqar(" Unit Id: " + (uid + 1) + " ");
            if (sb < 20) return s + InSqar(" Slot: " + ConstData.ASCII_ABC[sb] + " ") + InSqar(" Ch: " + (ch + 1) + " ");
            CcsBox b = LWBs.Units[IdxOfUid[uid]].Boxes.Find(x => x.Id == sb - 20);
            // For boxes, type 4 shows ch + 1. Other types show intercom channels (ch 2 on) as ch -
            // 1, and ch 0 and 1 with the same texts Items uses.
            string chText = b.Type == 4 ? (ch + 1).ToString() : ch >= 2 ? (ch - 1).ToString() : ch == 0 ? ConstData.LwbStdText[4] : ConstData.LwbStdText[11];
            return s + InSqar(" Box: " + BoxIdStr(b.Id) + " ") + InSqar(" Ch: " + chText + " ");
        }

        //入力チャンネル名をルーティング番号名へ (merge: 空の名前だけ)
        public void CopyAllChName2NRN(bool merge)
        {
            foreach (Routing rt in RtLst.Rtgs)
            {
                ChItem src = ItemOf(rt.Src, true);
                // Only routings whose source is in the current configuration are named. merge
                // fills only names that are exactly "".
                if (src != null && (!merge || rt.Name == "")) rt.Name = src.Name;
            }
            set_changed = true;
        }

        public void BackupChNameMd(LwbUnit u, byte slot, byte nameIdx)
        {
            set_changed = true;
        }

        public void BackupChNameBx(LwbUnit u, CcsBox b, byte ch)
        {
            set_changed = true;
        }

        //1文字の36進数: スロット "A".. = 10.., ボックスID "0".."F"
        public int BxSltIDStr2UChar(string c, byte nos)
        {
            char d = char.ToUpper(c[0]);
            // '0'..'9' give 0..9 and letters give 10 on, so "b" gives 11.
            return char.IsDigit(d) ? d - '0' : d - 'A' + 10;
        }

        public byte BoxStr2BxType(string name, ref byte boxFlag)
        {
            // Index 0 and names missing from BoxTypeStr both give 255 with flag 0.
            int t = Array.IndexOf(BoxTypeStr, name);
            boxFlag = (byte)(t > 0 ? 1 : 0);
            return t > 0 ? (byte)t : (byte)255;
        }

        public void UpdateRoutingListView(bool b)
        {
            // Skipped while Form7 is editing, since a rebuild from confirmed values would replace
            // the edited RtLst entries.
            if (frm7 == null || frm7.RtEdit) return;
            RestructRoutingList(LWBs, false, false);
            UpdateRtLstGridView(rtLstOrder);
        }

        //スロットパネルを作り直す
        public void UpdateChannelList(bool a, bool b)
        {
            if (frm7 == null) return;
            frm7.ClearSlotPanels();
            for (int k = 0; k < LWBs.uNum; k++)
            {
                LwbUnit u = LWBs.Units[k];
                int n = 0;
                foreach (int sb in Panels(u))
                {
                    // Each line shows the label, the confirmed routing number or "--", and the
                    // name.
                    string[] items = Items(u, sb).Select(c => c.Label + " [" + (c.Rt[c.Pos] == 0 ? "--" : c.Rt[c.Pos].ToString()) + "] " + c.Name).ToArray();
                    // The panel key is u.Id * 100 + sb, so unit 2, box 5 gives 225. Boxes pass 50
                    // + type as the panel type.
                    if (sb < 20)
                        frm7.AddSlotPanel(u.Id * 100 + sb, ConstData.ASCII_ABC[sb], ConstData.MOD_STR[u.LwbMod[sb].type], items, u.LwbMod[sb].type);
                    else
                    {
                        CcsBox bx = u.Boxes.Find(x => x.Id == sb - 20);
                        frm7.AddSlotPanel(u.Id * 100 + sb, BoxIdStr(bx.Id), BoxTypeStr[bx.Type], items, (byte)(50 + bx.Type));
                    }
                    n++;
                }
                // n counts this unit's panels.
                frm7.SetUnitLbl(k, u.Id, (byte)n);
            }
            frm7.ResizeChLstAndDgv();
        }

        //グループ監視: 1..12 そのグループ, 255 前回のグループ, 0 空
        byte monGrp;
        public void UpdateGrpGridView(byte grp)
        {
            // 255 keeps the group shown last. 0 or anything above 12 leaves the grid empty.
            if (grp != 255) monGrp = grp;
            frmGrp.dgvGrp.Rows.Clear();
            if (monGrp < 1 || monGrp > 12) return;
            RtGroup g = RtGrpLst.Grps[monGrp - 1];
            for (int i = 0; i < g.NumOfmem; i++)
            {
                GrpMem m = g.Member[i];
                // Skips members whose unit or input item no longer exists.
                ChItem c = IdxOfUid[m.uid] == 255 ? null : ItemAt(m.uid, m.slot, m.ch, 0, true);
                if (c == null) continue;
                frmGrp.dgvGrp.Rows.Add("L" + monGrp, (m.uid + 1).ToString(), c.SltBxText, c.ChText, c.Name, m.rtno != 0 ? m.rtno.ToString() : "");
            }
        }

        private void menuToolRouting_Click(object sender, EventArgs e)
        {
            // Form7 is created once and reused.
            if (frm7 == null) frm7 = new Form7();
            UpdateChannelList(false, false);
            // Builds the list from confirmed values, so edits in progress are replaced.
            RestructRoutingList(LWBs, false, false);
            UpdateRtLstGridView(rtLstOrder);
            frm7.Location = new Point(Location.X + 40, Location.Y + 40);
            frm7.Show();
            frm7.BringToFront();
        }
    }
}
