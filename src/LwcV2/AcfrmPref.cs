/*
 * Static helpers for the preference form (frmPref) that reach Form1 through Application.OpenForms
 * and convert between the form's values and stored thresholds. frmPrefUpdatePrefValues applies the
 * settings flagged in the chkBm bit mask by sending commands through Form1. For FdrThr and
 * MonCallThr, a command return of 1 also copies the new value into each unit's cached LwbUnit
 * fields. The getters read those cached values across all units in Form1.LWBs and return special
 * codes for unset, mixed or unmatched values. Level thresholds are stored as LvlTbl entries and
 * shown as offsets derived from their table index.
 */
using System;
using System.Windows.Forms;

namespace LwcV2
{//LWBシステム環境設定画面 用＜Form3と同一ロジック・既出の命令含む＞
    class AcfrmPref
    {
        #region FrmPref
        //(frmPref)
        public static void frmPrefUpdatePrefValues(int chkBm,byte aaNo_m1,
         int[] thrVal)
        {
            //Form1.frm
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
                          //フォームパブリック型メモリ
            form1.SetPrefMenuChkStatus(chkBm);//呼び戻し元チェック状態を受ける
            // AutoAssignNo is stored in every mode, while the commands below are sent only when
            // Mode is not 0.
            Form1.AutoAssignNo = aaNo_m1;
            if (form1.Mode != 0)
            {
                // fw is the firmware version of the PC-connected unit and gates whole groups of
                // settings: 330 or later for the routing number in mode 2, and 360 or later for
                // the three threshold settings.
                int fw = form1.FirmwareVersion(255, form1.sysParams.PcConnectedUnit);
                byte a;
                if (form1.Mode == 2)
                {
                    // Bit 32768 of chkBm selects the routing number; the other settings have their
                    // own bits: 16384 for FdrThr, 8192 for MonCallThr and 4096 for LvlColThr.
                    if ((chkBm & 32768) != 0 && 330U <= fw)
                    {
                        a = 0;
                    int exeBoxes=0;
                    // Each do-while over units is wrapped in a uNum check because a do-while body
                    // always runs once.
                    if (0 < form1.LWBs.uNum)
                    {
                        do
                        {
                            if (330 <= form1.FirmwareVersion(a, 255)) //330<F/W
                            {//Form1.frm

                            // exeBoxes gets one bit per unit whose own firmware is 330 or later,
                            // at the position of that unit's Id. For example, units with Id 0 and
                            // Id 3 give 1 + 8 = 9.
                            exeBoxes |=1 << form1.LWBs.Units[a].Id;
                            }
                            a++;
                        } while (a < form1.LWBs.uNum);
                    }
                    form1.cmdSet1stRtNoByGrpRtng(aaNo_m1, exeBoxes);
                }
                }

                if (360 <= fw)
                {
                    if ((chkBm & 16384) != 0)
                    { //FdrThr
                        // The percentage in thrVal[0] is scaled to 0-255 and then raised by one
                        // unless it is already 255. For example, 50 gives 50*255/100 = 127 with
                        // integer division, then 128, which frmPrefGetFdrThr turns back into 50.
                        byte b = (byte)(thrVal[0] * 255 / 100);
                        if (b != 255)
                        {
                            b++;
                        }
                        // The cached FdrThr is updated only after cmdSetFdrOnThr returns 1, and
                        // only on units with firmware 360 or later.
                        if (form1.cmdSetFdrOnThr(b) == 1)
                        {
                            a = 0;
                            if (0 < form1.LWBs.uNum)
                            {
                                do
                                {
                                    LwbUnit item = form1.LWBs.Units[a];
                                    if (360 <= form1.FirmwareVersion(a, 255))
                                    {
                                        byte b2 = 0;
                                        if (0 < item.bNum)
                                        {
                                            do
                                            {
                                                // A unit takes the new value only if it has at least
                                                // one Type 1 box; the loop breaks at the first match
                                                // because one is enough.
                                                if (item.Boxes[b2].Type == 1)
                                                { //（単機能ボックスを探す）
                                                    item.FdrThr = b;
                                                    break;
                                                }
                                                b2++;

                                            } while (b2 < item.bNum);
                                        }
                                    }
                                    a++;

                                } while (a < form1.LWBs.uNum);
                            }
                        }
                    }
                    if ((chkBm & 8192) != 0)
                    { //bmMonCallThr
                        // The MonCallThr value is the LvlTbl entry at 61 - thrVal[1], so thrVal[1]
                        // must lie between 0 and 61; for example, 59 selects LvlTbl[2].
                        if (form1.cmdSetMonCallThr(form1.LvlTbl[61 - thrVal[1]]) == 1)
                        {
                            a = 0;
                            if (0 < form1.LWBs.uNum)
                            {
                                do
                                {
                                    LwbUnit item2 = form1.LWBs.Units[a];
                                    if (360 <= form1.FirmwareVersion(a, 255))
                                    {
                                        byte b4 = 0;
                                        if (0 < item2.bNum)
                                        {
                                            do
                                            {
                                                // Same pattern as the FdrThr loop, but a unit needs
                                                // a Type 2 box to take the cached MonThr.
                                                if (item2.Boxes[b4].Type == 2)//（単機能ボックスを探す）
                                                {
                                                    item2.MonThr = form1.LvlTbl[61 - thrVal[1]];
                                                    break;
                                                }
                                                b4++;
                                            } while (b4 < item2.bNum);
                                        }
                                    }
                                    a++;

                                } while (a < form1.LWBs.uNum);
                            }
                        }
                    }
                    if ((chkBm & 4096) != 0)
                    { //bmLvlThr
                        int[] lvlThrs = new int[3];
                        a = 0;
                        do
                        {
                            // thrVal[2] to thrVal[4] hold the three level colour thresholds as
                            // offsets, each mapped to LvlTbl[1 - value], so each must be 1 or
                            // less. For example, -3 selects LvlTbl[4], which is the inverse of
                            // frmPrefGetLvlRYG_Thr.
                            lvlThrs[a] = form1.LvlTbl[1 - thrVal[a + 2]];
                            a++;
                        } while (a < 3);
                        if (form1.cmdSetLvlColThr(lvlThrs) == 1)
                        {
                            Form1.SystemInfo sinfo = form1.sysParams;//この一手間必要
                            // On success the values are not copied from lvlThrs; they are read
                            // back through GetLvlLedColorThr into lvlThrVariBM and LvlThr of the
                            // local sinfo.
                            form1.GetLvlLedColorThr(ref sinfo.lvlThrVariBM, ref sinfo.LvlThr);
                        }
                    }
                }
            }
        }
        //(frmPref)
        public static string frmPrefGetText(byte txtId)
        {
            string sts;
            //Form1.frm
            Form1 form1 = (Form1)Application.OpenForms["Form1"];

            // ID 9 returns the standalone LWB text. All other IDs index MenuTexts directly, and
            // only ID 7 gets the LWB-to-ADS swap, when the ADS major version is non-zero.
            if (txtId == 9)
            { //"LWB"
                sts = ConstData.LwbStdText[10];
            }
            else
            {
                sts = ConstData.MenuTexts[txtId];
                if (txtId == 7 && form1.ads.SverMaj != 0)
                { //ADS吸収対応
                    sts = sts.Replace("LWB", "ADS");
                }
            }
            return sts;
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// frmPref用
        /// </summary>
        /// <param name="lvlColThr"></param>
        /// <returns></returns>
        public static byte frmPrefGetLvlRYG_Thr(
         ref sbyte[] lvlColThr)
        {
            byte i_g;
            //Form1.frm
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            // lvlColThr must hold at least three entries. The bit mask lvlThrVariBM is returned as
            // stored.
            i_g = 0;
            do
            {
                // For each of the three stored level thresholds, LvlTbl is searched for an equal
                // entry, and the search stops at index 62 when none matches.
                byte i_g2 = 0;
                //プロパティアクセス
                int lvl = form1.LvlTbl[i_g2];
                int thr = form1.sysParams.LvlThr[i_g];
                while (thr != lvl)
                {
                    i_g2++;
                    if (i_g2 >= 62)
                    {
                        break;
                    }
                    lvl = form1.LvlTbl[i_g2];
                }
                // Index 0 and not-found (62) both give 10; any other index i gives 1 - i, so a
                // match at index 4 yields -3.
                switch (i_g2)
                {
                    case 0:
                    case 62:
                        lvlColThr[i_g] = 10;
                        break;
                    default:
                        lvlColThr[i_g] = (sbyte)(-(sbyte)i_g2 + 1);
                        break;
                }
                i_g++;

            } while (i_g < 3);
            //戻り値
            return form1.sysParams.lvlThrVariBM;
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// frmPref用
        /// </summary>
        /// <returns></returns>
        public static byte frmPrefGetFdrThr()
        {
            LwbUnit lwb;
            byte commaOrNoDispIndex = 0;
            byte b2 = 0;
            // 65535 marks a unit without a cached FdrThr, and such units are skipped. The first
            // set value becomes the reference that every later set value is compared with, and the
            // first difference ends the scan.
            int thr = 65535;
            bool mixed = false;
            //Form1.frm
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
                if(0 < form1.LWBs.uNum) {
                    do {
                        lwb = form1.LWBs.Units[b2];
                        if (lwb.FdrThr != 65535)
                        {
                         //プロパティアクセス
                            if (commaOrNoDispIndex != 0)
                            {//一個目以外は比較に入る
                                if (thr != lwb.FdrThr)
                                {
                                    mixed = true;
                                    break;
                                }
                            }
                            else {
                                //プロパティアクセス
                                thr = lwb.FdrThr;
                            }
                            commaOrNoDispIndex++;
                        }
                        b2++;

                    } while (b2 < form1.LWBs.uNum);
                    if (mixed)
                    {
                        // Mixed values return 61166 truncated to a byte, which is 238. No units,
                        // or no unit with a set value, return 65535 truncated to 255, and a shared
                        // value of 61166 or more is likewise returned truncated.
                        thr = 61166;
                    }
                    else if (thr < 61166)
                    {
                        b2 = (byte)thr;
                        // The stored 0-255 value becomes a percentage rounded up: 128 gives
                        // 12800/256 = 50 exactly, while 100 gives 39 remainder 16 and so returns
                        // 40.
                        int percent = b2 * 100;
                        int roundUp = ((percent % 256 == 0) ? 0 : 1);
                        return (byte)(percent / 256 + roundUp);
                    }
                }
            return (byte)thr;
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// frmPref用
        /// </summary>
        /// <returns></returns>
        public static sbyte frmPrefGetMonCallThr()
        {
            LwbUnit lwb;
            byte commaOrNoDispIndex = 0;
            byte b = 0;
            int thr = 65535;
            bool mixed = false;
                //Form1.frm
                Form1 form1 = (Form1)Application.OpenForms["Form1"];
            // Result codes: 10 when there are no units or no unit has a set MonThr, 11 when the
            // set values differ or equal 61166, 12 when the shared value is not in LvlTbl, and
            // otherwise an offset derived from its index.
            sbyte result = 10;
                if (0 < form1.LWBs.uNum)  {
                do {
                        lwb = form1.LWBs.Units[b];
                    if (lwb.MonThr != 65535) {
                            //プロパティアクセス２
                            if (commaOrNoDispIndex != 0)
                        {
                            if (thr != lwb.MonThr)
                            {
                                mixed = true;
                                break;
                            }
                        }
                        else {

                            thr = lwb.MonThr;
                        }
                        commaOrNoDispIndex++;
                    }
                    b++;
                } while (b < form1.LWBs.uNum);
                if (mixed || thr == 61166)
                {
                    result = 11;
                }
                else if (thr < 61166) {
                    b = 0;
                    int[] lvlTbl = form1.LvlTbl;
                    while (thr != lvlTbl[b]) {
                        b++;
                        if (b >= 62)
                        {
                            break;
                        }
                    }
                    if (b == 62)
                    {
                        result = 12;
                    }
                    else if (b == 0)
                    {
                        result = 1;
                    }
                    else
                    {
                        // Index b becomes 1 - b, the same offset rule as frmPrefGetLvlRYG_Thr; a
                        // match at index 5 gives -4, and index 0 gives 1 through its own branch.
                        result = (sbyte)(-(b - 1));
                    }
                }
            }
            return result;
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// frmPref用
        /// </summary>
        /// <returns></returns>
        public static int frmPrefFdrChgblBoxExst()
        {//ボックスを探し、機能が混在しているか。
            LwbUnit lwb;
            byte j = 0;
            // iii collects what was found on units with firmware 360 or later: bit 1 for a Type 1
            // box whose NoFdr is false and bit 2 for a Type 2 box, so the result is 0 to 3.
            int iii = 0;
            byte b2 = 0;
            //Form1.frm
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            new CcsBox();
            if (0 < form1.LWBs.uNum)
            {
            do
            {
                lwb = form1.LWBs.Units[b2];
                if (form1.FirmwareVersion(b2, 255) >= 360)
                {
                    j = 0;
                    if (0 < lwb.bNum)
                    {
                        do
                        {
                            CcsBox value2 = lwb.Boxes[j];
                            // Because of the else, one box sets at most one bit, and a Type 1 box
                            // with NoFdr set counts for nothing.
                            if ((iii & 1) == 0 && value2.Type == 1 && !value2.NoFdr)
                            {//単機能ボックスを探す
                                iii |= 1;
                            }
                            else
                            if ((iii & 2) == 0 && value2.Type == 2)
                            {//単機能ボックスを探す
                                iii |= 2;
                            }
                            if (iii == 3)
                            {
                                break;
                            }
                            j++;

                        } while (j < lwb.bNum);
                    }
                    // j stops short of bNum only when the inner loop broke on iii == 3, so this
                    // check carries that early exit out to the unit loop once both bits are found.
                    if (j != lwb.bNum)
                    { 
                        break;
                    }
                }
                b2++;
            } while (b2 < form1.LWBs.uNum);
            }
            return iii;
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// frmPref終了時＜既出＞
        /// </summary>
        public static void frmPrefCloseComment()
        {
            Form4 form4 = (Form4)Application.OpenForms["Form4"];
            string text1 = ConstData.CurrStsStrs[61];
            // Same closing template 61, with LWB-LWC replaced by Preference.
            text1 = text1.Replace("LWB-LWC", "Preference");
            //メソッド
            form4.AddStatusComment(text1, 17, "Whitesmoke");
        }
        //////////////////////////////////////////////////////////////////////////

        #endregion

    }//クラスAcfrmPref

}//namespace
