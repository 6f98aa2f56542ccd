/*
 * Static bridge methods that let the firmware-update form (Form9) read and drive the main window's
 * state. Every method looks up Form1 by name through Application.OpenForms on each call, so Form1
 * must be open whenever one runs. Update progress is carried by Form1.SysSts, Form1.firmUp and
 * Form1.UpdDenied, which frm9IncrementSysSts and frm9RunStopMainLoop change according to fixed
 * status numbers. Firmware bytes go out through Form1's serial port, and a failure comes back as a
 * negative code with its message stored on Form9. Status lines are posted to the log form Form4.
 */
using System;
using System.Windows.Forms;

namespace LwcV2
{
    class Acfrm19
    {
        /// <summary>
        /// HIDFileUpdate用＜現在の単体操作状態＞取得
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static byte frm9GetMainStatus(ref byte mode)
        {
            // The status comes back as the return value and the mode through the ref parameter, so
            // one call reads both.
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            //プロパティアクセス
            mode = form1.Mode; //モード
            return form1.SysSts;//状態
        }
        //////////////////////////////////////////////////////////////////////////

        //////////////////////////////////////////////////////////////////////////
        //状態増減
        /// <summary>
        /// HIDFileUpdate用＜状態を1増加＞（状態遷移は非同期）
        /// </summary>
        public static void frm9IncrementSysSts() 
        {
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            //プロパティアクセス
            if (form1.SysSts == 20 || 22 <= form1.SysSts)
            {
                form1.SysSts += 1; //20→21:LWB書換要求
            }
        }//frm9IncrementSysSts()

