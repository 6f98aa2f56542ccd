using System;
using System.Linq;
using System.Windows.Forms;

namespace LwcV2.Tests
{
    //Starts Form1 as Program does and closes every window afterwards.
    public sealed class TestApp : IDisposable
    {
        public readonly Form1 Form1 = new Form1();

        public TestApp()
        {
            Form1.Show();
            Application.DoEvents();
        }

        public Form2 Form2 => (Form2)Application.OpenForms["Form2"];

        //Runs a menu action that opens a modal dialog (form name or type name), and answers the dialog once it is shown.
        public void WithDialog(string name, Action<Form> answer, Action open)
        {
            Timer t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Name == name || x.GetType().Name == name);
                if (f == null || !f.Visible) return;
                t.Stop();
                answer(f);
            };
            t.Start();
            open();
            t.Dispose();
        }

        //Main menu: top-level item text, then item text.
        public void Menu(string top, string item) =>
            ((ToolStripMenuItem)Form1.MainMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == top))
                .DropDownItems.Cast<ToolStripItem>().First(i => i.Text == item).PerformClick();

        //Online > Online against the stand-in.
        public void Connect(Sim sim)
        {
            Form1.serialPort1.PortName = sim.Path;
            Menu("Online", "Online");
        }

        public static void Click(Form f, string button) =>
            ((Button)f.Controls.Find(button, true)[0]).PerformClick();

        public void Dispose()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Dispose();
        }
    }
}
