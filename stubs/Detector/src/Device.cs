// Stand-in for the real detector: the device side of the IrCom wire protocol (command frames,
// payload frames, replies), with memory, logs, firmware upload, time, sensors and files.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Detector
{
    internal class Device
    {
        private const byte ACK = 0xB5, NAK = 0xB6, ERR = 0xB7;
        private const uint StreamAddress = 0xFFFFFF, FileAddress = 0xFFFFFE, NextNameAddress = 0xFFFFFD;
        /// <summary>The name FDiskExists deletes: the device answers ACK when storage is mounted.</summary>
        public const string DiskExistsName = ":mnt:";
        private const int MemorySize = 0x040530;
        /// <summary>The header signatures of a current-layout firmware image.</summary>
        private static readonly string[] Signatures = { "IRFW IMAGE", "IRFW HEADER" };

        private enum Target { Memory, Stream, Upload, File, NextName }

        public byte Id, Sensors, FirmwareTenths, HardwareRev = 1;
        public string Serial;
        public string MemoryFile;
        public double CalSeconds = 3;
        public Link Link;
        public volatile bool Muted;

        private readonly byte[] memory = new byte[MemorySize];
        private readonly Logs logs;
        private readonly Dictionary<byte, int> corrupt = new Dictionary<byte, int>();
        private bool irMode;

        // transfer state
        private byte packetSize = 0x80;
        private Target target;
        private uint memPtr;
        private byte[] stream = new byte[0];
        private int streamPos;
        private MemoryStream upload;
        private bool uploading;

        // time: seconds since 1970 as last set, plus the time since then
        private uint timeSet;
        private readonly Stopwatch sinceSet = Stopwatch.StartNew();

        // sensors
        private int selected = 0x0F;
        private int calibrating;
        private bool calSpan;
        private readonly Stopwatch calTimer = new Stopwatch();

        // files
        private readonly Dictionary<string, List<byte>> files = new Dictionary<string, List<byte>>();
        private string nameBuffer = "";
        private bool nameFresh, nameNext;
        private List<string> matches = new List<string>();
        private int matchIndex;
        private readonly byte[] nextName = new byte[128];
        private string openFile;
        private int filePos;

        public Device(byte id, string serial, byte fwTenths, byte sensors)
        {
            Id = id;
            Serial = serial;
            FirmwareTenths = fwTenths;
            Sensors = sensors;
            timeSet = (uint)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
            logs = new Logs(this);
            if (IsSgc)
            {
                Put(16, Encoding.ASCII.GetBytes(serial.PadRight(10, '\0').Substring(0, 10)));  // SgcUnit.Serial
                memory[15] = 0x80;                                                             // SgcUnit.Hibernate: can hibernate
                memory[34] = HardwareRev;
                Put(36, BitConverter.GetBytes(2u * 365 * 24 * 3600));                          // LifeRemainingSec
                Put(48, BitConverter.GetBytes((ushort)Logs.SgcEventCount));                    // AlarmCount
                memory[64 + 21] = (byte)(sensors & 0x07);                                      // SgcGas.SensorTypeRaw: H2S 1, CO 2, O2 4
                Put(64 + 24, BitConverter.GetBytes((ushort)250));                              // SgcGas.SpanGasRaw
            }
            else
            {
                // MgcUnit.Serial at 128, MgcPumpUnit.Serial and MgcSimpleUnit.Serial at 96
                Put(UnitAddress + (Id == 7 || Id == 8 ? 96u : 128u), Encoding.ASCII.GetBytes(serial.PadRight(10, '\0').Substring(0, 10)));
                ushort[] span = { 250, 1000, 209, 500 };
                for (int g = 0; g < 4; g++) Put(GasAddress(g) + 10, BitConverter.GetBytes(span[g]));      // SpanGasRaw
            }
            PutFirmware();
        }

        public bool IsSgc => Id == 0 || Id == 1 || Id == 2 || Id == 3 || Id == 4 || Id == 5 || Id == 10;
        public uint UnitAddress => IsSgc ? 0u : 0x040008u;
        public uint GasAddress(int gas) => IsSgc ? 64u : (uint)((0x3E2 + gas) * 0x108);
        public uint Now => timeSet + (uint)sinceSet.Elapsed.TotalSeconds;
        public ushort SpanGas(int gas) => BitConverter.ToUInt16(memory, (int)GasAddress(gas) + (IsSgc ? 24 : 10));
        public bool HasSensor(int n) => IsSgc ? n == 0 : (Sensors & (1 << n)) != 0;

        private void Put(uint address, byte[] data) => Buffer.BlockCopy(data, 0, memory, (int)address, data.Length);

        /// <summary>
        /// The firmware version in the unit block: SgcUnit tenths at 35; the MGC family's FwVersionBytes
        /// (major, minor, 0) at 192, the simple clip's at 160.
        /// </summary>
        private void PutFirmware()
        {
            if (IsSgc) memory[35] = FirmwareTenths;
            else Put(UnitAddress + (Id == 8 ? 160u : 192u), new[] { (byte)(FirmwareTenths / 10), (byte)(FirmwareTenths % 10), (byte)0 });
        }

        public void LoadMemory()
        {
            if (MemoryFile != null && File.Exists(MemoryFile))
            {
                var saved = File.ReadAllBytes(MemoryFile);
                Buffer.BlockCopy(saved, 0, memory, 0, Math.Min(saved.Length, memory.Length));
            }
        }

        public void Corrupt(byte code, int count)
        {
            lock (corrupt) corrupt[code] = count;
        }

        public void Run()
        {
            while (true)
            {
                var frame = Link.Read(3, -1);
                if (frame == null || Muted) continue;
                FinishCalibration();
                if (!Crc.Valid(frame))
                {
                    Link.Drain(5);
                    Log(frame[0], "bad CRC, NAK");
                    if (irMode) Reply(frame[0], new[] { NAK });
                    continue;
                }
                var code = frame[0];
                if (!irMode && code != 0xB2)
                {
                    Log(code, "ignored outside IR mode");
                    continue;
                }
                try
                {
                    Handle(code);
                }
                catch (Exception e)
                {
                    Log(code, "failed, ERR: " + e.Message);
                    Reply(0, new[] { ERR });
                }
            }
        }

        private void Handle(byte code)
        {
            int payload = PayloadLength(code);
            if (payload == 0)
            {
                Reply(code, Command(code));
                return;
            }
            Reply(code, new[] { ACK });
            var data = Link.Read(payload + 2, 1500, 1000);
            if (data == null || !Crc.Valid(data))
            {
                Log(code, data == null ? "payload missing" : "payload bad CRC, NAK");
                if (data != null) Reply(0, new[] { NAK });
                return;
            }
            Reply(0, Payload(code, data.Take(payload).ToArray()) ? new[] { ACK } : new[] { ERR });
        }

        private int PayloadLength(byte code)
        {
            if (code == 0x70 || code == 0x71) return 4;
            if (code >= 0x90 && code <= 0x93) return packetSize;
            if (code == 0xC5) return 5;
            return 0;
        }

        private void Reply(byte code, byte[] data)
        {
            var frame = Crc.Append(data);
            lock (corrupt)
            {
                if (corrupt.TryGetValue(code, out var n) && n > 0)
                {
                    corrupt[code] = n - 1;
                    frame[frame.Length - 1] ^= 0xFF;
                    Console.WriteLine("   (reply corrupted)");
                }
            }
            Link.Write(frame);
        }

        private static void Log(byte code, string text)
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {code:X2} {text}");
        }

        /// <summary>Handles a command without payload and returns the reply bytes.</summary>
        private byte[] Command(byte code)
        {
            switch (code)
            {
                case 0xB2:
                    irMode = true;
                    Log(code, "IR mode");
                    return new[] { ACK };
                case 0xB3:
                    irMode = false;
                    uploading = false;
                    Log(code, "exit IR mode");
                    return new[] { ACK };
                case 0xA0:
                    Log(code, "identify");
                    return Identify();
                case 0xA1:
                    Log(code, $"log status: {stream.Length} bytes");
                    return BitConverter.GetBytes((uint)stream.Length);
                case 0x10:
                    Log(code, "prepare upgrade");
                    upload = new MemoryStream();
                    uploading = true;
                    target = Target.Upload;
                    return new[] { ACK };
                case 0x11:
                    return Upgrade();
                case 0xC0:
                    Log(code, "file name follows");
                    nameNext = true;
                    return new[] { ACK };
                case 0xC1:
                case 0xC2:
                case 0xC3:
                    return FileOpen(code);
                case 0xC4:
                    Log(code, $"file tell: {filePos}");
                    return BitConverter.GetBytes((uint)filePos);
                case 0xC6:
                    return FileDelete();
            }
            if ((code & 0xF0) == 0x20) return SensorStatus(code & 0x0F);
            if ((code & 0xF0) == 0x50)
            {
                selected = code & 0x0F;
                Log(code, $"select sensor {(selected == 0x0F ? "all" : selected.ToString())}");
                return new[] { ACK };
            }
            if ((code & 0xF0) == 0x40) return SensorControl(code & 0x0F);
            if ((code & 0xF0) == 0x60 && (code & 0x0F) <= 5)
            {
                stream = logs.Get(code & 0x0F);
                streamPos = 0;
                Log(code, $"prepare log {code & 0x0F}");
                return new[] { ACK };
            }
            if ((code & 0xFC) == 0x80) return GetData(code);
            if ((code >= 0x12 && code <= 0x1A) || (code >= 0x30 && code <= 0x34) || code == 0xBF)
            {
                Log(code, "control command");
                return new[] { ACK };
            }
            Log(code, "unknown command, ERR");
            return new[] { ERR };
        }

        private byte[] Identify()
        {
            var reply = new byte[18];
            reply[0] = Id;
            reply[1] = HardwareRev;
            reply[2] = FirmwareTenths;
            reply[3] = Sensors;
            // SGC units report the remaining life here, the others their clock.
            var time = IsSgc ? BitConverter.ToUInt32(memory, 36) : Now;
            Buffer.BlockCopy(BitConverter.GetBytes(time), 0, reply, 4, 4);
            var serial = Encoding.ASCII.GetBytes(Serial);
            Buffer.BlockCopy(serial, 0, reply, 8, Math.Min(10, serial.Length));
            return reply;
        }

        /// <summary>Handles the payload of 70, 71, 9x or C5; false answers ERR.</summary>
        private bool Payload(byte code, byte[] data)
        {
            if (code == 0x70)
            {
                packetSize = data[0];
                uint address = (uint)(data[1] << 16 | data[2] << 8 | data[3]);
                if (address == StreamAddress) target = uploading ? Target.Upload : Target.Stream;
                else if (address == FileAddress) target = Target.File;
                else if (address == NextNameAddress) target = Target.NextName;
                else
                {
                    target = Target.Memory;
                    memPtr = address;
                    uploading = false;
                }
                Log(code, $"transfer params: {packetSize} bytes at {address:X6}");
                return true;
            }
            if (code == 0x71)
            {
                timeSet = BitConverter.ToUInt32(data, 0);
                sinceSet.Restart();
                Log(code, $"set time: {new DateTime(1970, 1, 1).AddSeconds(timeSet):yyyy-MM-dd HH:mm:ss}");
                return true;
            }
            if (code == 0xC5)
            {
                int offset = BitConverter.ToInt32(data, 1);
                int size = openFile != null ? files[openFile].Count : 0;
                filePos = Math.Max(0, (data[0] == 0 ? 0 : data[0] == 1 ? filePos : size) + offset);
                Log(code, $"file seek: origin {data[0]}, offset {offset} -> {filePos}");
                return true;
            }
            return PutData(code, data);
        }

        private void MovePointer(int delta)
        {
            switch (target)
            {
                case Target.Memory: memPtr = (uint)(memPtr + delta); break;
                case Target.Stream: streamPos = Math.Max(0, streamPos + delta); break;
                case Target.Upload: upload.Position = Math.Max(0, upload.Position + delta); break;
                case Target.File: filePos = Math.Max(0, filePos + delta); break;
            }
        }

        private byte[] GetData(byte code)
        {
            if ((code & 2) != 0) MovePointer(-packetSize);
            var data = new byte[packetSize];
            switch (target)
            {
                case Target.Memory:
                    for (int i = 0; i < packetSize; i++)
                        data[i] = memPtr + i < memory.Length ? memory[memPtr + i] : (byte)0xFF;
                    Log(code, $"get {packetSize} bytes at {memPtr:X6}");
                    break;
                case Target.Stream:
                    for (int i = 0; i < packetSize; i++)
                        data[i] = streamPos + i < stream.Length ? stream[streamPos + i] : (byte)0xFF;
                    Log(code, $"get {packetSize} log bytes at {streamPos}");
                    break;
                case Target.File:
                    var file = openFile != null ? files[openFile] : new List<byte>();
                    for (int i = 0; i < packetSize && filePos + i < file.Count; i++) data[i] = file[filePos + i];
                    Log(code, $"get {packetSize} file bytes at {filePos}");
                    break;
                case Target.NextName:
                    Buffer.BlockCopy(nextName, 0, data, 0, Math.Min(packetSize, nextName.Length));
                    Log(code, "get next file name");
                    break;
                default:
                    Log(code, "get: nothing to read");
                    break;
            }
            if ((code & 1) != 0) MovePointer(packetSize);
            return data;
        }

        private bool PutData(byte code, byte[] data)
        {
            if (target == Target.File && nameNext)
            {
                nameNext = false;
                nameBuffer = Encoding.UTF8.GetString(data);
                nameFresh = true;
                Log(code, $"file name '{nameBuffer}'");
                return true;
            }
            if ((code & 2) != 0) MovePointer(-data.Length);
            switch (target)
            {
                case Target.Memory:
                    if (memPtr + data.Length > memory.Length) return false;
                    Put(memPtr, data);
                    Log(code, $"put {data.Length} bytes at {memPtr:X6}");
                    if (MemoryFile != null) File.WriteAllBytes(MemoryFile, memory);
                    break;
                case Target.Upload:
                    upload.Write(data, 0, data.Length);
                    Log(code, $"firmware data: {upload.Length} bytes");
                    break;
                case Target.File:
                    if (openFile == null) return false;
                    var file = files[openFile];
                    for (int i = 0; i < data.Length; i++)
                    {
                        if (filePos + i < file.Count) file[filePos + i] = data[i];
                        else file.Add(data[i]);
                    }
                    Log(code, $"put {data.Length} file bytes at {filePos}");
                    break;
                default:
                    Log(code, "put: nowhere to write");
                    return false;
            }
            if ((code & 1) != 0)
            {
                // the upload stream already moved on with the write
                if (target != Target.Upload) MovePointer(data.Length);
            }
            else if (target == Target.Upload) upload.Position -= data.Length;
            return true;
        }

        /// <summary>
        /// Takes the uploaded image when its header names this detector: the current layout
        /// (signature at 4, id at 28, version at 30..31) or the old one (FF at 7, id at 2, version
        /// in tenths at 3).
        /// </summary>
        private byte[] Upgrade()
        {
            var image = upload?.ToArray() ?? new byte[0];
            uploading = false;
            byte version = 0;
            if (image.Length >= 48 && image[7] == 0xFF && image[2] == Id) version = image[3];
            else if (image.Length >= 48 && image[28] == Id && Signatures.Any(Encoding.ASCII.GetString(image, 4, 22).StartsWith))
                version = (byte)(image[30] * 10 + image[31]);
            if (version == 0)
            {
                Log(0x11, $"upgrade refused ({image.Length} bytes)");
                return new[] { ERR };
            }
            FirmwareTenths = version;
            PutFirmware();
            Log(0x11, $"upgrade: {image.Length} bytes, firmware now {version / 10.0:0.0}");
            return new[] { ACK };
        }

        private byte[] SensorStatus(int n)
        {
            ushort[] readings = { 0, 0, 209, 0, 370, 22 };
            byte[] decimals = { 0, 0, 1, 0, 2, 0 };
            var reply = new byte[6];
            bool present = HasSensor(n) && n < readings.Length;
            ushort reading = present ? (IsSgc ? (ushort)0 : readings[n]) : (ushort)0x7FFE;
            Buffer.BlockCopy(BitConverter.GetBytes(reading), 0, reply, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(reading), 0, reply, 2, 2);
            reply[4] = (byte)(present && !IsSgc ? decimals[n] : 0);
            if ((calibrating & (1 << n)) != 0) reply[4] |= 0x80;
            Log((byte)(0x20 | n), $"sensor {n} status{((reply[4] & 0x80) != 0 ? ": calibrating" : "")}");
            return reply;
        }

        private byte[] SensorControl(int type)
        {
            int sensors = selected == 0x0F ? (IsSgc ? 1 : Sensors & 0x0F) : 1 << selected;
            string[] names = { "zero", "span", "calibrate", "abort", "clear peaks", "bump failure", "bump pass" };
            Log((byte)(0x40 | type), type < names.Length ? names[type] : "sensor control");
            if (type <= 2)
            {
                calibrating = sensors;
                calSpan = type != 0;
                calTimer.Restart();
            }
            else if (type == 3) calibrating = 0;
            else if (type > 6) return new[] { ERR };
            return new[] { ACK };
        }

        /// <summary>
        /// Ends a running zero or span once CalSeconds have passed; a span or full calibration of an
        /// MGC-family unit adds a calibration-log record.
        /// </summary>
        private void FinishCalibration()
        {
            if (calibrating == 0 || calTimer.Elapsed.TotalSeconds < CalSeconds) return;
            if (calSpan && !IsSgc) logs.AddCalibration(calibrating);
            Console.WriteLine($"   calibration of sensors 0x{calibrating:X} done");
            calibrating = 0;
        }

        private byte[] FileOpen(byte code)
        {
            string name = null;
            if (code == 0xC3)
            {
                if (nameFresh)
                {
                    matches = Matching(nameBuffer);
                    matchIndex = 0;
                }
                if (matchIndex < matches.Count && files.ContainsKey(matches[matchIndex])) name = matches[matchIndex];
                matchIndex++;
                Array.Clear(nextName, 0, nextName.Length);
                if (name != null) Encoding.UTF8.GetBytes(name, 0, name.Length, nextName, 0);
            }
            else if (code == 0xC2)
            {
                name = nameBuffer;
                files[name] = new List<byte>();
            }
            else if (files.ContainsKey(nameBuffer)) name = nameBuffer;
            nameFresh = false;
            Log(code, $"file open '{(code == 0xC3 ? "next" : nameBuffer)}': {name ?? "none, ERR"}");
            if (name == null) return new[] { ERR };
            openFile = name;
            filePos = 0;
            return new[] { ACK };
        }

        /// <summary>The file names matching a mask with * and ?, in order.</summary>
        private List<string> Matching(string mask)
        {
            var pattern = "^" + Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return files.Keys.Where(k => Regex.IsMatch(k, pattern)).OrderBy(k => k, StringComparer.Ordinal).ToList();
        }

        private byte[] FileDelete()
        {
            nameFresh = false;
            if (nameBuffer == DiskExistsName)
            {
                Log(0xC6, "disk exists");
                return new[] { ACK };
            }
            var gone = Matching(nameBuffer);
            foreach (var k in gone) files.Remove(k);
            if (gone.Contains(openFile)) openFile = null;
            Log(0xC6, $"file delete '{nameBuffer}': {gone.Count}");
            return new[] { gone.Count > 0 ? ACK : ERR };
        }
    }
}
