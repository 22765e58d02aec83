/*
 * Reads the 48-byte header of a firmware image, taken either from a file path or from a byte array
 * such as the one IrDfwImage passes. From it the code fills the device id, CRC, hardware revision,
 * build time, and the current and minimum firmware versions as text and as floats. The header is
 * first matched against one layout recognized by a text tag, then against three legacy layouts
 * recognized by marker and id bytes. The first layout that matches sets Valid. ToString combines
 * the device name with FirmwareRev.
 */
using IrCom.Commands.Response;
using System;
using System.IO;
using System.Text;
using static IrCom.Commands.Response.IdentifyResponse;
using static IrCom.StringsResources;

namespace IrCom
{
    public class IrFwImage
    {
        private uint _crc;
        private Ids _id;
        private uint _hardwareRev;
        private string _firmwareRev;
        private string _minimumFirmwareRev;
        private float _firmwareRevFloat;
        private float _minimumFirmwareRevFloat;
        private DateTime _buildTime;
        private object _imageFile;
        private bool _Valid;

        #region Properties
        public uint Crc
        {
            get { return _crc; }
            private set { _crc = value; }
        }
        public Ids Id
        {
            get { return _id; }
            private set { _id = value; }
        }
        public uint HardwareRev
        {
            get { return _hardwareRev; }
            private set { _hardwareRev = value; }
        }
        public string FirmwareRev
        {
            get { return _firmwareRev; }
            private set { _firmwareRev = value; }
        }
        public string MinimumFirmwareRev
        {
            get { return _minimumFirmwareRev; }
            private set { _minimumFirmwareRev = value; }
        }
        public float FirmwareRevFloat
        {
            get { return _firmwareRevFloat; }
            private set { _firmwareRevFloat = value; }
        }
        public float MinimumFirmwareRevFloat
        {
            get { return _minimumFirmwareRevFloat; }
            private set { _minimumFirmwareRevFloat = value; }
        }
        public DateTime BuildTime
        {
            get { return _buildTime; }
            private set { _buildTime = value; }
        }
        public object ImageFile
        {
            get { return _imageFile; }
            private set { _imageFile = value; }
        }
        public bool Valid
        {
            get { return _Valid; }
            private set { _Valid = value; }
        }
        #endregion
        /// <summary>
        /// filename must be a string path or a byte array: any other type fails the byte[] cast in
        /// Init, and null fails at GetType.
        /// </summary>
        public IrFwImage(object filename)
        {
            ImageFile = filename;
            Init();
        }
        private void Init()
        {
            BinaryReader b;
            byte[] rawHeader = new byte[48];
            if (ImageFile.GetType() == typeof(string))
            {
                // A missing file leaves Valid false and every other property at its default,
                // without throwing.
                if (!File.Exists((string)ImageFile))
                {
                    Valid = false;
                    return;
                }
                b = new BinaryReader(new FileStream((string)ImageFile, FileMode.Open, FileAccess.Read));
            }
            else
            {
                // The array is read from its start, so the header must sit in its first 48 bytes.
                b = new BinaryReader(new MemoryStream((byte[])ImageFile));
            }

            using (BinaryReader binaryReader = b)
            {
                b.Read(rawHeader, 0, 48);
                Valid = false;
                // Bytes 4 to 25 are decoded with the system default encoding and compared against
                // two known prefixes.
                string checkID = Encoding.Default.GetString(rawHeader, 4, 22);
                if ((checkID.StartsWith(IrFwHeaderPattern1)) || (checkID.StartsWith(IrFwHeaderPattern2)))//Feststellen ob es sich bei der Datei um ein Firmware File handelt
                {

                    // Tagged layout: a 32-bit CRC at 0, the id at 28, the hardware revision at 29,
                    // the version at 30 to 32, the minimum version at 33 to 35 and the build
                    // seconds at 36.
                    Id = (Ids)((int)rawHeader[28]);
                    Crc = BitConverter.ToUInt32(rawHeader, 0);
                    HardwareRev = (uint)rawHeader[29];
                    FirmwareRev = string.Format("V {0}.{1}.{2}", rawHeader[30], rawHeader[31], rawHeader[32]);
                    MinimumFirmwareRev = string.Format("V {0}.{1}.{2}", rawHeader[33], rawHeader[34], rawHeader[35]);
                    // The three version bytes are weighted as units, tenths and hundredths, so
                    // bytes 1, 2, 3 give "V 1.2.3" and 1.23.
                    FirmwareRevFloat = rawHeader[30] + rawHeader[31] / 10f + rawHeader[32] / 100f;
                    MinimumFirmwareRevFloat = rawHeader[33] + rawHeader[34] / 10f + rawHeader[35] / 100f;
                    // The seconds are added to the Unix epoch in UTC, then converted, so BuildTime is
                    // local time with the build date's own offset.
                    BuildTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    BuildTime = BuildTime.AddSeconds(Convert.ToDouble(BitConverter.ToUInt32(rawHeader, 36))).ToLocalTime();
                    Valid = true;
                }
                else { //old firmware? F102R1_Actuator_V1.0.1_DeviceApp.ifw
                    // Legacy layout with 0xFF at byte 7 and one of four id values at byte 2. It
                    // has a 16-bit CRC at 0, the hardware revision at 4, the version byte at 3 and
                    // the minimum version byte at 6.
                    if ((rawHeader[7] == 0xFF) && // Length so ok
                        ((rawHeader[2] == 0x00) ||
                         (rawHeader[2] == 0x0A) ||
                         (rawHeader[2] == 0x02) ||
                         (rawHeader[2] == 0x04))) //Check if its a okaya, omera, wanata or champix
                    {
                        Id = (Ids)((int)rawHeader[2]);
                        Crc = BitConverter.ToUInt16(rawHeader, 0);
                        HardwareRev = (uint)rawHeader[4];
                        // Each version byte splits into tens and units, so 23 gives "V2.3" and
                        // 2.3.
                        FirmwareRev = string.Format("V{0}.{1}", rawHeader[3] / 10, rawHeader[3] % 10);
                        MinimumFirmwareRev = string.Format("V{0}.{1}", rawHeader[6] / 10, rawHeader[6] % 10);
                        FirmwareRevFloat = rawHeader[3] / 10f;
                        MinimumFirmwareRevFloat = rawHeader[6] / 10f;
                        // This layout carries no timestamp, so BuildTime is the moment of parsing.
                        BuildTime = DateTime.Now;
                        Valid = true;
                    }
                    else if ((rawHeader[7] == 0xFF) &&
                            (rawHeader[2] == 0x09)
                       )
                    { // bedaca
                        // Id 0x09 with 0xFF at byte 7 is decoded exactly like the branch above.
                        Id = (Ids)((int)rawHeader[2]);
                        Crc = (uint)BitConverter.ToUInt16(rawHeader, 0);
                        HardwareRev = (uint)rawHeader[4];
                        FirmwareRev = string.Format("V{0}.{1}", rawHeader[3] / 10, rawHeader[3] % 10);
                        MinimumFirmwareRev = string.Format("V{0}.{1}", rawHeader[6] / 10, rawHeader[6] % 10);
                        FirmwareRevFloat = rawHeader[3] / 10f;
                        MinimumFirmwareRevFloat = rawHeader[6] / 10f;
                        BuildTime = DateTime.Now;
                        Valid = true;
                    }
                    else if ((rawHeader[7] != 255) &&
                             ((rawHeader[10] != 255) || (rawHeader[11] != 255) || (rawHeader[12] != 255)) &&
                             ((rawHeader[4] == (byte)Ids.IrHssdIrina020) ||
                              (rawHeader[4] == (byte)Ids.IrHssdIrina005) ||
                              (rawHeader[4] == (byte)Ids.IrFlexMaster)))
                    {   // irina
                        // Third legacy layout, chosen when byte 7 is not 0xFF, the minimum version
                        // bytes 10 to 12 are not all 0xFF and byte 4 is one of three ids. It has a
                        // 32-bit CRC, the hardware revision at 5, the versions at 7 to 9 and 10 to
                        // 12, and the build seconds at 13.
                        Id = (Ids)((int)rawHeader[4]);
                        Crc = BitConverter.ToUInt32(rawHeader, 0);
                        HardwareRev = (uint)rawHeader[5];
                        FirmwareRev = string.Format("V {0}.{1}.{2}", rawHeader[7], rawHeader[8], rawHeader[9]);
                        MinimumFirmwareRev = string.Format("V {0}.{1}.{2}", rawHeader[10], rawHeader[11], rawHeader[12]);
                        FirmwareRevFloat = rawHeader[7] + rawHeader[8] / 10f + rawHeader[9] / 100f;
                        MinimumFirmwareRevFloat = rawHeader[10] + rawHeader[11] / 10f + rawHeader[12] / 100f;
                        // Here the epoch is converted to local time before the seconds are added,
                        // so the offset applied is the epoch's, not the build date's as in the
                        // tagged layout.
                        BuildTime = new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
                        BuildTime = BuildTime.AddSeconds(Convert.ToDouble(BitConverter.ToUInt32(rawHeader, 13)));
                        Valid = true;
                    }
                    else { //old firmwareformat
                        // No layout matched, so Valid stays false and the remaining properties
                        // keep their defaults.
                        Id = Ids.NONE;
                    }
                }
                b.Close();
            }
        }
        public override string ToString()
        {
            // A known name with FirmwareRev "V 1.2.3" gives "name (V 1.2.3)".
            string dev = IdentifyResponse.IdString(Id);
            // Unknown ids give "Unknown". FirmwareRev already starts with "V".
            dev = string.IsNullOrEmpty(dev) ? "Unknown" : string.Format("{0} ({1})", dev, FirmwareRev);
            return dev;
        }
    }
}
