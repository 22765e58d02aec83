/*
 * Builds display strings for one gas channel from a detector's current gas settings, choosing the
 * name, alarm levels, span concentration and units from a digit index.
 */
using DALRERIX.Config.Interfaces;
using System;

namespace SyroLin
{
    /// <summary>
    /// This class provides some default parameters based on the gas id.
    /// </summary>
    class GasParams
    {
        public string Name { get; private set; }
        public string Low { get; private set; }
        public string High { get; private set; }
        public string Twa { get; private set; }
        public string Stel { get; private set; }
        public string Conc { get; private set; }
        public string Units { get; private set; }
        public GasParams(char gasNum, IDetector detector) 
        {
            // A non-digit returns at once, leaving every property null.
            if (!char.IsDigit(gasNum)) return;
            // A digit character becomes its index; for example, '2' gives 2, which selects O2 and
            // detector.Gas[2].
            int id = gasNum - '0';
            if (id < 4)
            {
                string[] names = { "H2S", "CO", "O2", "LEL" };
                GasBaseMgc gas = (GasBaseMgc)detector.Gas[id];
                Name = names[id];
                Low = gas.AlarmLow.ToString();
                High = gas.AlarmHigh.ToString();
                Conc = gas.SpanGas.ToString();
                if (Name == "H2S" || Name == "CO")
                {
                    Twa = gas.AlarmTwa.ToString();
                    Stel = gas.AlarmStel.ToString();
                }
                else
                {
                    Twa = Stel = String.Empty;
                }
            }
            else
            {
                // Digits 4 to 9 also return here, so every property, Units included, stays null.
                return;
            }


            // O2 reads in %, LEL in %LEL, and H2S and CO in ppm.
            Units = Name == "O2" ? "%" :
                    Name == "LEL" ? "%LEL" : "ppm";
        }
    }
}
