/*
 * Fills the configuration form from the connected detector and decides which licensed options the
 * form offers. UpdateRepConfig checks a stored clock high-water mark and a 64-character hex
 * license against this machine's fingerprint, then leaves the granted option bits in lOpt; the
 * read and write buttons run it before FactoryModeUpdate and the IR transfer. UiFromCfg picks a
 * per-model filler from the detector id, then runs the shared four-gas filler for every model
 * except the single-gas one. The UiUpdateActive flag stops nested fills. A failed fill resets the
 * detector config to factory defaults and shows it again, once.
 */
using System;
using System.Windows.Forms;

using IrCom;
using IrCom.Commands;
using IrCom.Commands.Request;
using IrCom.Commands.Response;
using DALRERIX.Config;
using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Mgc;
using DALRERIX.Config.MgcPump;
using DALRERIX.Config.MgcSimple;
using DALRERIX.Config.Sgc;
using DALRERIX.Utilities;

namespace SyroLin {
    public partial class SyroLinForm : Form, IMessageFilter {

        // update the rep config using the license key
        private void UpdateRepConfig() {

            // not setting factory mode as unit may be lost
            Opt.FactoryMode = false;
            // read fingerprint
            ThumbPrint fingerPrint = new ThumbPrint();
            // Cleared before any check, so every way out of the block below (wrong length, clock
            // gone back, parse or date exception, expired or empty result) leaves no licensed
            // options.
            lOpt = 0;

            try {
                // read based on timeserial
                bool timeOk = true;
                // The setting holds the last seen time with its two 16-bit halves swapped. The
                // unsigned shift plus left shift rotate by 16 bits to undo that. Example: stored
                // 0x00010002 gives 0x00000001 | 0x00020000 = 0x00020001. Because a 16-bit rotation
                // is its own inverse, the same expression is used to store values below.
                int u = Properties.Settings.Default.Last;
                u = (int)((uint)u >> 16) | (u << 16);
                // Once this marker value is stored it stays. When it is read, timeOk is false, so
                // neither branch below writes the setting again and every later license check is
                // skipped.
                if (u == 0x57BE929F) { // last update timestamp
                    timeOk = false; // last highest time is invalid, so skip all checks
                }
                // Whole seconds from epochStart to now in UTC. Convert.ToInt64 rounds the
                // fractional seconds before the narrowing cast.
                int sNow = (Int32) Convert.ToInt64((DateTime.UtcNow - epochStart).TotalSeconds);
                // A stored time later than now means the clock went backwards. Example: stored
                // 1000, now 900, so the marker is stored in rotated form and the license is not
                // read.
                if (timeOk && (u > sNow)) { // time goes backwards
                    u =  0x57BE929F; // last update timestamp
                    Properties.Settings.Default.Last = (int)((uint)u >> 16) | (u << 16);
                    timeOk = false; // current time is invalid
                } else if (timeOk) {
                    // Otherwise the current time becomes the new high-water mark, written back
                    // rotated the same way.
                    u = sNow;
                    Properties.Settings.Default.Last = (int)((uint)u >> 16) | (u << 16);
                }

                // read the license string
                string strLicense = Properties.Settings.Default.License;
                // A null License setting throws here and lands in the catch, which leaves lOpt at
                // 0.
                int strLen = strLicense.Length;

                // 64 hex characters decode to 32 bytes. Any other length, or a clock problem,
                // skips decoding entirely.
                if (strLen == 64 && timeOk) { // valid size
                    byte[] bLicense = new byte[strLen/2];

                    for (int i = 0; i < strLen; i+=2) {
                        // Each pair of characters is parsed as one base-16 byte. A non-hex pair
                        // throws FormatException, which ends the check with lOpt still 0.
                        bLicense[i/2] = Convert.ToByte(strLicense.Substring(i,2), 16);
                    }

                    // The decoded license and this machine's fingerprint go in. Byte 0 of the
                    // result is used as the option bits and bytes 1 to 3 as the expiry year
                    // offset, month and day.
                    byte[] bUpdate = ModeCheck.ModeRetrieveConfig(bLicense, fingerPrint.FingerPrintByteArray());

                    // A zero option byte means nothing is granted, so the date is not even built.
                    if ((bUpdate[0] != 0)) { // anything to do?
                        DateTime expiresDate = DateTime.Now;
                        // The expiry is the last second of the given day, with the year as 2000
                        // plus byte 1. A month or day byte out of range makes the constructor
                        // throw, and the catch leaves lOpt 0.
                        DateTime licensedDate = new DateTime(2000 + bUpdate[1], bUpdate[2], bUpdate[3], 23, 59, 59);

                        // Local now is compared with the expiry. Options are granted only while
                        // now is strictly earlier.
                        if (expiresDate < licensedDate) { // only update if uptodate
                            lOpt = bUpdate[0];
                        }                        
                    }
                }
            } catch {
                // nothing to do as errors simply insufficient license
            }



            // force open panel
            if ((Properties.Settings.Default.ExpandedPanels & 1u << 2) == 0) {
                // When bit 2 of ExpandedPanels is clear, the factory section is toggled so it ends
                // up open.
                ToggleSection(factoryHeader);
            }
        }

