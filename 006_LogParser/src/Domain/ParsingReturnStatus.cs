/*
 * Carries the outcome of parsing one log: the product, per-block results, workbook file names and
 * creation flag, the research mode flag and any unexpected exception.
 */
using System;
using System.Collections.Generic;
using LogParser.Interfaces;

namespace LogParser.Domain
{
    public class ParsingReturnStatus
    {
        #region Constructors
        /// <summary>
        /// Leaves Results null; the derived copy constructor assigns its own list.
        /// </summary>
        internal ParsingReturnStatus()
        {
        }

        public ParsingReturnStatus(Product product, bool researchAndDevelopmentMode)
        {
            IsResearchAndDevelopmentModeEnabled = researchAndDevelopmentMode;
            Product = product;
            Results = new List<LogBlockParseResult>();
        }
        #endregion

        #region Properties
        public Product Product { get; protected internal set; }
        public List<LogBlockParseResult> Results { get; set; }
        public string OriginalExcelFilename { get; set; }
        public string CreatedExcelFilename { get; set; }
        public bool IsExcelWorkbookCreated { get; set; }
        public bool IsResearchAndDevelopmentModeEnabled { get; protected set; }
        public Exception UnexpectedException { get; set; }
        #endregion
    }
}
