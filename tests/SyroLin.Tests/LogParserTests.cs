/*
 * Feeds hand-built detector log bytes to LogParser and checks the parsed blocks, the Excel
 * workbook built from them and the bytes recovered from that workbook. Header, Block and Log
 * assemble a log as four text header lines followed by marked blocks, whose payloads are given as
 * hex text that Hex turns into bytes. MgcLog is the full five-block log used by the first two
 * tests. The remaining tests build a single block to reach one decoding path each: pump alarm
 * codes, product names, reading sentinels and data log resynchronisation.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ClosedXML.Excel;
using LogParser.Domain;
using LogParser.Domain.Mgc;
using LogParser.Utilities;
using Xunit;
using Parser = LogParser.LogParser;

namespace SyroLin.Tests
{
    public class LogParserTests
    {
        /// <summary>
        /// Splits on spaces and line breaks with empty entries removed, so the indented multi-line
        /// payloads parse the same as one-line ones; each token is read as a base-16 byte, and a
        /// non-hex token throws FormatException.
        /// </summary>
        private static byte[] Hex(string hex) =>
            hex.Split(new[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(b => Convert.ToByte(b, 16)).ToArray();

        /// <summary>
        /// Four ASCII lines, each ending in CR LF: the product name, a version, a line whose first
        /// word is the serial read by HeaderBlock.Parse, and a timestamp.
        /// </summary>
        private static byte[] Header(string product) =>
            Encoding.ASCII.GetBytes(product + "\r\nv1.2.3\r\nMA0001 Site Worker\r\n2024-01-02 03:04:05\r\n");

        /// <summary>
        /// Four zero bytes, then fixed marker bytes with the block code's byte set among them, then
        /// the payload; ExtractBlock returns only what follows the marker.
        /// </summary>
        private static byte[] Block(char code, string hex) =>
            Hex("00 00 00 00 FF 93 93 FF 5B " + ((byte)code).ToString("X2") + " 5D 20 " + hex);

        /// <summary>
        /// Blocks are appended directly after the header, in the order they are passed.
        /// </summary>
        private static byte[] Log(string product, params byte[][] blocks) =>
            Header(product).Concat(blocks.SelectMany(b => b)).ToArray();

        // The data log starts at 2024-01-02 00:00:00 (full timestamp 0x65935200).
        private const string DataStart = "FF A5 A5 FF 14 00 52 93 65 ";

        /// <summary>A Multi Gas Clip log with all five blocks, as the log download writes it.</summary>
        private static byte[] MgcLog() => Log("Multi Gas Clip",
            Block('X', "01 02 03 04 05 06 07 08"),
            Block('E', "40 A9 92 65 5A 00 C1 FD 00 01 00 00 01 D1 00 01 00 00"),
            Block('B', "10 7F 92 65 C4 80 01 FB 00 01 F2 01 01 B4 00 01 00 00"),
            Block('C', "00 71 92 65 FA 00 E8 03 F4 01 14 E8 03 84 03 90 01 19 D1 00 00 00 2C 01 4A 00 00 00 00 00 00 C0"),
            Block('D', DataStart + @"20 01 20 00 00
                21 00 00 B4 00 01 00 E8 03 F4 01 1E 00 00 00 64 00 96 00 0A 00 32 00 08 00 0F 00
                22 00 00 B4 00 01 00 84 03 90 01 1E 00 00 00 5E 01 D0 07 FA 00 D0 07 08 00 0F 00
                23 00 00 B4 00 01 00 00 00 2C 01 1E 00 00 00 C3 00 EB 00
                24 00 00 B4 00 01 00 00 00 FA 00 1E 00 00 00 64 00 C8 00
                40 00 41 01 00 00 00 00 00 00 42 01 00 00 00 00 00 00 43 01 D1 00 44 01 00 00 45 03 74 0E 46 00 16 00
                30 C5 00 00 10 43 01 D0 00 11 0A FF FF FF FF"));

        [Fact]
        public void MultiGasClipLogParsesBlockByBlock()
        {
            var log = MgcLog();
            var parser = new Parser();
            var status = parser.ParseLog(log);

            Assert.Null(status.UnexpectedException);
            Assert.Equal(Product.Mgc, status.Product);
            // Five successes, one for each of the X, E, B, C and D blocks in MgcLog.
            Assert.Equal(5, status.Results.Count(r => r.Result == ParseResult.Success));
            // The serial comes from the first word of the header's third line.
            Assert.Equal("MA0001", HeaderBlock.Parse(log).Serial);

            // The calibration certificate reads the C block record by record.
            var product = new ProductMgc();
            // ExtractBlock returns the C payload, and Take keeps only one record's length for this
            // product, so Parse sees exactly one record.
            var record = CalibrationLogRecord.Parse(LogBlockFind.ExtractBlock(log, 'C').Take(CalibrationLogRecord.ExpectedRecordLength(product)).ToArray(), product);
            Assert.Equal(new DateTime(2024, 1, 1, 8, 0, 0), record.RecordDate);
            // Four sensor records, in the order the block holds them.
            Assert.Equal(new[] { CalibrationPassFail.Pass, CalibrationPassFail.Pass, CalibrationPassFail.Fail, CalibrationPassFail.NotCalibrated },
                         record.LogSensorRecords.Select(s => s.CalibrationPassFail).ToArray());
            // Index 2 is the third sensor, compared to three decimal places.
            Assert.Equal(20.9, record.LogSensorRecords[2].Concentration, 3);
            // a block at the very start of the data is found too
            Assert.Equal(Hex("01 02"), LogBlockFind.ExtractBlock(Hex("FF 93 93 FF 5B 43 5D 20 01 02"), 'C'));

            // The bump block must yield exactly one record; Single() fails on zero or several.
            var bump = parser.LogBlocks.OfType<BumpEventLogBlock>().Single().Records.Single();
            Assert.Equal(BumpType.ClipDock, bump.BumpType);
            // Take(2) checks only the first two sensors' text.
            Assert.Equal(new[] { "H2S: , peak reading = 25.1ppm (Pass)", "CO: , peak reading = 49.8ppm (Fail)" }, bump.LogSensorRecords.Take(2).Select(s => s.ToString()).ToArray());
        }

        [Fact]
        public void ParseLogToExcelWritesTheSheetsAndReParseGivesBackTheBytes()
        {
            // A full GUID keeps the directory unique; everything under it is removed in finally.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "logparser-" + Guid.NewGuid().ToString("N"))).FullName;
            var log = MgcLog();
            var bin = Path.Combine(dir, "log.bin");
            var xlsx = Path.Combine(dir, "log.xlsx");
            File.WriteAllBytes(bin, log);
            // The thread's culture is saved so that finally can restore it; otherwise later code
            // on this thread would run under de-DE.
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // A decimal comma must not turn the 20.9 calibration value into 209.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // Reads the .bin written above and writes the workbook to the xlsx path.
                var status = new Parser().ParseLogToExcel(bin, xlsx);
                Assert.Null(status.UnexpectedException);
                Assert.True(status.IsExcelWorkbookCreated);

                using (var workbook = new XLWorkbook(xlsx))
                {
                    // The sheet order is checked as well: Developer first, then the four log
                    // sheets.
                    Assert.Equal(new[] { "Developer", "Event Log", "Bump Log", "Calibration Log", "Data Log" }, workbook.Worksheets.Select(ws => ws.Name));
                    // VeryHidden, so Excel's own unhide command does not list this sheet.
                    Assert.Equal(XLWorksheetVisibility.VeryHidden, workbook.Worksheet("Developer").Visibility);

                    var events = workbook.Worksheet("Event Log");
                    // Row 3 holds the first record on each sheet checked here.
                    Assert.Equal(new DateTime(2024, 1, 1, 12, 0, 0), events.Cell("A3").GetDateTime());
                    Assert.Equal(25.3, events.Cell("C3").GetDouble(), 3);
                    Assert.Equal("HIGH Alarm", events.Cell("D3").GetString());
                    // The HIGH Alarm cell is filled pure red, (255, 0, 0).
                    Assert.Equal(XLColor.FromArgb(0xFF, 0, 0), events.Cell("D3").Style.Fill.BackgroundColor);
                    Assert.Equal("MA0001", events.Cell("K3").GetString());

                    var calibration = workbook.Worksheet("Calibration Log");
                    Assert.Equal(20.9, calibration.Cell("F3").GetDouble(), 3);
                    Assert.Equal("Fail", calibration.Cell("G3").GetString());
                    // H3 must be empty.
                    Assert.True(calibration.Cell("H3").IsEmpty());

                    var data = workbook.Worksheet("Data Log");
                    Assert.Equal("Power On", data.Cell("B3").GetString());
                    Assert.Equal(20.8, data.Cell("L6").GetDouble(), 3);
                    Assert.Equal(new DateTime(2024, 1, 2, 0, 0, 11), data.Cell("A6").GetDateTime());
                    // Column A has nothing in row 7, so the data log's rows end at row 6.
                    Assert.True(data.Cell("A7").IsEmpty());

                    // Autofit pads the used columns (A to L, and M past them) by 15 %, and no column further right.
                    Assert.Equal(events.ColumnWidth, events.Column("N").Width, 3);
                }

                var parser = new Parser();
                // '\0' selects the whole log rather than one block, and the third argument also
                // writes it to out.bin, which is checked next.
                Assert.Equal(log, parser.ExtractBlock(xlsx, '\0', Path.Combine(dir, "out.bin")));
                Assert.Equal(log, File.ReadAllBytes(Path.Combine(dir, "out.bin")));
                // With a null path only the E payload is returned, and it must match what
                // LogBlockFind finds in the raw bytes.
                Assert.Equal(LogBlockFind.ExtractBlock(log, 'E'), parser.ExtractBlock(xlsx, 'E', null));
                // The two-argument overload reads the .bin file itself.
                Assert.Equal(LogBlockFind.ExtractBlock(log, 'E'), parser.ExtractBlock(bin, 'E'));

                // A workbook that cannot be built leaves the original in place.
                var blocked = Directory.CreateDirectory(Path.Combine(dir, "log_out.xlsx"));
                Assert.False(parser.ReParseExcel(xlsx).IsExcelWorkbookCreated);
                Assert.True(File.Exists(xlsx));
                // Removed again so that the next ReParseExcel can succeed.
                blocked.Delete();

                // ReParseExcel rebuilds the workbook in place and writes the raw log beside it.
                File.Delete(bin);
                var again = parser.ReParseExcel(xlsx);
                Assert.True(again.IsExcelWorkbookCreated);
                // The rebuilt workbook keeps the original path.
                Assert.Equal(xlsx, again.CreatedExcelFilename);
                Assert.Equal(log, File.ReadAllBytes(bin));
                // The rebuilt workbook still holds the full log bytes.
                Assert.Equal(log, parser.ExtractBlock(xlsx, '\0', null));

                // No log and no file name: the failure is reported in the status.
                Assert.NotNull(new Parser().ParseLogToExcel(new byte[0], "").UnexpectedException);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void PumpReadingsUseThePumpAlarmTable()
        {
            // H2S reading with alarm code 6, which a pump reports while testing.
            var parser = new Parser();
            // A single D block after DataStart, under the pump product name, so that reading's
            // alarm code goes through the pump table.
            parser.ParseLog(Log("Multi Gas Clip Pump", Block('D', DataStart + "41 61 00 00 00 00 00 00 FF FF FF FF")));

            // Single() at each step: there must be one data block and one sensor reading in it.
            var status = parser.LogBlocks.OfType<DataLogBlock>().Single().Records.OfType<DataLogSensorReading>().Single().SensorConfiguration.ReadingAlarmStatus;
            Assert.Equal("Testing", status.ToString());
            // Testing is not counted as an alarm.
            Assert.False(status.IsAlarm());
        }

        [Theory]
        [InlineData("Multi Gas Clip Simple", Product.MgcDisposable)]
        [InlineData("Multi Gas Clip Pump", Product.MgcPump)]
        [InlineData("Gas Badge", Product.Unknown)]
        public void HeaderProductNameSelectsTheProduct(string name, Product expected)
        {
            // Every case uses the same single E block; only the header's product line changes.
            var status = new Parser().ParseLog(Log(name, Block('E', "40 A9 92 65 5A 00 C1 FD 00 01 00 00 01 D1 00 01 00 00")));

            Assert.Equal(expected, status.Product);
            // An Unknown product must set UnexpectedException, and each known product must parse
            // without one.
            Assert.Equal(expected == Product.Unknown, status.UnexpectedException != null);
        }

        [Fact]
        public void ReadingSentinelsAtThreeDecimalsAreToldApart()
        {
            // decoded as the data log does: the raw value divided by 10 per decimal
            double Decoded(short raw) { double v = raw; for (int i = 0; i < 3; i++) v /= 10; return v; }
            // -32768 becomes -32.768 after three divisions by 10: a negative overload, not
            // disabled.
            Assert.True(Decoded(-32768).IsNegativeOverload() && !Decoded(-32768).IsDisabled());
            // -32767 becomes -32.767: disabled, not warming up.
            Assert.True(Decoded(-32767).IsDisabled() && !Decoded(-32767).IsWarmingUp());
            // -32765 becomes -32.765, which is not a warming-up value.
            Assert.False(Decoded(-32765).IsWarmingUp());
        }

        [Fact]
        public void DataLogResyncsAfterJunkWithoutLosingARecord()
        {
            // A junk byte, then thirty one-second timestamps: recovery needs six good records in a
            // row, and the seventh, which completes it, must be kept too.
            var parser = new Parser();
            // After DataStart come one junk byte, thirty copies of the same record and the FF FF
            // FF FF end bytes that every D block here uses.
            parser.ParseLog(Log("Multi Gas Clip", Block('D', DataStart + "77 " + string.Concat(Enumerable.Repeat("10 ", 30)) + "FF FF FF FF")));

            // The full timestamp from DataStart is excluded, leaving only the thirty short ones.
            var stamps = parser.LogBlocks.OfType<DataLogBlock>().Single().Records.OfType<DataLogTimeStamp>().Where(t => !t.IsFullTimeStamp).ToList();
            var start = new DateTime(2024, 1, 2);
            // The expected stamps are seconds 1 to 30 after the data log's start, with none
            // missing where recovery completes.
            Assert.Equal(Enumerable.Range(1, 30).Select(s => start.AddSeconds(s)), stamps.Select(t => t.RecordDate));
        }
    }
}
