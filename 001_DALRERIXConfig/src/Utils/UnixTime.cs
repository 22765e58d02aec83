using System;

namespace DALRERIX.Config.Utils
{
    /// <summary>
    /// Detector clock values: seconds since 1970-01-01. The detector keeps local time, so no time
    /// zone is applied either way.
    /// </summary>
    public static class UnixTime
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);

        public static DateTime ToDateTime(uint seconds)
        {
            return Epoch.AddSeconds(seconds);
        }

        /// <summary>
        /// Dates before 1970 give 0 and dates past the uint range give uint.MaxValue.
        /// </summary>
        public static uint FromDateTime(DateTime value)
        {
            double seconds = (value - Epoch).TotalSeconds;
            return seconds <= 0 ? 0u : seconds >= uint.MaxValue ? uint.MaxValue : (uint)seconds;
        }
    }
}
