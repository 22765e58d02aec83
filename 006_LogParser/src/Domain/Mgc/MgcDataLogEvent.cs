/*
 * Decodes multi gas clip log events and renders them as text. Parse hands the block and index to
 * the base's ParseGeneric, casts the sensor number and event code to MGC enums, then fixes the
 * entry's length: error and firmware-change events keep 4 bytes and carry event data, and every
 * other type is cut to 2 bytes without it. ToString builds a label from sensor, event name and
 * status, and for events with data decodes the value with either a firmware bit layout or a set of
 * error-code ranges.
 */
namespace LogParser.Domain.Mgc
{
    using global::LogParser.Interfaces;

    public class MgcDataLogEvent : DataLogEventBase
    {
        public MgcEvents EventType { get; private set; }

        public MgcSensorType SensorType { get; private set; }

        /// <summary>
        /// Returns null when ParseGeneric rejects the entry, so ProductMgc.Parse passes that null
        /// on and its callers must check for it.
        /// </summary>
        public static IDataLogEvent Parse(byte[] dataBlock, int index)
        {
            MgcDataLogEvent dataLogEvent = new MgcDataLogEvent();
            if (!dataLogEvent.ParseGeneric(dataBlock, index))
            {
                return null;
            }

            // Plain casts do no range check; an unknown code becomes an unnamed enum value, which
            // EventToString turns into an empty string.
            dataLogEvent.SensorType = (MgcSensorType)dataLogEvent.SensorNum;
            dataLogEvent.EventType = (MgcEvents)dataLogEvent.EventTypeCode;

            // Types outside these three drop their event data; indexing OriginalBytes[0] and [1]
            // needs the base parse to have captured at least two bytes.
            if (dataLogEvent.EventType != MgcEvents.Error &&
                dataLogEvent.EventType != MgcEvents.FirmwareChanged &&
                dataLogEvent.EventType != MgcEvents.FirmwareChangedAlt)
            {
                dataLogEvent.HasEventData = false;

                // Truncate any event code and encoded eventDataStr to only represent the first two bytes.
                dataLogEvent.Length = 2;

                // A new two-element array replaces OriginalBytes, so the kept raw bytes agree with
                // Length 2.
                byte[] bytes = new byte[2];

                bytes[0] = dataLogEvent.OriginalBytes[0];
                bytes[1] = dataLogEvent.OriginalBytes[1];

                dataLogEvent.OriginalBytes = bytes;
            }

            // Error events keep 4 bytes with data and are marked restricted, so ToString(false)
            // hides them.
            if (dataLogEvent.EventType == MgcEvents.Error)
            {
                dataLogEvent.HasEventData = true;
                dataLogEvent.Length = 4;
                dataLogEvent.IsRestricted = true;
            }

            // Both firmware codes keep 4 bytes of data but stay visible, unlike Error.
            if (dataLogEvent.EventType == MgcEvents.FirmwareChanged ||
                dataLogEvent.EventType == MgcEvents.FirmwareChangedAlt)
            {
                dataLogEvent.HasEventData = true;
                dataLogEvent.Length = 4;
                dataLogEvent.IsRestricted = false;
            }

            return dataLogEvent;
        }

