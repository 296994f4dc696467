/*
 * Provides a single shared thread that runs window tests, helpers for finding controls and
 * checking layout, and tests of the main window, the port setup dialog and saved settings.
 * OnUiThread queues a test on work, blocks until the ui thread has run it, and rethrows any
 * exception on the caller's thread. The ui thread drains work under a
 * WindowsFormsSynchronizationContext. Parallelization is off for the assembly, so only one test at
 * a time uses this thread and the stub devices.
 */
using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelviTra.Tests
{
    public class WindowTests
    {
        /// <summary>
        /// Pending tests; only the ui thread takes from this queue, in order.
        /// </summary>
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        /// <summary>
        /// Runs a window test on one thread shared by all of them: Mono's WinForms pumps a
        /// window's messages only on the thread that first used it.
        /// </summary>
        internal static void OnUiThread(Action test)
        {
            // The thread is started lazily, by the first window test.
            if (!ui.IsAlive) {
                ui.Start();
            }
            // Captured so the exception can be rethrown on the test's own thread with its original
            // stack trace.
            ExceptionDispatchInfo failure = null;
            using (var done = new ManualResetEventSlim()) {
                work.Add(() => {
                    try { test(); }
                    catch (Exception ex) { failure = ExceptionDispatchInfo.Capture(ex); }
                    finally { done.Set(); }
                });
                // Blocks the test thread until the ui thread has run the action, whether it passed
                // or threw.
                done.Wait();
            }
            failure?.Throw();
        }

        static readonly Thread ui = new Thread(() => {
            // With this context, awaits inside a window test resume on this same thread whenever
            // messages are pumped, for example by DoEvents.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // The loop waits for work indefinitely; IsBackground lets the process exit anyway.
            foreach (var action in work.GetConsumingEnumerable()) {
                action();
            }
        }) { IsBackground = true };

        internal static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; Single throws if the name matches no control or more than
            // one.
            return (T)parent.Controls.Find(name, true).Single();
        }

        static void AssertLaidOut(Control parent)
        {
            // Zero-width controls are skipped. Each remaining child must lie inside the parent's
            // client area and share no area with a sibling. Recursion stops at UserControl and
            // TabControl, whose insides the caller checks separately.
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
            OnUiThread(() => {
                using (var form = new FormMain()) {
                    var tabs = Find<TabControl>(form, "tabControl");
                    // The tab texts are compared in order.
                    Assert.Equal(new[] { "Configuration", "Update" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                    Assert.Equal("Connect", Find<CheckBox>(form, "checkBoxConnect").Text);
                    AssertLaidOut(form);
                    foreach (TabPage page in tabs.TabPages) {
                        AssertLaidOut(page);
                        // Each tab page must hold exactly one control, whose own children are then
                        // checked.
                        AssertLaidOut(page.Controls.Cast<Control>().Single());
                    }
                }
            });
        }

        [Fact]
        public void SetupDialogWritesTheChosenTextsBack()
        {
            // The dialog writes back into this object, so its fields are read only after the UI
            // work has finished.
            var cfg = new PELDEVEXCommPort.COMM_PORT_CONFIGURATION {
                BaudRate = 9600, Parity = Parity.None, DataBits = 8, StopBits = StopBits.One
            };
            OnUiThread(() => {
                using (var form = new FormCommSetup(cfg)) {
                    form.Show();
                    var rate = Find<ComboBox>(form, "comboBoxBitRate");
                    Assert.Equal("9600", rate.Text);
                    rate.SelectedItem = "230400";
                    Find<ComboBox>(form, "comboBoxParity").SelectedItem = "Even";
                    var dataBits = Find<ComboBox>(form, "comboBoxDataBits");
                    dataBits.Text = "x";
                    Find<ComboBox>(form, "comboBoxStopBits").SelectedItem = "Two";
                    // A value that does not parse changes nothing and keeps the dialog open; the
                    // timer closes the error's message box from inside its loop.
                    using (var timer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true }) {
                        timer.Tick += (s, e) => {
                            Application.OpenForms.Cast<Form>().Where(f => f != form).ToList().ForEach(f => f.Close());
                        };
                        Find<Button>(form, "buttonOk").PerformClick();
                    }
                    Assert.Equal(DialogResult.None, form.DialogResult);
                    Assert.Equal(9600, cfg.BaudRate);
                    // A valid data-bits choice lets OK close the dialog and write all four values.
                    dataBits.SelectedItem = "7";
                    Find<Button>(form, "buttonOk").PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
            });
            // These run on the test thread after OnUiThread has returned, so they see what the
            // dialog wrote.
            Assert.Equal(230400, cfg.BaudRate);
            Assert.Equal(Parity.Even, cfg.Parity);
            Assert.Equal(7, cfg.DataBits);
            Assert.Equal(StopBits.Two, cfg.StopBits);
        }

        [Fact]
        public void SettingsOnlyReadAreSavedAsTheirDefaults()
        {
            // Parity is read before Save but never assigned, and after Reload it must still be
            // None. DataBits is never touched and must come back as 8.
            var settings = Properties.Settings.Default;
            Assert.Equal("None", settings.Parity);
            settings.Save();
            settings.Reload();
            Assert.Equal("None", settings.Parity);
            Assert.Equal(8, settings.DataBits);
        }
    }
}
