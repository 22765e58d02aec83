/*
 * Base for data-moving commands whose pointer flags are ORed into the low two bits of the command
 * byte. When those bits are clear, PostIncrement adds 1, PreDecrement adds 2 and both add 3. Every
 * constructor taking a payload expects a one-byte reply, and raw bytes are wrapped in
 * PutDataPayload first.
 */
using System;
using IrCom.Commands.Response;

namespace IrCom.Commands.Request
{
    public abstract class DataTransferCommand: DALRERIXCommand
    {
        [Flags]
        public enum PointerOptionFlags
        {
            PostIncrement = 0x01,
            PreDecrement = 0x02,
        }

        public DataTransferCommand(byte command, IResponse response) : base(command, response) { }

        public DataTransferCommand(byte command, PointerOptionFlags ptrFlags, IResponse response) : base((byte)(command | (byte)ptrFlags), response) { }

        public DataTransferCommand(byte command, DALRERIXCommand payload) : base(command, new SingleByteResponse(), payload) { }

        public DataTransferCommand(byte command, byte[] payload) : base(command, new SingleByteResponse(), new PutDataPayload(payload)) { }

        public DataTransferCommand(byte command, PointerOptionFlags ptrFlags, byte[] payload) : base((byte)(command | (byte)ptrFlags), new SingleByteResponse(), new PutDataPayload(payload)) { }

    }
}
