/*
 * Extends the parse status with a list of result strings and converts to and from the plain
 * status.
 */
using System.Collections.Generic;

namespace LogParser.Domain
{
    public class ParsingReturnStatusWithStrings : ParsingReturnStatus
    {
        public ParsingReturnStatusWithStrings(Product product, bool researchAndDevelopmentMode)
            : base(product, researchAndDevelopmentMode)
        {
            ParsedResults = new List<string>();
        }

        /// <summary>
        /// Copies every base property and puts the results in a new list, so later additions to
        /// either status's Results do not reach the other. The result objects themselves are
        /// shared, and ParsedResults starts empty.
        /// </summary>
        public ParsingReturnStatusWithStrings(ParsingReturnStatus status)
        {
            Product = status.Product;
            OriginalExcelFilename = status.OriginalExcelFilename;
            IsResearchAndDevelopmentModeEnabled = status.IsResearchAndDevelopmentModeEnabled;
            CreatedExcelFilename = status.CreatedExcelFilename;
            IsExcelWorkbookCreated = status.IsExcelWorkbookCreated;
            UnexpectedException = status.UnexpectedException;
            Results = new List<LogBlockParseResult>();
            ParsedResults = new List<string>();
            Results.AddRange(status.Results);
        }

        public List<string> ParsedResults { get; set; }

        /// <summary>
        /// ParsedResults is dropped in this conversion. The returned status gets its own Results
        /// list from the base constructor.
        /// </summary>
        public ParsingReturnStatus ToParsingReturnStatus()
        {
            var returnValue = new ParsingReturnStatus(Product, IsResearchAndDevelopmentModeEnabled)
            {
                OriginalExcelFilename = OriginalExcelFilename,
                CreatedExcelFilename = CreatedExcelFilename,
                IsExcelWorkbookCreated = IsExcelWorkbookCreated,
                UnexpectedException = UnexpectedException
            };

            returnValue.Results.AddRange(Results);

            return returnValue;
        }
    }
}
