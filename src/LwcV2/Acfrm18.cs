using System;
using System.Windows.Forms;

namespace LwcV2
{
    using LWPOW_CTL = UInt16;
    using CST = ConstData;

    class Acfrm18
    {
        public static string frm8GetText4MyControl(byte text_id)
        {

            if (text_id < 50)
            {
                return CST.TextForFrm8[text_id];
            }
            else
            {
                return CST.LwbStdText[10];
            }
        }
    }
}
