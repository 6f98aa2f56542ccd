/*
 * Static helpers called from the HA control forms (Form20, ChartForm, HAParam) and Form3, reaching
 * Form1, the log form Form4 and Form3 by name through Application.OpenForms. Parameter edits are
 * stored in Form1.usrSetMicParams, and frmMicExeSetParams sends settings through
 * Form1.CmdSetUsrMicParams. frmMicApplyPushed flags the settings as changed, and
 * frmMicParamsSetFinished posts the completion line. The remaining methods pass through busy
 * checks, Form3 enabling, the window position and fixed display texts.
 */
using System.Windows.Forms;
using System;

namespace LwcV2
{
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Form20,ChartForm用＜送信要求＞
    /// </summary>
    class AcfrmMic
    {
        /// <summary>
        /// pat is used directly as an index into usrSetMicParams, so it must lie within that
        /// array's bounds. The value is only stored here; sending is a separate call.
        /// </summary>
        public static void frmMicChangeParams(int pat, int ha_param)
        {
            //Form1.frm
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            //プロパティアクセス
            form1.usrSetMicParams[pat] = ha_param;
        }


        //////////////////////////////////////////////////////////////////////////
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Form20用＜ユーザ設定設定値送信処理メソッド実行＞
        /// </summary>
        /// <param name="usrSet"></param>
        /// <param name="uid"></param>
        /// <param name="checked_list"></param>
        /// <param name="only48"></param>
        public static int frmMicExeSetParams(int usrSet, int uid,
         bool[] checked_list,
         bool only48)
        {
            //Form1.frm
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            // The result of CmdSetUsrMicParams is passed back unchanged, and checked_list and
            // only48 are forwarded as given.
            return form1.CmdSetUsrMicParams(usrSet, uid, checked_list, only48);
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Form20用＜単体処理関連string返却＞
        /// </summary>
        /// <param name="strId"></param>
        /// <returns></returns>
        public static string frmMicGetString(byte strId)
        {
            string sts;

            // IDs 0 to 3 map to fixed texts and any other ID returns an empty string; ID 1 is the
            // scale menu text with the word 上書き removed.
            switch (strId)
            {
                case 0: //LWBキャプション
                    sts = ConstData.LwbStdText[8];
                    break;
                case 1: //スケールメニュー
                    sts = ConstData.MenuTexts[11].Replace("上書き", "");
                    break;
                case 2:
                    sts = ConstData.TextOther[4];
                    break;
                case 3:
                    sts = ConstData.TextOther[9];
                    break;
                default:
                    sts = "";
                    break;
            }

            return sts;
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Form20用＜フォーム終了時メッセージ＞＜既出＞
        /// </summary>
        public static void frmMicCloseComment()
        {
            Form4 form4 = (Form4)Application.OpenForms["Form4"];
            string text1 = ConstData.CurrStsStrs[61];

            // Same closing template 61 as the other forms, with LWB-LWC replaced by HA Control.
            text1 = text1.Replace("LWB-LWC", "HA Control");
            //メソッド
            form4.AddStatusComment(text1, 17, "Whitesmoke");
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        public static void frmMicApplyPushed()
        {
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            Form4 form4 = (Form4)Application.OpenForms["Form4"];

            // Marks Form1's settings as changed before posting status text 20 to the log.
            form1.set_changed = true;
            form4.AddStatusComment(ConstData.CurrStsStrs[20], 17, "Whitesmoke");
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Form20,Form24用＜送受信状態確認及び、送信時所定状態設定処理メソッド実行＞
        /// </summary>
        /// <param name="get"></param>
        /// <returns></returns>
        public static bool frmMicChkBusy2(
         bool get)
        {
            //Form1.frm
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            //メソッド
            return form1.CheckAndGetBusy(get);
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Form3用＜状態確認しForm3画面制御＞
        /// </summary>
        /// <param name="enbl"></param>
        public static void frmMicReqForm3EnblSts(
         bool enbl)
        {
            //Form1.frm
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            // Form3 receives the requested enabled state together with Form1's current mode and
            // the firmware version returned for 255 and the PC-connected unit, the same call
            // AcfrmPref uses for that unit.
            Form3 form3 = (Form3)Application.OpenForms["Form3"];
            //メソッド
            form3.ChangeEnabledStsFrm3(enbl,
             form1.Mode, form1.FirmwareVersion(255, form1.sysParams.PcConnectedUnit));
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// HAParam用＜位置情報取得＞
        /// </summary>
        /// <param name="pt"></param>
        public static void frmMicLocationChanged(System.Drawing.Point pt)
        {
            //Form1.frm
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            //プロパティアクセス
            form1.FrmMicPt = pt;
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// ｆｒｍＭｉｃ用＜完了時メッセージ＞＜一部を除き既出＞
        /// </summary>
        public static void frmMicParamsSetFinished()
        {
            // The closing and apply messages are posted in Whitesmoke, but this completion line is
            // posted in Lightgreen.
            Form4 form4 = (Form4)Application.OpenForms["Form4"];
            form4.AddStatusComment(ConstData.CurrStsStrs[59], 17, "Lightgreen");
        }
        //////////////////////////////////////////////////////////////////////////

    }//クラスAcfrmMic

}//namespace
