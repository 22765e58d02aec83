/*
 * A command sent as byte 0x17 with no payload, answered by one byte.
 */
using IrCom.Commands.Response;

namespace IrCom.Commands.Request
{
    public class HibernateCommand : DALRERIXCommand
    {
        public HibernateCommand() : base(0x17, new SingleByteResponse())
        { }
    }
}
