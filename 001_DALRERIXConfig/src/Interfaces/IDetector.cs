namespace DALRERIX.Config.Interfaces
{
    /// <summary>
    /// A whole detector configuration: the unit block and its gas blocks.
    /// </summary>
    public interface IDetector
    {
        /// <summary>The IR identifier, numbered as IdentifyResponse.Ids.</summary>
        uint DetectorId { get; }

        string Product { get; }

        string Serial { get; set; }

        string FwVersion { get; set; }

        IUnit Unit { get; }

        IGas[] Gas { get; }

        int NumGases { get; }

        void FactoryDefaults();

        /// <summary>Loads the unit image followed by each gas image.</summary>
        void Parse(byte[] data);

        /// <summary>The unit image followed by each gas image.</summary>
        byte[] Generate();
    }
}
