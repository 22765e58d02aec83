/*
 * Drives the calibration window and the certificate window against a detector fixture, whose port
 * each test class puts into IRCOM_PORT before any form opens. Calibrate fills the four span-gas
 * inputs, runs the calibration and returns the result bar followed by the four status labels.
 * SpanGases then reads the stored span gas straight back out of detector memory. Both helpers are
 * internal static so that the single-gas class at the end can reuse them with its own fixture. The
 * certificate test calibrates first, then generates a .docx and a .pdf into a temporary folder. A
 * timer answers the modal dialogs, and the test searches both files' text for the entered and
 * calibrated values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DALRERIX.Config.Utils;
using IrCom;
using Xunit;
using static SyroLin.Tests.Ui;

namespace SyroLin.Tests
{
    /// <summary>
    /// The calibration window against the stand-in MGC, and the certificate made after it. Needs a
    /// display (Xvfb).
    /// </summary>
    [Collection("Detector")]
    public class CalibrateTests : IClassFixture<DetectorFixture>
    {
        private readonly DetectorFixture detector;

        public CalibrateTests(DetectorFixture detector)
        {
            this.detector = detector;
            // This is set on every construction because the SGC class in the same "Detector"
            // collection points the same process-wide variable at its own fixture. xUnit runs
            // classes of one collection one after another, so the two never overlap.
            Environment.SetEnvironmentVariable("IRCOM_PORT", detector.Port);
        }

        /// <summary>Calibrates with the span gases H2S, CO, O2, LEL; returns the result and the four labels.</summary>
        internal static string[] Calibrate(params decimal[] gases)
        {
            // The window is shown so that its controls get handles before the handler runs; the
            // finally block disposes it even when a lookup or assertion throws.
            var form = new Calibrate(new IrWorker());
            form.Show();
            try
            {
                var names = new[] { "calGasH2s", "calGasCo", "calGasO2", "calGasLel" };
                // gases must hold at least four values, in the order H2S, CO, O2, LEL matching
                // names. With fewer values the indexer throws before anything is sent.
                for (int i = 0; i < 4; i++) Field<NumericUpDown>(form, names[i]).Value = gases[i];
                Run(form, "CalibrationButtonClick");
                // The result is five texts: index 0 is the result bar and indexes 1 to 4 are the
                // status labels, one for each gas in the same order as the inputs.
                return new[] { "resultBar", "status0", "status1", "status2", "status3" }.Select(n => Field<Control>(form, n).Text).ToArray();
            }
            finally { form.Dispose(); }
        }

        /// <summary>The span gas of each gas block of detector id, in tenths, as the stand-in holds it.</summary>
        internal static ushort[] SpanGases(byte id, uint offset)
        {
            // A fresh host is opened for every read and its connection is ended in the finally
            // block, so a failed transfer does not leave the port held for the next test.
            var host = new IrHost();
            try
            {
                // One two-byte read is made per gas block, at the block's address plus offset.
                // ConfigTests shows the span gas sitting at offset 10 in an MGC gas block and at
                // offset 24 in an SGC one.
                var read = new IrTransfer(host, Detector.IDetectorFromId(id).Gas.Select(g => new IrMem(g.Address + offset, 2u)).ToList());
                read.Transfer(IrHost.AnyClient);
                // Each two-byte reply is turned into a number by BitConverter, which uses the
                // machine's byte order. For example, a span gas of 17.5 is stored as 175.
                return read.Transfers.Select(t => BitConverter.ToUInt16(t.Bytes, 0)).ToArray();
            }
            finally { host.TerminateConnection(); }
        }

        [Fact]
        public void CalibrationWritesTheSpanGasesAndPasses()
        {
            // the first status query of sensor 0 gets a bad reply; the one more query carries on
            detector.Control("corrupt 20 1");
            // The inputs 30, 120, 17.5 and 55 are entered as H2S, CO, O2 and LEL, and every sensor
            // must report PASS despite the corrupted reply.
            Assert.Equal(new[] { "Success!", "PASS", "PASS", "PASS", "PASS" }, Calibrate(30, 120, 17.5m, 55));
            // Id 6 is the MGC, per the id mapping tested in ConfigTests. Its four span gases come
            // back in tenths: 30 becomes 300, 120 becomes 1200, 17.5 becomes 175 and 55 becomes
            // 550.
            Assert.Equal(new ushort[] { 300, 1200, 175, 550 }, SpanGases(6, 10));
        }

        [Fact]
        public void CertificateAfterACalibrationHoldsTheDetectorsValues()
        {
            // The calibration runs first so that the certificate has the values 23, 147, 19.5 and
            // 53 to print, which are checked at the end.
            Assert.Equal("Success!", Calibrate(23, 147, 19.5m, 53)[0]);

            // Eight hex characters of a new GUID give each run its own folder. The whole folder is
            // deleted in the finally block.
            var dir = Path.Combine(Path.GetTempPath(), "syrolin-cert-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            var form = new CalCertForm(new IrWorker());
            var seen = new List<string>();
            string file = null;
            // answers the save dialog with the file name and cancels the print dialog
            var dialogs = new System.Windows.Forms.Timer { Interval = 200 };
            // A Windows Forms timer ticks on the UI thread, so it still fires while a modal dialog
            // runs its message loop. Each tick handles every open dialog titled "Save As" or
            // "Print" and records its title.
            dialogs.Tick += (s, e) =>
            {
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Text == "Save As" || f.Text == "Print").ToList())
                {
                    seen.Add(dialog.Text);
                    var all = All(dialog).ToList();
                    // The file-name box is found as the combo box whose text starts with the
                    // suggested "Calibration Certificate" name. It then receives the path that the
                    // loop below set for this round.
                    if (dialog.Text == "Save As")
                        all.OfType<ComboBox>().First(c => c.Text.StartsWith("Calibration Certificate")).Text = file;
                    // A Save As dialog is confirmed with Save; a Print dialog is dismissed with
                    // Cancel, so nothing goes to a printer.
                    all.OfType<Button>().First(b => b.Text == (dialog.Text == "Save As" ? "Save" : "Cancel")).PerformClick();
                }
            };
            try
            {
                form.Show();
                dialogs.Start();
                Field<TextBox>(form, "certDestTextBox").Text = dir;
                Field<TextBox>(form, "gasLotNumberTextBox").Text = "LOT-4711";
                Field<TextBox>(form, "preparedByTextBox").Text = "Q. Tester";
                Field<TextBox>(form, "companyNameTextBox").Text = "ACME Gas";
                // file is set before each click so that the timer types the right name: first
                // certificate.docx, then certificate.pdf, both in dir.
                foreach (var ext in new[] { ".docx", ".pdf" })
                {
                    file = Path.Combine(dir, "certificate" + ext);
                    Call(form, "CertGenButtonClick", form, EventArgs.Empty);
                    // The click starts the work on certIRBgWorker, so the result bar is only read
                    // after that worker has finished.
                    WaitFor(form, "certIRBgWorker");
                    Assert.Equal("Calibration Certificate Successfully Created", Field<Control>(form, "calCertResultBar").Text);
                }
                // Each of the two generations must have opened exactly one Save As dialog and then
                // one Print dialog, in that order.
                Assert.Equal(new[] { "Save As", "Print", "Save As", "Print" }, seen);

                string docx;
                // A .docx file is a zip package, and its body is the part /word/document.xml.
                // Every tag is replaced by a space, so "<w:t>23</w:t>" reads as " 23 ", and the
                // padded numbers below can match only whole cell values.
                using (var package = Package.Open(Path.Combine(dir, "certificate.docx"), FileMode.Open, FileAccess.Read))
                using (var reader = new StreamReader(package.GetPart(new Uri("/word/document.xml", UriKind.Relative)).GetStream()))
                    docx = Regex.Replace(reader.ReadToEnd(), "<[^>]+>", " ");
                // Code page 28591 is ISO-8859-1, which maps each byte to one character, so the
                // binary PDF can be read as text and searched without decoding errors.
                var pdf = File.ReadAllText(Path.Combine(dir, "certificate.pdf"), Encoding.GetEncoding(28591));
                foreach (var text in new[] { docx, pdf })
                {
                    // A leftover MERGEFIELD would mean a template field was never filled in.
                    Assert.DoesNotContain("MERGEFIELD", text);
                    // The numbers are padded with spaces so that, for example, " 23 " cannot match
                    // inside 123 or 2023. The date is today's, in the MM/dd/yyyy form that the
                    // certificate is expected to use.
                    foreach (var value in new[] { "MGC0001", "ACME Gas", "Q. Tester", "LOT-4711", DateTime.Now.ToString("MM/dd/yyyy"),
                                                  "H2S", " 23 ", " 147 ", " 19.5 ", " 53 ", "%LEL" })
                        Assert.Contains(value, text);
                }
            }
            finally
            {
                // The timer is disposed first, so that no tick runs against a form that is already
                // disposed.
                dialogs.Dispose();
                form.Dispose();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Returns the control itself, then all of its descendants depth first. This lets a
        /// dialog's nested buttons and combo boxes be found by type.
        /// </summary>
        static IEnumerable<Control> All(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(All));
    }

    /// <summary>
    /// A separate fixture type gives the SGC tests their own fixture instance, and with it their
    /// own port, apart from the MGC one shared above.
    /// </summary>
    public class SgcCoDetectorFixture : DetectorFixture
    {
        public SgcCoDetectorFixture() : base(0, "SGC0002", "2.3", 0x02) { }
    }

    /// <summary>A single-gas clip takes the span gas of its one sensor, here CO.</summary>
    [Collection("Detector")]
    public class SgcCalibrateTests : IClassFixture<SgcCoDetectorFixture>
    {
        public SgcCalibrateTests(SgcCoDetectorFixture detector)
        {
            // The SGC fixture's port replaces whatever an earlier class in the collection left in
            // IRCOM_PORT.
            Environment.SetEnvironmentVariable("IRCOM_PORT", detector.Port);
        }

        [Fact]
        public void CalibrationWritesTheSensorsSpanGas()
        {
            // The same four inputs are entered, but only the CO status label fills in; the other
            // three stay empty.
            Assert.Equal(new[] { "Success!", "", "PASS", "", "" }, CalibrateTests.Calibrate(30, 120, 17.5m, 55));
            // Id 0 has a single gas block, so one value comes back: CO's 120, stored in tenths as
            // 1200, at the SGC offset of 24.
            Assert.Equal(new ushort[] { 1200 }, CalibrateTests.SpanGases(0, 24));
        }
    }
}
