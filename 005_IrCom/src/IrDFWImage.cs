/*
 * Splits a combined firmware container into its embedded images. The first 256 bytes hold a header
 * tag, then a table of 8-byte entries, each giving a device id and the byte offset of one image.
 * The constructor stores the path and runs Init. Init builds one IrDfwImageHelper per entry, with
 * the image's size and an IrFwImage parsed from the 48 bytes at its offset.
 */
using IrCom.Commands.Response;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace IrCom
{
    public class IrDfwImage
    {
        /// <summary>
        /// Stays null when the file does not exist, because the list is only created after the file
        /// has been opened.
        /// </summary>
        private List<IrDfwImageHelper> _dfwHelpers;
        private string _imageFile;
        private bool _Valid;

        public List<IrDfwImageHelper> dfwHelpers
        {
            get { return _dfwHelpers; }
            private set { _dfwHelpers = value; }
        }

        public string ImageFile
        {
            get { return _imageFile; }
            private set { _imageFile = value; }
        }

        public bool Valid
        {
            get { return _Valid; }
            private set { _Valid = value; }
        }

        public IrDfwImage(string filename)
        {
            ImageFile = filename;
            Init();
        }
        private void Init()
        {
            byte[] temp;
            if (!File.Exists(ImageFile))
            {
                Valid = false;
                return;
            }
            using (BinaryReader b = new BinaryReader(new FileStream(ImageFile, FileMode.Open, FileAccess.Read)))
            {
                dfwHelpers = new List<IrDfwImageHelper>();
                Valid = false;
                byte[] num = new byte[256];
                b.Read(num, 0, 256);
                // Only the first three bytes of slot 0 are decoded and compared; the table entries
                // start at slot 1.
                if (Encoding.Default.GetString(num, 0, 3).StartsWith(StringsResources.DfwHeader))
                {
                    Valid = true;
                    // Slots 1 to 31 fit in the 256-byte block, and a slot whose first byte is 255
                    // ends the table early. Valid is already true here, so a matching header with
                    // no entries still counts as valid.
                    for (int i = 1; i < (int)num.Length / 8; i++)
                    {
                        temp = new byte[8];
                        Array.Copy(num, i * 8, temp, 0, 8);
                        //Check Endbyte
                        if (temp[0] == 255) 
                        {
                            break;
                        }
                        //Get Startaddress
                        IrDfwImageHelper dfwImageHelper = new IrDfwImageHelper();
                        dfwImageHelper.Id = (IdentifyResponse.Ids)temp[0];
                        dfwImageHelper.StartAddress = BitConverter.ToUInt32(temp, 4);
                        //Get imagesize; after the last table entry the image runs to the end of the file
                        if ((i + 1) * 8 < num.Length) Array.Copy(num, (i+1) * 8, temp, 0, 8);
                        else temp[0] = 255;
                        //Check if last firmware
                        dfwImageHelper.ImageSize = (temp[0] != 255)? BitConverter.ToUInt32(temp, 4) - dfwImageHelper.StartAddress : (uint)b.BaseStream.Length - dfwImageHelper.StartAddress;
                        //read firmware header
                        byte[] header = new byte[48];
                        // The start is read from entry bytes 4 to 7 in the machine's byte order.
                        // ImageSize is the next entry's start minus this one, so starts of 0x100
                        // and 0x4100 give 0x4000; the last entry runs to the file length. The
                        // reader then seeks to the image and hands its first 48 bytes to
                        // IrFwImage.
                        b.BaseStream.Position = dfwImageHelper.StartAddress;
                        b.Read(header, 0, 48);
                        dfwImageHelper.Irfwimage = new IrFwImage(header);
                        dfwHelpers.Add(dfwImageHelper);
                    }
                }
                b.Close();
                return;
            }
        }
    }
    public class IrDfwImageHelper
    {
        private IdentifyResponse.Ids _id;
        private uint _startAddress;
        private uint _imagesize;
        private IrFwImage _irfwimage;

        public IdentifyResponse.Ids Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public uint StartAddress
        {
            get { return _startAddress; }
            set { _startAddress = value; }
        }
        public uint ImageSize
        {
            get { return _imagesize; }
            set { _imagesize = value; }
        }
        public IrFwImage Irfwimage
        {
            get { return _irfwimage; }
            set { _irfwimage = value; }
        }
    }
}
