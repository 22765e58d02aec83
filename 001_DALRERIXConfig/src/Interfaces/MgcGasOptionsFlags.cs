using System;

namespace DALRERIX.Config.Interfaces
{
    /// <summary>
    /// Option bits of an MGC gas block (GasBaseMgc.Options). Bit 0 (sensor disabled) and bit 5
    /// (MSHA mode, LEL only) are the positions the log parser shows; bit 15 is the LEL "Digital"
    /// flag, which nothing here writes. The other positions are this program's choice.
    /// </summary>
    [Flags]
    public enum MgcGasOptionsFlags : ushort
    {
        /// <summary>Set means the gas is disabled.</summary>
        OptionsGasEnable = 0x0001,
        TwaType = 0x0002,
        OptionsLatching = 0x0004,
        OptionsAutoZero = 0x0010,
        OptionsMshaMode = 0x0020,
        OptionsPrediction = 0x0040,
        NoCalibration = 0x0080
    }
}
