using System;
using System.Drawing;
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
            for (int i = 0; i < 16; i++) { IdxOfUid[i] = 255; lwbTreeUnit[i] = null; }
            for (byte u = 0; u < LWBs.uNum; u++)
            {
                LwbUnit unit = LWBs.Units[u];
                IdxOfUid[unit.Id] = u;
                TreeNode un = tv.Nodes.Add("ID " + (unit.Id + 1) + ": " + unit.Name);
                lwbTreeUnit[u] = un;
                int bi = 0;
                for (int s = 0; s < unit.Nos; s++)
                {
                    Module m = unit.LwbMod[s];
                    byte type = m == null ? (byte)0 : m.type;
                    TreeNode sn = un.Nodes.Add(ConstData.ASCII_ABC[s] + ": " + ConstData.MOD_STR[type]);
                    if (type != 22) continue;
                    for (int n = 0; n < m.pad_src_trm_nob && bi < unit.bNum; n++, bi++)
                        sn.Nodes.Add(BoxIdStr(unit.Boxes[bi].Id) + ": " + BoxTypeStr[unit.Boxes[bi].Type]);
                    if (sn.Nodes.Count > 0) sn.Expand();
                }
                un.Expand();
            }
            tv.EndUpdate();
            TreeNode sel = null;
            if (SeldUnit != 255 && IdxOfUid[SeldUnit] != 255)
            {
                sel = lwbTreeUnit[IdxOfUid[SeldUnit]];
                if (SeldSlot != 255 && SeldSlot < sel.Nodes.Count)
                {
                    sel = sel.Nodes[SeldSlot];
                    int k = SeldBoxIdx - FirstBoxIdx(LWBs.Units[IdxOfUid[SeldUnit]], SeldSlot);
                    if (SeldBoxIdx != 255 && k >= 0 && k < sel.Nodes.Count) sel = sel.Nodes[k];
                }
            }
            tv.SelectedNode = sel;
        }

        //スロット slot より前の LMA-80R にあるボックス数 (Boxes の添字)
        public int FirstBoxIdx(LwbUnit u, int slot)
        {
            int k = 0;
            for (int s = 0; s < slot; s++)
                if (u.LwbMod[s] != null && u.LwbMod[s].type == 22) k += u.LwbMod[s].pad_src_trm_nob;
            return k;
        }

        public void ModIdxOfTreeView(byte uid, int slot, bool flag)
        {
            throw new NotImplementedException();
        }

        public void SelectBoxInTree(int odr)
        {
            throw new NotImplementedException();
        }

        public void AddCopyDeleteUnit(byte cntxtId, string txtId, string name, bool cpp, bool cpnm, bool cpbx, bool cprn, string file)
        {
            throw new NotImplementedException();
        }

        public void AddDeleteBox(byte cntxtId, string txtId, byte monChNum, bool fdr)
        {
            throw new NotImplementedException();
        }

    }
}
