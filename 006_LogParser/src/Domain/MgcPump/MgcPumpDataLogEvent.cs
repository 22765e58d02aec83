/*
 * Turns raw pump-series log bytes into data log events and renders them as text. Parse runs the
 * base class's generic parse, converts the sensor and event codes to enums, and then fixes the
 * event's length and data flag. Error and firmware-change events stay 4 bytes with event data;
 * every other event is cut to 2 bytes. ToString builds a label from sensor and event type, adds
 * the status text, and then decodes EventData. It reads firmware revisions in one of two bit
 * layouts, and reads Error values by numeric range. Parse marks Error events as restricted, and
 * ToString(false) hides them.
 */
using System;

using LogParser.Domain.Mgc;
using LogParser.Interfaces;

namespace LogParser.Domain.MgcPump
{
    /// <summary>
    /// A data log event - can be a container for an event with data, or just an event.
    /// </summary>
    public class MgcPumpDataLogEvent : DataLogEventBase
    {
        /// <summary>
        /// Gets the event type of a MGC data log event.
        /// </summary>
        public MgcEvents EventType { get; private set; }

        /// <summary>
        /// Gets the sensor type of a MGC data log event.
        /// </summary>
        public MgcPumpSensorType SensorType { get; private set; }

        /// <summary>
        /// Parses a data log event from an array of byte data starting at a particular index.
        /// </summary>
        /// <param name="dataBlock">The array of bytes of which we will parse the event data.</param>
        /// <param name="index">The index of the data block at which to start parsing.</param>
        /// <returns>A parsed instance of a data log event object.</returns>
        public static IDataLogEvent Parse(byte[] dataBlock, int index)
        {
            // attempt a generic parse of the log event
            var log = new MgcPumpDataLogEvent();
            // ParseGeneric fills the base fields (SensorNum, EventTypeCode, OriginalBytes,
            // EventData and so on) that the rest of this method reads.
            if (!log.ParseGeneric(dataBlock, index))
            {
                // A failed generic parse gives null rather than an exception, so
                // ProductMgcPump.Parse also hands null to its callers.
                return null;
            }

            // set some variables / current size
            log.SensorType = (MgcPumpSensorType)log.SensorNum;
            // The code is cast without range checks, so an unlisted byte becomes an unnamed enum
            // value and falls to the default text paths in ToString.
            log.EventType = (MgcEvents)log.EventTypeCode;

            // with the exception of 3 event codes, we'll be 2 bytes in length
            // for the others, we need to reset the length and original bytes to 2 (if they're longer)
            if ((log.EventType != MgcEvents.Error) &&
                (log.EventType != MgcEvents.FirmwareChanged) && (log.EventType != MgcEvents.FirmwareChangedAlt))
            {
                // Every event that is not an Error or firmware change is reported without data,
                // even if the generic parse read more bytes.
                log.HasEventData = false;
                // Length and OriginalBytes are set together so the two sizes match.
                log.Length = 2;
                // This copy requires OriginalBytes to hold at least two bytes; a shorter array
                // would throw IndexOutOfRangeException here.
                var tempBytes = new byte[2];
                tempBytes[0] = log.OriginalBytes[0];
                tempBytes[1] = log.OriginalBytes[1];
                log.OriginalBytes = tempBytes;
            }

            // These three blocks together cover every event type, so each parsed event has
            // HasEventData and Length set explicitly.
            if (log.EventType == MgcEvents.Error)
            {
                // Error events keep two data bytes, giving 4 in total.
                log.HasEventData = true;
                log.Length = 4;
                // Restricted events give an empty string from ToString(false).
                log.IsRestricted = true;
            }

            // Both firmware layouts use the same 4-byte size; they differ only in how ToString
            // unpacks EventData.
            if ((log.EventType == MgcEvents.FirmwareChanged) || (log.EventType == MgcEvents.FirmwareChangedAlt))
            {
                log.HasEventData = true;
                log.Length = 4;
                // This is set explicitly because firmware events must stay visible when restricted
                // events are hidden.
                log.IsRestricted = false;
            }

            // Any value that is not null has Length set to 2 or 4 by the branches above.
            return log;
        }

