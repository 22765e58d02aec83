/*
 * Drives the log download window end to end against detector fixtures reached through the
 * IRCOM_PORT environment variable. There is one test class per detector kind, each with its own
 * fixture type carrying the serial that its file checks expect. A test builds the window with
 * ShowForm and invokes the download handler. It then waits for the workers or takes the result
 * text from Run, and checks the result bar and the single file left in a fresh temporary
 * directory. That directory is deleted in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ClosedXML.Excel;
using Xunit;
using static SyroLin.Tests.Ui;

namespace SyroLin.Tests
{
    /// <summary>
    /// The log download window against the stand-in MGC: the logs to a workbook (and, in factory
    /// mode, its configuration read back from it), and a download cancelled while connecting. Needs a
    /// display (Xvfb).
    /// </summary>
    [Collection("Detector")]
    public class LogDownloadTests : IClassFixture<MgcDetectorFixture>
    {
        /// <summary>
        /// The fixture shared by this class's tests; its Output lines are what the cancel test
        /// inspects.
        /// </summary>
        private readonly MgcDetectorFixture detector;
        /// <summary>
        /// A fresh directory under the temp path for each test instance, named with the first 8 hex
        /// digits of a new GUID, so a file from one test cannot satisfy another test's Single()
        /// check; each test deletes it in finally.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "syrolin-log-" + Guid.NewGuid().ToString("N").Substring(0, 8))).FullName;

        public LogDownloadTests(MgcDetectorFixture detector)
        {
            this.detector = detector;
            // Set before any window is built, because every test here constructs its form after
            // the constructor has run; the other classes' constructors overwrite the same variable
            // with their own fixture's port.
            Environment.SetEnvironmentVariable("IRCOM_PORT", detector.Port);
        }

        /// <summary>The window shown, set to download the given logs into dir without opening them.</summary>
        internal static LogDownload ShowForm(string dir, int logs)
        {
            var form = new LogDownload(new IrWorker());
            form.Show();
            // The controls are looked up by name and set after Show(); the log selection is an
            // index into the combo box, 3 for the multi-gas tests and 0 for the SGC CSV test.
            Field<TextBox>(form, "destinationTextBox").Text = dir;
            Field<ComboBox>(form, "logSelection").SelectedIndex = logs;
            Field<CheckBox>(form, "openCheckBox").Checked = false;
            return form;
        }

        [Fact]
        public void MgcLogsGoToAWorkbookAndTheConfigurationComesBackFromIt()
        {
            var form = ShowForm(dir, 3);
            try
            {
                // The handler is invoked directly with the form as sender, and the result bar is
                // read only after both waits, first for the download and then for
                // logParseBgWorker.
                Call(form, "DownloadButtonClick", form, EventArgs.Empty);
                WaitFor(form);
                WaitFor(form, "logParseBgWorker");
                Assert.Equal("Log Successfully Downloaded", Field<Control>(form, "resultBar").Text);
                // Single() throws unless exactly one file is in the directory, so no raw download
                // may remain beside the workbook.
                var xlsx = Directory.GetFiles(dir).Single();
                // The name is the serial from MgcDetectorFixture, a space, a hyphen-separated date
                // and time, then .xlsx.
                Assert.Matches(@"M4SC000123 \d{4}-\d\d-\d\d \d\d-\d\d-\d\d\.xlsx$", xlsx);

                using (var book = new XLWorkbook(xlsx))
                {
                    var events = book.Worksheet("Event Log");
                    Assert.Contains(events.CellsUsed(), c => c.GetString() == "HIGH Alarm");
                    // Exactly two cells in column A of the event sheet must be typed DateTime
                    // rather than text.
                    Assert.Equal(2, events.Column(1).CellsUsed().Count(c => c.DataType == XLDataType.DateTime));
                    Assert.Contains(book.Worksheet("Bump Log").CellsUsed(), c => c.GetString() == "Clip Dock");
                    Assert.Contains(book.Worksheet("Calibration Log").CellsUsed(), c => c.GetString() == "Pass");
                    Assert.Contains(book.Worksheet("Data Log").CellsUsed(), c => c.GetString() == "Power On");
                }

                // factory mode: the memory image saved with the logs is read back for the main window
                byte[] config = null;
                // The handler only stores the bytes, and config is read straight after the Call
                // below; the event must therefore be raised before ReadConfigButtonClick returns,
                // or config is still null and Length throws.
                form.ConfigRead += (bytes, e) => config = bytes;
                // FactoryMode is set on Opt rather than on the form, so the finally block puts it
                // back to false for the other tests in the collection.
                Opt.FactoryMode = true;
                // The workbook just written is the input, so the configuration is read back from
                // the same file.
                Field<TextBox>(form, "logConvertTextBox").Text = xlsx;
                Call(form, "ReadConfigButtonClick", form, EventArgs.Empty);
                // 5 * 256 = 1280 bytes in all.
                Assert.Equal(5 * 256, config.Length);
                // Ten ASCII bytes from offset 128, that is bytes 128 to 137, hold the fixture's
                // serial.
                Assert.Equal("M4SC000123", Encoding.ASCII.GetString(config, 128, 10));
                // Offset 2 * 256 + 10 = 522; BitConverter reads the two bytes in the machine's
                // byte order, which is little-endian on x86 and x64.
                Assert.Equal(1000, BitConverter.ToUInt16(config, 2 * 256 + 10));     // CO span gas
            }
            finally
            {
                Opt.FactoryMode = false;
                form.Dispose();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CancelledDownloadWritesNothingAndEndsTheConnection()
        {
            var form = ShowForm(dir, 3);
            try
            {
                // Output lines are counted before the click, so the final check looks only at what
                // this download sent on the shared fixture and not at earlier tests' traffic.
                int before = detector.Output.Count;
                // cancelled while connecting: the jobs the connection callback queued never run
                Call(form, "DownloadButtonClick", form, EventArgs.Empty);
                // Cancel is issued right after the download handler returns, with no wait in
                // between; Run's returned text must be "Cancelled".
                Assert.Equal("Cancelled", Run(form, "CancelButtonClick"));
                Assert.Empty(Directory.GetFiles(dir));
                // The download button is visible again once the cancel has been handled.
                Assert.True(Field<Button>(form, "downloadButton").Visible);
                // Polls for up to 3000 ms until the newest line the fixture logged mentions
                // leaving IR mode; Last() looks only at the latest line, so any later line makes
                // this fail.
                Assert.True(SpinWait.SpinUntil(() => detector.Output.Last().Contains("exit IR mode"), 3000));
                // Only lines after the snapshot are checked, and neither log preparation nor a get
                // 128 request may appear among them.
                Assert.DoesNotContain(detector.Output.Skip(before), l => l.Contains("prepare log") || l.Contains("get 128"));
            }
            finally
            {
                form.Dispose();
                Directory.Delete(dir, true);
            }
        }
    }

    // Ten-character serials, as the detectors' own defaults have.
    public class MgcDetectorFixture : DetectorFixture
    {
        /// <summary>
        /// Serial M4SC000123 is what the file-name pattern and the configuration bytes in the MGC
        /// tests expect.
        /// </summary>
        public MgcDetectorFixture() : base(6, "M4SC000123", "2.3", 0x3F) { }
    }

    public class Sgc430DetectorFixture : DetectorFixture
    {
        /// <summary>
        /// Serial SH4A000123 must match both the .bin name and the first-word check in
        /// Sgc430LogsAreSaved.
        /// </summary>
        public Sgc430DetectorFixture() : base(10, "SH4A000123", "2.3", 0x01) { }
    }

    /// <summary>
    /// The 430 single-gas clip's logs take the multi-gas route; its one-line message heads the file.
    /// The workbook does not know the product, so the logs stay in the .bin file.
    /// </summary>
    [Collection("Detector")]
    public class Sgc430LogDownloadTests : IClassFixture<Sgc430DetectorFixture>
    {
        public Sgc430LogDownloadTests(Sgc430DetectorFixture detector)
        {
            // IRCOM_PORT is process-wide, so it holds the port of whichever test class ran its
            // constructor last.
            Environment.SetEnvironmentVariable("IRCOM_PORT", detector.Port);
        }

        [Fact]
        public void Sgc430LogsAreSaved()
        {
            // This test creates its own temporary directory here instead of using a field.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "syrolin-430-" + Guid.NewGuid().ToString("N").Substring(0, 8))).FullName;
            var form = LogDownloadTests.ShowForm(dir, 3);
            try
            {
                Call(form, "DownloadButtonClick", form, EventArgs.Empty);
                WaitFor(form);
                WaitFor(form, "logParseBgWorker");
                // The download itself completes, but the workbook step fails, and the result bar
                // reports it.
                Assert.Equal("Excel conversion error", Field<Control>(form, "resultBar").Text);
                // The .bin must be the only file left, so no partial workbook is allowed to
                // remain.
                var bin = Directory.GetFiles(dir).Single();
                Assert.Matches(@"SH4A000123 \d{4}-\d\d-\d\d \d\d-\d\d-\d\d\.bin$", bin);
                // Index 2 is the third line of the file, which must begin with the serial followed
                // by a space.
                Assert.StartsWith("SH4A000123 ", File.ReadAllLines(bin)[2]);
            }
            finally
            {
                form.Dispose();
                Directory.Delete(dir, true);
            }
        }
    }

    public class SgcDetectorFixture : DetectorFixture
    {
        /// <summary>
        /// Serial SH10000123 is checked in the CSV name and in its Serial Number row.
        /// </summary>
        public SgcDetectorFixture() : base(0, "SH10000123", "2.3", 0x01) { }
    }

    /// <summary>The log download window against the stand-in SGC: the event log to a CSV.</summary>
    [Collection("Detector")]
    public class SgcLogDownloadTests : IClassFixture<SgcDetectorFixture>
    {
        public SgcLogDownloadTests(SgcDetectorFixture detector)
        {
            Environment.SetEnvironmentVariable("IRCOM_PORT", detector.Port);
        }

        [Fact]
        public void SgcEventLogGoesToACsv()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "syrolin-sgc-" + Guid.NewGuid().ToString("N").Substring(0, 8))).FullName;
            // Log selection index 0, where the multi-gas tests use 3.
            var form = LogDownloadTests.ShowForm(dir, 0);
            try
            {
                // Run's return value is compared straight away, without the WaitFor calls the
                // other classes make.
                Assert.Equal("Log Successfully Downloaded", Run(form, "DownloadButtonClick"));
                var csv = Directory.GetFiles(dir).Single();
                // The name is the serial, then _LOG_, then exactly twelve digits and .csv.
                Assert.Matches(@"SH10000123_LOG_\d{12}\.csv$", csv);
                var lines = File.ReadAllLines(csv);
                Assert.Equal("Serial Number,SH10000123", lines[2]);
                // Indexes 2 and 6 are the third and seventh lines; they hold the serial and an
                // event count of 3, matching the three rows checked below.
                Assert.Equal("Total Number of Events,3", lines[6]);
                // the stand-in's events began 3, 2 and 1 hours ago: a bump test, a low and a high alarm
                var rows = lines.SkipWhile(l => !l.StartsWith("Event Date")).Skip(1).ToArray();
                // The first two fields of each row are dropped before the rest are joined, so
                // "d,t,Yes,30,15," becomes "Yes,30,15,"; Split keeps the trailing empty field,
                // which is why the comma survives.
                Assert.Equal(new[] { "Yes,30,15,", "No,40,35,Low", "No,50,55,High" }, rows.Select(r => string.Join(",", r.Split(',').Skip(2))).ToArray());
                // The first 19 characters are the date field, a comma and the time field, parsed
                // with that exact format.
                var start = DateTime.ParseExact(rows[0].Substring(0, 19), "yyyy/MM/dd,HH:mm:ss", null);
                // Three hours is 180 minutes; the range 179 to 182 allows for clock drift between
                // the fixture creating its events and this line.
                Assert.InRange((DateTime.Now - start).TotalMinutes, 179, 182);
            }
            finally
            {
                form.Dispose();
                Directory.Delete(dir, true);
            }
        }
    }
}
