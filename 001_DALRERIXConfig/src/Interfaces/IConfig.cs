namespace DALRERIX.Config.Interfaces
{
    /// <summary>
    /// One fixed-size block of detector memory: where it lives, how it splits into the
    /// user-writable and factory areas, and its byte image.
    /// </summary>
    public interface IConfig
    {
        /// <summary>Detector memory address of the block.</summary>
        uint Address { get; }

        /// <summary>Bytes of the user-writable area at the start of the block.</summary>
        uint UserLen { get; }

        /// <summary>Bytes of the factory-only area that follows the user area.</summary>
        uint FactoryLen { get; }

        /// <summary>Size of the whole block image.</summary>
        uint FullLen { get; }

        void Parse(byte[] data);

        void Parse(byte[] data, int index, int offset);

        byte[] Generate();

        byte[] Generate(int offset, int length);

        void FactoryDefaults();

        string Header();
    }
}
