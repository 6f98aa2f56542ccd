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

        public int UpdateModParams()
        {
            throw new NotImplementedException();
        }

        public int UpdateBoxParams()
        {
            throw new NotImplementedException();
        }

        public bool ChangingModGain(byte ch, byte gain)
        {
            throw new NotImplementedException();
        }

        public void Chg1dBModGain(byte chAndDir)
        {
            throw new NotImplementedException();
        }

        public void ApplyIntcmGainChgMod(LwbUnit u, byte slot, bool redraw, int keep)
        {
            throw new NotImplementedException();
        }

        public void ApplyMicGainChgBox(LwbUnit u, CcsBox b, bool redraw, byte keep)
        {
            throw new NotImplementedException();
        }

        public void ApplyIntcmGainChgBox(LwbUnit u, CcsBox b, bool redraw, int[] keep)
        {
            throw new NotImplementedException();
        }

        public int ContMicParamMod(byte param, LwbUnit u, byte slot, byte ch)
        {
            throw new NotImplementedException();
        }

        public int ContMicParamBox(LwbUnit u, CcsBox b, byte ch, byte param)
        {
            throw new NotImplementedException();
        }

        public void UpdateMicParamMod(byte uidx, byte slot, byte param, bool x, byte[] chBits)
        {
            throw new NotImplementedException();
        }

        public void UpdateParamDisplay_BOX(LwbUnit u, CcsBox b, byte param, int x, int y)
        {
            throw new NotImplementedException();
        }

        public int ExecuteChgSrcMod(LwbUnit u, byte slot, byte param)
        {
            throw new NotImplementedException();
        }

        public int ExecuteChgMADI_Params(LwbUnit u, byte slot, byte param)
        {
            throw new NotImplementedException();
        }

        public void UpdateSrcMod(byte uidx, byte slot)
        {
            throw new NotImplementedException();
        }

        public void UpdateMADI_Params(byte uidx, byte slot, byte param)
        {
            throw new NotImplementedException();
        }

        public void ApplyPushedMod()
        {
            throw new NotImplementedException();
        }

        public void ApplyPushedBox()
        {
            throw new NotImplementedException();
        }

        public byte GetSeldModGrpMemList(byte ch)
        {
            throw new NotImplementedException();
        }

        public byte GetSeldBoxGrpMemList(byte ch)
        {
            throw new NotImplementedException();
        }

        public void RecordVsbp(int vsbp)
        {
            throw new NotImplementedException();
        }

        public int RefreshMicRemoteDisp()
        {
            throw new NotImplementedException();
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
