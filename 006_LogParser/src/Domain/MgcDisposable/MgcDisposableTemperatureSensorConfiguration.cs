/*
 * Describes the temperature sensor slot of the disposable model, which has no options and one
 * reading in degrees Celsius. A reading block must be exactly three bytes, or ArgumentException is
 * thrown. Each parse call hands a fresh instance to the base class to fill and returns it. The
 * options length is two, but those bytes are never read.
 */
using LogParser.Domain.Mgc;
using LogParser.Interfaces;
using System;
using System.Collections.Generic;

namespace LogParser.Domain.MgcDisposable
{
    public class MgcDisposableTemperatureSensorConfiguration : SensorConfigurationBase
    {
        private const MgcDisposableSensorType SENSOR_TYPE = MgcDisposableSensorType.Temperature;
        private const string SENSOR_NAME = "Temp";
        private const int OPTIONS_LENGTH = 2;
        private const int READINGS_LENGTH = 3;

        public MgcDisposableTemperatureSensorConfiguration()
            : base((int) SENSOR_TYPE, SENSOR_NAME, new MgcAlarmStatus(), false, false, false, string.Empty, string.Empty, string.Empty)
        {
            var degC = new Reading(0, "deg C", "0");
            SetReadings(new List<IReading> { degC });
            
        }

        public override int OptionsLength { get { return OPTIONS_LENGTH; } }
        public override int ReadingsLength { get { return READINGS_LENGTH; } }

        public override ISensorConfiguration ParseOptions(byte[] data)
        {
            // Options bytes are not read, so any array, even null, yields a default instance.
            return new MgcDisposableTemperatureSensorConfiguration();
        }

        public override ISensorConfiguration ParseReadings(byte[] data)
        {

            if (data.Length != READINGS_LENGTH)
            {
                throw new ArgumentException();
            }
            var sensor = new MgcDisposableTemperatureSensorConfiguration();
            return ParseReadings(sensor, data);
        }
    }
}