        /// <summary>
        /// Maps each event to its display text. Both firmware codes share one text, and any other
        /// value yields an empty string, leaving only the sensor prefix and status in ToString.
        /// </summary>
        public static string EventToString(MgcEvents mgcEvent)
        {
            switch (mgcEvent)
            {
                case MgcEvents.Zeroing:
                    return "Zero";
                case MgcEvents.Spanning:
                    return "Spanning";
                case MgcEvents.Aborting:
                    return "Calibration Aborted";
                case MgcEvents.SelfTesting:
                    return "Self-Test";
                case MgcEvents.BumpTesting:
                    return "Bump Test";
                case MgcEvents.TurnedOn:
                    return "Power On";
                case MgcEvents.TurnedOffByUser:
                    return "Power Off";
                case MgcEvents.TurnedOffAutomatic:
                    return "Power Off (automatic)";
                case MgcEvents.IrActivated:
                    return "IR Communication";
                case MgcEvents.Error:
                    return "Error";
                case MgcEvents.FirmwareChanged:
                    return "Firmware Changed";
                case MgcEvents.FirmwareChangedAlt:
                    return "Firmware Changed";
                case MgcEvents.TravelModeStarted:
                    return "Travel Mode Started";
                case MgcEvents.TravelModeButtonEnd:
                    return "Travel Mode Button End";
                case MgcEvents.TravelModeTimerEnd:
                    return "Travel Mode Timer End";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Splits the value into 4, 8 and 4 bits. For 0x1234 that gives 1, 0x23 = 35 and 4, so the
        /// result is " (1.35.4)"; the leading space and parentheses are part of the string.
        /// </summary>
        public static string EventNumToFirmwareRev(ushort num)
        {
            ushort revHH = (ushort)((num & 0xF000) >> 12);
            ushort revMM = (ushort)((num & 0x0FF0) >> 4);
            ushort revLL = (ushort)(num & 0x0F);

            // When the middle field is 0, 16 is added to the low field: 0x2005 gives 2, 0 and 5 +
            // 16, so " (2.0.21)".
            if (revMM == 0)
            {
                revLL += 16;
            }

            return string.Format(" ({0}.{1}.{2})", revHH, revMM, revLL);
        }

        /// <summary>
        /// Splits the value into 3, 6 and 7 bits instead. For 0x4A85 the top bits 010 give 2,
        /// (0x4A85 &amp; 0x1F80) &gt;&gt; 7 = 0x0A80 &gt;&gt; 7 = 21, and the low bits give 5, so
        /// the result is " 2.21.5", with a leading space but no parentheses.
        /// </summary>
        public static string EventNumToFirmwareRevAlt(ushort num)
        {
            ushort revHH = (ushort)((num & 0xE000) >> 13);
            ushort revMM = (ushort)((num & 0x1F80) >> 7);
            ushort revLL = (ushort)(num & 0x7F);

            return string.Format(" {0}.{1}.{2}", revHH, revMM, revLL);
        }

        /// <summary>
        /// The parameterless form always includes restricted events.
        /// </summary>
        public override string ToString()
        {
            return this.ToString(true);
        }

        public override string ToString(bool showRestricted)
        {
            // Restricted events, which Parse sets for Error, yield an empty string when
            // showRestricted is false.
            if (this.IsRestricted && !showRestricted)
            {
                return string.Empty;
            }

            // Device events get no sensor prefix, and a Device bump test is called Beeper Test.
            // Other sensors are prefixed with the enum name, so a CO zeroing event reads "CO
            // Zero".
            string s = (this.SensorType == MgcSensorType.Device && this.EventType == MgcEvents.BumpTesting)
                           ? "Beeper Test"
                           : ((this.SensorType == MgcSensorType.Device) ? "" : this.SensorType.ToString() + " ") +
                             EventToString(this.EventType);

            // The status text is appended only when EnumStrings returns a non-empty one.
            string status = EnumStrings.ToString(this.EventStatus);
            if (!string.IsNullOrEmpty(status))
            {
                s = s + " " + status;
            }

            // Events without data end here; Parse leaves HasEventData false for every type except
            // Error and the two firmware codes.
            if (!this.HasEventData)
            {
                return s;
            }

            string eventDataStr = string.Empty;
            if (this.EventType == MgcEvents.FirmwareChanged)
            {
                eventDataStr = EventNumToFirmwareRev(this.EventData);
            }
            else if (this.EventType == MgcEvents.FirmwareChangedAlt)
            {
                eventDataStr = EventNumToFirmwareRevAlt(this.EventData);
            }
            else
            {
                // For Error events, the label and status built above are discarded and replaced by
                // "Event:". The value is then read in three ranges: 61000 and up, 32768 to 60999,
                // and below 32768.
                if (this.EventType == MgcEvents.Error)
                {
                    s = "Event:";

                    int val = this.EventData;
                    // isH2S is set for both H2S and CO, and it only changes the text for code 5.
                    bool isH2S = false;
                    // From 61000 up, the thousands select a sensor (64000 H2S, 63000 CO, 62000 O2,
                    // 61000 LEL) and the remainder is the code looked up below. For 63005 the
                    // prefix is "CO " and the remainder is 5 with isH2S set, so the text is "CO
                    // Self test Zero High FAIL".
                    if (val >= 61000)
                    {
                        if (val >= 64000)
                        {
                            eventDataStr = "H2S ";
                            val -= 64000;
                            isH2S = true;
                        }
                        else if (val >= 63000)
                        {
                            eventDataStr = "CO ";
                            val -= 63000;
                            isH2S = true;
                        }
                        else if (val >= 62000)
                        {
                            eventDataStr = "O2 ";
                            val -= 62000;
                        }
                        else if (val >= 61000)
                        {
                            eventDataStr = "LEL ";
                            val -= 61000;
                        }

                        switch (val)
                        {
                            case 0:
                                eventDataStr += "OK";
                                break;
                            case 1:
                                eventDataStr += "Self test OK";
                                break;
                            case 2:
                                eventDataStr += "Self test Deferred";
                                break;
                            case 3:
                                eventDataStr += "Self test Zero Low FAIL";
                                break;
                            case 4:
                                eventDataStr += "Self test Pulse FAIL";
                                break;
                            case 5:
                                eventDataStr += isH2S ? "Self test Zero High FAIL" : "Self test FAIL";
                                break;
                            case 6:
                                eventDataStr += "Self test caused ERROR";
                                break;
                            case 7:
                                eventDataStr += "Self test Deferred too many times";
                                break;
                            case 8:
                                eventDataStr += "Self test OTHER";
                                break;
                            case 9:
                                eventDataStr += "Pellistor detected";
                                break;
                            case 10:
                                eventDataStr += "MEMS Pellistor detected";
                                break;
                            case 20:
                                eventDataStr += "Cal Attempt OK";
                                break;
                            case 21:
                                eventDataStr += "Cal Attempt UNCALIBRATED";
                                break;
                            case 22:
                                eventDataStr += "Cal Attempt Zero FAIL";
                                break;
                            case 23:
                                eventDataStr += "Cal Attempt Weak FAIL";
                                break;
                            case 24:
                                eventDataStr += "Cal Attempt Strong FAIL";
                                break;
                            case 25:
                                eventDataStr += "Cal Attempt Slow FAIL";
                                break;
                            case 26:
                                eventDataStr += "Cal Attempt Unstable FAIL";
                                break;
                            case 27:
                                eventDataStr += "Cal Attempt Digital FAIL";
                                break;
                            case 28:
                                eventDataStr += "Cal Attempt other FAIL";
                                break;
                            case 29:
                                eventDataStr += "Cal Attempt Gas not detected";
                                break;
                            case 30:
                                eventDataStr += "Cal Attempt Gas dropped out";
                                break;
                            case 31:
                                eventDataStr += "MIPEX, Status Tx";
                                break;
                            case 32:
                                eventDataStr += "MIPEX, Status OK";
                                break;
                            case 33:
                                eventDataStr += "MIPEX, Zero Qued";
                                break;
                            case 34:
                                eventDataStr += "MIPEX, Zero Tx";
                                break;
                            case 35:
                                eventDataStr += "MIPEX, Zero OK";
                                break;
                            case 36:
                                eventDataStr += "MIPEX, Cal. Tx";
                                break;
                            case 37:
                                eventDataStr += "MIPEX, Cal. OK";
                                break;
                            case 38:
                                eventDataStr += "MIPEX, Timed Out FAIL";
                                break;
                            default:
                                // Unlisted remainders keep the sensor prefix and append a dash and
                                // the number, so 62050 gives "O2 -50".
                                eventDataStr = eventDataStr + "-" + val.ToString();
                                break;
                        }
                    }
                    else if (val >= 32768)
                    {
                        // From 32768 to 60999 the top bit is set, the low byte is the measured
                        // value, and bits 8 to 14 pick what it measures. For 0x8A19 (35353),
                        // whichSense is 0x8A & 0x7F = 10 and low is 25, giving "H2S Cal.
                        // Sensitivity:25XnA/ppm ...".
                        byte low = (byte)(this.EventData & 0x00FF);
                        // lowSigned sign-extends the byte through a short: 0xF6 becomes -10, so
                        // the stability cases report -1 ppm.
                        double lowSigned = (low > 0x7F) ? (short)(low | 0xFF00) : low;
                        double lowUnsigned = low;

                        ushort whichSense = (ushort)((ushort)(this.EventData >> 8) & 0x007F);

                        switch (whichSense)
                        {
                            case 0:
                                eventDataStr = "H2S ST MIN:" + (lowUnsigned / 100) + "V";
                                break;
                            case 1:
                                eventDataStr = "CO ST MIN:" + (lowUnsigned / 100) + "V";
                                break;
                            case 2:
                                eventDataStr = "H2S ST Recovery T:" + low + "ms";
                                break;
                            case 3:
                                eventDataStr = "CO ST Recovery T:" + low + "ms";
                                break;
                            case 4:
                                eventDataStr = "H2S Cal. Tau:" + low;
                                break;
                            case 5:
                                eventDataStr = "CO Cal. Tau:" + low;
                                break;
                            case 6:
                                eventDataStr = "O2 Cal. Tau:" + low;
                                break;
                            case 7:
                                eventDataStr = "LEL Cal. Tau:" + low;
                                break;
                            case 8:
                                eventDataStr = "H2S Cal. Stability:" + (lowSigned / 10) + "ppm";
                                break;
                            case 9:
                                eventDataStr = "CO Cal. Stability:" + (lowSigned / 10) + "ppm";
                                break;
                            case 10:
                                eventDataStr = "H2S Cal. Sensitivity:" + (lowUnsigned) + "XnA/ppm (lim. res., X is any #)";
                                break;
                            case 11:
                                eventDataStr = "CO Cal. Sensitivity:" + (lowUnsigned) + "nA/ppm";
                                break;
                            case 12:
                                eventDataStr = "Tau Buffer t of gas:" + low;
                                break;
                            case 13:
                                eventDataStr = "Tau final:" + low;
                                break;
                            case 14:
                            case 15:
                                // Scales the byte at 5 mV per count; low 100 gives 0.5 V, which
                                // falls inside the 0.4 to 0.6 V OK band.
                                lowUnsigned = (lowUnsigned * 5 / 1000);

                                eventDataStr = (whichSense == 14) ? "H2S" : "CO";
                                eventDataStr += " ST Base:" + lowUnsigned + "V";
                                eventDataStr += ((lowUnsigned >= 0.4) && (lowUnsigned <= 0.6)) ? "( OK )" : "( FAIL )";
                                break;
                            case 16:
                            case 17:
                                eventDataStr = (whichSense == 16) ? "H2S" : "CO";
                                eventDataStr += " ST Pulse Response:" + low;
                                // Values below 223 are marked OK, and the bracket then adds
                                // detail. 255 means above the base voltage, values under 128 give
                                // a time of 128 - low ms, and higher values give a linearly
                                // interpolated voltage.
                                eventDataStr += (low < 223) ? "( OK )" : "( FAIL )";
                                if (low == 255)
                                {
                                    eventDataStr += "[>baseV]";
                                }
                                else if (low < 128)
                                {
                                    eventDataStr += "[" + (128 - low) + "ms]";
                                }
                                else if (low <= 223)
                                {
                                    // Maps 128 to 223 onto 0 to 0.325 V: low 200 gives 72 / 95 *
                                    // 0.325 = 0.246.
                                    eventDataStr += "[min.~" + (System.Math.Round((lowUnsigned - 128.0) / (223 - 128) * (0.325 - 0), 3)) + "V]";
                                }
                                else
                                {
                                    // Maps 223 to 255 onto 0.325 to 0.5 V: low 240 gives 0.325 +
                                    // 17 / 32 * 0.175 = 0.418.
                                    eventDataStr += "[min.~" + (System.Math.Round(0.325 + ((lowUnsigned - 223.0) / (255 - 223) * (0.500 - 0.325)), 3)) + "V]";
                                }

                                break;
                            case 18:
                                // eventDataStr is still empty here, so this text starts with a
                                // space. The byte is scaled as low * 3 / 256, so 128 gives 1.5 V.
                                eventDataStr += " ST LEL Test:" + System.Math.Round((lowUnsigned * 3) / 256, 3) + "V";
                                break;
                            default:
                                // The LogType shown is the whole high byte with the top bit
                                // included, so an unlisted whichSense of 20 appears as
                                // LogType:148.
                                eventDataStr += "LogType:" + ((ushort)(this.EventData >> 8 & 0x00FF)).ToString() +
                                                " value:" + low;
                                break;
                        }
                    }
                    else
                    {
                        // Below 32768, the values 0 to 9 are fixed device conditions.
                        switch (val)
                        {
                            case 0:
                                eventDataStr += "OK";
                                break;
                            case 1:
                                eventDataStr += "Config Memory Corrupt ERROR";
                                break;
                            case 2:
                                eventDataStr += "eventDataStr Memory Corrupt ERROR";
                                break;
                            case 3:
                                eventDataStr += "Prog Memory Corrupt ERROR";
                                break;
                            case 4:
                                eventDataStr += "NA ERROR";
                                break;
                            case 5:
                                eventDataStr += "Bad Battery ERROR";
                                break;
                            case 6:
                                eventDataStr += "Bad Sensor ERROR";
                                break;
                            case 7:
                                eventDataStr += "Prog CRC ERROR";
                                break;
                            case 8:
                                eventDataStr += "Mem CRC ERROR";
                                break;
                            case 9:
                                eventDataStr += "Self Test Kick";
                                break;
                            default:
                                // Other values are shown as an offset from 26000, clamped to
                                // -1000..6000 and divided by 10 as ppm. For example, 26150 gives
                                // "#26150[150](15ppm)", while 10 clamps to give
                                // "#10[-1000](-100ppm)".
                                double kickbackDbl = val - 26000;
                                if (kickbackDbl < -1000)
                                {
                                    kickbackDbl = -1000;
                                }
                                else if (kickbackDbl > 6000)
                                {
                                    kickbackDbl = 6000;
                                }

                                eventDataStr += "#" + val + "[" + kickbackDbl + "](" + (kickbackDbl / 10) + "ppm)";
                                break;
                        }
                    }
                }
                else
                {
                    // Any other type that has event data gets a generic label with the raw value
                    // after a dash.
                    s = "Undefined Event:";
                    eventDataStr = "-" + this.EventData;
                }
            }

            // The label and the decoded text are joined with one space, so the firmware strings,
            // which already start with a space, end up after two.
            s = s + " " + eventDataStr;

            return s;
        }
    }
}