        private void ReadButtonClick(object sender, EventArgs e) {
            // The license is re-evaluated on every read, so lOpt and Opt.FactoryMode are reset
            // before FactoryModeUpdate and the IR read run.
            UpdateRepConfig();
            FactoryModeUpdate();
            ReadConfigIr();
        }

        private void WriteButtonClick(object sender, EventArgs e) {
            // Same order as the read path: license check, then factory mode update, then the IR
            // write uses the fresh state.
            UpdateRepConfig();
            FactoryModeUpdate();
            WriteConfigIr();
        }


        // load UI when config is updated
        private void UiFromCfg() {
            // The parameterless form allows one retry after a failure.
            UiFromCfg(true);
        }

        private void UiFromCfg(bool retry) {
            // A call made while a fill is already running returns at once without touching the
            // controls.
            if (UiUpdateActive) return; // dont repeat when already there
            UiUpdateActive = true;

            try {
                serialNumber.Text = _detector.Serial;
                fwVersion.Text = _detector.FwVersion;
                // An id that matches none of the cases below fills no model-specific controls. It
                // is still not the single-gas id, though, so it still gets the shared four-gas
                // filler.
                IdentifyResponse.Ids id = (IdentifyResponse.Ids)_detector.DetectorId;
                 
                switch (id) {
                case IdentifyResponse.Ids.SingleGasClip:
                    UiFromCfgSgc();
                    break;

                case IdentifyResponse.Ids.MultiGasClip:
                    UiFromCfgMgc();
                    break;

                case IdentifyResponse.Ids.MultiGasClipPump:
                    UiFromCfgMgcPump();
                    break;

                case IdentifyResponse.Ids.MultiGasClipSimple:
                    UiFromCfgMgcDisposable();
                    break;
                }

                // load base gas class to the UI
                if (id != IdentifyResponse.Ids.SingleGasClip) {
                    // Every id except SingleGasClip reaches this call. The filler casts Gas[0] to
                    // Gas[3] to GasBaseMgc, so those models must carry four such gas entries or
                    // the catch path runs.
                    UiFromCfgMgcBase();
                }


                // The power-down button is shown and enabled only when lOpt contains every bit of
                // OPT_SHUTDOWN. The flag is cleared last, so a throw anywhere above skips this
                // line and lands in the catch.
                powerDownButton.Enabled = powerDownButton.Visible = ((lOpt & IrWorker.OPT_SHUTDOWN) == IrWorker.OPT_SHUTDOWN);
                UiUpdateActive = false;

            } catch (Exception) {
                // On any failure while filling the UI, the detector config is reset to defaults
                // and shown again, once: defaults that fail too (a model without a layout) end
                // there. The flag must be cleared first, or the recursive call returns at once.
                _detector.FactoryDefaults();

                // update program
                UiUpdateActive = false;
                // The error text and failed progress state are set on every failure, including the
                // second pass.
                SetProgressText(IrStrings.Error_configuration);
                SetProgressFail();
                // The retry passes false, so the method runs at most twice per outside call. A
                // failure on the defaults resets them again and stops.
                if (retry) UiFromCfg(false);
            }
        }

