/*
 * Drives the Form3 editor against a Sim connection, either online or after switching offline, and
 * checks both the model and, when online, the lines in sim.Dump(). Editing a grid cell writes only
 * to a module's T copy and marks the cell yellow. The module Apply button then copies the edits to
 * the applied fields, clears the marks, updates RtLst and, when online, sends a MOD line. Other
 * tests cover value limits, copy and paste of listen settings, step buttons, unit rename and lock,
 * clock change, deleting all routings, and the appearance labels.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LwcV2.Tests
{
    public class Form3Tests
    {
        /// <summary>
        /// The form is looked up by name on every use, so it always refers to the Form3 instance
        /// that is open at that moment.
        /// </summary>
        static Form3 F3 => (Form3)Application.OpenForms["Form3"];

        /// <summary>
        /// Finds the row whose first cell holds the label. First throws if no such row exists.
        /// </summary>
        static DataGridViewRow Row(DataGridView g, string item) =>
            g.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == item);

        //Connects to the stand-in (and goes offline again unless online) and selects unit 1 slot A (MIC IN).
        static TestApp Start(Sim sim, bool online)
        {
            // Connect builds the model from the Sim. Going offline keeps that model but means
            // later edits produce no messages to the Sim.
            TestApp app = new TestApp();
            app.Connect(sim);
            if (!online) app.Menu("Online", "Offline");
            app.Form2.treeView1.SelectedNode = app.Form2.treeView1.Nodes[0].Nodes[0];
            return app;
        }

        [Fact]
        public void EditedModuleCellsAreMarkedAndApplyCommitsThem()
        {
            // The same steps run twice, first offline and then online, each with a new Sim and a
            // new app.
            foreach (bool online in new[] { false, true })
                using (Sim sim = new Sim())
                using (TestApp app = Start(sim, online))
                {
                    Row(F3.dgvMod, "Name 1").Cells[1].Value = "Host";
                    Row(F3.dgvMod, "Routing No. 1").Cells[1].Value = "5";
                    Module m = app.Form1.LWBs.Units[0].LwbMod[0];
                    Assert.Equal("Host", m.nameT[0]);
                    Assert.Equal(5, m.rtnoT[0]);
                    Assert.Equal("", m.name[0]);
                    // Only the edited cell turns yellow. An untouched row such as Group 1 keeps an
                    // empty back colour.
                    Assert.Equal(Color.Yellow, Row(F3.dgvMod, "Routing No. 1").Cells[1].Style.BackColor);
                    Assert.Equal(Color.Empty, Row(F3.dgvMod, "Group 1").Cells[1].Style.BackColor);
                    TestApp.Click(F3, "btnModApply");
                    Assert.Equal("Host", m.name[0]);
                    Assert.Equal(5, m.rtno[0]);
                    Assert.Equal(Color.Empty, Row(F3.dgvMod, "Routing No. 1").Cells[1].Style.BackColor);
                    // Index 4 is routing number 5. A Src.Unit of 0 means unit 0 is the source,
                    // while 255 would mean no source.
                    Assert.Equal(0, app.Form1.RtLst.Rtgs[4].Src.Unit);   //routing number 5 has the channel as source
                    // The channel names follow "=" as one comma-separated field, with "Host"
                    // first.
                    if (online) Assert.Contains(sim.Dump(), l => l.StartsWith("MOD 0 0 1 4 0 0 0 0 0 5,0,0,0 0,0,0,0 72,72,72,72 - - - =Host,,,"));
                }
        }

        [Fact]
        public void CellsWithValuesOutsideAByteAreNotApplied()
        {
            using (Sim sim = new Sim())
            using (TestApp app = Start(sim, false))
            {
                // 300 does not fit in a byte, so the T gain keeps its previous value of 72.
                Row(F3.dgvMod, "Gain 1").Cells[1].Value = "300";
                Assert.Equal(72, app.Form1.LWBs.Units[0].LwbMod[0].gain_bxiT[0]);
                app.Form2.treeView1.SelectedNode = app.Form2.treeView1.Nodes[0].Nodes[2];   //C: COMM.
                Row(F3.dgvMod, "Box output order 1").Cells[1].Value = "300";
                Row(F3.dgvMod, "Box output order 2").Cells[1].Value = "1";
                // The valid "1" for order 2 does not show in bxodr while order 1 holds no valid
                // value.
                Assert.Equal(new byte[] { 255, 255, 255, 255 }, app.Form1.LWBs.Units[0].LwbMod[2].bxodr);
                Row(F3.dgvMod, "Box output order 1").Cells[1].Value = "0";
                // Once order 1 gets 0, both entries appear, and the remaining two stay 255.
                Assert.Equal(new byte[] { 0, 1, 255, 255 }, app.Form1.LWBs.Units[0].LwbMod[2].bxodr);
            }
        }

        [Fact]
        public void ListenSettingsOfAnOutputChannelAreCopiedAndPasted()
        {
            using (Sim sim = new Sim())
            using (TestApp app = Start(sim, false))
            {
                app.Form2.treeView1.SelectedNode = app.Form2.treeView1.Nodes[0].Nodes[1];   //B: 2W INTCM S
                // Listen 3 of channel 1 is set, and the copy below takes its value from channel 1
                // because the current cell is in that channel's row.
                Row(F3.dgvMod, "Listen 3 1").Cells[1].Value = "7";
                F3.dgvMod.CurrentCell = Row(F3.dgvMod, "Routing No. 1").Cells[1];
                F3.mnuChCopy.PerformClick();
                F3.dgvMod.CurrentCell = Row(F3.dgvMod, "Routing No. 2").Cells[1];
                F3.mnuChPaste.PerformClick();
                // Listen 3 of channel 2 is kept at intcmRtnoT[9 + 3]. The grid cell shows the
                // pasted value as well.
                Assert.Equal(7, app.Form1.LWBs.Units[0].LwbMod[1].intcmRtnoT[9 + 3]);
                Assert.Equal("7", Row(F3.dgvMod, "Listen 3 2").Cells[1].Value);

                //a cell that holds no number copies nothing
                Row(F3.dgvMod, "Listen 2 1").Cells[1].Value = "x";
                F3.dgvMod.CurrentCell = Row(F3.dgvMod, "Routing No. 1").Cells[1];
                F3.mnuChCopy.PerformClick();
                // Copying a channel whose listen cell holds "x" leaves nothing to paste, so the
                // Paste item is disabled.
                Assert.False(F3.mnuChPaste.Enabled);
            }
        }

        [Fact]
        public void PhantomPowerToggledOnlineReachesTheStandInAndTheDisplay()
        {
            using (Sim sim = new Sim())
            using (TestApp app = Start(sim, true))
            {
                F3.dgvMod.CurrentCell = Row(F3.dgvMod, "Gain 3").Cells[1];
                // btn48V acts on the channel of the current cell: Gain 3 selects HA 3, and channel
                // 1 stays off.
                TestApp.Click(F3, "btn48V");
                Assert.Contains(sim.Dump(), l => l.StartsWith("MOD 0 0 1 4 0 4 0 0 "));
                Assert.Equal("+48V ON, Pad OFF, Lmt OFF", Row(F3.dgvMod, "HA 3").Cells[1].Value);
                Assert.Equal("+48V OFF, Pad OFF, Lmt OFF", Row(F3.dgvMod, "HA 1").Cells[1].Value);
            }
        }

        [Fact]
        public void OneDecibelStepsStopAtTheirLimits()
        {
            using (Sim sim = new Sim())
            using (TestApp app = Start(sim, false))
            {
                Module m = app.Form1.LWBs.Units[0].LwbMod[0];
                F3.dgvMod.CurrentCell = Row(F3.dgvMod, "Gain 2").Cells[1];
                // The gain is already 72, so a step up leaves it at 72, and the next step down
                // gives 71 in both the model and the grid.
                TestApp.Click(F3, "btnUp");
                Assert.Equal(72, m.gain_bxi[1]);
                F3.dgvMod.CurrentCell = Row(F3.dgvMod, "Gain 2").Cells[1];
                TestApp.Click(F3, "btnDn");
                Assert.Equal(71, m.gain_bxi[1]);
                Assert.Equal("71", Row(F3.dgvMod, "Gain 2").Cells[1].Value);

                //box gain stays within 29..84 dB
                app.Form2.treeView1.SelectedNode = app.Form2.treeView1.Nodes[0].Nodes[2].Nodes[0];
                Assert.Equal(1, F3.tabControl2.SelectedIndex);
                CcsBox b = app.Form1.LWBs.Units[0].Boxes[0];
                F3.dgvBox.CurrentCell = Row(F3.dgvBox, "Gain (dB) M1").Cells[1];
                TestApp.Click(F3, "btnBxDn");
                Assert.Equal(101, b.Gain[0]);
                F3.dgvBox.CurrentCell = Row(F3.dgvBox, "Gain (dB) M1").Cells[1];
                TestApp.Click(F3, "btnBxUp");
                Assert.Equal(102, b.Gain[0]);
            }
        }

        static TabPage Tab(string text) => F3.tabControl2.TabPages.Cast<TabPage>().First(t => t.Text == text);

        static T Ctl<T>(string name) where T : Control => (T)F3.Controls.Find(name, true)[0];

        [Fact]
        public void UnitRenamedAndLockedOnlineReachesTheStandIn()
        {
            using (Sim sim = new Sim())
            using (TestApp app = Start(sim, true))
            {
                F3.tabControl2.SelectedTab = Tab("Unit Status");
                // txtName1 belongs to unit index 1, whose node text is "ID 2". The box stays
                // yellow until the unit is applied.
                Ctl<TextBox>("txtName1").Text = "Stage B";
                Assert.Equal(Color.Yellow, Ctl<TextBox>("txtName1").BackColor);
                Ctl<CheckBox>("chkLock1").Checked = true;
                TestApp.Click(F3, "btnUntApply");
                // The sent UNIT line carries the new name with its space encoded as %20.
                Assert.Contains(sim.Dump(), l => l.StartsWith("UNIT 1 =LWB-16M 6 21 0 0 3 6 0 0 1 64 127 65535 65535 0 - =Stage%20B"));
                Assert.Equal("Stage B", app.Form1.LWBs.Units[1].Name);
                Assert.True(app.Form1.LWBs.Units[1].Lock);
                Assert.Equal("ID 2: Stage B", app.Form2.treeView1.Nodes[1].Text);
                // Applying also renames the unit's tree node and its entry in the cbxSysCmr list.
                Assert.Equal("ID 2: Stage B", Ctl<ComboBox>("cbxSysCmr").Items[1]);
            }
        }

        [Fact]
        public void ClockChangeWithAnotherSamplingRateRebuildsTheChannelLists()
        {
            using (Sim sim = new Sim())
            using (TestApp app = Start(sim, false))
            {
                app.Menu("Tool", "Routing List");
                Form7 f7 = (Form7)Application.OpenForms["Form7"];
                // Slot D (MADI) lists 128 channels at Fs index 0, and only 64 after Fs is changed
                // to index 1 below.
                Assert.Equal(128, f7.SPList.Sltpnls[2].LbxChInfo.Items.Count);   //D: MADI at 48 kHz
                F3.tabControl2.SelectedTab = Tab("System");
                Ctl<ComboBox>("cbxFs").SelectedIndex = 1;
                TestApp.Click(F3, "btnClkApply");
                Assert.Equal(1, app.Form1.sysParams.Fs);
                Assert.Equal(64, f7.SPList.Sltpnls[2].LbxChInfo.Items.Count);
            }
        }

        [Fact]
        public void DeleteAllRoutingsClearsRoutingNumbersAndTheFileName()
        {
            using (Sim sim = new Sim())
            using (TestApp app = Start(sim, false))
            {
                Module m = app.Form1.LWBs.Units[0].LwbMod[0];
                m.rtno[1] = m.rtnoT[1] = 9;
                m.grp_exslt_dir[1] = m.grp_exslt_dirT[1] = 3;
                app.Form1.Filename = "/tmp/saved.lwc";
                // With auto backup ticked, Delete all routings writes autobackup.lwc first, so the
                // backup keeps the routing number 9 that is about to be cleared.
                app.Form1.set_changed = false;
                app.Form1.menuPrefABup.Checked = true;
                string backup = Path.Combine(Application.StartupPath, "autobackup.lwc");
                F3.tabControl2.SelectedTab = Tab("System");
                // The confirmation message box is answered Yes. This clears rtno, rtnoT and
                // groups, empties the file name, and removes the source of routing number 9
                // (Rtgs[8]).
                app.WithDialog("MessageBoxForm", f => f.DialogResult = DialogResult.Yes, () => TestApp.Click(F3, "btnDelRt"));
                Assert.Equal(0, m.rtno[1]);
                Assert.Equal(0, m.rtnoT[1]);
                Assert.Equal(0, m.grp_exslt_dir[1]);
                Assert.Equal("", app.Form1.Filename);
                Assert.Equal(255, app.Form1.RtLst.Rtgs[8].Src.Unit);
                Assert.Contains("ART\t0\t0\trtno\t0\t9\t", File.ReadAllText(backup));

                //a backup that cannot be written is reported, the routings are deleted all the same
                File.Delete(backup);
                // A directory placed at the backup path makes the backup write fail. Form4 then
                // reports the path, and the routings are still deleted.
                Directory.CreateDirectory(backup);
                m.rtno[1] = m.rtnoT[1] = 9;
                try
                {
                    app.WithDialog("MessageBoxForm", f => f.DialogResult = DialogResult.Yes, () => TestApp.Click(F3, "btnDelRt"));
                }
                finally { Directory.Delete(backup); }
                Assert.Equal(0, m.rtno[1]);
                Assert.Contains(backup, ((Form4)Application.OpenForms["Form4"]).richTextBox1.Text);
            }
        }

        [Fact]
        public void AppearanceLabelsShowTheRoutingNumbersOfTheSelectedUnit()
        {
            using (Sim sim = new Sim())
            using (TestApp app = Start(sim, false))
            {
                app.Form1.LWBs.Units[0].LwbMod[0].rtno[2] = 12;
                app.Form1.LWBs.Units[1].LwbMod[0].rtno[0] = 30;
                F3.tabControl2.SelectedTab = Tab("Appearance");
                // Each slot has four labels, so channel 3 of slot A is label 2 and slot E starts
                // at label 4 * 4. A routing number of 0 shows as "".
                Assert.Equal("12", F3.lblApp[2].Text);
                Assert.Equal("", F3.lblApp[0].Text);
                Assert.False(F3.lblApp[4 * 4].Visible);   //slot E is empty
                // Selecting unit 1 refills the labels from that unit's modules, and slot C (label
                // 2 * 4) is hidden there.
                app.Form2.treeView1.SelectedNode = app.Form2.treeView1.Nodes[1];
                Assert.Equal("30", F3.lblApp[0].Text);
                Assert.False(F3.lblApp[2 * 4].Visible);
            }
        }
    }
}
