/*
 * Static helpers that pass resize and close notifications for the fourth form on to the main form,
 * which they find by name among the application's open forms.
 */
namespace LwcV2
{
    internal class Acfrm14
    {
        public static void frm4IsResized()
        {
            Form1 instance = (Form1) System.Windows.Forms.Application.OpenForms["Form1"];

            if (instance != null)
            {
                // Passes 0 to ResizeAllForms once the main form has been found.
                instance.ResizeAllForms(0);
            }
        }

        public static void frm4IsClosed()
        {
            ((Form1) System.Windows.Forms.Application.OpenForms["Form1"]).HeightOfFrm4ToZero();
        }
    }
}
