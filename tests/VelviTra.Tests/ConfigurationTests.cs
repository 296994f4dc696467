/*
 * Drives configuration reads and writes against a stub device process, both directly through
 * ConfigurationSession and through the main window's controls. Each test starts its own StandIn,
 * whose arguments pick the stub's grade or ID code, and disposes it so the process and its files
 * go away. Data builds the ConfigurationData for a grade. A session's result is null on success or
 * a status text on failure. The window test runs on the shared UI thread from WindowTests and
 * drives controls through Find, Raise and GetThroughWindow.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using static VelviTra.Tests.WindowTests;

namespace VelviTra.Tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// Arguments that start the stub as an advanced-grade device; tests that pass no arguments
        /// get the default stub.
        /// </summary>
        const string ADVANCED = "--grade advanced";

        /// <summary>
        /// Fresh ConfigurationData with only its ID code set from the grade, used both for the
        /// value written and as the target read into.
        /// </summary>
        static ConfigurationData Data(GRADE grade)
        {
            var data = new ConfigurationData();
            data.SetIdCode(grade);
            return data;
        }

        [Fact]
        public void PortOpensAndCloses()
        {
            using (var device = new StandIn()) {
                var port = device.Open();
                Assert.True(port.IsOpened());
                port.Close();
                Assert.False(port.IsOpened());
            }
        }

        /// <summary>
        /// Each grade is paired with a matching stub: basic with the default one, advanced with the
        /// advanced one. The write and the read use separate sessions on one open port, so the
        /// value has to come back from the device. LimitsFiles is expected to read back as 0 under
        /// basic, where the written 37 does not round trip, and as 37 under advanced.
        /// </summary>
        [Theory]
        [InlineData(GRADE.BASIC, "")]
        [InlineData(GRADE.ADVANCED, ADVANCED)]
        public async Task SetThenGetRoundTrips(GRADE grade, string device)
        {
            using (var stand = new StandIn(device)) {
                var port = stand.Open();
                var written = Data(grade);
                written.SetValue(0x8992);
                written.LimitsFiles = 37;
                // A null result means the write succeeded; anything else is the failure status.
                Assert.Null(await new ConfigurationSession(port, null).Set(written));

                var read = Data(grade);
                var session = new ConfigurationSession(port, null);
                Assert.Null(await session.Get(read));
                Assert.Equal(0x8992, read.Value);
                Assert.Equal(grade == GRADE.ADVANCED ? 37 : 0, read.LimitsFiles);
                Assert.True(session.AvailableConfiguration_1);
            }
        }

        /// <summary>
        /// The default stub refuses the advanced ID code. The status joins the Starting_2 step
        /// text, the Logger_Error text and the device's code after a colon.
        /// </summary>
        [Fact]
        public async Task RefusedCodeNamesTheCodeStepAndTheStatus()
        {
            using (var device = new StandIn()) {
                var status = await new ConfigurationSession(device.Open(), null).Get(Data(GRADE.ADVANCED));
                Assert.Equal(Properties.Resources.Starting_2 + " : " + Properties.Resources.Logger_Error + ":FFFF", status);
            }
        }

        /// <summary>
        /// A stub started with the DT_MC04A ID code accepts the write and returns Value, but both
        /// sessions end with AvailableConfiguration_1 false. LimitsFiles is not asserted after the
        /// read.
        /// </summary>
        [Fact]
        public async Task DeviceWithoutFileLimitTurnsTheStepOff()
        {
            using (var device = new StandIn("--idcode " + IDCODE.DT_MC04A)) {
                var port = device.Open();
                var set = new ConfigurationSession(port, null);
                var data = Data(GRADE.ADVANCED);
                data.SetValue(0x0511);
                data.LimitsFiles = 5;
                Assert.Null(await set.Set(data));
                Assert.False(set.AvailableConfiguration_1);

                var get = new ConfigurationSession(port, null);
                var read = Data(GRADE.ADVANCED);
                Assert.Null(await get.Get(read));
                Assert.False(get.AvailableConfiguration_1);
                Assert.Equal(0x0511, read.Value);
            }
        }

        /// <summary>
        /// Calls a protected On... method through reflection, so the control raises its event as a
        /// user action would. The method must be an instance method taking exactly one EventArgs;
        /// for any other name GetMethod returns null and Invoke then fails.
        /// </summary>
        static void Raise(Control control, string method)
        {
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(EventArgs) }, null)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Clicks Get and pumps messages on the current UI thread until the status leaves the
        /// Executing text, which lets the session's awaited steps finish here. After 10 seconds it
        /// returns whatever the status shows, Executing included.
        /// </summary>
        static string GetThroughWindow(FormMain form)
        {
            var status = Find<TextBox>(form, "textBoxStatus");
            Find<Button>(form, "buttonGet").PerformClick();
            var clock = Stopwatch.StartNew();
            while (status.Text == Properties.Resources.Executing && clock.ElapsedMilliseconds < 10000) {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return status.Text;
        }

        /// <summary>
        /// Starts connected under the basic grade through the saved PortName, then cycles through
        /// advanced, basic and advanced, reconnecting after each choice. The first Get, under basic
        /// against the advanced stub, stops at the Starting_2 step; the last, under advanced,
        /// succeeds.
        /// </summary>
        [Fact]
        public void GradeChoosesBitRatesAndIdCode()
        {
            using (var device = new StandIn(ADVANCED)) {
                device.Open().Close(); // fails here, not in a MessageBox, when the port can't open
                OnUiThread(() => {
                    Globals.Global.Grade = GRADE.BASIC;
                    // With the port name saved, the new form connects by itself, which the Checked
                    // assertion below relies on.
                    Properties.Settings.Default.PortName = device.Port;
                    Properties.Settings.Default.TabIndex = 0;
                    using (var form = new FormMain()) {
                        form.Show();
                        var connect = Find<CheckBox>(form, "checkBoxConnect");
                        var grade = Find<ComboBox>(form, "comboBoxGrade");
                        var rates = Find<ComboBox>(form, "comboBoxBitRate");
                        Assert.True(connect.Checked);
                        Assert.Equal(9, rates.Items.Count);
                        Assert.Contains(Properties.Resources.Starting_2, GetThroughWindow(form));

                        // Each pass disconnects, commits the grade, expects 10 bit rates for index
                        // 1 and 9 for index 0, refills the port text and reconnects.
                        foreach (var index in new[] { 1, 0, 1 }) {
                            Raise(connect, "OnClick");
                            Assert.False(connect.Checked);
                            grade.SelectedIndex = index;
                            Raise(grade, "OnSelectionChangeCommitted");
                            Assert.Equal(index == 1 ? 10 : 9, rates.Items.Count);
                            Find<ComboBox>(form, "comboBoxPorts").Text = device.Port;
                            Raise(connect, "OnClick");
                            Assert.True(connect.Checked);
                        }
                        Assert.Equal(GRADE.ADVANCED, Globals.Global.Grade);
                        // The tenth rate, listed only under the advanced grade, is 230400.
                        Assert.Equal("230400", rates.Items[9]);
                        Assert.Equal(Properties.Resources.Success, GetThroughWindow(form));
                    }
                    // Puts the shared grade back to basic so later tests start from it.
                    Globals.Global.Grade = GRADE.BASIC;
                });
            }
        }
    }
}
