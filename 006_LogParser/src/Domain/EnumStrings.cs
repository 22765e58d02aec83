/*
 * Maps product, calibration result, event result and bump type enum values to display text, and
 * maps display text back to a product.
 */
using System;

namespace LogParser.Domain
{
    internal static class EnumStrings
    {
        public static string ToString(Product value)
        {
            switch(value)
            {
                case Product.Mgc:
                    return "Multi Gas Clip";
                case Product.MgcPump:
                    return "Multi Gas Clip Pump";
                case Product.MgcDisposable:
                    return "MGC Simple";
                default:
                    // Any Product without a case here yields null.
                    return null;
            }
        }

        /// <summary>
        /// Searches every Product value, comparing display strings with an ordinal, case-sensitive
        /// match. So "Multi Gas Clip" gives Product.Mgc, and anything unmatched gives
        /// Product.Unknown.
        /// </summary>
        public static Product ToProduct(string value)
        {
            foreach (Product product in Enum.GetValues(typeof(Product)))
            {
                if (string.Equals(ToString(product), value)) return product;
            }

            return Product.Unknown;
        }

        public static string ToString(CalibrationPassFail value)
        {
            switch (value)
            {
                case CalibrationPassFail.Pass:
                    return "Pass";
                case CalibrationPassFail.Fail:
                    return "Fail";
                case CalibrationPassFail.NoStatus:
                    // NoStatus renders as an empty string, which differs from the null returned
                    // for values without a case.
                    return "";
                case CalibrationPassFail.NotCalibrated:
                    return "Not Calibrated";
                default:
                    return null;
            }
        }

        public static string ToString(EventPassFail value)
        {
            switch (value)
            {
                case EventPassFail.Pass:
                    return "Pass";
                case EventPassFail.Fail:
                    return "Fail";
                // NoStatus and NotApplicable both render as empty text, so the text alone cannot
                // tell them apart.
                case EventPassFail.NoStatus:
                    return "";
                case EventPassFail.NotApplicable:
                    return "";
                default:
                    return null;
            }
        }

        public static string ToString(BumpType value)
        {
            switch (value)
            {
                case BumpType.Manual:
                    return "Manual";
                case BumpType.ClipDock:
                    return "Clip Dock";
                // Any other bump type gives null, which string.Format prints as empty text.
                default:
                    return null;
            }
        }
    }
}