        // push common items to ui
        private void UiFromCfgSgc() {
            // If Unit is not an SgcUnit, this cast throws and UiFromCfg falls back to defaults.
            SgcUnit unit = (SgcUnit)_detector.Unit;

            // sensor display
            switch (unit.UnitOptions & ~SgcUnit.UnitOptionsFlags.HideBumpFlash) {
            // HideBumpFlash is masked off first, so the bump LED checkbox does not affect the
            // display choice. ShowSensorReadings plus HideClock exactly gives index 1, no
            // remaining flags gives 2, and any other combination gives 0.
            case SgcUnit.UnitOptionsFlags.ShowSensorReadings | SgcUnit.UnitOptionsFlags.HideClock:
                sensorDisplay.SelectedIndex = 1;
                break;

            case 0:
                sensorDisplay.SelectedIndex = 2;
                break;
                
            default:
                sensorDisplay.SelectedIndex = 0;
                break;
            }

            // Checked when the HideBumpFlash bit is set, whatever the other option bits are.
            sgcHideBumpLed.Checked = (unit.UnitOptions & SgcUnit.UnitOptionsFlags.HideBumpFlash) != 0;

            // NUL padding and question marks are removed, then each run of six spaces is dropped.
            // Example: "AB\0\0" shows as "AB", and twelve spaces become empty.
            userMsg.Text = unit.UserMsg.Replace("\0", "").Replace("?", "").Replace("      ", "");
            selfTestInterval.Value = unit.SelfTestIntervalHours;
            // One comparison drives three controls. Only a raw Hibernate value of exactly 0x80
            // checks the box and enables both hibernate commands, and any other value disables
            // them.
            hibernateButton.Enabled = hibernateToolStrip.Enabled = sgcHibernate.Checked = (int)unit.Hibernate == 0x80;
            sgcBatLimit1.Value = unit.BatLimitAdc;
            sgcBatLimit2.Value = unit.BatLimitCriticalAdc;
            lifeRemainMonths.Value = unit.LifeRemainMonths;
            lifeRemainDays.Value = unit.LifeRemainDays;
            sgcAlarmTime.Value = unit.AlarmTimeSec;
            sgcTestTime.Value = unit.LastTestTimeSec;
            sgcAlarmCount.Value = unit.AlarmCount;
            sgcTestCount.Value = unit.TestCount;

            // The label is blank when there is no worker, no identity yet, or the worker's id is
            // not in the single-gas family. In that last case the identity check short-circuits
            // before the id test.
            if (_irWorker == null || _irWorker.irHost.Identity == null || !IrWorker.IsSgcFamilyId(_irWorker.Id)) {
                typeLabel.Text = String.Empty;
            } else {
                typeLabel.Text = IdentifyResponse.IdStringShort(_irWorker.Id);
                // A plus sign is added only for hibernate value 0x80 on any single-gas id other
                // than RenrirenClip.
                if ((int)unit.Hibernate == 0x80 && _irWorker.Id != IdentifyResponse.Ids.RenrirenClip) {
                    typeLabel.Text += "+";
                }
            }


            sgcLastCalAttempt.Text = unit.CalAttempt.ToString();
            sgcLastSpan.Value = unit.SpanAttempt;

            SgcGas gas = (SgcGas)_detector.Gas[0];
            // The sensitivity shown is derived from the last span attempt and this gas's sensor
            // type, so it changes if the sensor type changes.
            sgcLastSensitivity.Value = SgcGas.SpanToSensitivity(unit.SpanAttempt, gas.SensorType);

            // O2 maps to index 2, CO to index 1, and every other sensor type to index 0.
            sgcSensorType.SelectedIndex = (gas.SensorType == SgcGas.GasTypes.O2) ? 2 : 
                ((gas.SensorType == SgcGas.GasTypes.CO) ? 1 : 0);
            // Runs after the sensor type index is set and before any gas value is written to the
            // controls below. If a value assignment below throws, the fill ends and UiFromCfg's
            // reset path runs.
            ResetSensorRanges();

            highAlarmH2s.Value = gas.AlarmHigh;
            lowAlarmH2s.Value = gas.AlarmLow;
            calIntervalH2s.Value = gas.CalIntervalDays;
            bumpIntervalH2s.Value = gas.BumpIntervalDays;
            sgcDeadZone.Value = gas.DeadZone;
            calGasH2s.Value = gas.SpanGas;
            sgcSensorMax.Value = gas.SensorMax;
            sgcSensorBase.Value = gas.SensorBase;
            sgcTempComp0.Value = gas.TempCompSpan[0];
            sgcTempComp1.Value = gas.TempCompSpan[1];
            sgcTempComp2.Value = gas.TempCompSpan[2];
            sgcZero.Value = gas.Zero;
            sgcSpan.Value = gas.Span;
            sgcSensitivity.Value = gas.Sensitivity;
            sgcTau.Value = gas.Tau;
            sgcLastCal.Value = gas.LastCalSec;
            sgcLastPeak.Value = gas.LastPeakSec;
            sgcMinSpan.Value = gas.MinSpan;
            sgcLastBump.Value = gas.LastBumpSec;
        }

