/*
 * Shows the members of one of twelve groups in a read-only grid. Picking a group passes its
 * zero-based index to AcfrmGrp.frmGrpIdxChanged, which is what loads the grid; RefreshGroupMonitor
 * repeats that call for the current choice. Closing only hides the window and then notifies
 * AcfrmGrp.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LwcV2
{
    //グループ監視ウィンドウ: 選んだグループのメンバー
    public partial class FormGrp : Form
    {
        ComboBox cbxGrp;
        public DataGridView dgvGrp;

        public FormGrp()
        {
            cbxGrp = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(8, 8), Width = 80 };
            for (int g = 1; g <= 12; g++) cbxGrp.Items.Add(g.ToString());
            // Index 0 is group 1; no call is made while nothing is selected.
            cbxGrp.SelectedIndexChanged += (s, e) => { if (cbxGrp.SelectedIndex >= 0) AcfrmGrp.frmGrpIdxChanged((byte)cbxGrp.SelectedIndex); };
            dgvGrp = new DataGridView
            {
                Location = new Point(8, 36), Size = new Size(464, 220), ReadOnly = true, AllowUserToAddRows = false,
                AllowUserToDeleteRows = false, RowHeadersVisible = false, Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            // Two headers come from AcfrmGrp; each header text is also used as the column name.
            foreach (string h in new[] { AcfrmGrp.frmGrpGetText4MyControl(0), "Unit", "Slot/Box", "Ch", AcfrmGrp.frmGrpGetText4MyControl(1), "RtNo" })
                dgvGrp.Columns.Add(h, h);
            Controls.Add(cbxGrp);
            Controls.Add(dgvGrp);
            Name = "FormGrp";
            Text = "Group Monitor";
            ClientSize = new Size(480, 264);
            Closing += new CancelEventHandler(FormGrp_Cancel);
        }

        private void FormGrp_Cancel(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
            // AcfrmGrp is told after the window is hidden, since the form itself stays alive.
            AcfrmGrp.frmGrpCloseComment();
        }

        //名前が変わったら読み直す
        public void RefreshGroupMonitor()
        {
            if (cbxGrp.SelectedIndex >= 0) AcfrmGrp.frmGrpIdxChanged((byte)cbxGrp.SelectedIndex);
        }
    }
}
