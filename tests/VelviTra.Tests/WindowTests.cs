using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelviTra.Tests
{
    public class WindowTests
    {
        internal static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        static void AssertLaidOut(Control parent)
        {
            var children = parent.Controls.Cast<Control>().Where(c => c.Width > 0).ToList();
            foreach (var c in children) {
                Assert.True(parent.ClientRectangle.Contains(c.Bounds), c.Name + " lies outside " + parent.Name);
                foreach (var o in children.Where(o => o != c)) {
                    Assert.False(c.Bounds.IntersectsWith(o.Bounds), c.Name + " overlaps " + o.Name);
                }
                if (!(c is UserControl) && !(c is TabControl)) {
                    AssertLaidOut(c);
                }
            }
        }

        [Fact]
        public void MainWindowIsBuiltFromItsResources()
        {
            using (var form = new FormMain()) {
                var tabs = Find<TabControl>(form, "tabControl");
                Assert.Equal(new[] { "Configuration", "Update" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.Equal("Connect", Find<CheckBox>(form, "checkBoxConnect").Text);
                AssertLaidOut(form);
                foreach (TabPage page in tabs.TabPages) {
                    AssertLaidOut(page);
                    AssertLaidOut(page.Controls.Cast<Control>().Single());
                }
            }
        }

        [Fact]
        public void SetupDialogWritesTheChosenTextsBack()
        {
            var cfg = new PELDEVEXCommPort.COMM_PORT_CONFIGURATION {
                BaudRate = 9600, Parity = Parity.None, DataBits = 8, StopBits = StopBits.One
            };
            using (var form = new FormCommSetup(cfg)) {
                form.Show();
                var rate = Find<ComboBox>(form, "comboBoxBitRate");
                Assert.Equal("9600", rate.Text);
                rate.SelectedItem = "230400";
                Find<ComboBox>(form, "comboBoxParity").SelectedItem = "Even";
                Find<ComboBox>(form, "comboBoxDataBits").SelectedItem = "7";
                Find<ComboBox>(form, "comboBoxStopBits").SelectedItem = "Two";
                Find<Button>(form, "buttonOk").PerformClick();
            }
            Assert.Equal(230400, cfg.BaudRate);
            Assert.Equal(Parity.Even, cfg.Parity);
            Assert.Equal(7, cfg.DataBits);
            Assert.Equal(StopBits.Two, cfg.StopBits);
        }
    }
}