        // push common items to ui
        private void UiFromCfgMgcBase() {

            // ------ h2s gas 0
            GasBaseMgc gasH2s = (GasBaseMgc)_detector.Gas[0];

            // A clear TwaType bit selects index 0 and a set bit selects index 1. Only gas 0 drives
            // the TWA method, TWA interval and STEL interval, which are shared for all gases.
            twaMethod.SelectedIndex = ((gasH2s.Options & MgcGasOptionsFlags.TwaType) == 0) ? 0 : 1;
            twaInterval.Value = gasH2s.TwaIntervalHours;
            stelInterval.Value = gasH2s.StelIntervalMins;
            latching.Checked = (gasH2s.Options & MgcGasOptionsFlags.OptionsLatching) != 0;
            autoZero.Checked = (gasH2s.Options & MgcGasOptionsFlags.OptionsAutoZero) != 0;
            // Inverse sense: the box is checked when the raw span dead zone is zero.
            deadZoneCheckbox.Checked = (gasH2s.DeadZoneSpanRaw == 0);
            // Checked when the OptionsGasEnable bit is clear, and unchecked when it is set. Gases
            // 1 to 3 below read the bit the same way.
            enabledH2s.Checked = (gasH2s.Options & MgcGasOptionsFlags.OptionsGasEnable) == 0;
            predictionH2s.Checked = (gasH2s.Options & MgcGasOptionsFlags.OptionsPrediction) != 0;
            calIntervalH2s.Value = gasH2s.CalIntervalDays;
            bumpIntervalH2s.Value = gasH2s.BumpIntervalDays;
            calGasH2s.Value = gasH2s.SpanGas;
            lowAlarmH2s.Value = gasH2s.AlarmLow;
            highAlarmH2s.Value = gasH2s.AlarmHigh;
            twaAlarmH2s.Value = gasH2s.AlarmTwa;
            stelAlarmH2s.Value = gasH2s.AlarmStel;
            tempCompSpan0H2s.Value = gasH2s.TempCompSpan[0];
            tempCompSpan1H2s.Value = gasH2s.TempCompSpan[1];
            tempCompSpan2H2s.Value = gasH2s.TempCompSpan[2];
            tempCompZero0H2s.Value = gasH2s.TempCompZero[0];
            tempCompZero1H2s.Value = gasH2s.TempCompZero[1];
            tempCompZero2H2s.Value = gasH2s.TempCompZero[2];
            sensorGainH2s.Value = gasH2s.SensorGain;
            minSensitivityH2s.Value = gasH2s.MinSensitivity;
            minZeroAdcH2s.Value = gasH2s.MinZeroAdc;
            maxZeroAdcH2s.Value = gasH2s.MaxZeroAdc;
            adcMaxCountH2s.Value = gasH2s.AdcMaxCount;
            adcMaxMvH2s.Value = gasH2s.AdcMaxMv;
            sensorMaxH2s.Value = gasH2s.SensorMax;
            sensorMinH2s.Value = gasH2s.SensorMin;
            scaleFactorH2s.Value = gasH2s.ScaleFactor;
            deadZoneZeroNegH2s.Value = gasH2s.DeadZoneZeroNeg;
            deadZoneZeroPosMinH2s.Value = gasH2s.DeadZoneZeroPosMin;
            deadZoneZeroPosMaxH2s.Value = gasH2s.DeadZoneZeroPosMax;
            deadZonePercentH2s.Value = gasH2s.DeadZoneZeroPercent;
            deadZoneSpanH2s.Value = gasH2s.DeadZoneSpan;
            spanTimeH2s.Value = gasH2s.SpanTimeS;
            selfTestFailLimitH2s.Value = gasH2s.SelfTestFailLimit;
            selfTestIntervalH2s.Value = gasH2s.SelfTestIntervalS;
            // CrossSens is read by index 0 to 3 into the H2s, Co, O2 and Lel cross-sensitivity
            // controls, in that order, for each gas.
            crossSensH2sH2s.Value = gasH2s.CrossSens[0];
            crossSensCoH2s.Value = gasH2s.CrossSens[1];
            crossSensO2H2s.Value = gasH2s.CrossSens[2];
            crossSensLelH2s.Value = gasH2s.CrossSens[3];
            zeroH2s.Value = gasH2s.Zero;
            spanH2s.Value = gasH2s.Span;
            sensitivityH2s.Value = gasH2s.Sensitivity;
            tauH2s.Value = gasH2s.Tau;
            serialH2s.Value = gasH2s.Serial;
            revisionH2s.Value = gasH2s.Revision;
            lastCalH2s.Value = gasH2s.LastCalSec;
            lastBumpH2s.Value = gasH2s.LastBumpSec;
            lastCalAttemptH2s.Text = gasH2s.CalAttempt.ToString();
            lastTauH2s.Value = gasH2s.LastTau;
            lastSensH2s.Value = gasH2s.LastSensitivity;

            // ----- co gas 1
            gasH2s = (GasBaseMgc)_detector.Gas[1];

            enabledCo.Checked = (gasH2s.Options & MgcGasOptionsFlags.OptionsGasEnable) == 0;
            predictionCo.Checked = (gasH2s.Options & MgcGasOptionsFlags.OptionsPrediction) != 0;
            calIntervalCo.Value = gasH2s.CalIntervalDays;
            bumpIntervalCo.Value = gasH2s.BumpIntervalDays;
            calGasCo.Value = gasH2s.SpanGas;
            lowAlarmCo.Value = gasH2s.AlarmLow;
            highAlarmCo.Value = gasH2s.AlarmHigh;
            twaAlarmCo.Value = gasH2s.AlarmTwa;
            stelAlarmCo.Value = gasH2s.AlarmStel;
            tempCompSpan0Co.Value = gasH2s.TempCompSpan[0];
            tempCompSpan1Co.Value = gasH2s.TempCompSpan[1];
            tempCompSpan2Co.Value = gasH2s.TempCompSpan[2];
            tempCompZero0Co.Value = gasH2s.TempCompZero[0];
            tempCompZero1Co.Value = gasH2s.TempCompZero[1];
            tempCompZero2Co.Value = gasH2s.TempCompZero[2];
            sensorGainCo.Value = gasH2s.SensorGain;
            minSensitivityCo.Value = gasH2s.MinSensitivity;
            minZeroAdcCo.Value = gasH2s.MinZeroAdc;
            maxZeroAdcCo.Value = gasH2s.MaxZeroAdc;
            adcMaxCountCo.Value = gasH2s.AdcMaxCount;
            adcMaxMvCo.Value = gasH2s.AdcMaxMv;
            sensorMaxCo.Value = gasH2s.SensorMax;
            sensorMinCo.Value = gasH2s.SensorMin;
            scaleFactorCo.Value = gasH2s.ScaleFactor;
            deadZoneZeroNegCo.Value = gasH2s.DeadZoneZeroNeg;
            deadZoneZeroPosMinCo.Value = gasH2s.DeadZoneZeroPosMin;
            deadZoneZeroPosMaxCo.Value = gasH2s.DeadZoneZeroPosMax;
            deadZonePercentCo.Value = gasH2s.DeadZoneZeroPercent;
            deadZoneSpanCo.Value = gasH2s.DeadZoneSpan;
            spanTimeCo.Value = gasH2s.SpanTimeS;
            selfTestFailLimitCo.Value = gasH2s.SelfTestFailLimit;
            selfTestIntervalCo.Value = gasH2s.SelfTestIntervalS;
            crossSensH2sCo.Value = gasH2s.CrossSens[0];
            crossSensCoCo.Value = gasH2s.CrossSens[1];
            crossSensO2Co.Value = gasH2s.CrossSens[2];
            crossSensLelCo.Value = gasH2s.CrossSens[3];
            zeroCo.Value = gasH2s.Zero;
            spanCo.Value = gasH2s.Span;
            sensitivityCo.Value = gasH2s.Sensitivity;
            tauCo.Value = gasH2s.Tau;
            serialCo.Value = gasH2s.Serial;
            revisionCo.Value = gasH2s.Revision;
            lastCalCo.Value = gasH2s.LastCalSec;
            lastBumpCo.Value = gasH2s.LastBumpSec;
            lastCalAttemptCo.Text = gasH2s.CalAttempt.ToString();
            lastTauCo.Value = gasH2s.LastTau;
            lastSensCo.Value = gasH2s.LastSensitivity;

            // ------ o2 gas 2
            gasH2s = (GasBaseMgc)_detector.Gas[2];

            // Slot 2 fills no TWA or STEL alarm controls, unlike slots 0 and 1.
            enabledO2.Checked = (gasH2s.Options & MgcGasOptionsFlags.OptionsGasEnable) == 0;
            predictionO2.Checked = (gasH2s.Options & MgcGasOptionsFlags.OptionsPrediction) != 0;
            calIntervalO2.Value = gasH2s.CalIntervalDays;
            bumpIntervalO2.Value = gasH2s.BumpIntervalDays;
            calGasO2.Value = gasH2s.SpanGas;
            lowAlarmO2.Value = gasH2s.AlarmLow;
            highAlarmO2.Value = gasH2s.AlarmHigh;
            tempCompSpan0O2.Value = gasH2s.TempCompSpan[0];
            tempCompSpan1O2.Value = gasH2s.TempCompSpan[1];
            tempCompSpan2O2.Value = gasH2s.TempCompSpan[2];
            tempCompZero0O2.Value = gasH2s.TempCompZero[0];
            tempCompZero1O2.Value = gasH2s.TempCompZero[1];
            tempCompZero2O2.Value = gasH2s.TempCompZero[2];
            sensorGainO2.Value = gasH2s.SensorGain;
            minSensitivityO2.Value = gasH2s.MinSensitivity;
            minZeroAdcO2.Value = gasH2s.MinZeroAdc;
            maxZeroAdcO2.Value = gasH2s.MaxZeroAdc;
            adcMaxCountO2.Value = gasH2s.AdcMaxCount;
            adcMaxMvO2.Value = gasH2s.AdcMaxMv;
            sensorMaxO2.Value = gasH2s.SensorMax;
            sensorMinO2.Value = gasH2s.SensorMin;
            scaleFactorO2.Value = gasH2s.ScaleFactor;
            deadZoneZeroNegO2.Value = gasH2s.DeadZoneZeroNeg;
            deadZoneZeroPosMinO2.Value = gasH2s.DeadZoneZeroPosMin;
            deadZoneZeroPosMaxO2.Value = gasH2s.DeadZoneZeroPosMax;
            deadZonePercentO2.Value = gasH2s.DeadZoneZeroPercent;
            deadZoneSpanO2.Value = gasH2s.DeadZoneSpan;
            spanTimeO2.Value = gasH2s.SpanTimeS;
            selfTestFailLimitO2.Value = gasH2s.SelfTestFailLimit;
            selfTestIntervalO2.Value = gasH2s.SelfTestIntervalS;
            crossSensH2sO2.Value = gasH2s.CrossSens[0];
            crossSensCoO2.Value = gasH2s.CrossSens[1];
            crossSensO2O2.Value = gasH2s.CrossSens[2];
            crossSensLelO2.Value = gasH2s.CrossSens[3];
            zeroO2.Value = gasH2s.Zero;
            spanO2.Value = gasH2s.Span;
            sensitivityO2.Value = gasH2s.Sensitivity;
            tauO2.Value = gasH2s.Tau;
            serialO2.Value = gasH2s.Serial;
            revisionO2.Value = gasH2s.Revision;
            lastCalO2.Value = gasH2s.LastCalSec;
            lastBumpO2.Value = gasH2s.LastBumpSec;
            lastCalAttemptO2.Text = gasH2s.CalAttempt.ToString();
            lastTauO2.Value = gasH2s.LastTau;
            lastSensO2.Value = gasH2s.LastSensitivity;

            // --- lel gas 3
            gasH2s = (GasBaseMgc)_detector.Gas[3];

            // Slot 3 also fills no TWA or STEL alarm controls.
            enabledLel.Checked = (gasH2s.Options & MgcGasOptionsFlags.OptionsGasEnable) == 0;
            predictionLel.Checked = (gasH2s.Options & MgcGasOptionsFlags.OptionsPrediction) != 0;
            calIntervalLel.Value = gasH2s.CalIntervalDays;
            bumpIntervalLel.Value = gasH2s.BumpIntervalDays;
            calGasLel.Value = gasH2s.SpanGas;
            lowAlarmLel.Value = gasH2s.AlarmLow;
            highAlarmLel.Value = gasH2s.AlarmHigh;
            tempCompSpan0Lel.Value = gasH2s.TempCompSpan[0];
            tempCompSpan1Lel.Value = gasH2s.TempCompSpan[1];
            tempCompSpan2Lel.Value = gasH2s.TempCompSpan[2];
            tempCompZero0Lel.Value = gasH2s.TempCompZero[0];
            tempCompZero1Lel.Value = gasH2s.TempCompZero[1];
            tempCompZero2Lel.Value = gasH2s.TempCompZero[2];
            // The MSHA mode checkbox is read only from slot 3's options.
            mshaMode.Checked = (gasH2s.Options & MgcGasOptionsFlags.OptionsMshaMode) != 0;
            sensorGainLel.Value = gasH2s.SensorGain;
            minSensitivityLel.Value = gasH2s.MinSensitivity;
            minZeroAdcLel.Value = gasH2s.MinZeroAdc;
            maxZeroAdcLel.Value = gasH2s.MaxZeroAdc;
            adcMaxCountLel.Value = gasH2s.AdcMaxCount;
            adcMaxMvLel.Value = gasH2s.AdcMaxMv;
            sensorMaxLel.Value = gasH2s.SensorMax;
            sensorMinLel.Value = gasH2s.SensorMin;
            scaleFactorLel.Value = gasH2s.ScaleFactor;
            deadZoneZeroNegLel.Value = gasH2s.DeadZoneZeroNeg;
            deadZoneZeroPosMinLel.Value = gasH2s.DeadZoneZeroPosMin;
            deadZoneZeroPosMaxLel.Value = gasH2s.DeadZoneZeroPosMax;
            deadZonePercentLel.Value = gasH2s.DeadZoneZeroPercent;
            deadZoneSpanLel.Value = gasH2s.DeadZoneSpan;
            spanTimeLel.Value = gasH2s.SpanTimeS;
            selfTestFailLimitLel.Value = gasH2s.SelfTestFailLimit;
            selfTestIntervalLel.Value = gasH2s.SelfTestIntervalS;
            crossSensH2sLel.Value = gasH2s.CrossSens[0];
            crossSensCoLel.Value = gasH2s.CrossSens[1];
            crossSensO2Lel.Value = gasH2s.CrossSens[2];
            crossSensLelLel.Value = gasH2s.CrossSens[3];
            zeroLel.Value = gasH2s.Zero;
            spanLel.Value = gasH2s.Span;
            sensitivityLel.Value = gasH2s.Sensitivity;
            tauLel.Value = gasH2s.Tau;
            serialLel.Value = gasH2s.Serial;
            revisionLel.Value = gasH2s.Revision;
            lastCalLel.Value = gasH2s.LastCalSec;
            lastBumpLel.Value = gasH2s.LastBumpSec;
            lastCalAttemptLel.Text = gasH2s.CalAttempt.ToString();
            lastTauLel.Value = gasH2s.LastTau;
            lastSensLel.Value = gasH2s.LastSensitivity;
        }

