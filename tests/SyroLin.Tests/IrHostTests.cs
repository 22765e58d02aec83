/*
 * Drives IrHost, IrTransfer and IrLogDownload over the serial link to the detector process that
 * DetectorFixture starts and that IRCOM_PORT names. Connected wraps a job between
 * EstablishConnection and TerminateConnection. IrTransfer and IrLogDownload, when handed an
 * unconnected host, open a connection themselves and close it again. The tests write memory and
 * read it back, set the clock, download every log type, flash firmware, run zero and span, handle
 * files, and check retries after corrupted replies. Within a test, later calls read what earlier
 * ones wrote, so the order of steps matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using IrCom;
using IrCom.Commands.Request;
using IrCom.Commands.Response;
using Xunit;
using LogType = IrCom.Commands.Request.PrepareLogDownloadCommand.LogType;

namespace SyroLin.Tests
{
    /// <summary>
    /// IrHost, IrTransfer and IrLogDownload as the program calls them, against the stand-in MGC
    /// over a pty and Mono's SerialPort.
    /// </summary>
    [Collection("Detector")]
    public class IrHostTests : IClassFixture<DetectorFixture>
    {
        private const uint UnitAddress = 0x040008;
        /// <summary>
        /// Blocks written and read back here; in the zero and span test, each gas address plus 10
        /// takes that gas's span value.
        /// </summary>
        private static readonly uint[] GasAddress = { 0x040110, 0x040218, 0x040320, 0x040428 };
        private readonly DetectorFixture detector;

        public IrHostTests(DetectorFixture detector)
        {
            this.detector = detector;
            // Set again for each test object, since a fixture's Dispose clears IRCOM_PORT.
            Environment.SetEnvironmentVariable("IRCOM_PORT", detector.Port);
        }

        /// <summary>
        /// Termination sits in finally, so a failing assert inside the job still frees the port for
        /// the next test.
        /// </summary>
        private static void Connected(Action<IrHost> job)
        {
            var host = new IrHost();
            try
            {
                host.EstablishConnection(IrHost.AnyClient);
                job(host);
            }
            finally
            {
                host.TerminateConnection();
            }
        }

        [Fact]
        public void ConnectIdentifiesTheDetectorAndRefusesAnotherKind()
        {
            Connected(host =>
            {
                Assert.Equal(IdentifyResponse.Ids.MultiGasClip, host.Identity.Id);
                Assert.Equal("MGC0001", host.Identity.SerialNumber.TrimEnd('\0'));
                Assert.Equal("2.3", host.Identity.FirmwareRevisionStr);
                Assert.Equal((IdentifyResponse.SensorFlags)0x3F, host.Identity.SensorsPresent);
            });
            // The detector identifies as a Multi Gas Clip, so asking for another kind fails with
            // BAD_COMM_DEV's message.
            foreach (var other in new[] { IdentifyResponse.Ids.SingleGasClip, IdentifyResponse.Ids.MultiGasClipPump })
            {
                var ex = Assert.Throws<IrException>(() => new IrHost().EstablishConnection(other));
                Assert.Equal(AppSettings.BAD_COMM_DEV(), ex.Message);
            }
        }

        [Fact]
        public void BlocksWrittenReadBackPerPacketAndAutoIncrementing()
        {
            var rnd = new Random(1);
            var small = new byte[200];
            var large = new byte[1024];
            rnd.NextBytes(small);
            rnd.NextBytes(large);
            var host = new IrHost();
            try
            {
                // The write connects on its own; reading both blocks back checks that data spread
                // over several packets lands at consecutive addresses.
                new IrTransfer(host, new List<IrMem> { new IrMem(GasAddress[3], small), new IrMem(UnitAddress, large) }).Transfer(IrHost.AnyClient);
                var read = new IrTransfer(host, new List<IrMem> { new IrMem(GasAddress[3], 200), new IrMem(UnitAddress, 1024) });
                read.Transfer(IrHost.AnyClient);
                Assert.False(host.IsConnected);     // the connection it opened is closed
                Assert.Equal(small, read.Transfers[0].Bytes);
                Assert.Equal(large, read.Transfers[1].Bytes);
            }
            finally
            {
                host.TerminateConnection();
            }
        }

        [Fact]
        public void SetTimeIsKeptByTheDetector()
        {
            var time = new DateTime(2024, 1, 2, 3, 4, 5);
            Connected(host =>
            {
                host.IrHostCommand(new SetDateTimeCommand(time), 10, 100);
                // Identify refreshes host.Identity, whose DateTime shows the detector's clock; up
                // to 3 seconds may pass between setting and reading it.
                host.Identify();
                Assert.InRange((host.Identity.DateTime - time).TotalSeconds, 0, 3);
            });
        }

        [Fact]
        public void EachLogTypeDownloads()
        {
            // Every LogType in declaration order; the Zip below relies on Logs coming back in that
            // same order.
            var types = Enum.GetValues(typeof(LogType)).Cast<LogType>().ToList();
            var host = new IrHost();
            var download = new IrLogDownload(host, types);
            download.DownloadLogs(IrHost.AnyClient);
            Assert.False(host.IsConnected);         // the connection it opened is closed
            var logs = types.Zip(download.Logs, (t, l) => new { t, l }).ToDictionary(x => x.t, x => x.l);
            Assert.Equal(types.Count, download.Logs.Count);
            // Event and bump logs must be whole 18-byte records and the calibration log whole
            // 32-byte records; the other three types are checked for their start and end marker
            // bytes.
            Assert.True(logs[LogType.EventLog].Length > 0 && logs[LogType.EventLog].Length % 18 == 0);
            Assert.True(logs[LogType.BumpLog].Length > 0 && logs[LogType.BumpLog].Length % 18 == 0);
            Assert.True(logs[LogType.CalLog].Length > 0 && logs[LogType.CalLog].Length % 32 == 0);
            foreach (var t in new[] { LogType.FullLog, LogType.LastLog, LogType.FixedSizeLog })
            {
                Assert.Equal(new byte[] { 0xFF, 0xA5, 0xA5, 0xFF }, logs[t].Take(4));
                Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, logs[t].Skip(logs[t].Length - 4));
            }
            // The first event record opens with a 4-byte count of seconds since 1970, which must
            // fall within the last 30 days.
            var recorded = new DateTime(1970, 1, 1).AddSeconds(BitConverter.ToUInt32(logs[LogType.EventLog], 0));
            Assert.InRange((DateTime.Now - recorded).TotalDays, 0, 30);
        }

        private static byte[] Image(byte id, byte major, byte minor)
        {
            // The 48-byte header is cleared before the signature and fields are set; the 300 body
            // bytes come from a fixed seed.
            var image = new byte[48 + 300];
            new Random(2).NextBytes(image);
            Array.Clear(image, 0, 48);
            Encoding.ASCII.GetBytes(StringsResources.IrFwHeaderPattern1).CopyTo(image, 4);
            image[28] = id;
            image[29] = 1;
            image[30] = major;
            image[31] = minor;
            return image;
        }

        [Fact]
        public void FirmwareUpgradeShowsTheNewVersionOnTheNextIdentify()
        {
            Connected(host =>
            {
                // Id 7 does not match the connected detector, so the upgrade returns false.
                Assert.False(host.UpgradeClientFirmware(Image(7, 3, 1)));
                Assert.True(host.UpgradeClientFirmware(Image(6, 3, 1)));
            });
            // A fresh connection's Identify shows 3.1; flashing 2.3 back restores the fixture's
            // firmware for later tests.
            Connected(host =>
            {
                Assert.Equal("3.1", host.Identity.FirmwareRevisionStr);
                Assert.True(host.UpgradeClientFirmware(Image(6, 2, 3)));
            });
        }

        [Fact]
        public void ZeroAndSpanRunUntilTheSensorsReportDone()
        {
            // One span per gas, written as two bytes at its gas address plus 10, and expected back
            // in the last calibration record.
            ushort[] span = { 251, 1002, 180, 503 };
            byte[] calLog = null;
            var host = new IrHost();
            try
            {
                host.EstablishConnection(IrHost.AnyClient);
                new IrTransfer(host, Enumerable.Range(0, 4).Select(g => new IrMem(GasAddress[g] + 10, BitConverter.GetBytes(span[g]))).ToList())
                    .Transfer(IrHost.AnyClient);
                // Select, Zero and Span are sent in this order before polling starts.
                host.IrHostCommand(new SensorSelectCommand(15), 10, 100);
                host.IrHostCommand(new SensorControlCommand(SensorCommandType.Zero), 10, 100);
                host.IrHostCommand(new SensorControlCommand(SensorCommandType.Span), 10, 100);
                // Only bits 0 to 6 of the identify sensor mask are polled; with the fixture's 0x3F
                // that means sensors 0 to 5.
                var polled = Enumerable.Range(0, 7).Where(i => (host.Identity.SensorsPresentUnParsed & (1 << i)) != 0).ToList();
                bool seenInProgress = false;
                // At most 20 rounds 500 ms apart, about 10 s in all; a sensor leaves the list once
                // it is disabled or no longer calibrating.
                for (int n = 0; n < 20 && polled.Count > 0; n++)
                {
                    var status = polled.ToDictionary(i => i, i => (SensorStatusResponse)host.IrHostCommand(new SensorStatusCommand((byte)i), 10, 100));
                    seenInProgress |= status.Values.Any(s => s.CalibrationIsInProgress);
                    polled.RemoveAll(i => status[i].IsDisabled || !status[i].CalibrationIsInProgress);
                    Thread.Sleep(500);
                }
                // Seeing a calibration in progress proves one actually ran, rather than the
                // sensors being idle from the start.
                Assert.True(seenInProgress);
                Assert.Empty(polled);
                calLog = host.DownloadLog(LogType.CalLog);
            }
            finally
            {
                host.TerminateConnection();
            }
            // In the last 32-byte calibration record, gas g's span is a signed 16-bit value at
            // offset 4 + 7·g; gas 1's 1002, for example, sits at bytes 11 and 12.
            var last = calLog.Skip(calLog.Length - 32).ToArray();
            Assert.Equal(span.Select(s => (short)s), Enumerable.Range(0, 4).Select(g => BitConverter.ToInt16(last, 4 + 7 * g)));
        }

        [Fact]
        public void ControlCommandIsAcknowledged()
        {
            Connected(host => Assert.True(((SingleByteResponse)host.IrHostCommand(new PowerDownCommand())).ResponseIsSuccessful()));
            // After the ACK, the detector's printed output must show that it received the control
            // command, within 3 seconds.
            Assert.True(SpinWait.SpinUntil(() => detector.Output.Any(l => l.Contains(" 14 control command")), 3000));
        }

        [Fact]
        public void FilesAreWrittenListedReadAndDeleted()
        {
            var data = new byte[300];
            new Random(3).NextBytes(data);
            var local = Path.GetTempFileName();
            var back = Path.GetTempFileName();
            File.WriteAllBytes(local, data);
            try
            {
                Connected(host =>
                {
                    // Copying to the detector returns 300 bytes. FopenNext with a pattern finds
                    // the file, and the call without one returns empty once the listing is done.
                    Assert.Equal(300, host.FCopyToIr("notes.txt", local));
                    Assert.Equal(300u, host.FSize("notes.txt"));
                    Assert.Equal("notes.txt", host.FopenNext("*.txt"));
                    Assert.Equal("", host.FopenNext());
                    Assert.Equal(300, host.FCopyFromIr(back, "notes.txt"));
                    // the file pointer is a fixed address: the last, shorter packet reads on from it
                    Assert.True(host.Fopen("notes.txt", FileOpenCommand.OpenType.ReadOnly));
                    Assert.Equal(data, host.GetDataFromClient(0xFFFFFE, 300));
                    Assert.True(host.FDiskExists());
                    // A wildcard delete removes the file, so the following delete and open of it
                    // both fail.
                    Assert.True(host.FDelete("*.txt"));
                    // an ERR reply: nothing left to delete or open
                    Assert.False(host.FDelete("notes.txt"));
                    Assert.False(host.Fopen("notes.txt", FileOpenCommand.OpenType.ReadOnly));
                });
                Assert.Equal(data, File.ReadAllBytes(back));
            }
            finally
            {
                File.Delete(local);
                File.Delete(back);
            }
        }

        [Fact]
        public void CorruptedRepliesAreRetriedAndSilenceFailsTheConnect()
        {
            byte[] clean = null, retried = null;
            // A fault-free baseline read to compare against.
            Connected(host => clean = host.GetDataFromClient(UnitAddress, 600));
            // Each line corrupts the next reply to that command code once; the host must retry and
            // still read identical data.
            detector.Control("corrupt A0 1");
            detector.Control("corrupt 81 1");
            Connected(host => retried = host.GetDataFromClient(UnitAddress, 600));
            Assert.Equal(clean, retried);
            Assert.True(SpinWait.SpinUntil(() => detector.Output.Any(l => l.Contains(" 83 get")), 3000));

            // When muted, the detector sends no replies, so connecting fails with the no-response
            // message.
            detector.Control("mute");
            var silent = new IrHost();
            try
            {
                var ex = Assert.Throws<IrException>(() => silent.EstablishConnection(IrHost.AnyClient));
                Assert.StartsWith("No response from device.", ex.Message);
            }
            finally
            {
                // CloseDevice frees the port after the failed connect, and unmuting in this same
                // finally lets later tests get replies.
                silent.CloseDevice();
                detector.Control("unmute");
            }
        }
    }
}
