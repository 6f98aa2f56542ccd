using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace LwcV2
{
    //グループ監視ウィンドウ
    public partial class FormGrp : Form
    {
        public FormGrp()
        {
            Name = "FormGrp";
            Text = "Group Monitor";
            Closing += new CancelEventHandler(FormGrp_Cancel);
        }

        private void FormGrp_Cancel(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        public void RefreshGroupMonitor()
        {
            throw new NotImplementedException();
        }
    }
}
