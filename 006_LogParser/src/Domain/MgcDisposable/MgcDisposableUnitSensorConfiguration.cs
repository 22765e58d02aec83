/*
 * Describes the device slot of the disposable model: nine bit flags and a language setting come
 * from a four-byte options block, and one remaining-life reading comes from a three-byte reading
 * block. Both parse methods reject any other length with ArgumentException. They then hand a fresh
 * instance to the base class to fill and return it. Option labels embed Environment.NewLine, so
 * they wrap over two lines when shown.
 */
using System;
using System.Collections.Generic;
using LogParser.Domain.Mgc;
using LogParser.Interfaces;

namespace LogParser.Domain.MgcDisposable
{
    public class MgcDisposableUnitSensorConfiguration : SensorConfigurationBase
    {
        private const MgcDisposableSensorType SENSOR_TYPE = MgcDisposableSensorType.Device;
        private const string SENSOR_NAME = "Unit";
        private const int OPTIONS_LENGTH = 4;
        private const int READINGS_LENGTH = 3;

        public MgcDisposableUnitSensorConfiguration()
            : base((int) SENSOR_TYPE, SENSOR_NAME, new MgcAlarmStatus(), true, false, false, string.Empty, string.Empty, string.Empty)
        {
            // The bit indexes used are 0, 1, 3, 4, 6, 7, 12, 13 and 15; bits 2, 5, 8–11 and 14 map
            // to no flag.
            var safe = new FlagOption("SAFE", 0);
            var dockLock = new FlagOption("Dock" + Environment.NewLine + "Lock", 1);
            var selfTestLock = new FlagOption("Self-test" + Environment.NewLine + "Lock", 3);
            var maintenanceNotification = new FlagOption("Maintenance" + Environment.NewLine + "Notification", 4);
            var lifeDisplay = new FlagOption("Life" + Environment.NewLine + "Display", 6);
            var lelDisplay = new FlagOption("LEL by-vol" + Environment.NewLine + "Display", 7);
            // The two extra strings, OSHA and ACGIH, label this flag's two states in place of
            // plain on and off.
            var twaMethod = new FlagOption("TWA" + Environment.NewLine + "method", 12, "OSHA", "ACGIH");
            var autoZero = new FlagOption("Auto-zero", 13);
            var latching = new FlagOption("Latching" + Environment.NewLine + "Alarms", 15);
            SetFlagOptions(new List<IFlagOption>
                           {
                               safe, dockLock, selfTestLock, maintenanceNotification, lifeDisplay,
                               lelDisplay, twaMethod, autoZero, latching
                           });

            // Language is decoded as an MgcLanguages value at option index 0.
            var language = new EnumOption<MgcLanguages>("Language", 0, false);
            SetNumericOptions(new List<INumericOption> {language});

            var lifeRemain = new Reading(0, "Life" + Environment.NewLine + "Remain", "0");
            SetReadings(new List<IReading> {lifeRemain});
        }

        public override int OptionsLength { get { return OPTIONS_LENGTH; } }
        public override int ReadingsLength { get { return READINGS_LENGTH; } }

        public override ISensorConfiguration ParseOptions(byte[] data)
        {
            // Length must be exactly 4; a null array throws NullReferenceException here, before
            // the check.
            if (data.Length != OPTIONS_LENGTH)
            {
                throw new ArgumentException();
            }

            var sensor = new MgcDisposableUnitSensorConfiguration();
            return ParseOptions(sensor, data);
        }

        public override ISensorConfiguration ParseReadings(byte[] data)
        {
            if (data.Length != READINGS_LENGTH)
            {
                throw new ArgumentException();
            }

            var sensor = new MgcDisposableUnitSensorConfiguration();
            return ParseReadings(sensor, data);
        }
    }
}
