/*
 * Checks the detector configuration code without a detector or a window. The tests cover block
 * sizes and the offsets that calibration writes to, and that Generate followed by Parse returns
 * every byte. They also check that CSV rows line up with their headers and which classes each
 * detector id maps to. Saving and reading a configuration file, factory defaults and the Unix-time
 * conversion are tested as well. The class has no Collection attribute, so xUnit may run it
 * alongside the detector tests.
 */
using System;
using System.IO;
using System.Linq;
using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Mgc;
using DALRERIX.Config.MgcPump;
using DALRERIX.Config.MgcSimple;
using DALRERIX.Config.Sgc;
using DALRERIX.Config.Utils;
using IrCom.Utilities;
using Xunit;

namespace SyroLin.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// Reads a little-endian 16-bit value. Shift binds tighter than |, so the bytes 0x7B and
        /// 0x00 give 0x7B | 0x00 &lt;&lt; 8 = 123.
        /// </summary>
        private static ushort Le16(byte[] b, int at) => (ushort)(b[at] | b[at + 1] << 8);

        [Fact]
        public void BlocksHaveTheirSizeAndCallersOffsets()
        {
            // SGC blocks are 64 bytes long and MGC blocks are 256 bytes long.
            Assert.Equal(64, new SgcUnit().Generate().Length);
            Assert.Equal(64, new SgcGas(SgcGas.GasTypes.CO).Generate().Length);
            Assert.Equal(64, new Sgc430Gas(SgcGas.GasTypes.CO).Generate().Length);
            Assert.Equal(256, new MgcUnit().Generate().Length);
            Assert.Equal(256, new MgcPumpUnit().Generate().Length);
            Assert.Equal(256, new MgcSimpleUnit().Generate().Length);
            Assert.Equal(256, new MgcGas(MgcGas.GasTypes.LEL).Generate().Length);
            // The fourth gas block's address is the base that SpanGases in CalibrateTests adds the
            // offset to.
            Assert.Equal(0x40428u, new Mgc().Gas[3].Address);

            // Calibrate writes the span gas by these offsets.
            var sgc = new SgcGas(SgcGas.GasTypes.H2S) { SpanGas = 12.3m };
            // The span gas is stored in tenths: 12.3 becomes 123 in the two bytes at offset 24 of
            // an SGC gas block, and 45.6 becomes 456 at offset 10 of an MGC gas block.
            Assert.Equal(123, Le16(sgc.Generate(24, 2), 0));
            var mgc = new MgcGas(MgcGas.GasTypes.CO) { SpanGas = 45.6m };
            Assert.Equal(456, Le16(mgc.Generate(10, 2), 0));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(6)]
        [InlineData(7)]
        [InlineData(8)]
        [InlineData(10)]
        public void GenerateThenParseGivesBackEveryField(byte id)
        {
            IDetector detector = Detector.IDetectorFromId(id);
            int length = detector.Generate().Length;
            // printable bytes, so the fixed ASCII strings survive too
            byte[] image = Enumerable.Range(0, length).Select(i => (byte)(0x20 + i * 7 % 0x5F)).ToArray();
            // The image bytes are 0x20 + (i * 7 % 0x5F), which always lie between 0x20 and 0x7E.
            // For example, i = 14 gives 98 % 95 = 3, so the byte is 0x23.
            detector.Parse(image);
            byte[] generated = detector.Generate();

            // Blocks are laid out back to back in the order unit, then gases, each FullLen bytes
            // long, and at tracks where the current block starts.
            var blocks = new IConfig[] { detector.Unit }.Concat(detector.Gas).ToArray();
            int at = 0;
            foreach (var block in blocks)
            {
                int end = at + (int)block.FullLen;
                bool sgcCrc = block is SgcUnit || block is SgcGas || block is Sgc430Gas;
                // every byte comes back, except the SGC CRC, which Generate computes
                Assert.Equal(image.Skip(at).Take(end - at - (sgcCrc ? 2 : 0)), generated.Skip(at).Take(end - at - (sgcCrc ? 2 : 0)));
                // The CRC is taken over the first 62 bytes of the block and is stored
                // little-endian in its last two bytes. This matches the 64-byte SGC blocks, where
                // end - 2 equals at + 62.
                if (sgcCrc)
                    Assert.Equal(new CRCChecksum().CalculateChecksum(generated.Skip(at).Take(62).ToArray()), Le16(generated, end - 2));
                at = end;
            }
            // The block lengths must add up to the whole generated image, with no gap or trailing
            // bytes.
            Assert.Equal(length, at);

            // Parsing the generated bytes into a fresh detector, or cloning the parsed one, must
            // give back exactly the same bytes.
            IDetector copy = Detector.IDetectorFromId(id);
            copy.Parse(generated);
            Assert.Equal(generated, copy.Generate());
            Assert.Equal(generated, ((IDetector)((ICloneable)detector).Clone()).Generate());
        }

        [Theory]
        [InlineData(0)]
        [InlineData(6)]
        [InlineData(7)]
        [InlineData(8)]
        [InlineData(10)]
        public void CsvRowsHaveOneValueUnderEachHeaderColumn(byte id)
        {
            IDetector detector = Detector.IDetectorFromId(id);
            // Splitting on commas, each block's header and its value row must have the same number
            // of fields.
            foreach (var block in new IConfig[] { detector.Unit }.Concat(detector.Gas))
                Assert.Equal(block.Header().Split(',').Length, block.ToString().Split(',').Length);
        }

        [Fact]
        public void DetectorFromIdMapsEachId()
        {
            // Ids 0 to 5 all map to Sgc with a DetectorId of 0, while 6, 7, 8 and 10 keep their
            // own id as DetectorId.
            var expected = new (byte id, Type type, uint detectorId, Type unit)[]
            {
                (0, typeof(Sgc), 0, typeof(SgcUnit)), (1, typeof(Sgc), 0, typeof(SgcUnit)), (2, typeof(Sgc), 0, typeof(SgcUnit)),
                (3, typeof(Sgc), 0, typeof(SgcUnit)), (4, typeof(Sgc), 0, typeof(SgcUnit)), (5, typeof(Sgc), 0, typeof(SgcUnit)),
                (6, typeof(Mgc), 6, typeof(MgcUnit)), (7, typeof(MgcPump), 7, typeof(MgcPumpUnit)),
                (8, typeof(MgcSimple), 8, typeof(MgcSimpleUnit)), (10, typeof(Sgc430), 10, typeof(SgcUnit)),
            };
            foreach (var e in expected)
            {
                IDetector detector = Detector.IDetectorFromId(e.id);
                Assert.IsType(e.type, detector);
                Assert.Equal(e.detectorId, detector.DetectorId);
                Assert.IsType(e.unit, detector.Unit);
                // SGC detectors carry one gas block; all the others carry four.
                Assert.Equal(detector is ISgcDetector ? 1 : 4, detector.NumGases);
            }
            Assert.IsType<SgcGas>(Detector.IDetectorFromId(0).Gas[0]);
            Assert.IsType<Sgc430Gas>(Detector.IDetectorFromId(10).Gas[0]);
            Assert.All(Detector.IDetectorFromId(7).Gas, g => Assert.IsType<MgcPumpGas>(g));
        }

        [Fact]
        public void ConfigFileSaveThenParseGivesBackTheDetector()
        {
            var pump = new MgcPump();
            // The serial and the two unit option flags give the saved file values that differ from
            // a freshly made pump.
            pump.Serial = "P4SE123456";
            ((MgcPumpUnit)pump.Unit).UnitOptions = UnitBaseMgc.UnitOptionsFlags.PumpTest | UnitBaseMgc.UnitOptionsFlags.Safe;
            pump.Gas[(int)MgcGasIndices.Lel].SpanGas = 50;
            string file = Path.GetTempFileName();
            try
            {
                // The read-back must have the same type, the same serial and the same generated
                // bytes as the pump that was saved.
                Assert.True(ConfigFile.Save(pump, file));
                IDetector read = ConfigFile.Parse(file);
                Assert.IsType<MgcPump>(read);
                Assert.Equal("P4SE123456", read.Serial);
                Assert.Equal(pump.Generate(), read.Generate());
                // A file that does not hold a configuration parses to null rather than throwing.
                File.WriteAllText(file, "not a configuration");
                Assert.Null(ConfigFile.Parse(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FactoryDefaultsKeepsTheSgcSensorType()
        {
            var sgc = new Sgc(SgcGas.GasTypes.H2S);
            var gas = (SgcGas)sgc.Gas[(int)SgcGasIndices.H2s];
            // The sensor type and the high alarm are changed before the reset, so the test can
            // tell which of them FactoryDefaults restores.
            gas.SensorType = SgcGas.GasTypes.O2;
            gas.AlarmHigh = 1;
            sgc.FactoryDefaults();
            // The reset keeps the same gas object and its O2 sensor type, and sets AlarmHigh back
            // to 23.5.
            Assert.Same(gas, sgc.Gas[0]);
            Assert.Equal(SgcGas.GasTypes.O2, gas.SensorType);
            Assert.Equal(23.5m, gas.AlarmHigh);
        }

        [Fact]
        public void UnixTimeRoundTripsWithoutTimeZoneShift()
        {
            var local = new DateTime(2020, 1, 1, 12, 0, 0, DateTimeKind.Local);
            // 1577880000 is 1577836800, midnight of 1 January 2020 in UTC, plus 43200 seconds for
            // 12:00. Local and Utc kinds give the same number, so the clock time is counted as UTC
            // whatever its kind.
            Assert.Equal(1577880000u, UnixTime.FromDateTime(local));
            Assert.Equal(1577880000u, UnixTime.FromDateTime(DateTime.SpecifyKind(local, DateTimeKind.Utc)));
            // Converting back gives the same wall-clock time, with no time-zone shift.
            Assert.Equal(new DateTime(2020, 1, 1, 12, 0, 0), UnixTime.ToDateTime(1577880000u));
            // A date before 1970 gives 0 rather than a negative or wrapped value.
            Assert.Equal(0u, UnixTime.FromDateTime(new DateTime(1960, 1, 1)));
        }
    }
}
