using System.Windows.Forms;
using Xunit;

namespace LwcV2.Tests
{
    public class StartupTests
    {
        [Fact]
        public void MainWindowHoldsTreeConfigurationAndStatusAndKeepsToolWindows()
        {
            using (TestApp app = new TestApp())
            {
                foreach (string name in new[] { "Form2", "Form3", "Form4" })
                {
                    Form f = Application.OpenForms[name];
                    Assert.NotNull(f);
                    Assert.True(f.Visible, name);
                    Assert.Same(app.Form1, f.TopLevelControl);
                }
                Assert.False(Application.OpenForms["FormGrp"].Visible);
                Assert.False(Application.OpenForms["FormMic"].Visible);
            }
        }
    }
}