        private void UiFromCfgMgc() {
            // do not display the type like the spec, as it is not really needed here
            typeLabel.Visible = false;

            // -------- unit settings
            MgcUnit unit = (MgcUnit)_detector.Unit;
            userMsg.Text = unit.UserMsg;
            // The language value is used directly as the list index. A value past the combo box's
            // item count throws, which sends UiFromCfg to its defaults path.
            languageComboBox.SelectedIndex = (int)unit.Language;
            lelByVolConvert.Value = unit.LelByVolAt500Lel;
            safeCheckbox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.Safe) != 0;
            maintNoticeCheckbox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.MaintenanceNotification) != 0;
            // One checkbox stands for two bits. It is checked if either the bump or the
            // calibration IR lock is set.
            irLockCheckbox.Checked = (unit.UnitOptions & (UnitBaseMgc.UnitOptionsFlags.BumpIrLock | UnitBaseMgc.UnitOptionsFlags.CalIrLock)) != 0;
            selfTestLockCheckbox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.SelfTestLock) != 0;
            offLock.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.OffLock) != 0;
            lelByVol.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.LelByVol) != 0;
            quietCheckBox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.DebugQuiet) != 0;
            silentCheckBox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.SilentMode) != 0;

            // Shown and enabled explicitly, because the disposable filler hides this control and
            // it would otherwise stay hidden after switching models.
            lcdHasCh4Segment.Enabled = true;
            lcdHasCh4Segment.Visible = true;
            lcdHasCh4Segment.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.HasCh4Segment) != 0;

            // Shown and enabled explicitly, because the pump and disposable fillers hide and clear
            // it.
            mshaHwPresent.Enabled = true;
            mshaHwPresent.Visible = true;
            mshaHwPresent.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.MshaHwPresent) != 0;

            debugLogCheckBox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.DebugLog) != 0;
            irDebugCheckBox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.DebugEn) != 0;
            codeProtect.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.CodeProtectEn) != 0;
            killDate.Value = unit.KillDate;
            // The picker's check box shows whether a kill date exists at all. Zero seconds leaves
            // it unchecked, even though a value was still assigned above.
            killDate.Checked = unit.KillDateSecs != 0;
            // Runs after the kill date control is loaded from the detector, so the repository-side
            // kill date matches what was just read.
            SetRepKillDateToDetKillDate();
            // The battery capacity table is passed with 10 as the formatting argument. The pump
            // table below uses 5.
            battery.Text = ArrayTo2dText(unit.BatCapacity, 10);
            eventLogOffset.Value = unit.EventLogOffset;
            bumpLogOffset.Value = unit.BumpLogOffset;
            calLogOffset.Value = unit.CalLogOffset;
            dataLogOffset.Value = unit.DataLogOffset;
            dataLogOldest.Value = unit.DataLogOffsetOldest;
            dataLogLast.Value = unit.DataLogOffsetLast;
            totalAlarmTime.Value = unit.TotalAlarmDuration;
            totalRunTime.Value = unit.TotalRunTime;
            numPowerOns.Value = unit.NumPowerOns;
            numAutoOffs.Value = unit.NumBatteryShutdowns;
            numUnexpectedOffs.Value = unit.NumUnexpectedPowerCycles;
            numBumps.Value = unit.NumBumps;
            numEvents.Value = unit.NumEvents;
            numCalibrations.Value = unit.NumCalibrations;
            numIrConnects.Value = unit.NumIrConnections;
            // The activity LED period is filled from the unit for all three multi-gas variants.
            activityLedPeriod.Value = unit.activityLedPeriod;
        }

        private void UiFromCfgMgcPump() {
            // -------- unit settings
            // do not display the type like the spec, as it is not really needed here
            typeLabel.Visible = false;
            // The pump filler repeats the plain multi-gas unit fields and adds the pump test flag,
            // pump duty tables, block pressure and pump run time.
            MgcPumpUnit unit = (MgcPumpUnit)_detector.Unit;
            userMsg.Text = unit.UserMsg;
            languageComboBox.SelectedIndex = (int)unit.Language;
            lelByVolConvert.Value = unit.LelByVolAt500Lel;
            safeCheckbox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.Safe) != 0;
            maintNoticeCheckbox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.MaintenanceNotification) != 0;
            irLockCheckbox.Checked = (unit.UnitOptions & (UnitBaseMgc.UnitOptionsFlags.BumpIrLock | UnitBaseMgc.UnitOptionsFlags.CalIrLock)) != 0;
            selfTestLockCheckbox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.SelfTestLock) != 0;
            // The pump test bit comes from MgcPumpUnit's own flag set, not from UnitBaseMgc.
            pumpTestCheckBox.Checked = (unit.UnitOptions & MgcPumpUnit.UnitOptionsFlags.PumpTest) != 0;
            offLock.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.OffLock) != 0;
            lelByVol.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.LelByVol) != 0;
            lcdHasCh4Segment.Enabled = true;
            lcdHasCh4Segment.Visible = true;
            lcdHasCh4Segment.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.HasCh4Segment) != 0;

            // Hidden, disabled and unchecked, so a value shown for an earlier model does not stay
            // on screen.
            mshaHwPresent.Enabled = false;
            mshaHwPresent.Visible = false;
            mshaHwPresent.Checked = false;
            quietCheckBox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.DebugQuiet) != 0;
            silentCheckBox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.SilentMode) != 0;
            debugLogCheckBox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.DebugLog) != 0;
            irDebugCheckBox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.DebugEn) != 0;
            codeProtect.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.CodeProtectEn) != 0;
            killDate.Value = unit.KillDate;
            killDate.Checked = unit.KillDateSecs != 0;
            // Called after the kill date control is set, keeping both kill dates equal right after
            // a read.
            SetRepKillDateToDetKillDate(); // so you dont update factory settings when prev stored settings were updated
            battery.Text = ArrayTo2dText(unit.BatCapacity, 10);
            // The pump duty offsets are formatted with 5 as the second argument, against 10 for
            // battery capacity.
            pump.Text = ArrayTo2dText(unit.PumpDutyOffset, 5);
            pumpDutyCal.Value = unit.PumpDutyCal;
            pumpBlockPressureAdc.Value = unit.PumpBlockPressureAdc;
            eventLogOffset.Value = unit.EventLogOffset;
            bumpLogOffset.Value = unit.BumpLogOffset;
            calLogOffset.Value = unit.CalLogOffset;
            dataLogOffset.Value = unit.DataLogOffset;
            dataLogOldest.Value = unit.DataLogOffsetOldest;
            dataLogLast.Value = unit.DataLogOffsetLast;
            totalAlarmTime.Value = unit.TotalAlarmDuration;
            totalRunTime.Value = unit.TotalRunTime;
            // Pump run time is shown only by this filler.
            totalPumpRunTime.Value = unit.TotalPumpRunTimeS;
            numPowerOns.Value = unit.NumPowerOns;
            numAutoOffs.Value = unit.NumBatteryShutdowns;
            numUnexpectedOffs.Value = unit.NumUnexpectedPowerCycles;
            numBumps.Value = unit.NumBumps;
            numEvents.Value = unit.NumEvents;
            numCalibrations.Value = unit.NumCalibrations;
            numIrConnects.Value = unit.NumIrConnections;
            activityLedPeriod.Value = unit.activityLedPeriod;
        }

        private void UiFromCfgMgcDisposable() {
            // If the unit is not an MgcSimpleUnit, this cast throws and UiFromCfg falls back to
            // defaults.
            MgcSimpleUnit unit = (MgcSimpleUnit)_detector.Unit;

            // Shown here even though the other multi-gas fillers hide it, because this model's
            // label depends on the serial.
            typeLabel.Visible = true;
            // The length test comes first, so indexing position 2 cannot run on a short serial.
            // Example: "12P4567890" gives "MGC-S+", and "12X4567890" or a 9-character serial gives
            // "MGC-S".
            typeLabel.Text = _detector.Serial.Length >= 10 && _detector.Serial[2] == 'P' ? "MGC-S+" : "MGC-S";

            userMsg.Text = unit.UserMsg;
            languageComboBox.SelectedIndex = (int)unit.Language;
            lelByVolConvert.Value = unit.LelByVolAt500Lel;
            safeCheckbox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.Safe) != 0;
            maintNoticeCheckbox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.MaintenanceNotification) != 0;
            irLockCheckbox.Checked = (unit.UnitOptions & (UnitBaseMgc.UnitOptionsFlags.BumpIrLock | UnitBaseMgc.UnitOptionsFlags.CalIrLock)) != 0;
            selfTestLockCheckbox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.SelfTestLock) != 0;
            // The life display checkbox is filled only for this model.
            lifeDisplayCheckBox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.LifeDisplay) != 0;
            lelByVol.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.LelByVol) != 0;
            // Hidden and disabled without changing its checked state. The other multi-gas fillers
            // set it visible again.
            lcdHasCh4Segment.Enabled = false;
            lcdHasCh4Segment.Visible = false;
            // The off lock flag is read the same way as in the other multi-gas fillers.
            offLock.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.OffLock) != 0;
            mshaHwPresent.Enabled = false;
            mshaHwPresent.Visible = false;
            mshaHwPresent.Checked = false;

            quietCheckBox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.DebugQuiet) != 0;
            silentCheckBox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.SilentMode) != 0;
            debugLogCheckBox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.DebugLog) != 0;
            irDebugCheckBox.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.DebugEn) != 0;
            codeProtect.Checked = (unit.UnitOptions & UnitBaseMgc.UnitOptionsFlags.CodeProtectEn) != 0;
            killDate.Value = unit.KillDate;
            killDate.Checked = unit.KillDateSecs != 0;
            SetRepKillDateToDetKillDate();
            // The log offsets are filled the same way as in the other multi-gas fillers, but the
            // battery-shutdown and IR-connection counts are not filled here.
            eventLogOffset.Value = unit.EventLogOffset;
            bumpLogOffset.Value = unit.BumpLogOffset;
            calLogOffset.Value = unit.CalLogOffset;
            dataLogOffset.Value = unit.DataLogOffset;
            dataLogOldest.Value = unit.DataLogOffsetOldest;
            dataLogLast.Value = unit.DataLogOffsetLast;
            totalAlarmTime.Value = unit.TotalAlarmDuration;
            totalRunTime.Value = unit.TotalRunTime;
            numPowerOns.Value = unit.NumPowerOns;
            numUnexpectedOffs.Value = unit.NumUnexpectedPowerCycles;
            numBumps.Value = unit.NumBumps;
            numEvents.Value = unit.NumEvents;
            numCalibrations.Value = unit.NumCalibrations;
            // Storage, backlight, IR and maintenance LED times are shown only for this model.
            totalStorageTime.Value = unit.TotalStorageTimeS;
            totalBacklightTime.Value = unit.TotalBacklightTime;
            totalIrTime.Value = unit.TotalIrTime;
            totalMaintLedTime.Value = unit.TotalMaintLedTime;
            // The four time-in-temperature-band counters are filled only for this model.
            tempTimeMin.Value = unit.TempTimeLessThanNeg20;
            tempTimeCold.Value = unit.TempTimeNeg20to0;
            tempTimeWarm.Value = unit.TempTime0to40;
            tempTimeMax.Value = unit.TempTime40Plus;
            // The raw value is reinterpreted as a signed byte so readings below zero show
            // correctly. Example: 236 shows as -20.
            tempMin.Value = (sbyte)unit.TempMinC;
            tempMax.Value = (sbyte)unit.TempMaxC;
            // Outside factory mode, the detector's own LifeRemainS is overwritten, not just the
            // display. Example: life 100 s and battery 80 s leaves life at 80 s. This happens
            // before the life fields are read, so those controls see the clamped value.
            if (!Opt.FactoryMode) {
                // complete fix in config for mgc-d >= 0.10, this is to protect old units
                unit.LifeRemainS = Math.Min(unit.LifeRemainS, unit.BatRemainS);
            }
            // These three values are read after the clamp above.
            lifeRemainMonths.Value = unit.LifeRemainMonths;
            lifeRemainDays.Value = unit.LifeRemainDays;
            lifeRemainS.Value = unit.LifeRemainS;
            // BatRemainS is divided by 31558150 in decimal, so fractions are kept. Example:
            // 63116300 s shows as 2 and 15779075 s shows as 0.5.
            batteryRemain.Value = ((decimal)unit.BatRemainS / 31558150m);
            // Both depassivation settings are filled only by this filler.
            depassivationPeriodS.Value = unit.DepassivationPeriodS;
            depassivationDurationMs.Value = unit.DepassivationDurationMs;
            activityLedPeriod.Value = unit.activityLedPeriod;
        }

    }
}
