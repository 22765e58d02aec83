namespace IrCom.Commands
{
    /// <summary>
    /// Command response interface
    /// </summary>
    public interface IResponse
    {
        /// <summary>
        /// Parse response bytes
        /// </summary>
        /// <param name="response">byte array response</param>
        void Parse(byte[] response);

        /// <summary>
        /// Raw response bytes
        /// </summary>
        byte[] ResponseBytes();

        /// <summary>
        /// Get the target response bytes size
        /// </summary>
        /// <returns>Target response size</returns>
        int ExpectedResponseSize();

        /// <summary>
        /// If the response is corrupted.
        /// </summary>
        bool ResponseIsCorrupted();

        /// <summary>
        /// Whether the response returns an error
        /// </summary>
        bool ResponseIsError();

        /// <summary>
        /// If the response size match the expected response size
        /// </summary>
        bool ResponseSizeMatch();
    }
}