        /// <summary>
        /// HIDFileUpdate用＜Form1メインループ制御＞＜部分流用可能＞
        /// </summary>
        /// <param name="udSts"></param>
        /// <param name="ccMsg"></param>
        public static void frm9RunStopMainLoop(byte udSts,
         bool ccMsg)
        {
            //updFrm   LWCが分岐元であるか

            Form1 form1 = (Form1)Application.OpenForms["Form1"];

            //プロパティアクセス
            if ((form1.SysSts != 15 && form1.SysSts != 16) || udSts != 0)
            {
                // firmUp takes udSts except when the status is 15 or 16 and udSts is 0; in that
                // case the last block sets firmUp to 3 instead.
                form1.firmUp = udSts;
            }
            // At status 16 the denial is recorded here, and only a later call with udSts 1 clears
            // it.
            if (form1.SysSts == 16)
            {
             form1.UpdDenied=true;//非同期？なのでこのアプリで聞いておく
            }
            // Message 51 is posted only when the caller asks for it and udSts is 0; other udSts
            // values post nothing.
            if (ccMsg && udSts == 0)
            {

                string text1 = ConstData.CurrStsStrs[51];
                if (form1.updFrm==false)
                    { //LWCが分岐元でない（後継のFormUpdate）なので書き換え
                        text1 = text1.Replace(ConstData.LwbStdText[0], ConstData.LwbStdText[1]);
                    }
                if (form1.ads.SverMaj != 0)
                { //ADSは（LWB置換後でも）LWBなので書き換え
                    text1 = text1.Replace("LWB", "ADS");
                }
                //Form4.frm
                Form4 form4 = (Form4)Application.OpenForms["Form4"]; 
                //メソッド
                form4.AddStatusComment(text1, 17, "WhiteSmoke");
            }
            else if (udSts == 1 && form1.UpdDenied)
            {
                form1.UpdDenied = false;
            }

            // The main timer restarts only from status 20 onward, and only for udSts 0 or 2; udSts
            // 1 leaves the timer untouched.
            if (20 <= form1.SysSts)
            {
                if (udSts == 0 || udSts == 2)
                {//要求許可時
                    form1.Timer1_On();
                }
            }
            // This block runs after the timer check, so firmUp ends as 3 for udSts 0 at statuses
            // 15, 16 and from 22 up. Example: status 22 with udSts 0 sets firmUp to 0, starts the
            // timer, then overwrites firmUp with 3, while status 20 with udSts 0 keeps firmUp at
            // 0.
            if (form1.SysSts == 15 || form1.SysSts == 16 || 22 <= form1.SysSts)
            {
                if (udSts == 0)
                {
                    form1.firmUp = 3;
                }
            }

        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///  HIDFileUpdate用＜CCS1へデバックコマンドを送信＞
        /// </summary>
        /// <param name="cmd">送信するコマンド</param>
        /// <returns>エラーコード</returns>
        public static int frm9SndDbgCmd(string cmd) 
        {
            // SendDbgCmd fills needfulPerm through its ref parameter, but that value is dropped
            // and only the returned code reaches the caller.
            string needfulPerm = null;
            //Form1.frm
            Form1 form1 = (Form1)Application.OpenForms["Form1"]; 
            //メソッド
            needfulPerm = null;
            return form1.SendDbgCmd(cmd, ref needfulPerm);
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// HIDFileUpdate用＜配信Motファイルバイナリデータを直送＞
        /// </summary>
        /// <param name="motsnd">ファームウェアが格納されたバイナリデータ</param>
        /// <param name="bc"></param>
        /// <returns></returns>
        public static int frm9SndMotFile(ref byte[] motsnd, int bc) {
            Form9 form9 = null;
            //Form1.frm
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            form9 = (Form9)Application.OpenForms["Form9"];
            // Only the first bc bytes of motsnd are written. Success returns 1, and each caught
            // exception type maps to its own code from -1 to -7, with its message stored in
            // Form9.CatchedErrStr.
            try
            {
                //プロパティアクセス
                form1.serialPort1.Write(motsnd, 0, bc);
            }
            catch (ArgumentNullException e)
            {
                form9.CatchedErrStr = e.Message;
                return -1;
            }
            catch (InvalidOperationException e3)
            {
                form9.CatchedErrStr = e3.Message;
                return -2;
            }
            catch (ArgumentOutOfRangeException e4)
            {
                form9.CatchedErrStr = e4.Message;
                return -3;
            }
            catch (ArgumentException e5)
            {
                // Reached only for ArgumentException types other than ArgumentNullException and
                // ArgumentOutOfRangeException, which derive from it and are caught above. The
                // compiler rejects this handler if it is placed ahead of them.
                form9.CatchedErrStr = e5.Message;
                return -4;
            }
            catch (System.TimeoutException e6)
            {
                form9.CatchedErrStr = e6.Message;
                return -5;
            }
            catch (System.IO.IOException e7)
            {
                form9.CatchedErrStr = e7.Message;
                return -6;
            }
            catch (UnauthorizedAccessException e8)
            {
                form9.CatchedErrStr = e8.Message;
                return -7;
            }
            return 1;
        }
        //////////////////////////////////////////////////////////////////////////

        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Ｆｏｒｍ９向け定型文返却(アプデ同時書込実装用)
        /// </summary>
        /// <param name="msgId"></param>
        /// <returns></returns>
        public static string frm9GetFrmUpMsg(byte msgId)
        {
            string sts;
            Form1 form1 = (Form1)Application.OpenForms["Form1"];

            // msgId indexes FrmUpMsg directly. Only message 1 gets the LWB-to-ADS swap, and only
            // when the ADS major version is non-zero.
            sts = ConstData.FrmUpMsg[msgId];
            if (msgId == 1 && form1.ads.SverMaj != 0)
            { //ADS吸収対応
                sts = sts.Replace("LWB", "ADS");
            }

            return sts;
        }
        //////////////////////////////////////////////////////////////////////////

        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Ｆｏｒｍ９向け書換元ファイル群パス返却(アプデ同時書込実装用)
        /// </summary>
        /// <param name="ads_sver_maj"></param>
        /// <returns></returns>
        public static string frm9GetNewFirmPath(ref byte ads_sver_maj)
        {
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            // The ADS major version is returned through the ref parameter alongside the path, the
            // same SverMaj value the other methods test against zero.
            ads_sver_maj = form1.ads.SverMaj;
            return form1.newFirmPath;
        }
        //////////////////////////////////////////////////////////////////////////

        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Ｆｏｒｍ９書込完了後メイン系再描画(アプデ同時書込実装用)
        /// </summary>
        public static void frm9RefreshMainForms()
        {
            //Form1.frm
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            //メソッド
            form1.RefreshChildForms();
            form1.Refresh();
        }
        //////////////////////////////////////////////////////////////////////////

        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Ｆｏｒｍ９自作コントロール表示文返却(アプデ同時書込実装用)
        /// </summary>
        /// <param name="text_id"></param>
        /// <returns></returns>
        public static string frm9GetText4MyControl(byte text_id)
        {
            string sts;

            // IDs below 50 take the HA text and IDs of 50 and above take the LWB text, so 49
            // returns TextOther[1] and 50 returns LwbStdText[10].
            if (text_id < 50)
            { //HA
                sts = ConstData.TextOther[1];
            }
            else
            { //LWB
                sts = ConstData.LwbStdText[10];
            }
            return sts;
        }
        //////////////////////////////////////////////////////////////////////////

    }//クラスAcfrm19

}//namespace