        /// <summary>
        /// Converts an event number (specifically the version change event) to a version number string.
        /// Useful for parsing new and earlier firmware versions.
        /// </summary>
        /// <param name="num">The event number with the version information.</param>
        /// <returns>A version number string.</returns>
        public static string EventNumToFirmwareRev(ushort num)
        {
            // The layout is a 4-bit major, 8-bit minor and 4-bit patch. For example, 0x1234 gives
            // major 1, minor 0x23 = 35 and patch 4.
            ushort major = (ushort)((num & 0xF000) >> 12);
            ushort minor = (ushort)((num & 0xFF0) >> 4);
            ushort patch = (ushort)(num & 0xF);

            // The text begins with a space, so 0x1234 becomes " 1.35.4".
            return string.Format(" " + major + "." + minor + "." + patch);
        }

        /// <summary>
        /// Converts an event number (specifically the version change event) to a version number string.
        /// Useful for parsing earlier firmware versions.
        /// </summary>
        /// <param name="num">The event number with the version information.</param>
        /// <returns>A version number string.</returns>
        public static string EventNumToFirmwareRevAlt(ushort num)
        {
            // The older layout is a 3-bit major, 6-bit minor and 7-bit patch. For example, 0x2085
            // gives major 1, minor 1 and patch 5, which is " 1.1.5".
            ushort major = (ushort)((num & 0xE000) >> 13);
            ushort minor = (ushort)((num & 0x1f80) >> 7);
            ushort patch = (ushort)(num & 0x7f);

            return string.Format(" " + major + "." + minor + "." + patch);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            // The plain ToString shows restricted events too.
            return ToString(true);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <param name="showRestricted">
        /// Whether or not log events that are considered "restricted" should be returned in the string.
        /// Return an empty string when restricted events are hidden.
        /// </param>
        public override string ToString(bool showRestricted)
        {
            // restricted logs are: 'Error'
            if (this.IsRestricted && !showRestricted)
            {
                // Hidden events become an empty string, so callers can skip blank lines.
                return string.Empty;
            }

            string output;

            // The order of these checks matters. The two special pairs must come before the
            // general Device branch, or they would fall into it.
            if ((this.SensorType == MgcPumpSensorType.Device) && (this.EventType == MgcEvents.BumpTesting))
            {
                output = "Beeper Test";
            }
            else if ((this.SensorType == MgcPumpSensorType.Pump) && (this.EventType == MgcEvents.SelfTesting))
            {
                output = "Pump Test";
            }
            else if (this.SensorType == MgcPumpSensorType.Device)
            {
                // Device events use the shared MGC event text with no sensor prefix.
                output = MgcDataLogEvent.EventToString(this.EventType);
            }
            else
            {
                // For other sensors the enum name comes first, for example "LEL " followed by the
                // event text.
                output = this.SensorType + " " + MgcDataLogEvent.EventToString(this.EventType);
            }

            // The status text is added only when EnumStrings gives a non-empty string, so no stray
            // trailing space appears.
            var extra = EnumStrings.ToString(this.EventStatus);
            if (!string.IsNullOrEmpty(extra))
            {
                output = output + " " + extra;
            }

            // After Parse, only Error and firmware-change events have HasEventData set, so the
            // branches below decode just those.
            if (this.HasEventData)
            {
                string evString = string.Empty;

                if (this.EventType == MgcEvents.FirmwareChanged)
                {
                    evString = EventNumToFirmwareRev(this.EventData);
                }
                else if (this.EventType == MgcEvents.FirmwareChangedAlt)
                {
                    evString = EventNumToFirmwareRevAlt(this.EventData);
                }
                else
                {
                    if (this.EventType == MgcEvents.Error)
                    {
                        // For Error events this replaces the label and status text built above, so
                        // the result starts with "Event:".
                        output = "Event:";

                        // EventData is copied into a signed int so the offsets subtracted below
                        // cannot wrap.
                        int evVal = this.EventData; // 10-digit MIPEX event value
                        bool uniqueGas = false;

                        // The ranges are tested from highest to lowest. Values from 61000 up carry
                        // a gas prefix plus a code, values from 32768 pack a type byte and a value
                        // byte, and lower values are general codes.
                        if (evVal >= 61000) // 5-digit MIPEX event value
                        {
                            // For example, 63022 matches the CO band, the remainder 22 picks "Cal
                            // Attempt Zero FAIL", and the result is "Event: CO Cal Attempt Zero
                            // FAIL".
                            if (evVal >= 64000)
                            {
                                evString += "H2S ";
                                evVal -= 64000;
                                // uniqueGas is set only for H2S and CO, and it changes only the
                                // code 5 text.
                                uniqueGas = true;
                            }
                            else if (evVal >= 63000)
                            {
                                evString += "CO ";
                                evVal -= 63000;
                                uniqueGas = true;
                            }
                            else if (evVal >= 62000)
                            {
                                evString += "O2 ";
                                evVal -= 62000;
                            }
                            else if (evVal >= 61000)
                            {
                                // LEL uses the lowest band, so its remainder is evVal minus 61000.
                                evString += "LEL ";
                                evVal -= 61000;
                            }

                            // The remainder is looked up directly. Codes 11 to 19 have no entry
                            // here and reach the default.
                            switch (evVal)
                            {
                                case 0: // ALARM_ERR_MEM_SIZE_ERROR
                                    evString += "OK";
                                    break;

                                case 1: // ALARM_ERR_TEST_OK_LOW
                                    evString += "Self test OK";
                                    break;

                                case 2: // ALARM_ERR_TEST_DEFFERED
                                    evString += "Self test Deferred";
                                    break;

                                case 3: // ALARM_ERR_TEST_ZERO_LOW_FAIL
                                    evString += "Self test Zero Low FAIL";
                                    break;

                                case 4: // ALARM_ERR_TEST_PULSE_FAIL
                                    evString += "Self test Pulse FAIL";
                                    break;

                                case 5: // ALARM_ERR_TEST_HIGH_FAIL
                                    evString += uniqueGas ? "Self test Zero High FAIL" : "Self test FAIL";
                                    break;

                                case 6: // ALARM_ERR_TEST_OTHER_ERROR
                                    evString += "Self test caused ERROR";
                                    break;

                                case 7: // ALARM_ERR_TEST_TOO_MANY_DEFFERED_COUNT
                                    evString += "Self test Deferred too many times";
                                    break;

                                case 8: // ALARM_ERR_TEST_OTHER
                                    evString += "Self test OTHER";
                                    break;

                                case 9: // ALARM_ERR_PELLISTOR_DETECTED
                                    evString += "Pellistor detected";
                                    break;

                                case 10: // ALARM_ERR_MEMS_PELLISTOR_DETECTED
                                    evString += "MEMS Pellistor detected";
                                    break;

                                case 20: // ALARM_ERR_CAL_OK
                                    evString += "Cal Attempt OK";
                                    break;

                                case 21: // ALARM_ERR_CAL_NOT_CALIBRATED
                                    evString += "Cal Attempt UNCALIBRATED";
                                    break;

                                case 22: // ALARM_ERR_CAL_ZERO_FAIL
                                    evString += "Cal Attempt Zero FAIL";
                                    break;

                                case 23: // ALARM_ERR_CAL_WEAK_CAL_FAIL
                                    evString += "Cal Attempt Weak FAIL";
                                    break;

                                case 24: // ALARM_ERR_CAL_STRONG_CAL_FAIL
                                    evString += "Cal Attempt Strong FAIL";
                                    break;

                                case 25: // ALARM_ERR_CAL_SLOW_CAL_FAIL
                                    evString += "Cal Attempt Slow FAIL";
                                    break;

                                case 26: // ALARM_ERR_CAL_NOT_STABLE_FAIL
                                    evString += "Cal Attempt Unstable FAIL";
                                    break;

                                case 27: // ALARM_ERR_CAL_DIGITAL_FAIL
                                    evString += "Cal Attempt Digital FAIL";
                                    break;

                                case 28: // ALARM_ERR_CAL_OTHER_FAIL
                                    evString += "Cal Attempt other FAIL";
                                    break;

                                case 29: // ALARM_ERR_CAL_GAS_NOT_DETECTED
                                    evString += "Cal Attempt Gas not detected";
                                    break;

                                case 30: // ALARM_ERR_CAL_GAS_DROPPED_OUT
                                    evString += "Cal Attempt Gas dropped out";
                                    break;
                                case 31: //17137 ALARM_ERR_MIPEX_RECV_STATUS_TX
                                    evString += "MIPEX, Status Tx";
                                    break;
                                case 32: //17238 ALARM_ERR_MIPEX_RECV_STATUS_OK
                                    evString += "MIPEX, Status OK";
                                    break;
                                case 33: //18106 ALARM_ERR_MIPEX_RECV_ZERO_QUED
                                    evString += "MIPEX, Zero Qued";
                                    break;
                                case 34: //18203 ALARM_ERR_MIPEX_RECV_ZERO_TX
                                    evString += "MIPEX, Zero Tx";
                                    break;
                                case 35: //18305 ALARM_ERR_MIPEX_RECV_ZERO_OK
                                    evString += "MIPEX, Zero OK";
                                    break;
                                case 36: //19185 ALARM_ERR_MIPEX_RECV_CAL_TX
                                    evString += "MIPEX, Cal. Tx";
                                    break;
                                case 37: //19388 ALARM_ERR_MIPEX_RECV_CAL_OK
                                    evString += "MIPEX, Cal. OK";
                                    break;
                                case 38: // ALARM_ERR_MIPEX_TIMED_OUT
                                    evString += "MIPEX, Timed Out FAIL";
                                    break;
                                default:
                                    // Unknown remainders keep the gas prefix and add a dash, so
                                    // 64050 gives "H2S -50".
                                    evString = evString + "-" + evVal.ToString();
                                    break;
                            } // switch (evVal)
                        }
                        else if (evVal >= 32768)
                        {
                            // In this band, bit 15 marks the packed form, bits 8 to 14 select the
                            // type and the low byte holds the value.
                            ushort lsb = (ushort)(this.EventData & 0xff);
                            // The value byte is sign-extended, so 0xF6 (246) reads as -10. The
                            // stability cases below use this signed value and would show -1ppm for
                            // it.
                            double sLSB = (lsb > 127) ? (short)(lsb | 0xff00) : (short)lsb;
                            // The unsigned form is used for the voltage, sensitivity and pulse
                            // cases.
                            double dLSB = lsb;

                            // Masking with 0x7F drops the band bit. For example, 0x8164 gives type
                            // 1 and value 100, which reads "CO ST MIN:1V".
                            ushort msb = (ushort)((this.EventData >> 8) & 0x7f);
                            switch (msb)
                            {
                                case 0: //17649 ALARM_ERR_MIPEX_RECV_H2S_STANDARD_MIN_DATA
                                    // Volts are hundredths, so a value byte of 100 shows as 1V.
                                    evString = "H2S ST MIN:" + ((dLSB / 100.0) + "V");
                                    break;
                                case 1: //17974 ALARM_ERR_MIPEX_RECV_CO_STANDARD_MIN_DATA
                                    evString = "CO ST MIN:" + ((dLSB / 100.0) + "V");
                                    break;
                                case 2: //18523 ALARM_ERR_MIPEX_RECV_H2S_STANDARD_RECOVERY_DATA
                                    // The raw byte is shown as milliseconds without scaling.
                                    evString = "H2S ST Recovery T:" + lsb + "ms";
                                    break;
                                case 3: //18800 ALARM_ERR_MIPEX_RECV_CO_STANDARD_RECOVERY_DATA
                                    evString = "CO ST Recovery T:" + lsb + "ms";
                                    break;
                                case 4: //18834 ALARM_ERR_MIPEX_RECV_TAU_H2S_CAL
                                    evString = "H2S Cal. Tau:" + lsb;
                                    break;
                                case 5: //19151 ALARM_ERR_MIPEX_RECV_TAU_CO_CAL
                                    evString = "CO Cal. Tau:" + lsb;
                                    break;
                                case 6: //19588 ALARM_ERR_MIPEX_RECV_TAU_O2_CAL
                                    evString = "O2 Cal. Tau:" + lsb;
                                    break;
                                case 7: //19281 ALARM_ERR_MIPEX_RECV_TAU_LEL_CAL
                                    evString = "LEL Cal. Tau:" + lsb;
                                    break;
                                case 8: //18600 ALARM_ERR_MIPEX_RECV_STABILITY_H2S_CAL
                                    // The signed byte is read as tenths of a ppm.
                                    evString = "H2S Cal. Stability:" + (sLSB / 10.0) + "ppm";
                                    break;
                                case 9: //18900 ALARM_ERR_MIPEX_RECV_STABILITY_CO_CAL
                                    evString = "CO Cal. Stability:" + (sLSB / 10.0) + "ppm";
                                    break;
                                case 10: //18305 ALARM_ERR_MIPEX_RECV_ALARM_H2S_LIM_RES 
                                    evString = "H2S Cal. Sensitivity:" + dLSB + "XnA/ppm (lim. res., X is any #)";
                                    break;
                                case 11: //17645 ALARM_ERR_MIPEX_RECV_ALARM_CO_SENSITIVITY
                                    evString = "CO Cal. Sensitivity:" + dLSB + "nA/ppm";
                                    break;
                                //Binary Log Notation:  | 1000 1101 0000 0001 | | 0000 0000 0000 0000 | <= ALARM_ERR_MIPEX_RECV_BUFF_TAU 
                                case 12: //18740 ALARM_ERR_MIPEX_RECV_BUFF_TAU
                                    evString = "Tau Buffer t of gas:" + lsb;
                                    break;
                                case 13: //20142 ALARM_ERR_MIPEX_RECV_TAU_FINAL
                                    evString = "Tau final:" + lsb;
                                    break;
                                case 14: //17058 ALARM_ERR_MIPEX_RECV_STANDARD_H2S
                                case 15: //17051 ALARM_ERR_MIPEX_RECV_STANDARD_CO
                                    // Each count is 5 mV, so the 0.4 to 0.6 V window that passes
                                    // covers value bytes of about 80 to 120. For example, 25 gives
                                    // 0.125V and FAIL.
                                    dLSB = dLSB * (5.0 / 1000.0);
                                    evString = (msb == 14) ? "H2S" : "CO";
                                    evString += (" ST Base:" + (dLSB + "V"));
                                    evString += ((dLSB >= 0.4) && (dLSB <= 0.6)) ? "( OK )" : "( FAIL )";
                                    break;
                                //Binary Log Notation:  | 1000 1101 0101 1101 | | 0000 0000 0001 1111 | <= ALARM_ERR_MIPEX_RECV_STANDARD_PULSE_CO
                                case 16: //17646 ALARM_ERR_MIPEX_RECV_STANDARD_PULSE_H2S
                                case 17: //17638 ALARM_ERR_MIPEX_RECV_STANDARD_PULSE_CO
                                    evString = (msb == 16) ? "H2S" : "CO";
                                    evString += " ST Pulse Response:" + lsb;
                                    // The pass mark and the bracket use different bounds. A byte
                                    // of 223 reads FAIL, but its bracket still comes from the
                                    // lower band as 0.325V.
                                    evString += (lsb < 223) ? "(OK)" : "(FAIL)";
                                    if (lsb == 255)
                                    {
                                        evString += "[>baseV]";
                                    }
                                    else if (lsb < 128)
                                    {
                                        // Values below 128 are a time. For example, 100 gives
                                        // "[28ms]".
                                        evString += "[" + (128 - lsb) + "ms]";
                                    }
                                    else if (lsb <= 223)
                                    {
                                        // Bytes 128 to 223 map linearly onto 0 to 0.325 V. For
                                        // example, 175 gives (47/95)*0.325, which rounds to 0.161.
                                        evString += "[min.~" + Math.Round((((dLSB - 128) / (223 - 128)) * 0.325), 3) + "V]";
                                    }
                                    else
                                    {
                                        // Bytes 224 to 254 map onto 0.325 to 0.5 V. For example,
                                        // 240 gives 0.325 + (17/32)*0.175, which rounds to 0.418.
                                        evString += "[min.~" + Math.Round((0.325 + ((dLSB - 223) / (255 - 223)) * (0.5 - 0.325)), 3) + "V]";
                                    }

                                    break;

                                case 18: //18230 ALARM_ERR_MIPEX_RECV_STANDARD_PULSE_LEL
                                    // This scales the byte to a 3 V range, so 128 shows as 1.5V.
                                    // The text starts with a space, which the separator on the
                                    // join adds to.
                                    evString = " ST LEL Test:" + Math.Round(((dLSB * 3) / 256), 3) + "V";
                                    break;

                                default:
                                    // Unlisted types print the full high byte, including bit 15.
                                    // For example, 0x9405 prints "LogType:148 value:5".
                                    evString = "LogType:" + (this.EventData >> 8 & 0xff) + " value:" + lsb;
                                    break;
                            } // switch (MSB): last 7 bits of MSB
                        }
                        else // all "other" kinds of events/errors here, the 'general' type
                        {
                            // Only values below 32768 reach this point; codes 0 to 9 have fixed
                            // text.
                            switch (evVal) // the integer representation of self-test values
                            {
                                case 0: // ALARM_ERR_OK
                                    evString += "OK";
                                    break;

                                case 1: // ALARM_ERR_CONFIG_MEMORY_CORRUPT
                                    evString += "Config Memory Corrupt ERROR";
                                    break;

                                case 2: // ALARM_ERR_EVENT_MEMORY_CORRUPT
                                    evString += "eventDataStr Memory Corrupt ERROR";
                                    break;

                                case 3: // ALARM_ERR_PROG_MEMORY_CORRUPT
                                    evString += "Prog Memory Corrupt ERROR";
                                    break;

                                case 4: // ALARM_ERR_GD_CORRUPT
                                    evString += "NA ERROR";
                                    break;

                                case 5: // ALARM_ERR_LOW_BATTERY
                                    evString += "Bad Battery ERROR";
                                    break;

                                case 6: // ALARM_ERR_BAD_SENSOR
                                    evString += "Bad Sensor ERROR";
                                    break;

                                case 7: // ALARM_ERR_PROG_CRC
                                    evString += "Prog CRC ERROR";
                                    break;

                                case 8: // ALARM_ERR_MEM_CRC
                                    evString += "Mem CRC ERROR";
                                    break;

                                case 9: // ALARM_ERR_SELF_TEST
                                    evString += "Self Test Kick";
                                    break;

                                default:
                                    // Other values are read as a level offset by 26000 and clamped
                                    // to between -1000 and 6000. For example, 26250 gives
                                    // "#26250[250](25ppm)".
                                    double ivalNotCorrected = evVal - 26000; // level output of the sensor at elevated resolution (was 'intvalue')

                                    if (ivalNotCorrected < -1000)
                                    {
                                        // Values well below the offset, such as 100, clamp to
                                        // -1000 and show "-100ppm".
                                        ivalNotCorrected = -1000;
                                    }
                                    else if (ivalNotCorrected > 6000)
                                    {
                                        ivalNotCorrected = 6000;
                                    }

                                    evString += "#" + evVal
                                                    + "[" + ivalNotCorrected + "](" + (ivalNotCorrected / 10.0) + "ppm)";
                                    break;
                            } // switch (intvalue)
                        }
                    }
                    else
                    {
                        // Any other event type that carries data gets a generic label and its raw
                        // value.
                        output = "Undefined Event:";
                        // Debug.Assert only takes effect in debug builds; release builds go on and
                        // format the value.
                        System.Diagnostics.Debug.Assert(this.EventType != MgcEvents.Unknown, "unknown event");

                        evString = "-" + this.EventData;
                    }
                }

                // Firmware strings already begin with a space, so two spaces come before the
                // version there.
                output = output + " " + evString;
            }

            // For events without data, the result is just the label plus any status text.
            return output;
        }
    }
}
