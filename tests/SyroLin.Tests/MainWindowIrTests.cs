/*
 * Runs the main window's detector commands against a DetectorFixture subclass that each test
 * creates and disposes itself, rather than a class fixture. A test shows the window, selects or
 * reads a product, invokes handlers by name and compares their returned text. It then waits on the
 * fixture's Output for the line each command produced. The licence test instead answers the
 * licence dialog from an Application.Idle handler, checks the saved setting, and resets the
 * settings in finally.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DALRERIX.Config.Interfaces;
using Xunit;
using static SyroLin.Tests.Ui;
using Ids = IrCom.Commands.Response.IdentifyResponse.Ids;

namespace SyroLin.Tests
{
    /// <summary>
    /// The main window's detector jobs against the stand-in: write and read, hibernate, power down
    /// and silent mode, the licence dialog, and a detector that does not answer. Needs a display.
    /// </summary>
    [Collection("Detector")]
    public class MainWindowIrTests
    {
        /// <summary>
        /// Passes the id, serial and sensors each test chooses on to DetectorFixture, with the
        /// version fixed at "2.3".
        /// </summary>
        class StandIn : DetectorFixture
        {
            public StandIn(byte id, string serial, byte sensors) : base(id, serial, "2.3", sensors) { }
        }

        // The stand-in's lines arrive asynchronously: waits a little for one that holds text.
        static bool Seen(DetectorFixture det, string text) => SpinWait.SpinUntil(() => det.Output.Any(l => l.Contains(text)), 3000);

        [Theory]
        [InlineData(Ids.SingleGasClip, "SGC0001", 0x01)]
        [InlineData(Ids.MultiGasClip, "MGC0001", 0x3F)]
        public void WrittenValuesAreReadBack(Ids id, string serial, byte sensors)
        {
            // Created before the window and disposed after it, by the using block around the try.
            using (var det = new StandIn((byte)id, serial, sensors))
            {
                var form = ShowForm();
                try
                {
                    Call(form, "ProductSelect", id);
                    // The SGC case sets alarm, calibration-interval and self-test fields, while
                    // the MGC case spreads its four values over four gases; each entry is a
                    // control name and a decimal value.
                    var values = id == Ids.SingleGasClip
                        ? new[] { ("highAlarmH2s", 23.4m), ("lowAlarmH2s", 12.5m), ("calIntervalH2s", 90m), ("selfTestInterval", 12m) }
                        : new[] { ("highAlarmH2s", 23.4m), ("lowAlarmCo", 30m), ("calGasLel", 45m), ("bumpIntervalO2", 7m) };
                    foreach (var (name, value) in values)
                        Field<NumericUpDown>(form, name).Value = value;
                    Field<TextBox>(form, "userMsg").Text = "HELLO";
                    Assert.Equal("Success!", Run(form, "WriteButtonClick"));
                    // The write's result only says Success, so this also waits up to 3000 ms for a
                    // put line from the fixture.
                    Assert.True(Seen(det, " put "));

                    // another product first, so the read has to bring the values back
                    Call(form, "ProductSelect", id == Ids.SingleGasClip ? Ids.MultiGasClip : Ids.SingleGasClip);
                    // The read must restore the product, so the window's detector id matches the
                    // fixture's.
                    Assert.Equal("Success!", Run(form, "ReadButtonClick"));
                    Assert.Equal((uint)id, Field<IDetector>(form, "_detector").DetectorId);
                    // Trailing NUL characters are stripped from the text box before the serial is
                    // compared.
                    Assert.Equal(serial, Field<TextBox>(form, "serialNumber").Text.TrimEnd('\0'));
                    foreach (var (name, value) in values)
                        Assert.Equal(value, Field<NumericUpDown>(form, name).Value);
                    // StartsWith lets the message text run longer than what was written.
                    Assert.StartsWith("HELLO", Field<TextBox>(form, "userMsg").Text);
                }
                finally { form.Dispose(); }
            }
        }

        [Fact]
        public void CommandsReachTheDetector()
        {
            using (var det = new StandIn((byte)Ids.MultiGasClip, "MGC0001", 0x3F))
            {
                var form = ShowForm();
                try
                {
                    Call(form, "ProductSelect", Ids.MultiGasClip);
                    // the licence gate: only lOpt opens the buttons
                    Call(form, "FactoryModeUpdate");
                    // Before lOpt is set, the power-down button stays hidden.
                    Assert.False(Field<Button>(form, "powerDownButton").Visible);
                    // lOpt is set directly, and FactoryModeUpdate must run again for the buttons
                    // to follow it.
                    SetField(form, "lOpt", 6);
                    Call(form, "FactoryModeUpdate");
                    Assert.True(Field<Button>(form, "silentModeOnButton").Visible);

                    Assert.Equal("Success!", Run(form, "PowerDownButtonClick"));
                    Assert.Equal("Success!", Run(form, "SilentModeOnButtonClick"));
                    Assert.Equal("Success!", Run(form, "SilentModeOffButtonClick"));
                    // Each of the three commands leaves its own control-command line in the
                    // output; Seen checks for presence only, not order.
                    Assert.True(Seen(det, " 14 control command"));
                    Assert.True(Seen(det, " 19 control command"));
                    Assert.True(Seen(det, " 18 control command"));

                    // hibernate is for SGC only: IrHost refuses this MGC
                    Assert.NotEqual("Success!", Run(form, "HibernateButtonClick"));
                    // No line containing " 17 " at all, the code the SGC test waits for, so the
                    // refused command sent nothing.
                    Assert.DoesNotContain(det.Output, l => l.Contains(" 17 "));

                    // After mute the fixture no longer answers, and the read fails with a
                    // no-response message.
                    det.Control("mute");
                    Assert.StartsWith("No response from device.", Run(form, "ReadButtonClick"));
                }
                finally { form.Dispose(); }
            }
        }

        [Fact]
        public void SgcHibernates()
        {
            using (var det = new StandIn((byte)Ids.SingleGasClip, "SGC0001", 0x01))
            {
                var form = ShowForm();
                try
                {
                    // A read first identifies the SGC; only after it is the hibernate button
                    // checked as enabled.
                    Assert.Equal("Success!", Run(form, "ReadButtonClick"));
                    Assert.True(Field<ToolStripButton>(form, "hibernateButton").Enabled);
                    Assert.Equal("Success!", Run(form, "HibernateButtonClick"));
                    Assert.True(Seen(det, " 17 control command"));
                }
                finally { form.Dispose(); }
            }
        }

        [Fact]
        public void EnteredLicenceKeyIsKeptAndUnlocksNothing()
        {
            // Settings are captured up front so that finally can reset them even if the dialog
            // never opens.
            var settings = Settings;
            // 64 characters: the 16-character string repeated four times.
            var key = string.Concat(Enumerable.Repeat("0123456789ABCDEF", 4));
            var form = ShowForm();
            string pcId = null;
            EventHandler enter = null;
            // Runs on every idle message but ignores them until a License dialog is open and
            // visible, then detaches itself so the key is entered only once.
            enter = (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<License>().FirstOrDefault();
                if (dialog == null || !dialog.Visible) return;
                Application.Idle -= enter;
                pcId = dialog.textBoxPcId.Text;
                dialog.textBoxLicenceKey.Text = key;
                // The unlock handler is called directly with a left-button, single-click event.
                Call(dialog, "buttonUnlock_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            };
            // Registered before the menu click, because pcId is read as soon as that call returns
            // and the dialog must be answered during it.
            Application.Idle += enter;
            try
            {
                Call(form, "MenuItemLicenseClick", form, EventArgs.Empty);
                // The PC id shown in the dialog must be 64 characters long.
                Assert.Equal(64, pcId.Length);
                // Reload reads the stored settings again, so the check sees what was saved rather
                // than an in-memory value.
                settings.Reload();
                Assert.Equal(key, settings["License"]);
                // The key is stored, yet lOpt stays 0 and the power-down button stays hidden.
                Assert.Equal(0, Convert.ToInt32(Field<object>(form, "lOpt")));
                Assert.False(Field<Button>(form, "powerDownButton").Visible);
            }
            finally
            {
                // Removed again in case the dialog never became visible and the handler never
                // detached itself.
                Application.Idle -= enter;
                form.Dispose();
                // Reset clears the stored licence so later tests start without it.
                settings.Reset();
            }
        }
    }
}
