using System;
using System.Drawing;
using System.Windows.Forms;

namespace LwcV2
{
    //機器との通信: 接続, ポーリング, アラーム, HA, 設定, ファームウェア更新
    public partial class Form1
    {
        public bool CheckAndGetBusy(bool get)
        {
            return MainBusy || SysSts >= 15 || !RcvCmplt;
        }

        public int cmdErrorControl()
        {
            throw new NotImplementedException();
        }

        public int cmdErrorControl(byte id, byte sltBx)
        {
            throw new NotImplementedException();
        }

        public void DecodeUSCh(sbyte[] chrs, int start, ref byte d, ref byte i, ref byte u, byte mode)
        {
            throw new NotImplementedException();
        }

        public int cmdSetMonChannel(byte uid, byte slot, byte ch, byte set)
        {
            throw new NotImplementedException();
        }

        public int CmdSetUsrMicParams(int usrSet, int id, bool[] checkedList, bool only48)
        {
            throw new NotImplementedException();
        }

        public int cmdSet1stRtNoByGrpRtng(byte aaNo_m1, int uidBits)
        {
            throw new NotImplementedException();
        }

        public int cmdSetFdrOnThr(byte thr)
        {
            throw new NotImplementedException();
        }

        public int cmdSetMonCallThr(int thr)
        {
            throw new NotImplementedException();
        }

        public int cmdSetLvlColThr(int[] thr3)
        {
            throw new NotImplementedException();
        }

        public void GetLvlLedColorThr(ref byte variBM, ref int[] thr)
        {
            throw new NotImplementedException();
        }

        public void Timer1_On()
        {
            throw new NotImplementedException();
        }

        public int SendDbgCmd(string cmd, ref string needfulPerm)
        {
            throw new NotImplementedException();
        }

        private void menuOnlineConnect_Click(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

        private void menuOnlineDisconnect_Click(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

        private void menuPrefPref_Click(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

        private void menuToolFirm_Click(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

        private void menuToolFpga_Click(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

    }
}
