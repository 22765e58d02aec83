using System;

namespace DALRERIX.Config.Interfaces
{
    /// <summary>
    /// The unit block of the MGC family (MgcUnit, MgcPumpUnit, MgcSimpleUnit), which share one
    /// 16-bit options word.
    /// </summary>
    public abstract class UnitBaseMgc : ConfigBase
    {
        [Flags]
        public enum UnitOptionsFlags : ushort
        {
            Safe = 0x0001,
            BumpIrLock = 0x0002,
            CalIrLock = 0x0004,
            SelfTestLock = 0x0008,
            MaintenanceNotification = 0x0010,
            OffLock = 0x0020,
            /// <summary>MGC Pump.</summary>
            PumpTest = 0x0040,
            /// <summary>MGC Simple.</summary>
            LifeDisplay = 0x0040,
            LelByVol = 0x0080,
            /// <summary>MGC only.</summary>
            MshaHwPresent = 0x0200,
            HasCh4Segment = 0x0400,
            CodeProtectEn = 0x0800,
            SilentMode = 0x1000,
            DebugEn = 0x2000,
            DebugQuiet = 0x4000,
            DebugLog = 0x8000
        }

        protected UnitBaseMgc(uint address, uint userLen, uint factoryLen) : base(address, userLen, factoryLen) { }
    }
}
