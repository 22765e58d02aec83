/*
 * Five parameterless commands with consecutive codes 0x30 through 0x34, each paired with a
 * single-byte reply. As with every DALRERIXCommand, the base constructor calls Generate, so the
 * checksummed frame already exists once the object is constructed.
 */
namespace IrCom.Commands.Request
{
    /// <summary>
    /// Code 0x30, the first of the consecutive block.
    /// </summary>
    public class BeeperOnCommand : DALRERIXCommand
    {
        public BeeperOnCommand() : base(0x30, new Response.SingleByteResponse())
        {
        }
    }

    public class RightLedOnCommand : DALRERIXCommand
    {
        public RightLedOnCommand() : base(0x31, new Response.SingleByteResponse())
        {
        }
    }

    public class LeftLedOnCommand : DALRERIXCommand
    {
        public LeftLedOnCommand() : base(0x32, new Response.SingleByteResponse())
        {
        }
    }

    public class BacklightOnCommand : DALRERIXCommand
    {
        public BacklightOnCommand() : base(0x33, new Response.SingleByteResponse())
        {
        }
    }

    /// <summary>
    /// Code 0x34 closes the block; adding a sixth device would take 0x35.
    /// </summary>
    public class VibratorOnCommand : DALRERIXCommand
    {
        public VibratorOnCommand() : base(0x34, new Response.SingleByteResponse())
        {
        }
    }
}
