/*
 * Static helpers behind Form2's unit tree: each one finds Form1 through Application.OpenForms and
 * reads or changes Form1's unit list, selection bytes and mode. A tree click goes through
 * frm2NodeClicked, which stores the selected unit, slot and box in Form1 and returns a bit mask
 * that the context menu uses. Menu commands come back through frm2AddDelNode. It either opens the
 * modal Form6 add dialog with the free IDs collected from the used-ID bit masks, or calls Form1's
 * delete and module methods directly. Later commands rely on the selection recorded by the click.
 */
using System.Windows.Forms;

namespace LwcV2
{
    //Form2 (ユニットツリー) 用アクセサ
    internal class Acfrm12
    {
        /// <summary>
        /// Menu captions indexed by the byte id passed to frm2GetText4MyControl, from 0 to 16.
        /// </summary>
        static readonly string[] frm2Texts = {
            "Add LWB-16M", "Add LWB-64", "Add ADS-72", "Copy LWB", "Add Commentary Box", "Add Remote Box",
            "Add Audio 4i/4o Box", "Add Audio 8i Box", "Add Audio 8o Box", "Remove Module", "Add Commentary Box",
            "Add Remote Box", "Add Audio 4i/4o Box", "Add Audio 8i Box", "Add Audio 8o Box", "Remove Box", "Change ID" };

        //from Form2()
        public static string frm2GetText4MyControl(byte id)
        {
            // Id 50 is the only value read from ConstData.LwbStdText; every other id indexes
            // frm2Texts directly.
            return id == 50 ? ConstData.LwbStdText[3] : frm2Texts[id];
        }

        //from Form2_Resize
        public static void frm2IsResized()
        {
            Form1 f1 = (Form1)Application.OpenForms["Form1"];
            Form2 f2 = (Form2)Application.OpenForms["Form2"];
            // Either form can still be missing, for example while the windows are being created,
            // so the resize is skipped until both exist.
            if (f1 == null || f2 == null) return;
            // The tree fills Form2's client area, and then Form1 lays out the docked children
            // again.
            f2.treeView1.Size = f2.ClientSize;
            f1.ResizeAllForms(0);
        }

        //from treeView1_AfterSelect
        //選択を Form1 に記録し, メニュー用ビットを返す (65535 = 対応なし)
        public static int frm2NodeClicked(TreeNode nd)
        {
            Form1 f1 = (Form1)Application.OpenForms["Form1"];
            int level = nd.Level;
            // The unit's position is the index of the top-level ancestor. For a box node at level
            // 2 whose grandparent is the third unit node, root is 2.
            int root = level == 0 ? nd.Index : level == 1 ? nd.Parent.Index : nd.Parent.Parent.Index;
            // A node past the unit count gets 65535, which means no menu applies.
            if (root >= f1.LWBs.uNum) return 65535;
            LwbUnit unit = f1.LWBs.Units[root];
            // The low two bits of the mask hold the node level: 0 for a unit, 1 for a slot, 2 for
            // a box.
            int get = level;
            f1.SeldUnit = unit.Id;
            // 255 marks slot and box as not selected. They are filled in below only for deeper
            // nodes.
            f1.SeldSlot = f1.SeldBoxIdx = 255;
            // Bit 4 is set whenever Form1.Mode is nonzero. The fixed-slot check below sets the
            // same bit.
            if (f1.Mode != 0) get |= 4;
            if (level == 0) return get;

            // The slot is the node's own index at level 1 and its parent's index at level 2.
            byte slot = (byte)(level == 1 ? nd.Index : nd.Parent.Index);
            f1.SeldSlot = slot;
            // SeldBoxIdx is an index into the unit's flat Boxes list, not a child index. If hosts
            // in earlier slots hold 3 boxes, the second child gives 3 + 1 = 4.
            if (level == 2) f1.SeldBoxIdx = (byte)(f1.FirstBoxIdx(unit, slot) + nd.Index);
            // Slots 9 and 10 of an 11-slot unit and slot 5 of a 6-slot unit are treated as fixed
            // and get bit 4.
            if ((unit.Nos == 11 && slot >= 9) || (unit.Nos == 6 && slot == 5)) get |= 4;   //固定スロット
            Module host = unit.LwbMod[slot];
            // Bit 0x8000 is set on slot nodes of any unit whose Type is not "LWB-64".
            if (level == 1 && unit.Type != "LWB-64") get |= 0x8000;
            // Only type 22 modules host boxes. For any other module, a slot node also gets bit 8
            // and the box bits are skipped.
            if (host.type != 22)
            {
                if (level == 1) get |= 8;
                return get;
            }
            // An empty host offers every add-box entry: 0x1F0 is 0x10 | 0x20 | 0x40 | 0x80 |
            // 0x100.
            if (host.pad_src_trm_nob == 0) get |= 0x1F0;
            else if (host.pad_src_trm_nob < 4)
            {
                CcsBox b = unit.Boxes[f1.FirstBoxIdx(unit, slot)];  //1ホスト1種類
                // A host holding one to three boxes offers only the kind of its first box. Type 1
                // gives 0x10 and type 2 gives 0x20. Other types are chosen by ChNum: 0x44 gives
                // 0x40, 0x08 gives 0x100, anything else gives 0x80. With four boxes, no add bit is
                // set.
                get |= b.Type == 1 ? 0x10 : b.Type == 2 ? 0x20 : b.ChNum == 0x44 ? 0x40 : b.ChNum == 0x08 ? 0x100 : 0x80;
            }
            return get;
        }

