/*
 * Checks IrCom's command framing and reply parsing with no port. Every request frame ends in a CRC
 * from CRCChecksum, and a command's Parse feeds a reply frame into its Response object. Frame
 * builds valid replies with that same checksum, so a test varies only the payload, while
 * hand-written frames cover a bad checksum and a frame too short to hold one. The Identify layout,
 * a sensor status reading, the two-frame SetTransferParams and reading a firmware image header are
 * checked too.
 */
using System;
using System.IO;
using System.Text;
using IrCom;
using IrCom.Commands.Request;
using IrCom.Commands.Response;
using IrCom.Utilities;
using Xunit;
using Ids = IrCom.Commands.Response.IdentifyResponse.Ids;

namespace SyroLin.Tests
{
    public class IrComTests
    {
        /// <summary>
        /// Appending the checksum the parser verifies lets a payload reach the response parser
        /// instead of being dropped.
        /// </summary>
        private static byte[] Frame(params byte[] payload) => new CRCChecksum().AppendChecksum(payload);

        [Fact]
        public void CommandFramesCarryCrcAndRepliesAreChecked()
        {
            // Each request is one code byte followed by two checksum bytes.
            Assert.Equal(new byte[] { 0xA0, 0x1A, 0x54 }, new IdentifyCommand().GeneratedBytes);
            Assert.Equal(new byte[] { 0xB2, 0x69, 0x66 }, new IrModeCommand().GeneratedBytes);

            var ack = new IrModeCommand();
            ack.Parse(new byte[] { 0xB5, 0x8E, 0x16 });
            var ackResponse = (SingleByteResponse)ack.Response;
            // A one-byte payload plus checksum matches SingleByteResponse's expected size, and
            // that byte reads as success.
            Assert.True(ackResponse.ResponseSizeMatch() && ackResponse.ResponseIsSuccessful());

            var nak = new IrModeCommand();
            nak.Parse(Frame(0xB6));
            // A NAK byte is reported as a corrupted reply, the error byte as an error.
            Assert.True(nak.Response.ResponseIsCorrupted());
            var err = new IrModeCommand();
            err.Parse(Frame(0xB7));
            Assert.True(err.Response.ResponseIsError());
            // an empty reply is neither a NAK nor an error
            var empty = new IrModeCommand().Response;
            empty.Parse(new byte[0]);
            Assert.False(empty.ResponseIsCorrupted() || empty.ResponseIsError());

            // A reply whose checksum fails, or that is too short to hold one, is dropped unparsed.
            foreach (var bad in new[] { new byte[] { 0xB5, 0x8E, 0x17 }, new byte[] { 0x8E, 0x16 } })
            {
                var cmd = new IrModeCommand();
                cmd.Parse(bad);
                // A dropped reply leaves nothing parsed: the size check fails and ResponseBytes is
                // null.
                Assert.False(cmd.Response.ResponseSizeMatch());
                Assert.Null(cmd.Response.ResponseBytes());
            }
        }

        [Fact]
        public void IdentifyReplyParses()
        {
            // An 18-byte payload: id, hardware revision, firmware as one byte (23 reads "2.3"),
            // sensor bits, a 4-byte Unix time (1600000000 gives 2020-09-13 12:26:40), then the
            // zero-padded serial from offset 8.
            var reply = new byte[18];
            reply[0] = (byte)Ids.MultiGasClip;
            reply[1] = 2;
            reply[2] = 23;
            // 0x0F sets the four lowest sensor bits, which read back as H2S, CO, O2 and LEL.
            reply[3] = 0x0F;
            BitConverter.GetBytes(1600000000).CopyTo(reply, 4);
            Encoding.ASCII.GetBytes("MG1234567").CopyTo(reply, 8);

            var command = new IdentifyCommand();
            command.Parse(Frame(reply));
            var identity = (IdentifyResponse)command.Response;

            Assert.True(identity.ResponseSizeMatch());
            Assert.Equal(Ids.MultiGasClip, identity.Id);
            Assert.Equal(2, identity.HardwareRevision);
            Assert.Equal("2.3", identity.FirmwareRevisionStr);
            Assert.Equal(IdentifyResponse.SensorFlags.H2S | IdentifyResponse.SensorFlags.CO |
                         IdentifyResponse.SensorFlags.O2 | IdentifyResponse.SensorFlags.LEL, identity.SensorsPresent);
            Assert.Equal(new DateTime(2020, 9, 13, 12, 26, 40), identity.DateTime);
            Assert.Equal("MG1234567", identity.SerialNumber.TrimEnd('\0'));
            // LogParser picks the product by these names.
            Assert.Equal("Multi Gas Clip", IdentifyResponse.IdString(identity.Id));
            Assert.Equal("Multi Gas Clip Simple", IdentifyResponse.IdString(Ids.MultiGasClipSimple));
        }

        [Fact]
        public void SensorStatusAlarmIgnoresTheSensorKindBits()
        {
            var mems = new SensorStatusCommand(0);
            // One payload byte carries a sensor-kind bit that IsMems reports. The alarm test must
            // ignore that bit, so IsInAlarm stays false while the reading comes out as 25.0.
            mems.Parse(Frame(0xFA, 0, 0, 0, 1, 0x40));
            var status = (SensorStatusResponse)mems.Response;
            Assert.True(status.IsMems);
            Assert.False(status.IsInAlarm);
            Assert.Equal(25.0f, status.CurrentSensorReading);
        }

        [Fact]
        public void SetTransferParamsSendsCodeThenPayloadFrame()
        {
            // Two frames are sent: the code frame, then a payload frame holding the byte 0x80, the
            // address 0x040008 as the three bytes 04 00 08, and its own checksum.
            var command = new SetTransferParamsCommand(0x80, 0x040008);
            Assert.Equal(new byte[] { 0x70, 0x67, 0x9F }, command.GeneratedBytes);
            Assert.Equal(new byte[] { 0x80, 0x04, 0x00, 0x08, 0x30, 0x04 }, command.CommandPayload.GeneratedBytes);
        }

        [Fact]
        public void FirmwareImageHeaderIsRead()
        {
            // The header layout the reader expects: CRC at 0, signature at 4, id at 28, hardware
            // revision at 29, then the firmware and minimum versions as three bytes each from 30,
            // so {2,1,3} gives "V 2.1.3" and {1,0,0} gives "V 1.0.0".
            var image = new byte[64];
            BitConverter.GetBytes(0xCAFEF00Du).CopyTo(image, 0);
            Encoding.ASCII.GetBytes(StringsResources.IrFwHeaderPattern1).CopyTo(image, 4);
            image[28] = (byte)Ids.MultiGasClipPump;
            image[29] = 3;
            new byte[] { 2, 1, 3, 1, 0, 0 }.CopyTo(image, 30);
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, image);
                var fw = new IrFwImage(path);
                Assert.True(fw.Valid);
                Assert.Equal(Ids.MultiGasClipPump, fw.Id);
                Assert.Equal(0xCAFEF00Du, fw.Crc);
                Assert.Equal(3u, fw.HardwareRev);
                Assert.Equal("V 2.1.3", fw.FirmwareRev);
                Assert.Equal("V 1.0.0", fw.MinimumFirmwareRev);
                Assert.Equal("Multi Gas Clip Pump (V 2.1.3)", fw.ToString());
            }
            finally
            {
                File.Delete(path);
            }

            // Forty-eight zero bytes carry no signature, so the image is invalid and prints as
            // "Unknown".
            var unknown = new IrFwImage(new byte[48]);
            Assert.False(unknown.Valid);
            Assert.Equal("Unknown", unknown.ToString());
        }
    }
}
