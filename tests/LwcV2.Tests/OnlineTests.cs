using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LwcV2.Tests
{
    public class OnlineTests
    {
        static Form5 Dialog(string tag)
        {
            Sim.Until(() => Application.OpenForms.OfType<Form5>().Any(f => (string)f.Tag == tag));
            return Application.OpenForms.OfType<Form5>().First(f => (string)f.Tag == tag);
        }

        static string Text(Form5 f) => f.Controls.Find("lblErr", true)[0].Text;

        [Fact]
        public void ConnectingBuildsTheUnitsOfTheStandIn()
        {
            using (Sim sim = new Sim())
            using (TestApp app = new TestApp())
            {
                app.Connect(sim);
                Form1 f1 = app.Form1;
                Assert.Equal(2, f1.Mode);
                Assert.Equal(3, f1.SysSts);
                Assert.Equal(new[] { "Studio", "Stage" }, f1.LWBs.Units.Select(u => u.Name));
                LwbUnit u0 = f1.LWBs.Units[0];
                Assert.Equal(new byte[] { 1, 6, 22, 23, 0, 0 }, u0.LwbMod.Select(m => m.type));
                Assert.Equal(new byte[] { 72, 72, 72, 72 }, u0.LwbMod[0].gain_bxiT);
                Assert.Equal(new byte[] { 0, 1 }, u0.Boxes.Select(b => b.Id));
                Assert.Equal(new byte[] { 1, 2 }, u0.Boxes.Select(b => b.Type));
                Assert.Equal(360, f1.FirmwareVersion(0, 255));
                Assert.Equal(1, f1.fV);
                Assert.Equal("ID 2: Stage", app.Form2.treeView1.Nodes[1].Text);
                Assert.Equal("1: RMT BOX", app.Form2.treeView1.Nodes[0].Nodes[2].Nodes[1].Text);

                app.Menu("Online", "Offline");
                Assert.Equal(0, f1.Mode);
                Assert.False(f1.serialPort1.IsOpen);
                Assert.Equal(2, f1.LWBs.uNum);
            }
        }

        [Fact]
        public void AlarmEventsRaiseForm5AndTheOptionButtonClearsThemOnTheStandIn()
        {
            using (Sim sim = new Sim())
            using (TestApp app = new TestApp())
            {
                app.Connect(sim);
                sim.Send("event E21-0-1");
                Form5 f = Dialog("E21-0-1");
                Assert.EndsWith("[Unit Id: 1][Slot: B]", Text(f));
                Assert.Contains("ALARM E21-0-1", sim.Dump());
                TestApp.Click(f, "btnErrOptn");
                Assert.DoesNotContain("ALARM E21-0-1", sim.Dump());

                sim.Send("event E32-0-2-1");
                f = Dialog("E32-0-2-1");
                Assert.EndsWith("[Unit Id: 1][Box: 1]", Text(f));
                TestApp.Click(f, "btnErrOptn");
                Assert.DoesNotContain("ALARM E32-0-2-1", sim.Dump());
                Assert.Equal(2, app.Form1.boxRemovedFlag[0]);
                //an acknowledged box removal raises no second dialog
                sim.Send("event E32-0-2-1");
                sim.Send("event E21-0-3");
                Dialog("E21-0-3");
                Assert.DoesNotContain(Application.OpenForms.OfType<Form5>(), d => (string)d.Tag == "E32-0-2-1");
            }
        }

        [Fact]
        public void LevelOverGoesToTheChannelAndMonitorsIt()
        {
            using (Sim sim = new Sim())
            using (TestApp app = new TestApp())
            {
                app.Connect(sim);
                sim.Send("event W0-0-0-2");
                TestApp.Click(Dialog("W0-0-0-2"), "btnErrOptn");
                Form1 f1 = app.Form1;
                Assert.Equal(new byte[] { 0, 0, 2 }, new[] { f1.LvlUnit, f1.LvlSlot, f1.LvlCh });
                Assert.Contains("> MON 0 0 2 1", sim.Lines);
                Assert.Equal(2, ((Form3)Application.OpenForms["Form3"]).lbxLvlCh.SelectedIndex);
                sim.Send("level 45");
                Sim.Until(() => f1.LWBs.Units[0].LwbMod[0].peak[2] == 45);
            }
        }

        [Fact]
        public void PortErrorsShowTheErrorDialogAndLeaveTheProgramOffline()
        {
            using (TestApp app = new TestApp())
            {
                app.Form1.serialPort1.PortName = "/tmp/no-such-port";
                app.Menu("Online", "Online");
                Assert.StartsWith(ConstData.portComErrMsgs[0], Text(Dialog("F")));
                Assert.Equal(0, app.Form1.Mode);
            }
            using (Sim sim = new Sim())
            using (TestApp app = new TestApp())
            {
                app.Connect(sim);
                System.Diagnostics.Process.Start("kill", "-STOP " + sim.Process.Id).WaitForExit();
                Form5 f = Dialog("F");
                Assert.StartsWith(ConstData.portComErrMsgs[4], Text(f));
                Assert.Equal(0, app.Form1.Mode);
                Assert.True(app.Form1.CheckAndGetBusy(false));
                TestApp.Click(f, "btnErrOK");
                Assert.False(app.Form1.CheckAndGetBusy(false));
                System.Diagnostics.Process.Start("kill", "-CONT " + sim.Process.Id).WaitForExit();
            }
        }
    }
}
