/*
 * Builds the unit tree and edits the unit structure: adding, copying and deleting units, adding
 * and removing boxes, setting modules and changing IDs. A unit's boxes sit in one flat Boxes list
 * ordered by host slot. Each type 22 host module's pad_src_trm_nob tells how many of them belong
 * to it, and FirstBoxIdx turns a slot into the start of that host's range. Every edit changes
 * LWBs, copies the committed values into the T (edit) fields, and ends in StructureChanged. That
 * method marks the file as changed, logs a status line and rebuilds the tree and the dependent
 * views. The rebuild also refreshes IdxOfUid, which later edits depend on.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace LwcV2
{
    //ユニットツリー: 追加, コピー, 削除, 選択
    public partial class Form1
    {
        //ボックス種別名 (添字 = CcsBox.Type)
        static readonly string[] BoxTypeStr = { "", "CMM BOX", "RMT BOX", "", "AUDIO BOX" };

        //ツリーを LWBs から作り直す
        public void UpdateLwbTree()
        {
            TreeView tv = frm2.treeView1;
            tv.BeginUpdate();
            tv.Nodes.Clear();
            // Both maps are cleared to "absent" first, so an Id whose unit has been removed no
            // longer resolves.
            for (int i = 0; i < 16; i++) { IdxOfUid[i] = 255; lwbTreeUnit[i] = null; }
            for (byte u = 0; u < LWBs.uNum; u++)
            {
                LwbUnit unit = LWBs.Units[u];
                IdxOfUid[unit.Id] = u;
                TreeNode un = tv.Nodes.Add("ID " + (unit.Id + 1) + ": " + unit.Name);
                lwbTreeUnit[u] = un;
                // bi walks the unit's flat Boxes list across all hosts. It stays aligned only if
                // the boxes are stored in slot order and each host's count matches its entries.
                int bi = 0;
                for (int s = 0; s < unit.Nos; s++)
                {
                    Module m = unit.LwbMod[s];
                    TreeNode sn = un.Nodes.Add(ConstData.ASCII_ABC[s] + ": " + ConstData.MOD_STR[m.type]);
                    // Only type 22 hosts get box child nodes.
                    if (m.type != 22) continue;
                    for (int n = 0; n < m.pad_src_trm_nob; n++, bi++)
                        sn.Nodes.Add(BoxIdStr(unit.Boxes[bi].Id) + ": " + BoxTypeStr[unit.Boxes[bi].Type]);
                    if (sn.Nodes.Count > 0) sn.Expand();
                }
                un.Expand();
            }
            tv.EndUpdate();
            TreeNode sel = null;
            // The selection is restored after the rebuild. SeldBoxIdx is absolute in Boxes, so the
            // host's FirstBoxIdx is subtracted to get the child index. For example, 5 - 3 = child
            // 2.
            if (SeldUnit != 255 && IdxOfUid[SeldUnit] != 255)
            {
                sel = lwbTreeUnit[IdxOfUid[SeldUnit]];
                if (SeldSlot != 255)
                {
                    sel = sel.Nodes[SeldSlot];
                    if (SeldBoxIdx != 255) sel = sel.Nodes[SeldBoxIdx - FirstBoxIdx(LWBs.Units[IdxOfUid[SeldUnit]], SeldSlot)];
                }
            }
            // Setting SelectedNode raises AfterSelect, which Form1_Load wires to
            // ShowSelectionInForm3.
            tv.SelectedNode = sel;
        }

        //スロット slot より前の LMA-80R にあるボックス数 (Boxes の添字)
        public int FirstBoxIdx(LwbUnit u, int slot)
        {
            int k = 0;
            for (int s = 0; s < slot; s++)
                if (u.LwbMod[s].type == 22) k += u.LwbMod[s].pad_src_trm_nob;
            return k;
        }

        public void ModIdxOfTreeView(byte uid, int slot, bool flag)
        {
            // Selects the slot node of the unit whose Id is uid; flag is not read.
            frm2.treeView1.SelectedNode = lwbTreeUnit[IdxOfUid[uid]].Nodes[slot];
        }

        public void SelectBoxInTree(int odr)
        {
            // odr is the child index under the selected slot node, not an index into Boxes.
            frm2.treeView1.SelectedNode = lwbTreeUnit[IdxOfUid[SeldUnit]].Nodes[SeldSlot].Nodes[odr];
        }

        //ユニット種別 (Form6 の cntxt 0..2)
        static readonly string[] UnitTypeStr = { "LWB-16M", "LWB-64", "ADS-72" };
        //モジュールメニュー Tag 15..33 の type, chnum
        static readonly byte[,] ModMenuTbl = {
            { 1, 4 }, { 2, 4 }, { 3, 4 }, { 4, 4 }, { 5, 4 }, { 7, 4 }, { 6, 2 }, { 12, 2 }, { 13, 2 }, { 22, 4 },
            { 2, 8 }, { 3, 8 }, { 4, 8 }, { 5, 8 }, { 7, 8 }, { 23, 128 }, { 24, 4 }, { 24, 10 }, { 0, 0 } };

        //InitUnitConfig の後, 名前を "" に, LMA-80R のボックスIDを 0xFF に
        public void InitModule(LwbUnit u, int s, byte type, byte chnum)
        {
            u.InitUnitConfig((byte)s, type, chnum);
            Module m = u.LwbMod[s];
            for (int i = 0; i < m.name.Length; i++) m.name[i] = m.nameT[i] = "";
            if (type == 22)
                for (int i = 0; i < 4; i++) m.gain_bxi[i] = m.gain_bxiT[i] = 255;
        }

        //編集値(T) = 確定値
        static void SetModuleT(Module m)
        {
            // Makes the editable copies equal to the committed values, so the module shows no
            // pending edits.
            CopyArr(m.rtno, m.rtnoT); CopyArr(m.gain_bxi, m.gain_bxiT); CopyArr(m.intcmGain, m.intcmGainT);
            CopyArr(m.intcmRtno, m.intcmRtnoT); CopyArr(m.grp_exslt_dir, m.grp_exslt_dirT); CopyArr(m.name, m.nameT);
            m.ptm_emp_pow_bxtT = m.ptm_emp_pow_bxt; m.pad_src_trm_nobT = m.pad_src_trm_nob; m.lmt_err_typT = m.lmt_err_typ_rmt;
        }

        static void SetBoxT(CcsBox b)
        {
            CopyArr(b.Name, b.NameT); CopyArr(b.RtNo, b.RtNoT); CopyArr(b.Grp, b.GrpT);
            CopyArr(b.IntCmRtNo, b.IntCmRtNoT); CopyArr(b.Gain, b.GainT); CopyArr(b.IntCmGain, b.IntCmGainT);
        }

        static void CopyArr<T>(T[] from, T[] to)
        {
            // Copies the shorter of the two lengths and does nothing if either array is null.
            if (from != null && to != null) Array.Copy(from, to, Math.Min(from.Length, to.Length));
        }

        //ユニットの追加(0-2), コピー(3), 削除(4)
        public void AddCopyDeleteUnit(byte cntxtId, string txtId, string name, bool cpp, bool cpnm, bool cpbx, bool cprn, string file)
        {
            int id;
            // txtId is 1-based and the pre-decrement makes it 0-based: "5" becomes Id 4. "0" and
            // "17" are rejected.
            if (!int.TryParse(txtId, out id) || --id < 0 || id > 15) return;
            if (cntxtId == 4)
            {
                // Deleting an Id that has no unit does nothing.
                if (IdxOfUid[id] == 255) return;
                LWBs.Remove(LWBs.Units[IdxOfUid[id]]);
                // The whole selection is cleared, because it may point into the removed unit.
                SeldUnit = SeldSlot = SeldBoxIdx = 255;
                StructureChanged("Unit was removed: " + InSqar("Unit Id: " + (id + 1)));
                return;
            }
            // Add and copy need a free Id. Any other command above 3 is ignored.
            if (IdxOfUid[id] != 255 || cntxtId > 3) return;
            // A copy always uses the currently selected unit as its source.
            LwbUnit src = cntxtId == 3 ? LWBs.Units[IdxOfUid[SeldUnit]] : null;
            string type = src != null ? src.Type : UnitTypeStr[cntxtId];
            LWBs.Insert(type, (byte)id);
            LwbUnit u = LWBs.Units.Find(x => x.Id == id);
            u.Name = u.NameT = name;
            // A copy keeps the source's slot count. A new LWB-64 gets 11 slots and any other new
            // unit gets 6.
            u.SetNos(src != null ? src.Nos : (byte)(type == "LWB-64" ? 11 : 6));
            u.FdrThr = u.MonThr = 65535;
            for (int s = 0; s < u.Nos; s++)
            {
                // A new unit starts with every slot at type 0.
                if (src == null) { InitModule(u, s, 0, 0); continue; }
                Module sm = src.LwbMod[s];
                InitModule(u, s, sm.type, sm.chnum);
                Module m = u.LwbMod[s];
                m.ver = sm.ver;
                bool host = sm.type == 22;
                // For hosts, cpp leaves the box Id table, box count and box type alone. They are
                // copied only with cpbx, together with the boxes themselves, so a host never lists
                // boxes that were not copied.
                if (cpp)
                {
                    if (!host) CopyArr(sm.gain_bxi, m.gain_bxi);
                    if (!host) { m.ptm_emp_pow_bxt = sm.ptm_emp_pow_bxt; m.pad_src_trm_nob = sm.pad_src_trm_nob; }
                    m.lmt_err_typ_rmt = sm.lmt_err_typ_rmt;
                    CopyArr(sm.intcmGain, m.intcmGain);
                    CopyArr(sm.bxodr, m.bxodr);
                    m.vsbp = sm.vsbp;
                    // IOTYPE_TBL decides which routing numbers are copied. io 2 copies every
                    // channel; io 3 copies only the upper half, so chnum 8 copies channels 4 to 7.
                    byte io = ConstData.IOTYPE_TBL[sm.type];
                    for (int ch = 0; ch < sm.chnum; ch++)
                        if (io == 2 || (io == 3 && ch >= sm.chnum / 2)) m.rtno[ch] = sm.rtno[ch];
                    if (sm.intcmRtno != null)
                        for (int i = 0; i < sm.intcmRtno.Length; i++)
                            if (i % 9 != 0) m.intcmRtno[i] = sm.intcmRtno[i];
                    if (cpnm) CopyArr(sm.name, m.name);
                }
                if (host && cpbx)
                {
                    CopyArr(sm.gain_bxi, m.gain_bxi);
                    m.pad_src_trm_nob = sm.pad_src_trm_nob;
                    m.ptm_emp_pow_bxt = sm.ptm_emp_pow_bxt;
                }
                SetModuleT(m);
            }
            // Boxes are copied in source order with the same Id and Slt, which keeps the flat list
            // aligned with the copied host tables.
            if (src != null && cpbx)
                foreach (CcsBox sb in src.Boxes)
                {
                    CcsBox b = new CcsBox(sb.Type, sb.Id, sb.Slt, sb.ChNum);
                    b.Rev = sb.Rev;
                    b.NoFdr = sb.NoFdr;
                    if (cpp)
                    {
                        CopyArr(sb.Gain, b.Gain); CopyArr(sb.IntCmGain, b.IntCmGain);
                        b.Pad = sb.Pad;
                        for (int i = 0; i < b.IntCmRtNo.Length; i++)
                            if (sb.Type < 4 && i % 9 != 0) b.IntCmRtNo[i] = sb.IntCmRtNo[i];
                        for (int ch = 0; ch < b.RtNo.Length; ch++)
                            if (sb.Type == 4 && ch >= (sb.ChNum & 15)) b.RtNo[ch] = sb.RtNo[ch];
                        if (cpnm) CopyArr(sb.Name, b.Name);
                    }
                    SetBoxT(b);
                    u.Add(b);
                }
            // The new unit becomes the selected unit.
            SeldUnit = (byte)id;
            SeldSlot = SeldBoxIdx = 255;
            StructureChanged("Unit was " + (src != null ? "copied" : "added") + ": " + InSqar("Unit Id: " + (id + 1)) + InSqar(type));
        }

        //ボックスの追加 (10-14, 40-44) と削除 (45). ホストは選択中ユニットの SeldSlot
        public void AddDeleteBox(byte cntxtId, string txtId, byte monChNum, bool fdr)
        {
            // The target host is the selected slot of the selected unit, so a slot node must have
            // been selected first.
            LwbUnit u = LWBs.Units[IdxOfUid[SeldUnit]];
            Module host = u.LwbMod[SeldSlot];
            int first = FirstBoxIdx(u, SeldSlot);
            if (cntxtId == 45)
            {
                CcsBox old = u.Boxes[SeldBoxIdx];
                int p = Array.IndexOf(host.gain_bxi, old.Id);
                // Deleting frees the box's entry in the host table and decrements the count.
                // Removing the last box resets the host's box type (ptm_emp_pow_bxt) to 0.
                host.gain_bxi[p] = 255;
                host.pad_src_trm_nob--;
                if (host.pad_src_trm_nob == 0) host.ptm_emp_pow_bxt = 0;
                SetModuleT(host);
                u.Boxes.RemoveAt(SeldBoxIdx);
                SeldBoxIdx = 255;
                StructureChanged("Box was removed: " + InSqar("Unit Id: " + (u.Id + 1)) + InSqar("Box: " + BoxIdStr(old.Id)));
                return;
            }
            byte id;
            // The Id is parsed as hex. Text that does not parse aborts the add.
            try { id = Convert.ToByte(txtId, 16); }
            catch (Exception) { return; }
            // pos is the first free entry in the host table; -1 means the host already holds four
            // boxes.
            int pos = Array.IndexOf(host.gain_bxi, (byte)255);
            // Box Ids must be 0 to 15 and unique within the unit, not only within the host.
            if (id > 15 || pos < 0 || u.Boxes.Exists(b => b.Id == id)) return;
            byte kind = (byte)(cntxtId % 10);
            byte type = kind == 0 ? (byte)1 : kind == 1 ? (byte)2 : (byte)4;
            // The last digit of the command picks the box. 0 gives type 1 and 1 gives type 2; both
            // put monChNum in both nibbles, so 2 gives 0x22. 2, 3 and 4 give audio type 4 with
            // ChNum 0x44, 0x08 or 0x80, so command 42 gives 0x44.
            byte chnum = kind < 2 ? (byte)(monChNum << 4 | monChNum) : kind == 2 ? (byte)0x44 : kind == 3 ? (byte)0x08 : (byte)0x80;
            CcsBox box = new CcsBox(type, id, SeldSlot, chnum);
            if (type == 1) box.NoFdr = !fdr;
            int k = first;
            for (int i = 0; i < pos; i++)
                if (host.gain_bxi[i] != 255) k++;
            u.Boxes.Insert(k, box);
            host.gain_bxi[pos] = id;
            host.pad_src_trm_nob++;
            // The host takes the type of the box just added.
            host.ptm_emp_pow_bxt = type;
            SetModuleT(host);
            // The new box becomes the selected box.
            SeldBoxIdx = (byte)k;
            StructureChanged("Box was added: " + InSqar("Unit Id: " + (u.Id + 1)) + InSqar("Box: " + BoxIdStr(id)));
        }

        //モジュールの設定 (メニュー Tag 15..32) と削除 (33)
        public void AddDeleteModule(byte mnuId)
        {
            LwbUnit u = LWBs.Units[IdxOfUid[SeldUnit]];
            Module m = u.LwbMod[SeldSlot];
            // The host's boxes are removed before the slot is re-initialised. Otherwise the boxes
            // of later hosts would be offset by FirstBoxIdx.
            if (m.type == 22) u.Boxes.RemoveRange(FirstBoxIdx(u, SeldSlot), m.pad_src_trm_nob);
            byte type = ModMenuTbl[mnuId - 15, 0];
            InitModule(u, SeldSlot, type, ModMenuTbl[mnuId - 15, 1]);
            SeldBoxIdx = 255;
            StructureChanged("Module was set: " + InSqar("Unit Id: " + (u.Id + 1)) + InSqar("Slot: " + ConstData.ASCII_ABC[SeldSlot]) + InSqar(ConstData.MOD_STR[type]));
        }

        public void ChangeUnitId(byte newId)
        {
            // newId is 0-based. An Id already used by another unit is ignored.
            if (newId > 15 || IdxOfUid[newId] != 255) return;
            LwbUnit u = LWBs.Units[IdxOfUid[SeldUnit]];
            string old = InSqar("Unit Id: " + (u.Id + 1));
            u.Id = newId;
            // Units is kept sorted by Id. IdxOfUid stays stale until StructureChanged rebuilds the
            // tree.
            LWBs.Units.Sort((a, b) => a.Id.CompareTo(b.Id));
            SeldUnit = newId;
            StructureChanged("Unit Id was changed: " + old + " -> " + InSqar("Unit Id: " + (newId + 1)));
        }

        public void ChangeBoxId(byte newId)
        {
            LwbUnit u = LWBs.Units[IdxOfUid[SeldUnit]];
            if (newId > 15 || u.Boxes.Exists(b => b.Id == newId)) return;
            CcsBox box = u.Boxes[SeldBoxIdx];
            Module host = u.LwbMod[SeldSlot];
            int p = Array.IndexOf(host.gain_bxi, box.Id);
            // Both the committed and the edit table are updated, so the Id change does not appear
            // as a pending edit.
            host.gain_bxi[p] = host.gain_bxiT[p] = newId;
            string old = InSqar("Box: " + BoxIdStr(box.Id));
            box.Id = newId;
            StructureChanged("Box Id was changed: " + InSqar("Unit Id: " + (u.Id + 1)) + old + " -> " + InSqar("Box: " + BoxIdStr(newId)));
        }

        //構成が変わった: 変更フラグ, ステータス表示, 表示の作り直し
        void StructureChanged(string comment)
        {
            // set_changed marks the configuration as unsaved.
            set_changed = true;
            frm4.AddStatusComment(comment, 17, "Whitesmoke");
            RefreshConfigViews();
        }

        //構成を表示する画面を作り直す (構成の変更, 接続, ファイル読み込み)
        void RefreshConfigViews()
        {
            int cnt = 0;
            // The routing window is closed first, because the lists it shows are rebuilt next.
            CloseRoutingWindow();
            // The tree is rebuilt first, which also refreshes IdxOfUid and lwbTreeUnit.
            UpdateLwbTree();
            RestructRoutingList(LWBs, false, false);
            RestructRtGrpUserList(LWBs, false, false, ref cnt);
            RebuildMicWindow();
            SetUnitListOfFrm3();
            frm3.UpdateTopologyMap(unitTplgyMap, null, sysParams.LoopConnection, false);
        }

        //Form3 の時計マスター / シリアルポートのユニット一覧 (構成の変更, ユニット名の変更)
        void SetUnitListOfFrm3()
        {
            // One entry per unit, in Units order, formatted as "ID n: name".
            frm3.SetUnitList(LWBs.Units.Select(u => "ID " + (u.Id + 1) + ": " + u.Name).ToArray());
            // Passes the list position of the clock master unit; FindIndex gives -1 when no unit
            // has that Id.
            frm3.SetTextOfCbxSysCmr(LWBs.Units.FindIndex(u => u.Id == sysParams.ClkMstrUnit));
        }

        //構成が変わるときはルーティングウィンドウを閉じる
        void CloseRoutingWindow()
        {
            // The window is closed only when it exists and is visible.
            if (frm7 != null && frm7.Visible) frm7.RtWndwCompulsiveClose();
        }
    }
}
