using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LwcV2.Tests
{
    public class GroupPrefTests
    {
        [Fact]
        public void GroupMonitorShowsTheRoutedMembersOfTheChosenGroup()
        {
            using (Sim sim = new Sim())
            using (TestApp app = new TestApp())
            {
                Form7 f7 = RoutingTests.OpenEdit(app, sim, false);
                for (int i = 0; i < 3; i++)
                {
                    RoutingTests.Drop(f7, 0, i, i);   //unit 1 A: MIC IN ch i+1 -> routing number i+1
                    RoutingTests.Grid(f7).Rows[i].Cells["Grp"].Value = "2";
                }
                TestApp.Click(f7, "btnRtApply");
                app.Menu("Tool", "Group Monitor");
                FormGrp g = (FormGrp)Application.OpenForms["FormGrp"];
                ComboBox cbx = g.Controls.OfType<ComboBox>().Single();
                cbx.SelectedIndex = 0;
                Assert.Equal(0, g.dgvGrp.Rows.Count);
                cbx.SelectedIndex = 1;
                Assert.Equal(new[] { "1", "2", "3" }, g.dgvGrp.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[3].Value));
                Assert.Equal("A: MIC IN", g.dgvGrp.Rows[0].Cells[2].Value);
                Assert.Equal("3", g.dgvGrp.Rows[2].Cells[5].Value);
            }
        }

        [Fact]
        public void FaderThresholdChangedOnlineIsStoredAndReadBack()
        {
            using (Sim sim = new Sim())
            using (TestApp app = new TestApp())
            {
                app.Connect(sim);
                app.WithDialog("FrmPref", f =>
                {
                    f.Controls.OfType<NumericUpDown>().ElementAt(1).Value = 50;
                    ((Button)f.AcceptButton).PerformClick();
                }, () => app.Menu("Pref", "Preferences..."));
                Assert.Contains(sim.Dump(), l => l.StartsWith("UNIT 0 =LWB-16M 6 21 0 0 3 6 0 0 0 64 127 128 65535 "));
                decimal shown = 0;
                app.WithDialog("FrmPref", f =>
                {
                    shown = f.Controls.OfType<NumericUpDown>().ElementAt(1).Value;
                    f.Close();
                }, () => app.Menu("Pref", "Preferences..."));
                Assert.Equal(50, shown);
            }
        }
    }
}
