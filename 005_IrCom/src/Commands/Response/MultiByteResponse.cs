/*
 * Base for replies longer than one byte; it only forwards the expected size.
 */
namespace IrCom.Commands.Response
{
    public class MultiByteResponse : DalrerixResponse
    {
        public MultiByteResponse(int expectedResponseSize) : base(expectedResponseSize) { }
    }
}
