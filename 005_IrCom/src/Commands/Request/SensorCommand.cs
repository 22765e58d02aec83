/*
 * Sensor commands pack an operation into the high bits of the code byte and a selector into the
 * low bits. SensorCommand masks the sensor number to its low four bits before merging it with the
 * operation. SensorControlCommand merges an enum value into 0x40 instead.
 */
using IrCom.Utilities;
using System;

namespace IrCom.Commands.Request
{
    public enum SensorCommandType
    {
        Zero,
        Span,
        Calibrate,
        Abort,
        ClearPeaks,
        BumpFailure,
        BumpPass

    }

    public abstract class SensorCommand : DALRERIXCommand
    {
        /// <summary>
        /// Mask that keeps only the low four bits, so sensor numbers above 15 wrap into 0 to 15.
        /// </summary>
        protected const byte INSTRUMENT = 0x0F;
        private byte sensorNum;

        public SensorCommand(byte command, IResponse response) : base(command, response)
        {
        }

        /// <summary>
        /// Only the low nibble reaches the code byte: sensor 0x13 with command 0x50 gives 0x53,
        /// while SensorNum keeps the full 0x13.
        /// </summary>
        public SensorCommand(byte command, byte sensorNum, IResponse response) :
            base((byte)(command | (sensorNum & INSTRUMENT)), response)
        {
            SensorNum = sensorNum;
        }

        public byte SensorNum { get => sensorNum; set => sensorNum = value; }
    }

    public class SensorControlCommand : DALRERIXCommand
    {
        /// <summary>
        /// The enum value is ORed into 0x40, so Zero gives 0x40 and BumpPass (6) gives 0x46.
        /// </summary>
        public SensorControlCommand(SensorCommandType cmd) : 
            base((byte)(0x40 | (byte)cmd), new Response.SingleByteResponse()) { }
    }

    public class SensorSelectCommand : SensorCommand
    {
        public SensorSelectCommand(byte sensor) :
            base(0x50, sensor, new Response.SingleByteResponse()) { }
    }

    public class SensorStatusCommand : SensorCommand
    {
        /// <summary>
        /// Sensor 2 here produces code 0x22.
        /// </summary>
        public SensorStatusCommand(byte sensor) :
            base(0x20, sensor, new Response.SensorStatusResponse()) { }
    }
}
