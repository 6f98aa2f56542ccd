using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LwcV2.Tests
{
    public class TreeTests
    {
        //Right-click menu item with this Tag; Form6 opens and its Add button is pressed with the first free id.
        static void AddThroughMenu(TestApp app, byte tag) =>
            app.WithDialog("Form6", f => TestApp.Click(f, "btnAdd"), () => Acfrm12.frm2AddDelNode(tag));

        static TreeNodeCollection Tree(TestApp app) => app.Form2.treeView1.Nodes;

        [Fact]
        public void UnitsModuleAndBoxAddedThroughTheMenusShowInModelAndTree()
        {
            using (TestApp app = new TestApp())
            {
                Form1 f1 = app.Form1;
                AddThroughMenu(app, 0);
                AddThroughMenu(app, 1);
                app.Form2.treeView1.SelectedNode = Tree(app)[0].Nodes[2];
                Acfrm12.frm2AddDelNode(24);
                AddThroughMenu(app, 10);

                Assert.Equal(new[] { "LWB-16M", "LWB-64" }, f1.LWBs.Units.Select(u => u.Type));
                Assert.Equal(new byte[] { 0, 1 }, f1.LWBs.Units.Select(u => u.Id));
                LwbUnit u0 = f1.LWBs.Units[0];
                Assert.Equal(22, u0.LwbMod[2].type);
                Assert.Equal(new byte[] { 0, 255, 255, 255 }, u0.LwbMod[2].gain_bxi);
                Assert.Equal(1, u0.LwbMod[2].pad_src_trm_nob);
                Assert.Equal(0x44, u0.Boxes.Single().ChNum);
                Assert.Equal("ID 1: LWB-16", Tree(app)[0].Text);
                Assert.Equal(11, Tree(app)[1].Nodes.Count);
                Assert.Equal("C: COMM.", Tree(app)[0].Nodes[2].Text);
                Assert.Equal("0: CMM BOX", Tree(app)[0].Nodes[2].Nodes[0].Text);
                Assert.True(f1.set_changed);
            }
        }

        [Fact]
        public void CopyTakesOnlyWhatTheOptionsSay()
        {
            using (TestApp app = new TestApp())
            {
                Form1 f1 = app.Form1;
                Acfrm16.frm6AddCopyUnit(0, "1", "Stage", false, false, false, false);
                app.Form2.treeView1.SelectedNode = Tree(app)[0].Nodes[0];
                Acfrm12.frm2AddDelNode(15);   //MIC IN
                app.Form2.treeView1.SelectedNode = Tree(app)[0].Nodes[1];
                Acfrm12.frm2AddDelNode(17);   //LINE OUT
                app.Form2.treeView1.SelectedNode = Tree(app)[0].Nodes[2];
                Acfrm12.frm2AddDelNode(24);   //COMM.
                Acfrm16.frm6AddBox(12, "3", 4, false);
                LwbUnit src = f1.LWBs.Units[0];
                src.LwbMod[0].rtno[0] = 5; src.LwbMod[0].grp_exslt_dir[0] = 2; src.LwbMod[0].gain_bxi[0] = 40;
                src.LwbMod[1].rtno[1] = 7; src.LwbMod[1].name[1] = "Out 2";
                src.Boxes[0].RtNo[5] = 9; src.Boxes[0].Gain[0] = 120;

                app.Form2.treeView1.SelectedNode = Tree(app)[0];
                Acfrm16.frm6AddCopyUnit(3, "2", "Copy A", true, false, false, false);
                LwbUnit a = f1.LWBs.Units[1];
                Assert.Equal(new[] { 1, 3, 22 }, a.LwbMod.Take(3).Select(m => (int)m.type));
                Assert.Equal(0, a.LwbMod[0].rtno[0]);          //input routing not copied
                Assert.Equal(0, a.LwbMod[0].grp_exslt_dir[0]); //groups never copied
                Assert.Equal(40, a.LwbMod[0].gain_bxiT[0]);
                Assert.Equal(7, a.LwbMod[1].rtnoT[1]);
                Assert.Equal("", a.LwbMod[1].name[1]);
                Assert.Empty(a.Boxes);
                Assert.Equal(new byte[] { 255, 255, 255, 255 }, a.LwbMod[2].gain_bxi);
                Assert.Equal(0, a.LwbMod[2].pad_src_trm_nob);

                app.Form2.treeView1.SelectedNode = Tree(app)[0];
                Acfrm16.frm6AddCopyUnit(3, "3", "Copy B", true, true, true, false);
                LwbUnit b = f1.LWBs.Units[2];
                Assert.Equal("Out 2", b.LwbMod[1].nameT[1]);
                CcsBox box = b.Boxes.Single();
                Assert.Equal(3, box.Id);
                Assert.Equal(9, box.RtNoT[5]);
                Assert.Equal(120, box.Gain[0]);
                Assert.Equal(1, b.LwbMod[2].pad_src_trm_nob);
                Assert.Equal("3: AUDIO BOX", Tree(app)[2].Nodes[2].Nodes[0].Text);
            }
        }

        [Fact]
        public void MouseDownOnALastUnitWithoutSlotsSelectsIt()
        {
            string state = Path.GetTempFileName();
            File.WriteAllLines(state, new[] { "SYS 0 0 0 0 0 0 7 30,40,50 0,1",
                "UNIT 0 =LWB-16M 6 21 0 0 3 6 0 0 0 64 127 65535 65535 0 - =Studio",
                "UNIT 1 =LWB-16M 0 21 0 0 3 6 0 0 0 64 127 65535 65535 0 - =Empty" }
                .Concat(Enumerable.Range(0, 6).Select(s => "MOD 0 " + s + " 0 0 0 0 0 0 0 - - - - - - -")));
            using (Sim sim = new Sim(state))
            using (TestApp app = new TestApp())
            {
                app.Connect(sim);
                app.Menu("Online", "Offline");
                TreeView tv = app.Form2.treeView1;
                Assert.Empty(tv.Nodes[1].Nodes);
                app.Form2.TreeViewMouseDown(tv.Nodes[1].Bounds.Y + 1);
                Assert.Same(tv.Nodes[1], tv.SelectedNode);
            }
        }

        [Fact]
        public void UsedIdsCannotBeChosenAndRemovesFreeThem()
        {
            using (TestApp app = new TestApp())
            {
                Form1 f1 = app.Form1;
                Acfrm16.frm6AddCopyUnit(0, "1", "A", false, false, false, false);
                Acfrm16.frm6AddCopyUnit(0, "2", "B", false, false, false, false);
                Acfrm16.frm6AddCopyUnit(0, "2", "again", false, false, false, false);
                Assert.Equal(2, f1.LWBs.uNum);
                app.Form2.treeView1.SelectedNode = Tree(app)[0].Nodes[0];
                Acfrm12.frm2AddDelNode(24);
                Acfrm16.frm6AddBox(11, "0", 4, false);
                Acfrm16.frm6AddBox(11, "0", 4, false);
                Assert.Single(f1.LWBs.Units[0].Boxes);

                string[] offered = null;
                app.WithDialog("Form6", f =>
                {
                    offered = ((Form6)f).cbxAddId.Items.Cast<object>().Select(o => o.ToString()).ToArray();
                    f.Close();
                }, () => Acfrm12.frm2AddDelNode(11));
                Assert.DoesNotContain("0", offered);
                Assert.Equal(15, offered.Length);

                app.Form2.treeView1.SelectedNode = Tree(app)[0];
                Acfrm12.frm2ChgUnitID("2");
                Assert.Equal(0, f1.LWBs.Units[0].Id);
                Acfrm12.frm2ChgUnitID("5");
                Assert.Equal(new byte[] { 1, 4 }, f1.LWBs.Units.Select(u => u.Id));
                Assert.Equal("ID 5: A", Tree(app)[1].Text);

                app.Form2.treeView1.SelectedNode = Tree(app)[1].Nodes[0].Nodes[0];
                Acfrm12.frm2ChgBoxID(6);
                Assert.Equal(new byte[] { 6, 255, 255, 255 }, f1.LWBs.Units[1].LwbMod[0].gain_bxi);
                app.Form2.treeView1.SelectedNode = Tree(app)[1].Nodes[0].Nodes[0];
                Acfrm12.frm2AddDelNode(45);
                Assert.Empty(f1.LWBs.Units[1].Boxes);
                Assert.Equal(0, f1.LWBs.Units[1].LwbMod[0].ptm_emp_pow_bxt);
                Assert.Empty(Tree(app)[1].Nodes[0].Nodes);

                app.Form2.treeView1.SelectedNode = Tree(app)[0];
                Acfrm12.frm2AddDelNode(4);
                Assert.Equal("ID 5: A", Tree(app).Cast<TreeNode>().Single().Text);
            }
        }
    }
}