        //from treeView1_DoubleClick: 選択処理は AfterSelect で済んでいる
        public static void frm2NodeDoubleClicked()
        {
        }

        //使用中のユニットID (ビット), 戻り値 選択中ユニットID
        public static byte frm2GetUsedUIdList(ref int use)
        {
            Form1 f1 = (Form1)Application.OpenForms["Form1"];
            use = 0;
            // Bit n of use is set for each unit whose Id is n. Ids 1 and 3 give 0b1010.
            foreach (LwbUnit u in f1.LWBs.Units) use |= 1 << u.Id;
            // The return is the selected unit's Id, or 255 when none is selected.
            return f1.SeldUnit;
        }

        //選択中ユニットで使用中のボックスID (ビット)
        public static void frm2GetUsedBxIdList(ref int use)
        {
            Form1 f1 = (Form1)Application.OpenForms["Form1"];
            use = 0;
            // With no unit selected, the mask stays 0.
            if (f1.SeldUnit == 255) return;
            // IdxOfUid turns the selected unit Id into its position in Units before the box Ids
            // are collected.
            foreach (CcsBox b in f1.LWBs.Units[f1.IdxOfUid[f1.SeldUnit]].Boxes) use |= 1 << b.Id;
        }

        //from context menu items (Tag)
        public static void frm2AddDelNode(byte mnuId)
        {
            Form1 f1 = (Form1)Application.OpenForms["Form1"];
            // Ids 0 to 3 add or copy a unit. Ids 10 to 14 and 40 to 44 add a box. All of them go
            // through the Form6 dialog.
            if (mnuId < 4 || (mnuId >= 10 && mnuId < 15) || (mnuId >= 40 && mnuId < 45))
            {
                //空いているIDで追加ダイアログを開く
                int use = 0;
                byte n = 0;
                byte[] ids = new byte[16];
                // Unit commands choose from free unit Ids. Box commands choose from free box Ids
                // of the selected unit.
                if (mnuId < 4) frm2GetUsedUIdList(ref use);
                else frm2GetUsedBxIdList(ref use);
                for (byte i = 0; i < 16; i++)
                    if ((use & 1 << i) == 0) ids[n++] = i;
                // When all 16 Ids are taken, no dialog is shown.
                if (n == 0) return;
                // Only the copy command (3) passes a source unit, so the dialog gets that unit's
                // name and whether it has boxes.
                LwbUnit seld = mnuId == 3 ? f1.LWBs.Units[f1.IdxOfUid[f1.SeldUnit]] : null;
                using (Form6 f6 = new Form6())
                {
                    f6.Text = f1.AppName;
                    f6.makeNewAddWindow(mnuId, n, ids, seld == null ? "" : seld.Name, seld != null && seld.bNum > 0);
                    f6.StartPosition = FormStartPosition.CenterParent;
                    // Shown modally over Form1; the with-block disposes the dialog after it
                    // closes.
                    f6.ShowDialog(f1);
                }
            }
            else if (mnuId == 4)
                f1.AddCopyDeleteUnit(4, (f1.SeldUnit + 1).ToString(), "", false, false, false, false, "");
            else if (mnuId == 45)
                f1.AddDeleteBox(45, f1.LWBs.Units[f1.IdxOfUid[f1.SeldUnit]].Boxes[f1.SeldBoxIdx].Id.ToString("X1"), 0, false);
            else if (mnuId >= 15 && mnuId <= 33)
                f1.AddDeleteModule(mnuId);
        }

        public static void frm2ChgUnitID(string text)
        {
            Form1 f1 = (Form1)Application.OpenForms["Form1"];
            // The text is a 1-based unit number, and Form1 works with 0-based Ids, so "3" becomes
            // Id 2.
            f1.ChangeUnitId((byte)(int.Parse(text) - 1));
        }

        public static void frm2ChgBoxID(byte box)
        {
            Form1 f1 = (Form1)Application.OpenForms["Form1"];
            f1.ChangeBoxId(box);
        }

        public static byte frm2GetNos(byte unitIdx)
        {
            Form1 f1 = (Form1)Application.OpenForms["Form1"];
            // unitIdx is a position in Units, not a unit Id.
            return f1.LWBs.Units[unitIdx].Nos;
        }

        //戻り値 Mode, uNum = ユニット数, ads = ADS-72 があれば 1
        public static byte frm2GetModeAndUnum(ref byte uNum, ref byte ads)
        {
            Form1 f1 = (Form1)Application.OpenForms["Form1"];
            uNum = f1.LWBs.uNum;
            // ads becomes 1 when at least one unit has Type "ADS-72", otherwise 0.
            ads = (byte)(f1.LWBs.Units.Exists(u => u.Type == "ADS-72") ? 1 : 0);
            return f1.Mode;
        }
    }
}
