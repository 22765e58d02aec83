/*
 * Copies the values a user has entered in the form's controls into the configuration objects of
 * the detector held in _detector. UiToCfg is the entry point. It writes the serial and firmware
 * text, then dispatches on the detector id to one unit-level routine, and for every id other than
 * the single-gas clip it also runs UiToCfgMgcBase for the four per-gas records. A shared
 * UiUpdateActive flag makes the whole copy refuse to start while it is already marked active. Two
 * pairs of helpers turn byte or sbyte arrays into comma-and-line text grids and parse such grids
 * back into the arrays in place.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Management;
using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Utils;
using DALRERIX.Config.Mgc;
using DALRERIX.Config.MgcSimple;
using DALRERIX.Config.Sgc;
using DALRERIX.Config.MgcPump;

namespace SyroLin
{
    public partial class SyroLinForm : Form, IMessageFilter
    {
        /// <summary>
        /// Sets UiUpdateActive for the length of the copy, and returns at once, writing nothing, if
        /// the flag is already set when it is called. The flag is cleared again at the end.
        /// </summary>
        private void UiToCfg()
        {
            if (UiUpdateActive)
                return;

            UiUpdateActive = true;

            // Serial and firmware text are written for every detector id, including ids that match
            // none of the cases below.
            _detector.Serial = serialNumber.Text;
            _detector.FwVersion = fwVersion.Text;
            // DetectorId is cast to the identify-response enum. An id outside the four listed
            // cases skips the unit-level step entirely, and the switch has no default.
            switch ((IrCom.Commands.Response.IdentifyResponse.Ids)_detector.DetectorId)
            {
                case IrCom.Commands.Response.IdentifyResponse.Ids.SingleGasClip:
                    UiToCfgSgc();
                    break;

                case IrCom.Commands.Response.IdentifyResponse.Ids.MultiGasClip:
                    UiToCfgMgc();
                    break;

                case IrCom.Commands.Response.IdentifyResponse.Ids.MultiGasClipPump:
                    UiToCfgMgcPump();
                    break;

                case IrCom.Commands.Response.IdentifyResponse.Ids.MultiGasClipSimple:
                    UiToCfgMgcDisposable();
                    break;
            }

            // Every id except SingleGasClip reaches UiToCfgMgcBase, including ids that had no
            // unit-level case above. That method casts each gas entry to GasBaseMgc.
            if ((IrCom.Commands.Response.IdentifyResponse.Ids)_detector.DetectorId != IrCom.Commands.Response.IdentifyResponse.Ids.SingleGasClip)
                UiToCfgMgcBase();

            UiUpdateActive = false;
        }

        private void UiToCfgSgc()
        {
            // The cast goes through object, so it throws InvalidCastException when Unit is not an
            // SgcUnit. The same pattern is used in each unit and gas routine here.
            SgcUnit sgcCfg = (SgcUnit)(object)_detector.Unit;

            // A SelectedIndex of -1, or any index with no named case, lands on the default label
            // shared with Both, which shows sensor readings.
            switch ((SgcDisplay)sensorDisplay.SelectedIndex)
            {
                case SgcDisplay.Sensor:
                    sgcCfg.UnitOptions = SgcUnit.UnitOptionsFlags.ShowSensorReadings | SgcUnit.UnitOptionsFlags.HideClock;
                    break;

                default:
                case SgcDisplay.Both:
                    sgcCfg.UnitOptions = SgcUnit.UnitOptionsFlags.ShowSensorReadings;
                    break;

                case SgcDisplay.Life:
                    sgcCfg.UnitOptions = 0;
                    break;
            }

            // This has to follow the switch, because each case assigns the whole UnitOptions value
            // and would wipe an earlier HideBumpFlash bit.
            if (sgcHideBumpLed.Checked)
                sgcCfg.UnitOptions |= SgcUnit.UnitOptionsFlags.HideBumpFlash;

            sgcCfg.UserMsg = userMsg.Text;
            // Decimal-to-integer casts truncate toward zero, so 24.9 becomes 24. A value outside
            // the target range, here 0 to 255, throws OverflowException.
            sgcCfg.SelfTestIntervalHours = (byte)selfTestInterval.Value;
            sgcCfg.Hibernate = sgcHibernate.Checked ? SgcUnit.HibernateOption.HibernateEnabled : SgcUnit.HibernateOption.HibernateDisabled;
            sgcCfg.BatLimitAdc = (ushort)sgcBatLimit1.Value;
            sgcCfg.BatLimitCriticalAdc = (ushort)sgcBatLimit2.Value;
            // Months and days are passed as two separate counts. How they combine is left to
            // LifeRemainSetMonthDays.
            sgcCfg.LifeRemainSetMonthDays((uint)lifeRemainMonths.Value, (uint)lifeRemainDays.Value);
            sgcCfg.AlarmTimeSec = (uint)sgcAlarmTime.Value;
            sgcCfg.LastTestTimeSec = (uint)sgcTestTime.Value;
            sgcCfg.AlarmCount = (ushort)sgcAlarmCount.Value;
            sgcCfg.TestCount = (ushort)sgcTestCount.Value;
            GasCalAttempt trygasCalAttempt = GasCalAttempt.Unknown;
            // Enum.TryParse matches enum names case-sensitively and also accepts numeric text. Any
            // text it rejects stores GasCalAttempt.Unknown instead of throwing.
            sgcCfg.CalAttempt = Enum.TryParse(sgcLastCalAttempt.Text, out trygasCalAttempt) ? trygasCalAttempt : GasCalAttempt.Unknown;
            sgcCfg.SpanAttempt = (ushort)sgcLastSpan.Value;

            // The single-gas unit keeps its one configured gas in the H2s slot of the Gas array,
            // whatever sensor type is chosen below.
            SgcGas sgcGasH2s = (SgcGas)(object)_detector.Gas[(int)SgcGasIndices.H2s];

            sgcGasH2s.AlarmHigh = highAlarmH2s.Value;
            sgcGasH2s.AlarmLow = lowAlarmH2s.Value;
            sgcGasH2s.CalIntervalDays = (ushort)calIntervalH2s.Value;
            sgcGasH2s.BumpIntervalDays = (ushort)bumpIntervalH2s.Value;

            // Index -1 or any index above 2 falls to the default label and stores H2S.
            switch (sgcSensorType.SelectedIndex)
            {
                default:
                case 0:
                    sgcGasH2s.SensorType = SgcGas.GasTypes.H2S;
                    break;

                case 1:
                    sgcGasH2s.SensorType = SgcGas.GasTypes.CO;
                    break;

                case 2:
                    sgcGasH2s.SensorType = SgcGas.GasTypes.O2;
                    break;
            }

            sgcGasH2s.DeadZone = sgcDeadZone.Value;
            sgcGasH2s.SpanGas = calGasH2s.Value;
            sgcGasH2s.SensorMax = sgcSensorMax.Value;
            sgcGasH2s.SensorBase = sgcSensorBase.Value;
            // A new three-element array replaces the old one on each call, and each decimal entry
            // is truncated to int.
            sgcGasH2s.TempCompSpan = new int[] { (int)sgcTempComp0.Value, (int)sgcTempComp1.Value, (int)sgcTempComp2.Value };
            sgcGasH2s.Zero = (ushort)sgcZero.Value;
            sgcGasH2s.Span = (ushort)sgcSpan.Value;
            sgcGasH2s.Tau = (ushort)sgcTau.Value;
            sgcGasH2s.LastCalSec = (uint)sgcLastCal.Value;
            sgcGasH2s.LastPeakSec = (uint)sgcLastPeak.Value;
            sgcGasH2s.MinSpan = (ushort)sgcMinSpan.Value;
            sgcGasH2s.LastBumpSec = (uint)sgcLastBump.Value;
        }

        /// <summary>
        /// Writes the H2S, CO, O2 and LEL records one after another from their own per-gas
        /// controls. The twaInterval, stelInterval, twaMethod, latching and autoZero controls are
        /// shared, so those settings are copied into every gas that uses them.
        /// </summary>
        private void UiToCfgMgcBase()
        {
            GasBaseMgc mgcGasH2s = (GasBaseMgc)(object)_detector.Gas[(int)MgcGasIndices.H2s];
            // Only the listed option bits are cleared, so any other bits keep their prior values.
            // Each checkbox below can therefore both set and clear its own flag. The raw 0x08 bit
            // is cleared here and never set again by this method.
            mgcGasH2s.Options &= ~(MgcGasOptionsFlags.TwaType | MgcGasOptionsFlags.OptionsLatching |
                MgcGasOptionsFlags.OptionsGasEnable | MgcGasOptionsFlags.OptionsPrediction |
                MgcGasOptionsFlags.OptionsAutoZero | (MgcGasOptionsFlags)0x08);
            // Both intervals come from controls shared with the CO record. The byte casts throw
            // OverflowException above 255.
            mgcGasH2s.TwaIntervalHours = (byte)twaInterval.Value;
            mgcGasH2s.StelIntervalMins = (byte)stelInterval.Value;
            // Only index 1 sets TwaType. Every other index, including -1 when nothing is selected,
            // leaves it cleared.
            if (twaMethod.SelectedIndex == 1)
                mgcGasH2s.Options |= MgcGasOptionsFlags.TwaType;
            if (latching.Checked)
                mgcGasH2s.Options |= MgcGasOptionsFlags.OptionsLatching;
            if (autoZero.Checked)
                mgcGasH2s.Options |= MgcGasOptionsFlags.OptionsAutoZero;
            // The OptionsGasEnable bit is set when the enabled box is unchecked, and cleared when
            // it is checked.
            if (!enabledH2s.Checked)
                mgcGasH2s.Options |= MgcGasOptionsFlags.OptionsGasEnable;
            if (predictionH2s.Checked)
                mgcGasH2s.Options |= MgcGasOptionsFlags.OptionsPrediction;
            // The interval, span gas and alarm controls are the same ones UiToCfgSgc reads for its
            // gas, so both paths pull from one set of H2S inputs.
            mgcGasH2s.CalIntervalDays = (ushort)calIntervalH2s.Value;
            mgcGasH2s.BumpIntervalDays = (ushort)bumpIntervalH2s.Value;
            mgcGasH2s.SpanGas = calGasH2s.Value;
            mgcGasH2s.AlarmLow = lowAlarmH2s.Value;
            mgcGasH2s.AlarmHigh = highAlarmH2s.Value;
            mgcGasH2s.AlarmTwa = twaAlarmH2s.Value;
            mgcGasH2s.AlarmStel = stelAlarmH2s.Value;
            mgcGasH2s.TempCompSpan = new int[] { (int)tempCompSpan0H2s.Value, (int)tempCompSpan1H2s.Value, (int)tempCompSpan2H2s.Value };
            mgcGasH2s.TempCompZero = new int[] { (int)tempCompZero0H2s.Value, (int)tempCompZero1H2s.Value, (int)tempCompZero2H2s.Value };
            mgcGasH2s.SensorGain = (uint)sensorGainH2s.Value;
            mgcGasH2s.MinSensitivity = minSensitivityH2s.Value;
            mgcGasH2s.MinZeroAdc = (ushort)minZeroAdcH2s.Value;
            mgcGasH2s.MaxZeroAdc = (ushort)maxZeroAdcH2s.Value;
            mgcGasH2s.AdcMaxCount = (ushort)adcMaxCountH2s.Value;
            mgcGasH2s.AdcMaxMv = (ushort)adcMaxMvH2s.Value;
            mgcGasH2s.SensorMax = sensorMaxH2s.Value;
            mgcGasH2s.SensorMin = sensorMinH2s.Value;
            mgcGasH2s.ScaleFactor = (ushort)scaleFactorH2s.Value;
            mgcGasH2s.DeadZoneZeroNeg = deadZoneZeroNegH2s.Value;
            mgcGasH2s.DeadZoneZeroPosMin = deadZoneZeroPosMinH2s.Value;
            mgcGasH2s.DeadZoneZeroPosMax = deadZoneZeroPosMaxH2s.Value;
            mgcGasH2s.DeadZoneZeroPercent = (byte)deadZonePercentH2s.Value;
            mgcGasH2s.DeadZoneSpan = deadZoneSpanH2s.Value;
            mgcGasH2s.SpanTimeS = (byte)spanTimeH2s.Value;
            mgcGasH2s.SelfTestFailLimit = (byte)selfTestFailLimitH2s.Value;
            mgcGasH2s.SelfTestIntervalS = (ushort)selfTestIntervalH2s.Value;
            // Cross-sensitivity is always four entries in the order H2S, CO, O2, LEL. The CO, O2
            // and LEL records build their arrays in the same order.
            mgcGasH2s.CrossSens = new decimal[] { crossSensH2sH2s.Value, crossSensCoH2s.Value, crossSensO2H2s.Value, crossSensLelH2s.Value };
            mgcGasH2s.Zero = (ushort)zeroH2s.Value;
            mgcGasH2s.Span = (ushort)spanH2s.Value;
            mgcGasH2s.Sensitivity = sensitivityH2s.Value;
            mgcGasH2s.Tau = (ushort)tauH2s.Value;
            mgcGasH2s.Serial = (uint)serialH2s.Value;
            mgcGasH2s.Revision = (uint)revisionH2s.Value;
            mgcGasH2s.LastCalSec = (uint)lastCalH2s.Value;
            mgcGasH2s.LastBumpSec = (uint)lastBumpH2s.Value;
            // A failed parse falls back to Unknown. The same out variable is reused for the CO, O2
            // and LEL records below.
            GasCalAttempt trygasCalAttempt = GasCalAttempt.Unknown;
            mgcGasH2s.CalAttempt = Enum.TryParse(lastCalAttemptH2s.Text, out trygasCalAttempt) ? trygasCalAttempt : GasCalAttempt.Unknown;
            mgcGasH2s.LastTau = (byte)lastTauH2s.Value;
            mgcGasH2s.LastSensitivity = (ushort)lastSensH2s.Value;

            // This mirrors the H2S block field for field, using the CO controls except for the
            // shared TWA, STEL, latching and auto-zero inputs.
            GasBaseMgc mgcGasCo = (GasBaseMgc)(object)_detector.Gas[(int)MgcGasIndices.Co];
            mgcGasCo.Options &= ~(MgcGasOptionsFlags.TwaType | MgcGasOptionsFlags.OptionsLatching |
                MgcGasOptionsFlags.OptionsGasEnable | MgcGasOptionsFlags.OptionsPrediction |
                MgcGasOptionsFlags.OptionsAutoZero | (MgcGasOptionsFlags)0x08);
            mgcGasCo.TwaIntervalHours = (byte)twaInterval.Value;
            mgcGasCo.StelIntervalMins = (byte)stelInterval.Value;
            if (twaMethod.SelectedIndex == 1)
                mgcGasCo.Options |= MgcGasOptionsFlags.TwaType;
            if (latching.Checked)
                mgcGasCo.Options |= MgcGasOptionsFlags.OptionsLatching;
            if (autoZero.Checked)
                mgcGasCo.Options |= MgcGasOptionsFlags.OptionsAutoZero;
            if (!enabledCo.Checked)
                mgcGasCo.Options |= MgcGasOptionsFlags.OptionsGasEnable;
            if (predictionCo.Checked)
                mgcGasCo.Options |= MgcGasOptionsFlags.OptionsPrediction;
            mgcGasCo.CalIntervalDays = (ushort)calIntervalCo.Value;
            mgcGasCo.BumpIntervalDays = (ushort)bumpIntervalCo.Value;
            mgcGasCo.SpanGas = calGasCo.Value;
            mgcGasCo.AlarmLow = lowAlarmCo.Value;
            mgcGasCo.AlarmHigh = highAlarmCo.Value;
            mgcGasCo.AlarmTwa = twaAlarmCo.Value;
            mgcGasCo.AlarmStel = stelAlarmCo.Value;
            mgcGasCo.TempCompSpan = new int[] { (int)tempCompSpan0Co.Value, (int)tempCompSpan1Co.Value, (int)tempCompSpan2Co.Value };
            mgcGasCo.TempCompZero = new int[] { (int)tempCompZero0Co.Value, (int)tempCompZero1Co.Value, (int)tempCompZero2Co.Value };
            mgcGasCo.SensorGain = (uint)sensorGainCo.Value;
            mgcGasCo.MinSensitivity = minSensitivityCo.Value;
            mgcGasCo.MinZeroAdc = (ushort)minZeroAdcCo.Value;
            mgcGasCo.MaxZeroAdc = (ushort)maxZeroAdcCo.Value;
            mgcGasCo.AdcMaxCount = (ushort)adcMaxCountCo.Value;
            mgcGasCo.AdcMaxMv = (ushort)adcMaxMvCo.Value;
            mgcGasCo.SensorMax = sensorMaxCo.Value;
            mgcGasCo.SensorMin = sensorMinCo.Value;
            mgcGasCo.ScaleFactor = (ushort)scaleFactorCo.Value;
            mgcGasCo.DeadZoneZeroNeg = deadZoneZeroNegCo.Value;
            mgcGasCo.DeadZoneZeroPosMin = deadZoneZeroPosMinCo.Value;
            mgcGasCo.DeadZoneZeroPosMax = deadZoneZeroPosMaxCo.Value;
            mgcGasCo.DeadZoneZeroPercent = (byte)deadZonePercentCo.Value;
            mgcGasCo.DeadZoneSpan = deadZoneSpanCo.Value;
            mgcGasCo.SpanTimeS = (byte)spanTimeCo.Value;
            mgcGasCo.SelfTestFailLimit = (byte)selfTestFailLimitCo.Value;
            mgcGasCo.SelfTestIntervalS = (ushort)selfTestIntervalCo.Value;
            mgcGasCo.CrossSens = new decimal[] { crossSensH2sCo.Value, crossSensCoCo.Value, crossSensO2Co.Value, crossSensLelCo.Value };
            mgcGasCo.Zero = (ushort)zeroCo.Value;
            mgcGasCo.Span = (ushort)spanCo.Value;
            mgcGasCo.Sensitivity = sensitivityCo.Value;
            mgcGasCo.Tau = (ushort)tauCo.Value;
            mgcGasCo.Serial = (uint)serialCo.Value;
            mgcGasCo.Revision = (uint)revisionCo.Value;
            mgcGasCo.LastCalSec = (uint)lastCalCo.Value;
            mgcGasCo.LastBumpSec = (uint)lastBumpCo.Value;
            mgcGasCo.CalAttempt = Enum.TryParse(lastCalAttemptCo.Text, out trygasCalAttempt) ? trygasCalAttempt : GasCalAttempt.Unknown;
            mgcGasCo.LastTau = (byte)lastTauCo.Value;
            mgcGasCo.LastSensitivity = (ushort)lastSensCo.Value;

            // O2 clears TwaType like the other gases but never sets it again. It also writes no
            // TWA or STEL interval or alarm, so those fields keep their previous values.
            GasBaseMgc mgcGasO2 = (GasBaseMgc)(object)_detector.Gas[(int)MgcGasIndices.O2];
            mgcGasO2.Options &= ~(MgcGasOptionsFlags.TwaType | MgcGasOptionsFlags.OptionsLatching
                | MgcGasOptionsFlags.OptionsGasEnable | MgcGasOptionsFlags.OptionsPrediction
                | MgcGasOptionsFlags.OptionsAutoZero | (MgcGasOptionsFlags)0x08);
            // Latching and auto-zero still follow the shared checkboxes, just as they do for H2S
            // and CO.
            if (latching.Checked)
                mgcGasO2.Options |= MgcGasOptionsFlags.OptionsLatching;
            if (autoZero.Checked)
                mgcGasO2.Options |= MgcGasOptionsFlags.OptionsAutoZero;
            if (!enabledO2.Checked)
                mgcGasO2.Options |= MgcGasOptionsFlags.OptionsGasEnable;
            if (predictionO2.Checked)
                mgcGasO2.Options |= MgcGasOptionsFlags.OptionsPrediction;
            mgcGasO2.CalIntervalDays = (ushort)calIntervalO2.Value;
            mgcGasO2.BumpIntervalDays = (ushort)bumpIntervalO2.Value;
            mgcGasO2.SpanGas = calGasO2.Value;
            mgcGasO2.AlarmLow = lowAlarmO2.Value;
            mgcGasO2.AlarmHigh = highAlarmO2.Value;
            mgcGasO2.TempCompSpan = new int[] { (int)tempCompSpan0O2.Value, (int)tempCompSpan1O2.Value, (int)tempCompSpan2O2.Value };
            mgcGasO2.TempCompZero = new int[] { (int)tempCompZero0O2.Value, (int)tempCompZero1O2.Value, (int)tempCompZero2O2.Value };
            mgcGasO2.SensorGain = (uint)sensorGainO2.Value;
            mgcGasO2.MinSensitivity = minSensitivityO2.Value;
            mgcGasO2.MinZeroAdc = (ushort)minZeroAdcO2.Value;
            mgcGasO2.MaxZeroAdc = (ushort)maxZeroAdcO2.Value;
            mgcGasO2.AdcMaxCount = (ushort)adcMaxCountO2.Value;
            mgcGasO2.AdcMaxMv = (ushort)adcMaxMvO2.Value;
            mgcGasO2.SensorMax = sensorMaxO2.Value;
            mgcGasO2.SensorMin = sensorMinO2.Value;
            mgcGasO2.ScaleFactor = (ushort)scaleFactorO2.Value;
            mgcGasO2.DeadZoneZeroNeg = deadZoneZeroNegO2.Value;
            mgcGasO2.DeadZoneZeroPosMin = deadZoneZeroPosMinO2.Value;
            mgcGasO2.DeadZoneZeroPosMax = deadZoneZeroPosMaxO2.Value;
            mgcGasO2.DeadZoneZeroPercent = (byte)deadZonePercentO2.Value;
            mgcGasO2.DeadZoneSpan = deadZoneSpanO2.Value;
            mgcGasO2.SpanTimeS = (byte)spanTimeO2.Value;
            mgcGasO2.SelfTestFailLimit = (byte)selfTestFailLimitO2.Value;
            mgcGasO2.SelfTestIntervalS = (ushort)selfTestIntervalO2.Value;
            mgcGasO2.CrossSens = new decimal[] { crossSensH2sO2.Value, crossSensCoO2.Value, crossSensO2O2.Value, crossSensLelO2.Value };
            mgcGasO2.Zero = (ushort)zeroO2.Value;
            mgcGasO2.Span = (ushort)spanO2.Value;
            mgcGasO2.Sensitivity = sensitivityO2.Value;
            mgcGasO2.Tau = (ushort)tauO2.Value;
            mgcGasO2.Serial = (uint)serialO2.Value;
            mgcGasO2.Revision = (uint)revisionO2.Value;
            mgcGasO2.LastCalSec = (uint)lastCalO2.Value;
            mgcGasO2.LastBumpSec = (uint)lastBumpO2.Value;
            mgcGasO2.CalAttempt = Enum.TryParse(lastCalAttemptO2.Text, out trygasCalAttempt) ? trygasCalAttempt : GasCalAttempt.Unknown;
            mgcGasO2.LastTau = (byte)lastTauO2.Value;
            mgcGasO2.LastSensitivity = (ushort)lastSensO2.Value;

            GasBaseMgc mgcGasLel = (GasBaseMgc)(object)_detector.Gas[(int)MgcGasIndices.Lel];
            // LEL adds OptionsMshaMode to the cleared bits so that the mshaMode checkbox can both
            // set and clear it.
            mgcGasLel.Options &= ~(MgcGasOptionsFlags.TwaType | MgcGasOptionsFlags.OptionsLatching
                | MgcGasOptionsFlags.OptionsGasEnable | MgcGasOptionsFlags.OptionsPrediction
                | MgcGasOptionsFlags.OptionsAutoZero | (MgcGasOptionsFlags)0x08 | MgcGasOptionsFlags.OptionsMshaMode);
            if (latching.Checked)
                mgcGasLel.Options |= MgcGasOptionsFlags.OptionsLatching;
            if (autoZero.Checked)
                mgcGasLel.Options |= MgcGasOptionsFlags.OptionsAutoZero;
            if (!enabledLel.Checked)
                mgcGasLel.Options |= MgcGasOptionsFlags.OptionsGasEnable;
            if (predictionLel.Checked)
                mgcGasLel.Options |= MgcGasOptionsFlags.OptionsPrediction;
            if (mshaMode.Checked)
                mgcGasLel.Options |= MgcGasOptionsFlags.OptionsMshaMode;
            // Like O2, LEL writes no TWA or STEL fields, and the remaining writes follow the same
            // order as the other gases.
            mgcGasLel.CalIntervalDays = (ushort)calIntervalLel.Value;
            mgcGasLel.BumpIntervalDays = (ushort)bumpIntervalLel.Value;
            mgcGasLel.SpanGas = calGasLel.Value;
            mgcGasLel.AlarmLow = lowAlarmLel.Value;
            mgcGasLel.AlarmHigh = highAlarmLel.Value;
            mgcGasLel.TempCompSpan = new int[] { (int)tempCompSpan0Lel.Value, (int)tempCompSpan1Lel.Value, (int)tempCompSpan2Lel.Value };
            mgcGasLel.TempCompZero = new int[] { (int)tempCompZero0Lel.Value, (int)tempCompZero1Lel.Value, (int)tempCompZero2Lel.Value };
            mgcGasLel.SensorGain = (uint)sensorGainLel.Value;
            mgcGasLel.MinSensitivity = minSensitivityLel.Value;
            mgcGasLel.MinZeroAdc = (ushort)minZeroAdcLel.Value;
            mgcGasLel.MaxZeroAdc = (ushort)maxZeroAdcLel.Value;
            mgcGasLel.AdcMaxCount = (ushort)adcMaxCountLel.Value;
            mgcGasLel.AdcMaxMv = (ushort)adcMaxMvLel.Value;
            mgcGasLel.SensorMax = sensorMaxLel.Value;
            mgcGasLel.SensorMin = sensorMinLel.Value;
            mgcGasLel.ScaleFactor = (ushort)scaleFactorLel.Value;
            mgcGasLel.DeadZoneZeroNeg = deadZoneZeroNegLel.Value;
            mgcGasLel.DeadZoneZeroPosMin = deadZoneZeroPosMinLel.Value;
            mgcGasLel.DeadZoneZeroPosMax = deadZoneZeroPosMaxLel.Value;
            mgcGasLel.DeadZoneZeroPercent = (byte)deadZonePercentLel.Value;
            mgcGasLel.DeadZoneSpan = deadZoneSpanLel.Value;
            mgcGasLel.SpanTimeS = (byte)spanTimeLel.Value;
            mgcGasLel.SelfTestFailLimit = (byte)selfTestFailLimitLel.Value;
            mgcGasLel.SelfTestIntervalS = (ushort)selfTestIntervalLel.Value;
            mgcGasLel.CrossSens = new decimal[] { crossSensH2sLel.Value, crossSensCoLel.Value, crossSensO2Lel.Value, crossSensLelLel.Value };
            mgcGasLel.Zero = (ushort)zeroLel.Value;
            mgcGasLel.Span = (ushort)spanLel.Value;
            mgcGasLel.Sensitivity = sensitivityLel.Value;
            mgcGasLel.Tau = (ushort)tauLel.Value;
            mgcGasLel.Serial = (uint)serialLel.Value;
            mgcGasLel.Revision = (uint)revisionLel.Value;
            mgcGasLel.LastCalSec = (uint)lastCalLel.Value;
            mgcGasLel.LastBumpSec = (uint)lastBumpLel.Value;
            mgcGasLel.CalAttempt = Enum.TryParse(lastCalAttemptLel.Text, out trygasCalAttempt) ? trygasCalAttempt : GasCalAttempt.Unknown;
            mgcGasLel.LastTau = (byte)lastTauLel.Value;
            mgcGasLel.LastSensitivity = (ushort)lastSensLel.Value;
        }

        /// <summary>
        /// Writes the unit-level settings for the multi-gas clip. The per-gas records are written
        /// afterwards by UiToCfgMgcBase.
        /// </summary>
        private void UiToCfgMgc()
        {
            MgcUnit mgc = (MgcUnit)(object)_detector.Unit;

            // SelectedIndex is narrowed to byte before the enum cast. In the default unchecked
            // context, -1 becomes 255.
            mgc.Language = (MgcUnit.Languages)(byte)languageComboBox.SelectedIndex;
            mgc.LelByVolAt500Lel = lelByVolConvert.Value;
            mgc.UserMsg = userMsg.Text;
            // The AND keeps only the raw 0x0040 and 0x0100 bits and drops all others, so the flags
            // below are rebuilt from the checkboxes alone. Here MshaHwPresent and HasCh4Segment
            // come from checkboxes, unlike in the pump and simple variants.
            mgc.UnitOptions &= (MgcUnit.UnitOptionsFlags)0x0040 | (MgcUnit.UnitOptionsFlags)0x0100;
            if (safeCheckbox.Checked)
                mgc.UnitOptions |= MgcUnit.UnitOptionsFlags.Safe;
            if (maintNoticeCheckbox.Checked)
                mgc.UnitOptions |= MgcUnit.UnitOptionsFlags.MaintenanceNotification;
            // A single checkbox drives two flags, the bump and the calibration IR lock, so they
            // are always set together.
            if (irLockCheckbox.Checked)
                mgc.UnitOptions |= MgcUnit.UnitOptionsFlags.BumpIrLock | MgcUnit.UnitOptionsFlags.CalIrLock;
            if (selfTestLockCheckbox.Checked)
                mgc.UnitOptions |= MgcUnit.UnitOptionsFlags.SelfTestLock;
            if (offLock.Checked)
                mgc.UnitOptions |= MgcUnit.UnitOptionsFlags.OffLock;
            if (lelByVol.Checked)
                mgc.UnitOptions |= MgcUnit.UnitOptionsFlags.LelByVol;
            if (codeProtect.Checked)
                mgc.UnitOptions |= MgcUnit.UnitOptionsFlags.CodeProtectEn;
            if (quietCheckBox.Checked)
                mgc.UnitOptions |= MgcUnit.UnitOptionsFlags.DebugQuiet;
            if (silentCheckBox.Checked)
                mgc.UnitOptions |= MgcUnit.UnitOptionsFlags.SilentMode;
            if (lcdHasCh4Segment.Checked)
                mgc.UnitOptions |= MgcUnit.UnitOptionsFlags.HasCh4Segment;
            if (mshaHwPresent.Checked)
                mgc.UnitOptions |= MgcUnit.UnitOptionsFlags.MshaHwPresent;
            if (debugLogCheckBox.Checked)
                mgc.UnitOptions |= MgcUnit.UnitOptionsFlags.DebugLog;
            if (irDebugCheckBox.Checked)
                mgc.UnitOptions |= MgcUnit.UnitOptionsFlags.DebugEn;
            // The date is stored only when its box is checked and UnixTime.FromDateTime gives more
            // than 259200. A checked date that converts to 100000 therefore stores KillDateSecs as
            // 0, the same as an unchecked box.
            if (killDate.Checked && DALRERIX.Config.Utils.UnixTime.FromDateTime(killDate.Value) > 259200u)
                mgc.KillDate = killDate.Value;
            else
                mgc.KillDateSecs = 0;
            // BatCapacity is filled in place. It stays unchanged unless the battery text splits
            // into exactly its element count and every item parses.
            ArrayFrom2dText(mgc.BatCapacity, battery.Text);
            
            // The decimal is truncated to byte and throws OverflowException above 255.
            mgc.activityLedPeriod = (byte)activityLedPeriod.Value;
        }

        /// <summary>
        /// Follows UiToCfgMgc for the pump variant, and adds a pump-test flag, pump duty offsets, a
        /// duty calibration value and a block-pressure threshold.
        /// </summary>
        private void UiToCfgMgcPump()
        {
            MgcPumpUnit mgc = (MgcPumpUnit)(object)_detector.Unit;

            mgc.Language = (MgcPumpUnit.Languages)(byte)languageComboBox.SelectedIndex;
            mgc.LelByVolAt500Lel = lelByVolConvert.Value;
            mgc.UserMsg = userMsg.Text;
            // The mask keeps OffLock, the raw 0x0100 bit and MshaHwPresent. Because OffLock
            // survives the mask, the offLock checkbox below can set it, but unchecking the box
            // does not clear a bit that was already set. MshaHwPresent has no checkbox here and
            // carries over its prior value.
            mgc.UnitOptions &= MgcPumpUnit.UnitOptionsFlags.OffLock | (MgcPumpUnit.UnitOptionsFlags)0x0100 | MgcPumpUnit.UnitOptionsFlags.MshaHwPresent;
            if (safeCheckbox.Checked)
                mgc.UnitOptions |= MgcPumpUnit.UnitOptionsFlags.Safe;
            if (maintNoticeCheckbox.Checked)
                mgc.UnitOptions |= MgcPumpUnit.UnitOptionsFlags.MaintenanceNotification;
            if (irLockCheckbox.Checked)
                mgc.UnitOptions |= MgcPumpUnit.UnitOptionsFlags.BumpIrLock | MgcPumpUnit.UnitOptionsFlags.CalIrLock;
            if (selfTestLockCheckbox.Checked)
                mgc.UnitOptions |= MgcPumpUnit.UnitOptionsFlags.SelfTestLock;
            if (pumpTestCheckBox.Checked)
                mgc.UnitOptions |= MgcPumpUnit.UnitOptionsFlags.PumpTest;
            if (offLock.Checked)
                mgc.UnitOptions |= MgcPumpUnit.UnitOptionsFlags.OffLock;
            if (lelByVol.Checked)
                mgc.UnitOptions |= MgcPumpUnit.UnitOptionsFlags.LelByVol;
            if (codeProtect.Checked)
                mgc.UnitOptions |= MgcPumpUnit.UnitOptionsFlags.CodeProtectEn;
            if (quietCheckBox.Checked)
                mgc.UnitOptions |= MgcPumpUnit.UnitOptionsFlags.DebugQuiet;
            if (silentCheckBox.Checked)
                mgc.UnitOptions |= MgcPumpUnit.UnitOptionsFlags.SilentMode;
            // HasCh4Segment is not in the kept mask, so it follows this checkbox in both
            // directions.
            if (lcdHasCh4Segment.Checked)
                mgc.UnitOptions |= MgcPumpUnit.UnitOptionsFlags.HasCh4Segment;
            if (debugLogCheckBox.Checked)
                mgc.UnitOptions |= MgcPumpUnit.UnitOptionsFlags.DebugLog;
            if (irDebugCheckBox.Checked)
                mgc.UnitOptions |= MgcPumpUnit.UnitOptionsFlags.DebugEn;
            // Uses the same kill-date rule as the other multi-gas units: the box must be checked
            // and the converted value must exceed 259200, otherwise KillDateSecs is 0.
            if (killDate.Checked && DALRERIX.Config.Utils.UnixTime.FromDateTime(killDate.Value) > 259200u)
                mgc.KillDate = killDate.Value;
            else
                mgc.KillDateSecs = 0;
            ArrayFrom2dText(mgc.BatCapacity, battery.Text);
            // Each array is accepted or rejected on its own. A malformed pump grid does not undo a
            // battery grid that has already been applied.
            ArrayFrom2dText(mgc.PumpDutyOffset, pump.Text);
            // The byte cast throws OverflowException above 255, and the ushort cast below throws
            // above 65535.
            mgc.PumpDutyCal = (byte)pumpDutyCal.Value;
            mgc.PumpBlockPressureAdc = (ushort)pumpBlockPressureAdc.Value;
            
            mgc.activityLedPeriod = (byte)activityLedPeriod.Value;
        }

        /// <summary>
        /// Writes the unit-level settings for the simple multi-gas clip. It adds the life display
        /// flag, remaining life and battery, and the depassivation timing.
        /// </summary>
        private void UiToCfgMgcDisposable()
        {
            MgcSimpleUnit mgcSimple = (MgcSimpleUnit)(object)_detector.Unit;

            mgcSimple.Language = (MgcSimpleUnit.Languages)(byte)languageComboBox.SelectedIndex;
            mgcSimple.LelByVolAt500Lel = lelByVolConvert.Value;
            mgcSimple.UserMsg = userMsg.Text;
            // The mask keeps the raw 0x0100 bit, MshaHwPresent and HasCh4Segment. None of these is
            // set by a checkbox here, so they carry over from the loaded configuration.
            mgcSimple.UnitOptions &= (MgcSimpleUnit.UnitOptionsFlags)0x0100 | MgcSimpleUnit.UnitOptionsFlags.MshaHwPresent | MgcSimpleUnit.UnitOptionsFlags.HasCh4Segment;
            if (safeCheckbox.Checked)
                mgcSimple.UnitOptions |= MgcSimpleUnit.UnitOptionsFlags.Safe;
            if (maintNoticeCheckbox.Checked)
                mgcSimple.UnitOptions |= MgcSimpleUnit.UnitOptionsFlags.MaintenanceNotification;
            if (irLockCheckbox.Checked)
                mgcSimple.UnitOptions |= MgcSimpleUnit.UnitOptionsFlags.BumpIrLock | MgcSimpleUnit.UnitOptionsFlags.CalIrLock;
            if (selfTestLockCheckbox.Checked)
                mgcSimple.UnitOptions |= MgcSimpleUnit.UnitOptionsFlags.SelfTestLock;
            if (lifeDisplayCheckBox.Checked)
                mgcSimple.UnitOptions |= MgcSimpleUnit.UnitOptionsFlags.LifeDisplay;
            if (lelByVol.Checked)
                mgcSimple.UnitOptions |= MgcSimpleUnit.UnitOptionsFlags.LelByVol;
            if (codeProtect.Checked)
                mgcSimple.UnitOptions |= MgcSimpleUnit.UnitOptionsFlags.CodeProtectEn;
            if (offLock.Checked)
                mgcSimple.UnitOptions |= MgcSimpleUnit.UnitOptionsFlags.OffLock;
            if (quietCheckBox.Checked)
                mgcSimple.UnitOptions |= MgcSimpleUnit.UnitOptionsFlags.DebugQuiet;
            if (silentCheckBox.Checked)
                mgcSimple.UnitOptions |= MgcSimpleUnit.UnitOptionsFlags.SilentMode;
            if (debugLogCheckBox.Checked)
                mgcSimple.UnitOptions |= MgcSimpleUnit.UnitOptionsFlags.DebugLog;
            if (irDebugCheckBox.Checked)
                mgcSimple.UnitOptions |= MgcSimpleUnit.UnitOptionsFlags.DebugEn;
            if (killDate.Checked && DALRERIX.Config.Utils.UnixTime.FromDateTime(killDate.Value) > 259200u)
                mgcSimple.KillDate = killDate.Value;
            else
                mgcSimple.KillDateSecs = 0;
            // Remaining life is written here from the same month and day controls that UiToCfgSgc
            // uses.
            mgcSimple.LifeRemainSetMonthDays((uint)lifeRemainMonths.Value, (uint)lifeRemainDays.Value);
            // The entry is multiplied by 31558150 and truncated to uint, so 1.5 gives 47337225. A
            // negative result, or any entry above about 136, overflows uint and throws
            // OverflowException.
            mgcSimple.BatRemainS = (uint)(batteryRemain.Value * 31558150);
            // The period and duration are narrowed to ushort, and each throws OverflowException
            // above 65535.
            mgcSimple.DepassivationPeriodS = (ushort)depassivationPeriodS.Value;
            mgcSimple.DepassivationDurationMs = (ushort)depassivationDurationMs.Value;
            
            mgcSimple.activityLedPeriod = (byte)activityLedPeriod.Value;
        }

        /// <summary>
        /// Lays the array out as rows of numColumns comma-separated cells, with Environment.NewLine
        /// between rows and nothing after the last item. For example, [1, 20, 255] with two columns
        /// gives "  1, 20", a newline, then "255". An empty array gives an empty string.
        /// </summary>
        private string ArrayTo2dText(byte[] arr, int numColumns)
        {
            StringBuilder builder = new StringBuilder();
            int column = 0;
            for (int item = 0; item < arr.Length; item++)
            {
                // Width 3 right-aligns each value in at least three characters. The ##0 format
                // prints a single 0 for zero, so 5 is written as "  5".
                builder.AppendFormat("{0,3:##0}", arr[item]);

                // No separator is added after the final element, which keeps the text in the form
                // ArrayFrom2dText splits back apart.
                if (item != arr.Length-1)
                {
                    // The column counter is incremented before the comparison. When numColumns is
                    // 1 or less, every item after the first starts a new line.
                    if (++column < numColumns)
                    {
                        builder.Append(",");
                    }
                    else
                    {
                        column = 0;
                        builder.Append(Environment.NewLine);
                    }
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Same layout as the byte version. Negative values carry their minus sign inside the
        /// width, so -5 becomes " -5", while -128 takes four characters and widens its cell.
        /// </summary>
        private string ArrayTo2dText(sbyte[] arr, int numColumns)
        {
            StringBuilder builder = new StringBuilder();
            int column = 0;
            for (int item = 0; item < arr.Length; item++)
            {
                builder.AppendFormat("{0,3:##0}", arr[item]);

                if (item != arr.Length - 1)
                {
                    if (++column < numColumns)
                    {
                        builder.Append(",");
                    }
                    else
                    {
                        column = 0;
                        builder.Append(Environment.NewLine);
                    }

                }
            }
            return builder.ToString();
        }

        private void ArrayFrom2dText(byte[] arr, string text)
        {
            // Splits on commas and Environment.NewLine and drops empty pieces, so "1,,2" gives two
            // items. With the limit of arr.Length + 1 pieces, any extra items end up in one
            // additional piece, and the count check then rejects the text. Two numbers separated
            // by some other line break stay in one piece whose parse fails.
            string[] items = text.Split(new string[] { ",", Environment.NewLine, }, (arr.Length + 1), StringSplitOptions.RemoveEmptyEntries);
            // The text must have exactly as many items as the array. Any other count leaves the
            // array untouched and returns silently.
            if (items.Length == arr.Length)
            {
                // Values are parsed into a scratch array first, so a bad item partway through
                // cannot leave the target half-updated.
                byte[] temp = new byte[arr.Length];
                for (uint iItem = 0; iItem < items.Length; iItem++)
                {
                    byte val;
                    // The default byte parse allows leading and trailing spaces, so padded output
                    // from ArrayTo2dText reads back. It rejects signs, decimals and values over 255.
                    if (byte.TryParse(items[iItem], out val))
                        temp[iItem] = val;
                    else
                        return; 
                }
                // The copy happens only after every item has parsed, so the update is
                // all-or-nothing. It writes into the caller's existing array rather than replacing
                // it.
                Array.Copy(temp, arr, arr.Length);
            }

        }

        /// <summary>
        /// This is the signed version. The default sbyte parse allows the minus sign that
        /// ArrayTo2dText(sbyte[]) writes.
        /// </summary>
        private void ArrayFrom2dText(sbyte[] arr, string text)
        {
            // The split and the exact-count rule are the same as in the byte version.
            string[] items = text.Split(new string[] { ",", Environment.NewLine, }, (arr.Length + 1), StringSplitOptions.RemoveEmptyEntries);
            if (items.Length == arr.Length)
            {
                sbyte[] temp = new sbyte[arr.Length];
                for (uint iItem = 0; iItem < items.Length; iItem++)
                {
                    // TryParse writes straight into the scratch array. A failure returns before
                    // the copy, so the caller's array is left as it was.
                    if (!sbyte.TryParse(items[iItem], out temp[iItem]))
                        return;
                }
                Array.Copy(temp, arr, arr.Length);
            }
        }


    }
}
