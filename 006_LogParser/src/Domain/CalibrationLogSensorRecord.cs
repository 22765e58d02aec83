using System;
using LogParser.Interfaces;

namespace LogParser.Domain
{
    /// <summary>
    /// Represents a sensor from a Calibration Log record.
    /// </summary>
    public class CalibrationLogSensorRecord
    {
        #region Constants

        /// <summary>
        /// The number of bytes that the concentration is stored in
        /// </summary>
        private const int CONCENTRATION_BYTES = 2;

        /// <summary>
        /// The index to start reading the concentration from
        /// </summary>
        private const int CONCENTRATION_INDEX = 0;

        /// <summary>
        /// The number of bytes that the zero is stored in
        /// </summary>
        private const int ZERO_BYTES = 2;

        /// <summary>
        /// The index to start reading the zero from
        /// </summary>
        private const int ZERO_INDEX = CONCENTRATION_INDEX + CONCENTRATION_BYTES;

        /// <summary>
        /// The number of bytes that the sensitivity is stored in
        /// </summary>
        private const int SENSITIVITY_BYTES = 2;

        /// <summary>
        /// The index to start reading the sensitivity from
        /// </summary>
        private const int SENSITIVITY_INDEX = ZERO_BYTES + ZERO_INDEX;

        /// <summary>
        /// The number of bytes that the tau is stored in
        /// </summary>
        private const int TAU_BYTES = 1;

        /// <summary>
        /// The index to start reading the tau from
        /// </summary>
        private const int TAU_INDEX = SENSITIVITY_INDEX + SENSITIVITY_BYTES;

        /// <summary>
        /// The length a sensor record is in a calibration log.
        /// </summary>
        public const int SENSOR_RECORD_LENGTH = TAU_INDEX + TAU_BYTES;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationLogSensorRecord" /> class.
        /// </summary>
        /// <param name="concentration">The concentration.</param>
        /// <param name="zero">The zero.</param>
        /// <param name="sensitivity">The sensitivity.</param>
        /// <param name="tau">The tau.</param>
        /// <param name="calibrationPassFail">The calibration pass fail.</param>
        /// <param name="sensorName">The sensor name.</param>
        /// <param name="units">The units.</param>
        /// <param name="zeroUnits">The zero units.</param>
        /// <param name="sensitivityUnits">The sensitivity units.</param>
        public CalibrationLogSensorRecord(double concentration, int zero, int sensitivity, int tau, CalibrationPassFail calibrationPassFail, string sensorName, string units, string zeroUnits, string sensitivityUnits)
        {
            CalibrationPassFail = calibrationPassFail;
            Tau = tau;
            Sensitivity = sensitivity;
            Zero = zero;
            Concentration = concentration;
            SensorName = sensorName;
            Units = units;
            ZeroUnits = zeroUnits;
            SensitivityUnits = sensitivityUnits;
        }

        /// <summary>
        /// Gets the concentration.
        /// </summary>
        /// <value>
        /// The concentration.
        /// </value>
        public double Concentration { get; private set; }

        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>
        /// The zero.
        /// </value>
        public int Zero { get; private set; }

        /// <summary>
        /// Gets the sensitivity.
        /// </summary>
        /// <value>
        /// The sensitivity.
        /// </value>
        public int Sensitivity { get; private set; }

        /// <summary>
        /// Gets the tau.
        /// </summary>
        /// <value>
        /// The tau.
        /// </value>
        public int Tau { get; private set; }

        /// <summary>
        /// Gets the calibration pass fail.
        /// </summary>
        /// <value>
        /// The calibration pass fail.
        /// </value>
        public CalibrationPassFail CalibrationPassFail { get; private set; }

        /// <summary>
        /// Gets the zero units.
        /// </summary>
        /// <value>
        /// The zero units.
        /// </value>
        public string ZeroUnits { get; private set; }

        /// <summary>
        /// Gets the sensitivity units.
        /// </summary>
        /// <value>
        /// The sensitivity units.
        /// </value>
        public string SensitivityUnits { get; private set; }

        /// <summary>
        /// Gets the units.
        /// </summary>
        /// <value>
        /// The units.
        /// </value>
        public string Units { get; private set; }

        /// <summary>
        /// Gets the name of the sensor.
        /// </summary>
        /// <value>
        /// The name of the sensor.
        /// </value>
        public string SensorName { get; private set; }

        /// <summary>
        /// Parses the specified sensor data.
        /// </summary>
        /// <param name="sensorData">The sensor data.</param>
        /// <param name="sensor">The sensor.</param>
        /// <returns>CalibrationLogSensorRecord.</returns>
        public static CalibrationLogSensorRecord Parse(byte[] sensorData, ISensorConfiguration sensor)
        {
            // Concentration is stored signed in tenths. For example, raw 505 gives 50.5 and raw
            // -12 gives -1.2.
            var concentration = Math.Round(BitConverter.ToInt16(sensorData, CONCENTRATION_INDEX)/10.0, 1);
            var zero = BitConverter.ToUInt16(sensorData, ZERO_INDEX);
            var sensitivity = BitConverter.ToUInt16(sensorData, SENSITIVITY_INDEX);
            // Tau and the pass/fail share one byte: the low 6 bits give a tau from 0 to 63 and the
            // top 2 bits give the pass/fail.
            var tau = sensorData[TAU_INDEX] & 0x3F; // Only want first 6 bits (binary mask 00111111)

            var calibrationPassFail = (CalibrationPassFail) ((sensorData[TAU_INDEX] & 0xC0) >> 6);
            // Want first 2 bits the remaining bits should be 0s
            return new CalibrationLogSensorRecord(concentration, zero, sensitivity, tau, calibrationPassFail,
                                              sensor.SensorName, sensor.ConcentrationUnits, sensor.ZeroUnits, sensor.SensitivityUnits);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            // Tau is always labelled "Cycles". Units come from the sensor configuration, not from
            // the log bytes.
            return string.Format("{0} {1:0.0} {6}, Zero = {2} {7}, Sensitivity = {3} {8}, Tau = {4} {9}, {5}",
                                 SensorName, Concentration, Zero, Sensitivity, Tau, CalibrationPassFail, Units, ZeroUnits, SensitivityUnits, "Cycles");
        }
    }
}
