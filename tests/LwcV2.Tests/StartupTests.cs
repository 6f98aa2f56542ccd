using System.Windows.Forms;
using Xunit;

namespace LwcV2.Tests
{
    public class StartupTests
    {
        [Fact]
        public void MainWindowHoldsTreeConfigurationAndStatusAndKeepsToolWindows()
        {
            Form1 form1 = new Form1();
            try
            {
                form1.Show();
                Application.DoEvents();
                foreach (string name in new[] { "Form2", "Form3", "Form4" })
                {
                    Form f = Application.OpenForms[name];
                    Assert.NotNull(f);
                    Assert.True(f.Visible, name);
                    Assert.Same(form1, f.TopLevelControl);
                }
                Assert.False(Application.OpenForms["FormGrp"].Visible);
                Assert.False(Application.OpenForms["FormMic"].Visible);
            }
            finally
            {
                form1.Close();
                form1.Dispose();
            }
        }
    }
}
