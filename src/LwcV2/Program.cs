/*
 * Starts the application: creates Form1, sets its serial port name from the first command-line
 * argument or to COM1, and runs it as the main window.
 */
using System;
using System.Windows.Forms;

namespace LwcV2
{
    static class Program
    {
        //引数1: シリアルポート名 (省略時 COM1)
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Form1 form1 = new Form1();
            form1.serialPort1.PortName = args.Length > 0 ? args[0] : "COM1";
            Application.Run(form1);
        }
    }
}
