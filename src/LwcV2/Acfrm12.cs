using System;
using System.Windows.Forms;

namespace LwcV2
{
    //Form2 (ユニットツリー) 用アクセサ
    internal class Acfrm12
    {
        static readonly string[] frm2Texts = {
            "Add LWB-16M", "Add LWB-64", "Add ADS-72", "Copy LWB", "Add Commentary Box", "Add Remote Box",
            "Add Audio 4i/4o Box", "Add Audio 8i Box", "Add Audio 8o Box", "Remove Module", "Add Commentary Box",
            "Add Remote Box", "Add Audio 4i/4o Box", "Add Audio 8i Box", "Add Audio 8o Box", "Remove Box", "Change ID" };

        //from Form2()
        public static string frm2GetText4MyControl(byte id)
        {
            return id == 50 ? ConstData.LwbStdText[3] : frm2Texts[id];
        }

        //from Form2_Resize
        public static void frm2IsResized()
        {
            Form1 f1 = (Form1)Application.OpenForms["Form1"];
            Form2 f2 = (Form2)Application.OpenForms["Form2"];
            if (f1 == null || f2 == null) return;
            f2.treeView1.Size = f2.ClientSize;
            f1.ResizeAllForms(0);
        }

        //from treeView1_AfterSelect
        public static int frm2NodeClicked(TreeNode nd)
        {
            throw new NotImplementedException();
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
            foreach (LwbUnit u in f1.LWBs.Units) use |= 1 << u.Id;
            return f1.SeldUnit;
        }

        //選択中ユニットで使用中のボックスID (ビット)
        public static void frm2GetUsedBxIdList(ref int use)
        {
            Form1 f1 = (Form1)Application.OpenForms["Form1"];
            use = 0;
            if (f1.SeldUnit == 255) return;
            foreach (CcsBox b in f1.LWBs.Units[f1.IdxOfUid[f1.SeldUnit]].Boxes) use |= 1 << b.Id;
        }

        //from context menu items (Tag)
        public static void frm2AddDelNode(byte mnuId)
        {
            throw new NotImplementedException();
        }

        public static void frm2ChgUnitID(string text)
        {
            throw new NotImplementedException();
        }

        public static void frm2ChgBoxID(byte box)
        {
            throw new NotImplementedException();
        }

        public static byte frm2GetNos(byte unitIdx)
        {
            Form1 f1 = (Form1)Application.OpenForms["Form1"];
            return f1.LWBs.Units[unitIdx].Nos;
        }

        //戻り値 Mode, uNum = ユニット数, ads = ADS-72 があれば 1
        public static byte frm2GetModeAndUnum(ref byte uNum, ref byte ads)
        {
            Form1 f1 = (Form1)Application.OpenForms["Form1"];
            uNum = f1.LWBs.uNum;
            ads = (byte)(f1.LWBs.Units.Exists(u => u.Type == "ADS-72") ? 1 : 0);
            return f1.Mode;
        }
    }
}
