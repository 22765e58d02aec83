using DALRERIX.Config.Interfaces;
using SerializationSequencer.Attributes;

namespace DALRERIX.Config.Sgc
{
    /// <summary>
    /// The parent of SGC430 indentifiers, enumerations with SGC context.
    /// </summary>
    public class SgcBase
    {
        /// <summary>
        /// Firmware sets each sensor index for SGC.
        /// </summary>
        public enum SgcIrSensors
        {
            /// <summary>
            /// The gas sensor slot, 0.
            /// </summary>
            Gas = 0,
            /// <summary>
            /// The temperature sensor slot, 1.
            /// </summary>
            Temperature = 1, 
            /// <summary>
            /// The battery sensor slot, 2.
            /// </summary>
            Battery = 2
        }

        /// <summary>
        /// The IR identifier (ID).
        /// </summary>
        public const byte Id = 0;

        /// <summary>
        /// The IR identifier (ID) for ProZM.
        /// </summary>
        public const byte IdProZM = 2;

        /// <summary>
        /// The IR identifier (ID) for Renriren.
        /// </summary>
        public const byte IdRenriren = 4;

        /// <summary>
        /// The IR identifier (ID) for SGC.
        /// </summary>
        public const byte IdSgc430 = 10;
    }
}
