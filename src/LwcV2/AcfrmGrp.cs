/*
 * Static helpers for the group monitor form (Form5), each looking up an open form by name. A
 * slider change is forwarded to Form1's group grid, closing posts a log line to Form4, and the
 * control texts come from ConstData.
 */
using System.Windows.Forms;

namespace LwcV2
{
    class AcfrmGrp
    {
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Form5用＜LWBグループ監視番号変更時イベント＞＜部分流用可能＞
        /// </summary>
        /// <param name="sldIdx"></param>
        public static void frmGrpIdxChanged(byte sldIdx)
        {
            //Form1.frm
            Form1 form1 = ((Form1)Application.OpenForms["Form1"]);
            //メソッド
            form1.UpdateGrpGridView((byte)(sldIdx + 1));
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Form5用＜フォーム終了時メッセージ＞＜部分流用可能＞
        /// </summary>
        public static void frmGrpCloseComment()
        {
            Form4 form4 = (Form4)Application.OpenForms["Form4"];

            // Reuses the shared closing template 61 and swaps its LWB-LWC name for Group Monitor;
            // AcfrmMic and AcfrmPref do the same with their own names.
            string text1 = ConstData.CurrStsStrs[61];//定型文を取ってくる
            text1 = text1.Replace("LWB-LWC", "Group Monitor");

            //メソッド
            form4.AddStatusComment(text1, 17, "Whitesmoke");
        }
        //////////////////////////////////////////////////////////////////////////


        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Form5用＜自作クラスコントロール表示文返却＞＜同上＞
        /// </summary>
        /// <param name="text_id"></param>
        /// <returns></returns>
        public static string frmGrpGetText4MyControl(byte text_id)
        { //自作コントロールクラス
            string text1;//返し値用文字

            // Only ID 0 yields an empty string; every other ID, including any unexpected one,
            // returns TextOther[3].
            switch (text_id)
            {
                case 0:
                    text1 = "";
                    break;
                default:
                    text1 = ConstData.TextOther[3];
                    break;
            }

            return text1;
        }
        //////////////////////////////////////////////////////////////////////////



    } //クラスAcfrmGrp

}//namespace
