using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LwcV2.Tests
{
    public class UpdateTests
    {
        //Opens the update window, presses Start once it is enabled, then waits for the Restart button and presses it (or Cancel once started).
        static string RunUpdate(TestApp app, string item, bool cancel)
        {
            string log = null;
            app.WithDialog("Form9", f =>
            {
                Button start = (Button)f.Controls.Find("btnFirmSta", true)[0];
                bool started = false;
                // A WinForms timer checks the window on the UI thread while it stays open; its end
                // condition is checked on every 100 ms tick.
                Timer t = new Timer { Interval = 100 };
                t.Tick += (s, e) =>
                {
                    // Start becomes the Restart button later, so the flag stops a second press
                    // before the end condition is met.
                    if (!started && start.Enabled) { started = true; start.PerformClick(); }
                    if (cancel ? app.Form1.SysSts < 20 : start.Text != ConstData.FrmUpMsg[16]) return;
                    t.Stop();
                    // The log is read before the final click, which may close the window.
                    log = f.Controls.Find("txtFirm", true)[0].Text;
                    TestApp.Click(f, cancel ? "btnFirmCc" : "btnFirmSta");
                    if (cancel) f.Close();
                };
                t.Start();
            }, () => app.Menu("Tool", item));
            // Returns only once the main form shows SysSts 3 and Mode 2, so callers assert on the
            // settled state.
            Sim.Until(() => app.Form1.SysSts == 3 && app.Form1.Mode == 2);
            return log;
        }

        [Theory]
        [InlineData("Firmware Update...", "PGC5522.mot", "S00600004844521B\nS1130000285F245F2212226A000424290008237C2A\nS9030000FC\n", "3 records (us)", false)]
        [InlineData("FPGA Update...", "fpga.mcs", ":020000040000FA\n:10000000FFFFFFFFAA995566200000003003E001B3\n:00000001FF", "3 records (uh)", false)]
        [InlineData("FPGA Update...", "fpga.mcs", ":020000040000FA\n:10000000FFFFFFFFAA995566200000003003E001B3\n:00000001FF", "3 records (uh)", true)]
        public void UpdateRunsThroughTheStandInToRestartAndGoesBackOnline(string item, string name, string file, string received, bool loader)
        {
            using (Sim sim = new Sim())
            using (TestApp app = new TestApp())
            {
                // Sent before connecting, so the connection meets the units already in that state.
                if (loader) sim.Send("loader");   //the units are in their boot loader
                app.Connect(sim);
                string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(dir);
                app.Form1.newFirmPath = Path.Combine(dir, name);
                File.WriteAllText(app.Form1.newFirmPath, file);
                string log = RunUpdate(app, item, false);
                Assert.Contains("was received: Unit ID=2", log);
                Assert.Contains("lwbsim: received " + received, sim.Lines);
                // Only a UNIT 1 line after the first received line counts.
                Assert.Contains("> UNIT 1", sim.Lines.SkipWhile(l => !l.StartsWith("lwbsim: received")));
                Assert.Equal(2, app.Form1.LWBs.uNum);
            }
        }

        [Fact]
        public void CancellingAStartedUpdateReturnsToOnlineIdle()
        {
            using (Sim sim = new Sim())
            using (TestApp app = new TestApp())
            {
                app.Connect(sim);
                // An empty file is enough, since no records may be sent before the cancel.
                app.Form1.newFirmPath = Path.GetTempFileName();
                RunUpdate(app, "Firmware Update...", true);
                Assert.False(app.Form1.StopPolling);
                Assert.DoesNotContain(sim.Lines, l => l.StartsWith("lwbsim: received"));
            }
        }
    }
}
