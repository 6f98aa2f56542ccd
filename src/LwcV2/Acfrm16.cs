/*
 * Static helpers that pass unit-copy and box requests straight to the main form, found by name
 * among the open forms, and pick display text for a control.
 */
namespace LwcV2
{

    internal class Acfrm16 
    {
        /// <summary>
        /// Passes an empty string as the last argument to AddCopyDeleteUnit.
        /// </summary>
        public static void frm6AddCopyUnit(byte cntxtId, string txtId, string name, bool cpp, bool cpnm, bool cpbx, bool cprn)
        {
            ((Form1) System.Windows.Forms.Application.OpenForms["Form1"]).AddCopyDeleteUnit(cntxtId, txtId, name, cpp, cpnm, cpbx, cprn, "");
        }

        public static void frm6AddBox(byte cntxtId, string txtId, byte monChNum, bool fdr)
        {
            ((Form1) System.Windows.Forms.Application.OpenForms["Form1"]).AddDeleteBox(cntxtId, txtId, monChNum, fdr);
        }

        public static string frm6GetText4MyControl(byte text_id)
        {
            string text;
            
            // Text id 0 picks TextOther[0]; every other id falls back to LwbStdText[10].
            if (text_id == 0)
            {
                text = ConstData.TextOther[0];
            }
            else 
            {
                text = ConstData.LwbStdText[10];

            }

            return text;

        }

    }
}
