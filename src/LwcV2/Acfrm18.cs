/*
 * Returns a form text for a control: ids below 50 index ConstData.TextForFrm8, and larger ids get
 * ConstData.LwbStdText[10].
 */
namespace LwcV2
{
    class Acfrm18
    {
        public static string frm8GetText4MyControl(byte text_id)
        {
            if (text_id < 50)
            {
                return ConstData.TextForFrm8[text_id];
            }
            else
            {
                return ConstData.LwbStdText[10];
            }
        }
    }
}
