using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IrCom;
using Xunit;
using static SyroLin.Tests.Ui;

namespace SyroLin.Tests
{
    /// <summary>
    /// The firmware window's jobs against the stand-in MGC (firmware 2.3): an .img image and a
    /// .dfw bundle taken, images for another detector refused. Needs a display (Xvfb).
    /// </summary>
    [Collection("Detector")]
    public class FirmwareUpgradeTests : IClassFixture<DetectorFixture>
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "syrolin-fw-" + Guid.NewGuid().ToString("N").Substring(0, 8));

        public FirmwareUpgradeTests(DetectorFixture detector)
        {
            Environment.SetEnvironmentVariable("IRCOM_PORT", detector.Port);
            Directory.CreateDirectory(dir);
        }

        /// <summary>A current-layout image: signature at 4, id at 28, version at 30..32.</summary>
        static byte[] Image(byte id, byte major, byte minor)
        {
            var image = new byte[1000];
            new Random(id).NextBytes(image);
            Encoding.ASCII.GetBytes("IRFW IMAGE").CopyTo(image, 4);
            image[28] = id;
            image[30] = major;
            image[31] = minor;
            image[32] = 0;
            return image;
        }

        /// <summary>A bundle: table entries (id, start offset) after the header entry, 0xFF ends it.</summary>
        static byte[] Bundle(params byte[][] images)
        {
            var bundle = new MemoryStream();
            var table = new byte[256];
            Encoding.ASCII.GetBytes("DFW").CopyTo(table, 0);
            uint start = 256;
            for (int i = 0; i < images.Length; i++, start += (uint)images[i - 1].Length)
            {
                table[8 * (i + 1)] = images[i][28];
                BitConverter.GetBytes(start).CopyTo(table, 8 * (i + 1) + 4);
            }
            table[8 * (images.Length + 1)] = 0xFF;
            bundle.Write(table, 0, table.Length);
            foreach (var image in images) bundle.Write(image, 0, image.Length);
            return bundle.ToArray();
        }

        string Upgrade(FirmwareUpgrade form, string path, byte[] data)
        {
            File.WriteAllBytes(path, data);
            Field<TextBox>(form, "fwImageTextBox").Text = path;
            if (!Field<Button>(form, "fwUpgradeButton").Enabled)
                return Field<TextBox>(form, "text_FwInfo").Text;
            return Run(form, "FwUpgradeButtonClick");
        }

        static string DetectorVersion()
        {
            var host = new IrHost();
            try
            {
                host.EstablishConnection(IrHost.AnyClient);
                return host.Identity.FirmwareRevisionStr;
            }
            finally { host.TerminateConnection(); }
        }

        [Fact]
        public void ImageAndBundleUpgradeTheDetector()
        {
            var form = new FirmwareUpgrade(new IrWorker());
            form.Show();
            try
            {
                Assert.Equal("Success!", Upgrade(form, Path.Combine(dir, "mgc.img"), Image(6, 3, 0)));
                Assert.Equal("3", DetectorVersion());

                Assert.Equal("Success!", Upgrade(form, Path.Combine(dir, "all.dfw"), Bundle(Image(0, 9, 9), Image(6, 3, 1))));
                Assert.Equal("3.1", DetectorVersion());
            }
            finally
            {
                form.Dispose();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ImagesForAnotherDetectorAreRefused()
        {
            var form = new FirmwareUpgrade(new IrWorker());
            form.Show();
            try
            {
                var before = DetectorVersion();
                // an id SyroLin does not serve is refused before any connection
                Assert.Equal("Invalid firmware image", Upgrade(form, Path.Combine(dir, "other.img"), Image(9, 99, 0)));
                // the pump's and the single-gas clip's images are refused at the connection
                Assert.Equal(AppSettings.BAD_COMM_DEV(), Upgrade(form, Path.Combine(dir, "pump.img"), Image(7, 99, 0)));
                Assert.Equal(AppSettings.BAD_COMM_DEV(), Upgrade(form, Path.Combine(dir, "sgc.img"), Image(0, 99, 0)));
                // a bundle with no image for the MGC: the failure is shown and Upgrade is back
                Assert.Equal("Sequence contains no matching element", Upgrade(form, Path.Combine(dir, "sgc.dfw"), Bundle(Image(0, 99, 0))));
                Assert.True(Field<Button>(form, "fwUpgradeButton").Visible);
                Assert.Equal(before, DetectorVersion());
            }
            finally
            {
                form.Dispose();
                Directory.Delete(dir, true);
            }
        }
    }
}
