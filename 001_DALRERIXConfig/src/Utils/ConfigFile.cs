using System;
using System.IO;
using DALRERIX.Config.Interfaces;

namespace DALRERIX.Config.Utils
{
    /// <summary>
    /// A .cfg file: one byte with the detector id, then the detector's memory image.
    /// </summary>
    public static class ConfigFile
    {
        /// <summary>
        /// The detector saved in the file; null when the file is not an id followed by exactly
        /// that detector's image.
        /// </summary>
        public static IDetector Parse(string fileName)
        {
            byte[] data = File.ReadAllBytes(fileName);
            if (data.Length < 1)
                return null;
            IDetector detector = Detector.IDetectorFromId(data[0]);
            if (data.Length - 1 != detector.Generate().Length)
                return null;
            var image = new byte[data.Length - 1];
            Array.Copy(data, 1, image, 0, image.Length);
            detector.Parse(image);
            return detector;
        }

        public static bool Save(IDetector detector, string fileName)
        {
            try
            {
                using (var file = File.Create(fileName))
                {
                    file.WriteByte((byte)detector.DetectorId);
                    byte[] image = detector.Generate();
                    file.Write(image, 0, image.Length);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
