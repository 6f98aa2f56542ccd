using System;
using System.Drawing;
using System.Windows.Forms;

namespace LwcV2
{
    //ファイル: 保存, 開く, 自動バックアップ
    public partial class Form1
    {
        public int SaveFileClick(bool saveAs, bool fromQuery)
        {
            throw new NotImplementedException();
        }

        public void SaveFileAuto(bool a, bool b)
        {
            throw new NotImplementedException();
        }

        public void ResetFileNameAndChanged()
        {
            throw new NotImplementedException();
        }

        private void menuFileOpen_Click(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

        private void menuFileSave_Click(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

        private void menuFileSaveAs_Click(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
