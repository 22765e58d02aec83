namespace LogParser.Utilities.Excel
{
    /// <summary>
    /// Holds column positions associated with letters.
    /// </summary>
    /// <remarks>
    /// For reference, <b>Enumeration types (enums), act as 
    /// strongly typed constants. They are unique types that 
    /// allow you to name values in a set (enum list). Enums are 
    /// used like all other types: as fields of a class or struct, 
    /// as method parameters, as local variables, and so on. Each 
    /// enum must have an underlying type, which can be any 
    /// integral type (byte, int, etc). If an enumerator is not 
    /// otherwise specified the compiler will default to int. The 
    /// default value of the first enumerator is zero, unless 
    /// otherwise specified. </b>
    /// </remarks>
    enum ColumnStringConversion
    {
        /// <summary>Column A</summary>
        A = 1, 
        /// <summary>Column B</summary>
        B = 2, 
        /// <summary>Column C</summary>
        C = 3, 
        /// <summary>Column D</summary>
        D = 4, 
        /// <summary>Column E</summary>
        E = 5, 
        /// <summary>Column F</summary>
        F = 6,
        /// <summary>Column G</summary>
        G = 7, 
        /// <summary>Column H</summary>
        H = 8,
        /// <summary>Column I</summary>
        I = 9,
        /// <summary>Column J</summary>
        J = 10, 
        /// <summary>Column  K</summary>
        K = 11,
        /// <summary>Column L</summary>
        L = 12,
        /// <summary>Column M</summary>
        M = 13, 
        /// <summary>Column N</summary>
        N = 14,
        /// <summary>Column O</summary>
        O = 15, 
        /// <summary>Column P</summary>
        P = 16,
        /// <summary>Column Q</summary>
        Q = 17,
        /// <summary>Column R</summary>
        R = 18,
        /// <summary>Column S</summary>
        S = 19,
        /// <summary>Column T</summary>
        T = 20,
        /// <summary>Column U</summary>
        U = 21,
        /// <summary>Column V</summary>
        V = 22,
        /// <summary>Column W</summary>
        W = 23,
        /// <summary>Column X</summary>
        X = 24,
        /// <summary>Column Y</summary>
        Y = 25, 
        /// <summary>Column Z</summary>
        Z = 26, 
    }
}
