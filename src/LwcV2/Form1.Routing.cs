using System;
using System.Drawing;
using System.Windows.Forms;

namespace LwcV2
{
    //ルーティングリスト (Form7), グループ
    public partial class Form1
    {
        public void RestructRoutingList(LwbList l, bool useT, bool toBk)
        {
            throw new NotImplementedException();
        }

        public void RestructRtGrpUserList(LwbList l, bool a, bool b, ref int cnt)
        {
            throw new NotImplementedException();
        }

        public int RdAllRtNoAndGrp(bool showMsg, bool savOnCss, bool saveToHw)
        {
            throw new NotImplementedException();
        }

        public string DtctDelGrpNoHasNoRtNo(bool exec, ref bool delGrpCount)
        {
            throw new NotImplementedException();
        }

        public void UpdateRtLstGridView(bool order)
        {
            throw new NotImplementedException();
        }

        public int DragDropRoutingMod(byte uid, byte slot, byte idx, int rtno, ref int rtnData, ref string[] getStr)
        {
            throw new NotImplementedException();
        }

        public int DragDropRoutingBox(byte uid, byte boxId, byte idx, int rtno, ref int rtnData, ref string[] getStr)
        {
            throw new NotImplementedException();
        }

        public int ChkInOutMod(LwbUnit u, byte slot, byte idx, ref byte ioType, ref byte warning)
        {
            throw new NotImplementedException();
        }

        public int ChkInOutBox(CcsBox b, byte idx, ref byte ioType, ref byte warning)
        {
            throw new NotImplementedException();
        }

        public int CurrRtNoMod(byte uid, byte slot, byte ch, byte subch, byte mbType)
        {
            throw new NotImplementedException();
        }

        public int CurrRtNoBox(byte uid, byte boxId, byte ch, byte subch, byte mbType)
        {
            throw new NotImplementedException();
        }

        public byte CurrGrpMod(byte uid, byte slot, byte ch, byte mbType, ref byte grpT)
        {
            throw new NotImplementedException();
        }

        public byte CurrGrpBox(byte uid, byte boxId, byte ch, byte mbType, ref byte grpT)
        {
            throw new NotImplementedException();
        }

        public void SetGrpTMod(byte uid, byte slot, byte ch, byte mbType, byte grp)
        {
            throw new NotImplementedException();
        }

        public void SetGrpTBox(byte uid, byte boxId, byte ch, byte mbType, byte grp)
        {
            throw new NotImplementedException();
        }

        public void DisconnectChByDADMod(byte uid, byte slot, byte ch, byte subch, byte mbType, bool isInput)
        {
            throw new NotImplementedException();
        }

        public void DisconnectChByDADBox(byte uid, byte boxId, byte ch, byte subch, byte mbType, bool isInput)
        {
            throw new NotImplementedException();
        }

        public bool ChkChInfoOfRtLst(int rtno, Acfrm17.ChInfo ci, bool isSrc)
        {
            throw new NotImplementedException();
        }

        public void DelNameOfRtNo(int rtIdx)
        {
            throw new NotImplementedException();
        }

        public int ExecuteWholeRoutings(bool x)
        {
            throw new NotImplementedException();
        }

        public int ChkGrpMemCountAftRouted(byte uid, byte sb)
        {
            throw new NotImplementedException();
        }

        public string StrUidSltCh(byte uid, byte sb, byte ch, byte boxType)
        {
            throw new NotImplementedException();
        }

        public void CopyAllChName2NRN(bool merge)
        {
            throw new NotImplementedException();
        }

        public void BackupChNameMd(LwbUnit u, byte slot, byte nameIdx)
        {
            throw new NotImplementedException();
        }

        public void BackupChNameBx(LwbUnit u, CcsBox b, byte ch)
        {
            throw new NotImplementedException();
        }

        public int BxSltIDStr2UChar(string c, byte nos)
        {
            throw new NotImplementedException();
        }

        public byte BoxStr2BxType(string name, ref byte boxFlag)
        {
            throw new NotImplementedException();
        }

        public void UpdateRoutingListView(bool b)
        {
            throw new NotImplementedException();
        }

        public void UpdateChannelList(bool a, bool b)
        {
            throw new NotImplementedException();
        }

        public void UpdateGrpGridView(byte grp)
        {
            throw new NotImplementedException();
        }

        private void menuToolRouting_Click(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
