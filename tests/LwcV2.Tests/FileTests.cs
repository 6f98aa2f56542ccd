/*
 * Checks that a saved configuration file can be read back through Form1.OpenFile, with the Form8
 * keyword dialog choosing which sections are applied. SaveSample builds a two-unit model in a
 * fresh TestApp and saves it to a temporary file. Each test then opens that file in a second
 * TestApp, where Open ticks or unticks keyword boxes and presses a Form8 button while the file is
 * loading. The tests cover a full round trip, partial loads onto an existing model, the names-only
 * button, and files that hold no keywords or cannot be read.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LwcV2.Tests
{
    public class FileTests
    {
        //Two units with a mic module, an output module, a COMM. slot with a box; routing numbers,
        //groups, names, gains, clock and a routing-number name; saved to a temporary file.
        static string SaveSample(TestApp app)
        {
            Form1 f1 = app.Form1;
            // The Ids asserted after reopening are 0 and 2, so the text "1" gives Id 0 and "3"
            // gives Id 2.
            Acfrm16.frm6AddCopyUnit(0, "1", "Studio", false, false, false, false);
            Acfrm16.frm6AddCopyUnit(1, "3", "Stage", false, false, false, false);
            TreeNodeCollection tree = app.Form2.treeView1.Nodes;
            app.Form2.treeView1.SelectedNode = tree[0].Nodes[0];
            Acfrm12.frm2AddDelNode(15);   //MIC IN
            app.Form2.treeView1.SelectedNode = tree[0].Nodes[1];
            Acfrm12.frm2AddDelNode(17);   //LINE OUT
            app.Form2.treeView1.SelectedNode = tree[1].Nodes[2];
            Acfrm12.frm2AddDelNode(24);   //COMM.
            // After reopening, the box number 5 appears as the first entry of the COMM. module's
            // gain_bxi, with 255 in the other three.
            Acfrm16.frm6AddBox(10, "5", 4, true);
            Module mic = f1.LWBs.Units[0].LwbMod[0];
            mic.rtno[0] = mic.rtnoT[0] = 12;
            // These fields are set only on the applied side. After reopening, the tests read them
            // from the T copies (grp_exslt_dirT, nameT, ptm_emp_pow_bxtT), except gain_bxi.
            mic.grp_exslt_dir[0] = 3;
            mic.name[1] = "Host mic";
            mic.gain_bxi[1] = 40;
            mic.ptm_emp_pow_bxt = 5;
            f1.LWBs.Units[0].LwbMod[1].rtno[2] = 12;
            CcsBox box = f1.LWBs.Units[1].Boxes[0];
            box.Name[0] = "Booth\tA";
            box.Gain[2] = 90;
            box.RtNo[1] = 200;
            f1.sysParams.Fs = 1;
            f1.sysParams.ClkSrc = 2;
            f1.RtLst.Rtgs[11].Name = "Main talk";
            string path = Path.GetTempFileName();
            f1.Filename = path;
            // SaveFileClick returns 1 when the save succeeds, and a successful save clears
            // set_changed.
            Assert.Equal(1, f1.SaveFileClick(false, false));
            Assert.False(f1.set_changed);
            return path;
        }

        //Opens path; Form8 gets the given keyword boxes unticked (or ticked), then the button is pressed.
        static void Open(TestApp app, string path, string button, string[] untick, string[] tick = null)
        {
            // The Form8 handler runs while OpenFile is loading and the dialog is shown, and its
            // button press decides what is applied.
            app.WithDialog("Form8", f =>
            {
                // Find searches child controls too. Indexing [0] throws if no box named chkKey
                // plus the keyword exists.
                foreach (string k in untick) ((CheckBox)f.Controls.Find("chkKey" + k, true)[0]).Checked = false;
                foreach (string k in tick ?? new string[0]) ((CheckBox)f.Controls.Find("chkKey" + k, true)[0]).Checked = true;
                TestApp.Click(f, button);
            }, () => app.Form1.OpenFile(path));
        }

        [Fact]
        public void SavedConfigurationOpensAgainAsTheSameModel()
        {
            string path, again = Path.GetTempFileName();
            using (TestApp app = new TestApp()) path = SaveSample(app);
            using (TestApp app = new TestApp())
            {
                Form1 f1 = app.Form1;
                // NRN is ticked here because it starts unticked, and without it the routing-number
                // names would not load.
                Open(app, path, "btnKeyOK", new string[0], new[] { "NRN" });
                Assert.Equal(new[] { "Studio", "Stage" }, f1.LWBs.Units.Select(u => u.Name));
                Assert.Equal(new byte[] { 0, 2 }, f1.LWBs.Units.Select(u => u.Id));
                Assert.Equal(11, f1.LWBs.Units[1].Nos);
                Module mic = f1.LWBs.Units[0].LwbMod[0];
                Assert.Equal(12, mic.rtnoT[0]);
                Assert.Equal(3, mic.grp_exslt_dirT[0]);
                Assert.Equal("Host mic", mic.nameT[1]);
                Assert.Equal(40, mic.gain_bxi[1]);
                Assert.Equal(5, mic.ptm_emp_pow_bxtT);
                CcsBox box = f1.LWBs.Units[1].Boxes.Single();
                Assert.Equal(new byte[] { 5, 255, 255, 255 }, f1.LWBs.Units[1].LwbMod[2].gain_bxi);
                Assert.Equal("Booth A", box.NameT[0]);
                Assert.Equal(90, box.GainT[2]);
                Assert.Equal(200, box.RtNo[1]);
                Assert.Equal(1, f1.sysParams.Fs);
                Assert.Equal("Main talk", f1.RtLst.Rtgs[11].Name);
                Assert.Equal("5: CMM BOX", app.Form2.treeView1.Nodes[1].Nodes[2].Nodes[0].Text);
                Assert.Equal(path, f1.Filename);
                Assert.False(f1.set_changed);
                Assert.EndsWith(Path.GetFileName(path), f1.Text);
                f1.Filename = again;
                f1.SaveFileClick(false, false);
            }
            // Saving the reopened model gives a file identical to the first one, apart from the
            // tab in the box name.
            Assert.Equal(File.ReadAllText(path).Replace("Booth\tA", "Booth A"), File.ReadAllText(again));
        }

        [Fact]
        public void OnlyTheTickedKeywordsAreApplied()
        {
            string path;
            using (TestApp app = new TestApp()) path = SaveSample(app);
            // This line names a member the reader does not know. The test still expects the open
            // to succeed and the known data to load.
            File.AppendAllText(path, "MIC\t0\t0\tmemberOfAnotherVersion\t1\n");   //skipped
            using (TestApp app = new TestApp())
            {
                Form1 f1 = app.Form1;
                // With ART and CLK unticked, the routing numbers stay 0 and Fs stays 0, while MIC
                // data such as the group and the gain still loads.
                Open(app, path, "btnKeyOK", new[] { "ART", "CLK" });
                Module mic = f1.LWBs.Units[0].LwbMod[0];
                Assert.Equal(0, mic.rtno[0]);
                Assert.Equal(3, mic.grp_exslt_dir[0]);
                Assert.Equal(40, mic.gain_bxi[1]);
                Assert.Equal(0, f1.sysParams.Fs);
                Assert.Equal("", f1.RtLst.Rtgs[11].Name);   //NRN is not ticked unless asked

                //without CFG the data lands on the configuration already there
                mic.name[1] = "changed";
                // With MIC unticked, the changed name survives. The ART and CLK data is now
                // written onto the existing model, and set_changed is then true.
                Open(app, path, "btnKeyOK", new[] { "CFG", "MIC" });
                Assert.Equal("changed", mic.name[1]);
                Assert.Equal(12, mic.rtno[0]);
                Assert.Equal(1, f1.sysParams.Fs);
                Assert.True(f1.set_changed);
            }
        }

        [Fact]
        public void NrnOnlyChangesOnlyRoutingNumberNames()
        {
            string path;
            using (TestApp app = new TestApp()) path = SaveSample(app);
            using (TestApp app = new TestApp())
            {
                Form1 f1 = app.Form1;
                // This one-unit model differs from the file, so the test can show that btnKeyNRN
                // leaves the units alone.
                Acfrm16.frm6AddCopyUnit(0, "4", "Other", false, false, false, false);
                Open(app, path, "btnKeyNRN", new string[0]);
                Assert.Equal("Other", f1.LWBs.Units.Single().Name);
                Assert.Equal("Main talk", f1.RtLst.Rtgs[11].Name);
                // The names-only load does not take over the file name, yet it still marks the
                // model as changed.
                Assert.Equal("", f1.Filename);
                Assert.True(f1.set_changed);

                //a file without keywords, or one that cannot be read, changes nothing
                string other = Path.GetTempFileName();
                // This file has tab-separated fields but no keyword the reader knows, so Form8
                // never opens and nothing changes.
                File.WriteAllText(other, "hello\tworld\n");
                f1.OpenFile(other);
                f1.OpenFile(other + ".missing");
                Assert.Equal("Other", f1.LWBs.Units.Single().Name);
                Assert.Null(Application.OpenForms["Form8"]);
            }
        }
    }
}
