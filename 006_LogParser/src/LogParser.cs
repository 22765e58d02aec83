/*
 * Turns a binary instrument log into parsed records for each block and can also write them to an
 * Excel workbook. parseLog reads the header, picks the product whose LogName matches the header's
 * product name, and hands each block's bytes to its ILogBlock. ParseLog and ParseToLog return or
 * log text renderings of the results. ParseLogToExcel builds one styled sheet per block found,
 * writes rows from the parsed records and stores the raw bytes as Base64 in a very hidden sheet,
 * which ReParseExcel later reads back to rebuild the workbook. Parsing must run before any sheet
 * is written, because HeaderBlock, Product and the block fields it sets are read throughout the
 * writers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Common.Logging;
using SpreadsheetGear;
using LogParser.Domain;
using LogParser.Domain.Mgc;
using LogParser.Domain.MgcDisposable;
using LogParser.Domain.MgcPump;
using LogParser.Interfaces;
using LogParser.Utilities;
using LogParser.Utilities.Excel;

namespace LogParser
{
    /// <summary>
    /// Holds the state of one parse at a time: a new parse replaces the header, product, blocks and
    /// progress counters, so an instance is not meant to run two parses at once.
    /// </summary>
    public class LogParser
    {
        /// <summary>
        /// Worksheet names are also the keys that the record writers use with
        /// Statics.FindWorksheetByName, so a sheet that createNewWorksheets did not add is simply
        /// skipped.
        /// </summary>
        private const string WORKSHEET_BUMP_EVENT_LOG = "Bump Log";
        private const string WORKSHEET_CALIBRATION_LOG = "Calibration Log";
        private const string WORKSHEET_DATA_LOG = "Data Log";
        /// <summary>
        /// Name of the very hidden sheet holding the Base64 copy of the raw log; ExtractBlock looks
        /// it up by this exact name when re-parsing.
        /// </summary>
        private const string WORKSHEET_DEVELOPER_DATA = "Developer";
        private const string WORKSHEET_EVENT_LOG = "Event Log";
        private const string EXTENSION_OFFICE_OPEN_XML = ".xlsx";
        /// <summary>
        /// Number of Base64 characters stored per cell of the developer sheet; for example, a 2,500
        /// character string fills three rows with 1,000, 1,000 and 500 characters.
        /// </summary>
        private const int BASE64_BLOCK_SIZE = 1000;

        /// <summary>
        /// One field per block type; resetHeaderBlocks creates them and also adds each to
        /// LogBlocks, so the fields and the list share the same objects.
        /// </summary>
        private BumpEventLogBlock _bumpEventLog;
        private CalibrationLogBlock _calibrationLog;
        private DataLogBlock _dataLog;
        private EventLogBlock _eventLog;
        private ConfigBlock _configBlock;
        /// <summary>
        /// Set by parseLog from the raw bytes and read by footers, file naming and the serial and
        /// user columns of every sheet.
        /// </summary>
        public HeaderBlock HeaderBlock;

        /// <summary>
        /// Progress counters for OnStatusUpdated: TotalRecordCount is summed during parsing and
        /// CurrentRecordNumber is advanced once per record written to Excel.
        /// </summary>
        private Status _processingStatus;
        /// <summary>
        /// Last whole percent reported, used to raise OnStatusUpdated only when the percentage
        /// moves.
        /// </summary>
        private int _lastPercent;

        //set true for development purposes
        public bool DevMode { get; set; }

        /// <summary>
        /// Chosen by ResolveProduct from the header's product name; its SensorConfigurations drive
        /// every column layout below.
        /// </summary>
        public IProduct Product { get; private set; }

        /// <summary>
        /// When true, gaps of up to one day in the data log are filled with one row per second
        /// instead of a single row just before the next change.
        /// </summary>
        public bool ShowEveryDataSecond { get; set; }

        /// <summary>
        /// Order here is the order blocks are parsed and the order their strings appear in ParseLog
        /// results.
        /// </summary>
        public readonly List<ILogBlock> LogBlocks = new List<ILogBlock>();

        /// <summary>
        /// Keyed by the built-in workbook style names that setWorkbookStyles customises; header and
        /// cell writers look styles up here, so it must be filled before any sheet is written.
        /// </summary>
        private readonly Dictionary<string, IStyle> _stylesDictionary = new Dictionary<string, IStyle>();

        private ExcelConfiguration _excelConfiguration = new ExcelConfiguration();

        /// <summary>
        /// Candidate products matched against the header's product name by LogName, ignoring case.
        /// </summary>
        private readonly List<IProduct> _products = new List<IProduct>
        {
            new ProductMgc(),
            new ProductMgcPump(),
            new ProductMgcDisposable()
        };

        /// <summary>
        /// A second set of product objects, used only to build the previous-line buffer for the
        /// data log, so that buffer takes its sensor configurations from separate product instances
        /// rather than from Product.
        /// </summary>
        private readonly List<IProduct> _products2 = new List<IProduct>()
        {
            new ProductMgc(),
            new ProductMgcPump(),
            new ProductMgcDisposable()
        };


        /// <summary>
        /// Static, so the logger is shared by all instances; assigning Log replaces it for every
        /// instance.
        /// </summary>
        private static ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// DevMode adds restricted sensors and options and the extra calibration columns to the
        /// output.
        /// </summary>
        public LogParser(bool devMode = false)
        {
            DevMode = devMode;
            ShowEveryDataSecond = false;
        }

        /// <summary>
        /// Setter writes the static field, so changing it affects all LogParser instances.
        /// </summary>
        public ILog Log { get { return _log; } set { _log = value; } }

        public ExcelConfiguration ExcelConfiguration
        {
            get { return _excelConfiguration; }
            set { _excelConfiguration = value; }
        }

        /// <summary>
        /// Raised from fireOnStatusUpdated with a clone of the status, so handlers receive a
        /// snapshot that later updates do not alter.
        /// </summary>
        public event EventHandler<EventArgs<Status>> OnStatusUpdated;

        /// <summary>
        /// Builds fresh block objects for each parse, so records from an earlier parse never leak
        /// into the next one.
        /// </summary>
        private void resetHeaderBlocks()
        {
            // Cleared first so a repeated parse does not add a second set of blocks.
            LogBlocks.Clear();

            _configBlock = new ConfigBlock();
            LogBlocks.Add(_configBlock);

            _eventLog = new EventLogBlock();
            LogBlocks.Add(_eventLog);

            _bumpEventLog = new BumpEventLogBlock();
            LogBlocks.Add(_bumpEventLog);

            _calibrationLog = new CalibrationLogBlock();
            LogBlocks.Add(_calibrationLog);

            _dataLog = new DataLogBlock();
            LogBlocks.Add(_dataLog);
        }

        /// <summary>
        /// Empties the record lists of the five block fields; it relies on resetHeaderBlocks having
        /// created them, otherwise the calls would hit null fields.
        /// </summary>
        private void clearHeaderBlocks()
        {
            _configBlock.ClearRecords();
            _eventLog.ClearRecords();
            _bumpEventLog.ClearRecords();
            _calibrationLog.ClearRecords();
            _dataLog.ClearRecords();
        }

        /// <summary>
        /// Runs the parse and then adds the header's text followed by each block's text, in
        /// LogBlocks order, to the returned result.
        /// </summary>
        public ParsingReturnStatusWithStrings ParseLog(byte[] logData)
        {
            var parsingReturnStatusWithStrings = new ParsingReturnStatusWithStrings(parseLog(logData));

            parsingReturnStatusWithStrings.ParsedResults.Add(HeaderBlock.ToString());

            foreach (var logBlock in LogBlocks)
            {
                parsingReturnStatusWithStrings.ParsedResults.Add(logBlock.ToString());
            }

            return parsingReturnStatusWithStrings;
        }

        /// <summary>
        /// Returns a status rather than throwing: an empty or null input and any exception during
        /// parsing are recorded in UnexpectedException, and the status keeps Product.Unknown unless
        /// the product was resolved.
        /// </summary>
        private ParsingReturnStatus parseLog(byte[] logData)
        {
            _processingStatus = new Status();

            var status = new ParsingReturnStatus(Domain.Product.Unknown, DevMode);

            // Null and zero-length input are both reported as ArgumentNullException and the method
            // returns before touching HeaderBlock, which keeps whatever value an earlier parse
            // left.
            if (logData == null || logData.Length == 0)
            {
                var e = new ArgumentNullException(nameof(logData));
                _log.LogError("No data to parse.", e);
                status.UnexpectedException = e;
                return status;
            }

            _log.LogInfo("Parsing started.");

            try
            {
                HeaderBlock = HeaderBlock.Parse(logData);

                // If no product name matches, ResolveProduct returns null and the next line
                // throws, which the catch below records in the status.
                Product = ResolveProduct(HeaderBlock.ProductName);

                status.Product = Product.Product;

                // Blocks are rebuilt only after the header and product are known, so a failure
                // above leaves the previous parse's blocks in place.
                resetHeaderBlocks();

                clearHeaderBlocks();

                foreach (var logBlock in LogBlocks)
                {
                    // Each block is located in the full byte array by its header code; a null
                    // result means the block is absent and nothing is added for it.
                    var blockData = LogBlockFind.ExtractBlock(logData, logBlock.Header.Code);
                    if (blockData != null)
                    {
                        var result = logBlock.Parse(blockData, Product, _log);
                        status.Results.Add(new LogBlockParseResult(logBlock.Header.Description, result));

                        // The sum over all found blocks becomes the denominator of the progress
                        // percentage in fireOnStatusUpdated.
                        _processingStatus.TotalRecordCount += logBlock.RecordCount;
                    }
                }

                _log.LogInfo(Environment.NewLine + HeaderBlock?.ToString());

                _log.LogInfo("Parsing complete.");

                return status;
            }
            catch (Exception e)
            {
                _log.LogError("Error parsing log.", e);
                status.UnexpectedException = e;
                return status;
            }
        }

        /// <summary>
        /// Returns the first product whose LogName equals the name ignoring case, or null when none
        /// matches.
        /// </summary>
        private IProduct ResolveProduct(string productName)
        {
            return _products.FirstOrDefault(product => product.LogName.Equals(productName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Called once per record written to Excel; the counter advances even when nobody is
        /// subscribed, so the percentage stays right if a handler attaches later.
        /// </summary>
        private void fireOnStatusUpdated()
        {
            _processingStatus.CurrentRecordNumber++;

            if (OnStatusUpdated != null)
            {
                // A parse starts a new Status, so record 1 marks a new run and the previous run's
                // percent is forgotten.
                if (_processingStatus.CurrentRecordNumber == 1)
                {
                    _lastPercent = 0;
                }

                // Integer division gives a whole percent; with 1,000 records, record 10 gives 1
                // and record 19 still gives 1.
                var newPercent = (_processingStatus.CurrentRecordNumber * 100 / _processingStatus.TotalRecordCount);

                // Fires when the percent changes, and on every record while it is still 0; with
                // 1,000 records, records 1 to 9 each fire at 0%, record 10 fires at 1%, and
                // records 11 to 19 stay silent.
                if (newPercent != _lastPercent || _lastPercent == 0)
                {
                    OnStatusUpdated.Invoke(this, new EventArgs<Status>(_processingStatus.Clone()));
                }

                _lastPercent = newPercent;
            }
        }

        /// <summary>
        /// Parse Binary file and convert into Excel file.
        /// If the Excel file already exist it will be overwritted.
        /// </summary>
        /// <param name="binaryFilename"></param>
        /// <param name="excelFileName"></param>
        /// <returns></returns>
        public ParsingReturnStatus ParseLogToExcel(string binaryFilename, string excelFileName)
        {
            // Reads the whole file into memory and delegates to the byte-array overload; file
            // errors here are thrown to the caller, not recorded in the status.
            var logData = File.ReadAllBytes(binaryFilename);
            return ParseLogToExcel(logData, excelFileName);
        }

        /// <summary>
        /// Parse Binary data and convert into Excel file.
        /// If the Excel file already exist it will be overwritted.
        /// </summary>
        /// <param name="logData"></param>
        /// <param name="excelFilename"></param>
        /// <returns></returns>
        public ParsingReturnStatus ParseLogToExcel(byte[] logData, string excelFilename)
        {
            // The workbook is attempted even when parsing failed; any resulting exception is
            // caught below and overwrites UnexpectedException.
            var status = parseLog(logData);
            status.OriginalExcelFilename = excelFilename;
            // Both names start as the caller's value; CreatedExcelFilename is replaced with the
            // full saved path only after a successful save.
            status.CreatedExcelFilename = excelFilename;

            try
            {
                // A blank name becomes serial plus log time. If parsing failed before the header
                // was read, HeaderBlock is null and the failure is recorded in status below.
                if (string.IsNullOrWhiteSpace(excelFilename))
                {
                    excelFilename = $"{HeaderBlock.Serial}-{HeaderBlock.LogDateTime.ToString("yyMMdd HH-mm-ss")}";
                }

                // The check is case-sensitive, so "report.XLSX" becomes "report.XLSX.xlsx".
                if (!excelFilename.EndsWith(EXTENSION_OFFICE_OPEN_XML))
                {
                    excelFilename += EXTENSION_OFFICE_OPEN_XML;
                }

                var workbook = Factory.GetWorkbook();
                // The workbook's initial sheet is captured before the named sheets are added, then
                // deleted, so only the block sheets remain.
                var defaultDeleteSheet = workbook.ActiveWorksheet;
                // Styles must be set up before headers or cells are written, because both look
                // them up in _stylesDictionary.
                setWorkbookStyles(workbook);

                _log.LogInfo("Creating worksheets");
                createNewWorksheets(workbook);

                defaultDeleteSheet.Delete();

                writeToExcelWorkbook(workbook, logData);
                _log.LogInfo("Saving Excel file.");

                // An existing file at the target path is removed first, so the save replaces it.
                var finfo = new FileInfo(excelFilename);
                if (finfo.Exists)
                {
                    finfo.Delete();
                }

                workbook.SaveAs(excelFilename, FileFormat.OpenXMLWorkbook);

                status.IsExcelWorkbookCreated = true;
                status.CreatedExcelFilename = finfo.FullName;

                _log.LogInfo(string.Format("Excel file '{0}' saved.", finfo.FullName));
            }
            catch (Exception e)
            {
                _log.LogError(string.Format("Error working with Excel worksheet: {0}.", excelFilename), e);
                status.UnexpectedException = e;
            }

            return status;
        }

        /// <summary>
        /// Reconfigures the workbook's built-in named styles and caches them: Accent1 and Accent3
        /// are header and subheader styles for log columns, Accent2 and Accent4 are the alternate
        /// pair used for configuration columns, Normal sets cell font and alignment, and Bad marks
        /// alarm or failed cells.
        /// </summary>
        private void setWorkbookStyles(IWorkbook workbook)
        {
            // Dictionary.Add throws on a duplicate key, so the cache is emptied before each
            // workbook's styles are added.
            _stylesDictionary.Clear();

            IStyle accent1Highlight = workbook.Styles["Accent1"];
            IFont fontAccent1 = accent1Highlight.Font;
            fontAccent1.Bold = true;
            fontAccent1.Size = _excelConfiguration.HeaderFontSize;
            fontAccent1.Color = Colors.Black;
            accent1Highlight.HorizontalAlignment = HAlign.Center;
            accent1Highlight.WrapText = true;
            accent1Highlight.Interior.Color = _excelConfiguration.HeaderBackgroundColor;
            _stylesDictionary.Add("Accent1", accent1Highlight);

            IStyle accent3 = workbook.Styles["Accent3"];
            IFont fontAccent3 = accent3.Font;
            fontAccent3.Bold = false;
            fontAccent3.Size = _excelConfiguration.SubHeaderFontSize;
            fontAccent3.Color = Colors.Black;
            accent3.HorizontalAlignment = HAlign.Center;
            accent3.WrapText = true;
            accent3.Interior.Color = _excelConfiguration.SubHeaderBackgroundColor;
            _stylesDictionary.Add("Accent3", accent3);

            IStyle accent2Highlight = workbook.Styles["Accent2"];
            IFont fontAccent2 = accent2Highlight.Font;
            fontAccent2.Bold = true;
            fontAccent2.Size = _excelConfiguration.HeaderFontSize;
            fontAccent2.Color = Colors.Black;
            accent2Highlight.HorizontalAlignment = HAlign.Center;
            accent2Highlight.WrapText = true;
            accent2Highlight.Interior.Color = _excelConfiguration.AltHeaderBackgroundColor;
            _stylesDictionary.Add("Accent2", accent2Highlight);

            IStyle accent4 = workbook.Styles["Accent4"];
            IFont fontAccent4 = accent4.Font;
            fontAccent4.Bold = false;
            fontAccent4.Size = _excelConfiguration.SubHeaderFontSize;
            fontAccent4.Color = Colors.Black;
            accent4.HorizontalAlignment = HAlign.Center;
            accent4.WrapText = true;
            accent4.Interior.Color = _excelConfiguration.AltSubHeaderBackgroundColor;
            _stylesDictionary.Add("Accent4", accent4);

            // Normal gets no interior colour, so plain cells keep the workbook default fill.
            IStyle normal = workbook.Styles["Normal"];
            IFont font = normal.Font;
            font.Bold = false;
            font.Size = _excelConfiguration.LogDataFontSize;
            fontAccent1.Color = Colors.Black;
            normal.HorizontalAlignment = HAlign.Center;
            normal.WrapText = false;
            _stylesDictionary.Add("Normal", normal);

            IStyle bad = workbook.Styles["Bad"];
            IFont fontBad = bad.Font;
            fontBad.Bold = false;
            fontBad.Size = _excelConfiguration.LogDataFontSize;
            fontBad.Color = Colors.Black;
            bad.HorizontalAlignment = HAlign.Center;
            bad.WrapText = false;
            bad.Interior.Color = _excelConfiguration.AlarmStatusHighlightColor;
            _stylesDictionary.Add("Bad", bad);
        }

        /// <summary>
        /// Rebuilds a workbook from the Base64 copy stored in an existing one: the bytes are
        /// extracted, saved as a .bin beside it, parsed to a temporary _out.xlsx, and the temporary
        /// file then replaces the original.
        /// </summary>
        public ParsingReturnStatus ReParseExcel(string excelFilename, string outputBinFileName = null)
        {
            var status = new ParsingReturnStatus(Domain.Product.Unknown, DevMode);

            //extract the bin file first
            var logData = ExtractBlock(excelFilename, outputBinFileName: outputBinFileName);
            // A null result means the hidden data could not be read; the method then returns the
            // Unknown status without writing any file.
            if (logData != null)
            {
                // The recovered bytes are written beside the workbook with the same base name and
                // a .bin extension, replacing any file of that name.
                File.WriteAllBytes(Path.Combine(Path.GetDirectoryName(excelFilename), $"{Path.GetFileNameWithoutExtension(excelFilename)}.bin"), logData);

                try
                {
                    //Parse binary to excel while keeping original
                    var tempExcelName = Path.Combine(Path.GetDirectoryName(excelFilename), $"{Path.GetFileNameWithoutExtension(excelFilename)}_out.xlsx");
                    if (File.Exists(tempExcelName))
                    {
                        File.Delete(tempExcelName);
                    }
                    status = ParseLogToExcel(logData, tempExcelName);

                    // The original is swapped out only once the new workbook is built and the
                    // original still exists. Otherwise the new workbook stays under the _out name.
                    if (status.IsExcelWorkbookCreated && File.Exists(excelFilename))
                    {
                        File.Delete(excelFilename);
                        File.Move(tempExcelName, excelFilename);

                        status.CreatedExcelFilename = excelFilename;
                    }
                }
                catch (Exception e)
                {
                    _log.LogError("Error working with Excel worksheet.", e);
                    status.UnexpectedException = e;
                }
            }

            return status;
        }

        /// <summary>
        /// A block code of '\0' means the whole file is returned; any other code returns just that
        /// block, or whatever LogBlockFind gives when it is absent.
        /// </summary>
        public byte[] ExtractBlock(string binaryFileName, char blockCode = '\0')
        {
            var logData = File.ReadAllBytes(binaryFileName);

            // Whole file
            if (blockCode == '\0')
            {
                return logData;
            }

            // Return the requested block
            return LogBlockFind.ExtractBlock(logData, blockCode);
        }

        /// <summary>
        /// Reads the Base64 text stored by recordDataInVeryHiddenDeveloperWorksheet back into
        /// bytes; errors such as a missing sheet or invalid Base64 are logged and give a null
        /// result rather than an exception.
        /// </summary>
        public byte[] ExtractBlock(string excelFilename, char blockCode = '\0', string outputBinFileName = null)
        {
            byte[] logData = null;

            try
            {
                var stringBuilder = new StringBuilder();
                var developerDataSheet = Factory.GetWorkbookSet().Workbooks.Open(excelFilename).Worksheets[WORKSHEET_DEVELOPER_DATA];

                if (developerDataSheet == null)
                {
                    throw new Exception("Could not find hidden worksheet");
                }

                // Rows are read in order from the first until the first empty cell, so the text
                // must be stored in consecutive rows with no gaps.
                var lineNumber = 1;
                while (true)
                {
                    var cells = developerDataSheet.Cells[Statics.GenerateRowString(lineNumber)];
                    if (cells.Value == null)
                    {
                        break;
                    }
                    stringBuilder.Append(cells.Value);
                    lineNumber++;
                }

                logData = Convert.FromBase64String(stringBuilder.ToString());
                // The decoded bytes are written to outputBinFileName only when a name was given.
                if (!string.IsNullOrEmpty(outputBinFileName))
                {
                    File.WriteAllBytes(outputBinFileName, logData);
                }
            }
            catch (Exception e)
            {
                _log.LogError(string.Format("Error working with Excel worksheet."), e);
            }

            // Whole file
            if (logData == null || blockCode == '\0')
            {
                return logData;
            }

            // Return the requested block
            return LogBlockFind.ExtractBlock(logData, blockCode);
        }

        /// <summary>
        /// Adds a sheet only for blocks whose data was found in the log; any failure is logged and
        /// the remaining sheets are not added.
        /// </summary>
        private void createNewWorksheets(IWorkbook workbook)
        {
            try
            {
                // The raw-data sheet depends on the configuration block being present and is set
                // very hidden, which keeps it out of Excel's unhide list.
                if (logBlockExists(typeof(ConfigBlock)))
                {
                    IWorksheet dataLogSheet = AddWorksheet(workbook, WORKSHEET_DEVELOPER_DATA);
                    dataLogSheet.Visible = SheetVisibility.VeryHidden;
                }

                if (logBlockExists(typeof(EventLogBlock)))
                {
                    AddWorksheet(workbook, WORKSHEET_EVENT_LOG);
                }

                if (logBlockExists(typeof(BumpEventLogBlock)))
                {
                    AddWorksheet(workbook, WORKSHEET_BUMP_EVENT_LOG);
                }

                if (logBlockExists(typeof(CalibrationLogBlock)))
                {
                    AddWorksheet(workbook, WORKSHEET_CALIBRATION_LOG);
                }

                if (logBlockExists(typeof(DataLogBlock)))
                {
                    var sheet = AddWorksheet(workbook, WORKSHEET_DATA_LOG);
                    //Add in multiple pages, as need
                    sheet.PageSetup.FitToPagesTall = 0;
                }
            }
            catch (Exception e)
            {
                _log.LogError(string.Empty, e);
            }
        }

        /// <summary>
        /// Adds a sheet with print settings that fit it to one page and repeat the two header rows
        /// and the time column on each printed page; the footers read HeaderBlock, so it must
        /// already be parsed.
        /// </summary>
        private IWorksheet AddWorksheet(IWorkbook workbook, string name)
        {
            var sheet = workbook.Worksheets.Add();
            sheet.Name = name;
            sheet.PageSetup.Orientation = PageOrientation.Portrait;
            sheet.PageSetup.FitToPagesTall = sheet.PageSetup.FitToPagesWide = 1;
            sheet.PageSetup.FitToPages = true;
            sheet.PageSetup.LeftFooter = HeaderBlock.ProductName;
            sheet.PageSetup.RightFooter = HeaderBlock.Serial;
            sheet.PageSetup.CenterFooter = name;
            sheet.PageSetup.PrintTitleRows = "$1:$2"; //Freeze Header Row
            sheet.PageSetup.PrintTitleColumns = "$A:$A"; //Freeze Time Column
            return sheet;
        }

        /// <summary>
        /// Checks only the first block in LogBlocks of exactly this type; the block counts as
        /// present when its BlockData is non-null.
        /// </summary>
        private bool logBlockExists(Type logType)
        {
            //find the log block in the list of blocks
            foreach (var block in LogBlocks)
            {
                if (block.GetType() == logType)
                {
                    return block.BlockData != null;
                }
            }

            return false;
        }

        /// <summary>
        /// Lays out header columns from 1: date, then for each sensor in the event log a
        /// concentration and a status column, plus zero, sensitivity and tau in DevMode, then
        /// serial and user message. With two such sensors outside DevMode, the sensors take columns
        /// 2 to 5 and serial and user message take 6 and 7.
        /// </summary>
        private void writeCalibrationLogHeaders(IWorksheet worksheet)
        {
            var multilineHeaderFormat = "{0}" + Environment.NewLine + "({1})";

            Statics.SetHeader(_excelConfiguration, worksheet, 1, "Date/Time", _stylesDictionary["Accent1"]);
            Statics.SetColumnFormat(_excelConfiguration, worksheet, 1, "yyyy-MM-dd HH:mm:ss");
            Statics.MergeHeaderCells(worksheet, 1, _excelConfiguration.HeaderRowNumber, 1, _excelConfiguration.SubHeaderRowNumber);
            {
                var column = 1;
                foreach (var sensor in Product.SensorConfigurations)
                {
                    if (sensor.IsInEventLog)
                    {
                        // The merge below spans column to column plus this count; 1 covers
                        // concentration and status, and 4 adds the three DevMode columns, giving
                        // five merged header cells.
                        var extraColumns = 1; //should display the time, for this sensor.
                        if (DevMode)
                        {
                            //For Development, we want to show the additional columns: Zero, Tau, Sensitivity
                            extraColumns = 4;
                        }

                        Statics.SetHeader(_excelConfiguration, worksheet, ++column, sensor.SensorName, _stylesDictionary["Accent1"]);
                        Statics.MergeHeaderCells(worksheet, column, _excelConfiguration.HeaderRowNumber, column + extraColumns, _excelConfiguration.HeaderRowNumber);
                        Statics.SetSubHeader(_excelConfiguration, worksheet, column, string.Format(multilineHeaderFormat, "Concentration", sensor.ConcentrationUnits), _stylesDictionary["Accent3"]);
                        Statics.SetColumnFormat(_excelConfiguration, worksheet, column, "0.0");
                        Statics.SetSubHeader(_excelConfiguration, worksheet, ++column, "Status" + Environment.NewLine, _stylesDictionary["Accent3"]);

                        if (DevMode)
                        {
                            Statics.SetSubHeader(_excelConfiguration, worksheet, ++column, string.Format(multilineHeaderFormat, "Zero", sensor.ZeroUnits), _stylesDictionary["Accent3"]);
                            Statics.SetColumnFormat(_excelConfiguration, worksheet, column, "0");
                            Statics.SetSubHeader(_excelConfiguration, worksheet, ++column, string.Format(multilineHeaderFormat, "Sensitivity", sensor.SensitivityUnits), _stylesDictionary["Accent3"]);
                            Statics.SetColumnFormat(_excelConfiguration, worksheet, column, "0");
                            Statics.SetSubHeader(_excelConfiguration, worksheet, ++column, string.Format(multilineHeaderFormat, "Tau", "Cycles"), _stylesDictionary["Accent3"]);
                            Statics.SetColumnFormat(_excelConfiguration, worksheet, column, "0");
                        }
                    }
                }

                Statics.SetHeader(_excelConfiguration, worksheet, ++column, "Serial Number", _stylesDictionary["Accent1"]);
                Statics.MergeHeaderCells(worksheet, column, _excelConfiguration.HeaderRowNumber, column, _excelConfiguration.SubHeaderRowNumber);
                Statics.SetHeader(_excelConfiguration, worksheet, ++column, "User Message", _stylesDictionary["Accent1"]);
                Statics.MergeHeaderCells(worksheet, column, _excelConfiguration.HeaderRowNumber, column, _excelConfiguration.SubHeaderRowNumber);
            }
            // The subheaders contain line breaks, so the row is auto-fitted to show both lines.
            Statics.AutoFitRowHeight(worksheet, _excelConfiguration.SubHeaderRowNumber);
            Statics.FreezeTopRows(worksheet, _excelConfiguration.SubHeaderRowNumber);
        }

        /// <summary>
        /// Lays out header columns from 1: date, event, then per visible sensor one column for each
        /// reading plus a status column when the sensor has one, then the configuration columns.
        /// Example: a sensor with two readings and a status takes columns 3 to 5, and a following
        /// sensor with one reading and no status takes column 6.
        /// </summary>
        private void writeDataLogHeaders(IWorksheet worksheet)
        {
            Statics.SetHeader(_excelConfiguration, worksheet, 1, "Date/Time", _stylesDictionary["Accent1"]);
            Statics.SetColumnFormat(_excelConfiguration, worksheet, 1, "yyyy-MM-dd HH:mm:ss");
            Statics.MergeHeaderCells(worksheet, 1, _excelConfiguration.HeaderRowNumber, 1, _excelConfiguration.SubHeaderRowNumber);
            Statics.SetHeader(_excelConfiguration, worksheet, 2, "Event", _stylesDictionary["Accent1"]);
            Statics.MergeHeaderCells(worksheet, 2, _excelConfiguration.HeaderRowNumber, 2, _excelConfiguration.SubHeaderRowNumber);

            var column = 2;
            foreach (var sensor in Product.SensorConfigurations)
            {
                // Restricted sensors are left out unless in DevMode;
                // determineDataLogColumnsForSensorReading uses the same rule, so header and cell
                // positions stay aligned.
                if (!sensor.IsRestricted || DevMode)
                {
                    column++;
                    Statics.SetHeader(_excelConfiguration, worksheet, column, sensor.SensorName, _stylesDictionary["Accent1"]);
                    // Merges the sensor name across its readings plus its status column; for two
                    // readings with a status, that is column to column + 2.
                    Statics.MergeHeaderCells(worksheet, column, _excelConfiguration.HeaderRowNumber, column + (sensor.HasStatus
                    ? 1
                    : 0) + (sensor.Readings.Length - 1), _excelConfiguration.HeaderRowNumber);
                    foreach (var reading in sensor.Readings)
                    {
                        Statics.SetSubHeader(_excelConfiguration, worksheet, column, reading.Units, _stylesDictionary["Accent3"]);
                        if (!string.IsNullOrWhiteSpace(reading.NumberFormat))
                        {
                            Statics.SetColumnFormat(_excelConfiguration, worksheet, column, reading.NumberFormat);
                        }

                        column++;
                    }

                    if (sensor.HasStatus)
                    {
                        Statics.SetSubHeader(_excelConfiguration, worksheet, column, "Status", _stylesDictionary["Accent3"]);
                    }
                    else if (sensor.Readings.Length != 0)
                    {
                        column--;
                    }
                }
            }

            // Configuration headers start right after the last sensor column, where
            // recordCurrentConfigurationToDataLogLine also starts writing.
            writeConfigurationHeaders(worksheet, column);

            Statics.AutoFitRowHeight(worksheet, _excelConfiguration.SubHeaderRowNumber);
            Statics.FreezeTopRows(worksheet, _excelConfiguration.SubHeaderRowNumber);
        }

        /// <summary>
        /// For each visible sensor with options, adds a merged Accent2 header named after the
        /// sensor, with one Accent4 subheader per visible numeric option and then per visible flag
        /// option. finalColumn tracks the last used column so the next sensor's group starts right
        /// after it.
        /// </summary>
        private void writeConfigurationHeaders(IWorksheet worksheet, int lastDataLogColumn)
        {
            var finalColumn = lastDataLogColumn;
            foreach (var sensorConfig in Product.SensorConfigurations)
            {
                if (!sensorConfig.IsRestricted || DevMode)
                {
                    if (sensorConfig.NumericOptions.Length > 0 || sensorConfig.FlagOptions.Length > 0)
                    {
                        var initialColumn = ++finalColumn;
                        Statics.SetHeader(_excelConfiguration, worksheet, initialColumn, $"{sensorConfig.SensorName} Options", _stylesDictionary["Accent2"]);

                        var column = 0;
                        // The configuration with index 0 gets the serial and user message
                        // subheaders ahead of its options, matching the two cells the row writer
                        // puts first.
                        if (sensorConfig.ConfigurationIndex == 0)
                        {
                            //put the block description on the (special) instrument block 
                            Statics.SetSubHeader(_excelConfiguration, worksheet, initialColumn, "Serial Number", _stylesDictionary["Accent4"]);
                            Statics.SetSubHeader(_excelConfiguration, worksheet, initialColumn + 1, "User Message", _stylesDictionary["Accent4"]);
                            column += 2;
                        }

                        foreach (var numericOption in sensorConfig.NumericOptions)
                        {
                            if (!numericOption.Restricted || DevMode)
                            {
                                Statics.SetSubHeader(_excelConfiguration, worksheet, initialColumn + column, numericOption.OptionName, _stylesDictionary["Accent4"]);
                                if (!string.IsNullOrWhiteSpace(numericOption.NumberFormat))
                                {
                                    Statics.SetColumnFormat(_excelConfiguration, worksheet, initialColumn + column, numericOption.NumberFormat);
                                }

                                column++;
                            }
                        }

                        foreach (var flagOption in sensorConfig.FlagOptions)
                        {
                            if (!flagOption.Restricted || DevMode)
                            {
                                Statics.SetSubHeader(_excelConfiguration, worksheet, initialColumn + column++, flagOption.FlagName, _stylesDictionary["Accent4"]);
                            }

                        }

                        // Example: a group starting at column 10 with serial, user message and
                        // three options ends at 10 + 5 - 1 = 14.
                        finalColumn = initialColumn + column - 1;
                        Statics.MergeHeaderCells(worksheet, initialColumn, _excelConfiguration.HeaderRowNumber, finalColumn, _excelConfiguration.HeaderRowNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Each sheet is written in its own try block, so a failure in one is logged and the others
        /// are still written; column widths are fitted last, once all content is in place.
        /// </summary>
        private void writeToExcelWorkbook(IWorkbook workbook, byte[] logData)
        {
            try
            {
                recordDataInVeryHiddenDeveloperWorksheet(workbook, logData);
            }
            catch (Exception e)
            {
                _log.LogError("Unable to record developer data.", e);
            }

            try
            {
                recordBumpEventLogToExcel(workbook);
            }
            catch (Exception e)
            {
                _log.LogError("Unable to record Bump Event log.", e);
            }

            try
            {
                recordCalibrationLogToExcel(workbook);
            }
            catch (Exception e)
            {
                _log.LogError("Unable to record Calibration log.", e);
            }

            try
            {
                recordDataLogToExcel(workbook);
            }
            catch (Exception e)
            {
                _log.LogError("Unable to record Data log.", e);
            }

            try
            {
                recordEventLogToExcel(workbook);
            }
            catch (Exception e)
            {
                _log.LogError("Unable to record Event log.", e);
            }

            foreach (IWorksheet sheet in workbook.Worksheets)
            {
                Statics.AutoFitWorksheetColumns(sheet);
            }
        }

        /// <summary>
        /// Stores the Base64 text of the raw log in column 0 of consecutive rows starting at row 1,
        /// at most BASE64_BLOCK_SIZE characters per cell; ExtractBlock reads these rows back in
        /// order until it meets an empty cell. Nothing is written when the sheet was not created.
        /// </summary>
        private void recordDataInVeryHiddenDeveloperWorksheet(IWorkbook workbook, byte[] logData)
        {
            var sheet = Statics.FindWorksheetByName(workbook, WORKSHEET_DEVELOPER_DATA);
            if (sheet == null)
            {
                return;
            }

            var dataStr = Convert.ToBase64String(logData);

            var dataLen = 0;
            var lineCount = 1;
            while (dataLen < dataStr.Length)
            {
                var temp = dataStr.Substring(dataLen, Math.Min(BASE64_BLOCK_SIZE, dataStr.Length - dataLen));
                Statics.SetCell(sheet, lineCount, 0, temp);
                dataLen += BASE64_BLOCK_SIZE;
                lineCount += 1;
            }
        }

        /// <summary>
        /// Writes the bump records only when createNewWorksheets added the bump sheet.
        /// </summary>
        private void recordBumpEventLogToExcel(IWorkbook workbook)
        {
            var logSheet = Statics.FindWorksheetByName(workbook, WORKSHEET_BUMP_EVENT_LOG);
            if (logSheet == null)
            {
                return;
            }

            recordBumpLogToExcel(logSheet, _bumpEventLog.Records);
        }

        /// <summary>
        /// Writes the event records only when the event sheet exists; the overload below does the
        /// writing.
        /// </summary>
        private void recordEventLogToExcel(IWorkbook workbook)
        {
            var logSheet = Statics.FindWorksheetByName(workbook, WORKSHEET_EVENT_LOG);
            if (logSheet == null)
            {
                return;
            }

            recordEventLogToExcel(logSheet, _eventLog.Records);
        }

        /// <summary>
        /// Lays out date, duration, then a reading and status pair per sensor in the event log,
        /// then serial and user message. These header column numbers run one ahead of the SetCell
        /// indexes used by the row writer, which puts the date at 0.
        /// </summary>
        private void writeEventLogHeaders(IWorksheet worksheet)
        {
            Statics.SetHeader(_excelConfiguration, worksheet, 1, "Date/Time", _stylesDictionary["Accent1"]);
            Statics.SetColumnFormat(_excelConfiguration, worksheet, 1, "yyyy-MM-dd HH:mm:ss");
            Statics.MergeHeaderCells(worksheet, 1, _excelConfiguration.HeaderRowNumber, 1, _excelConfiguration.SubHeaderRowNumber);
            Statics.SetHeader(_excelConfiguration, worksheet, 2, "Duration", _stylesDictionary["Accent1"]);
            Statics.MergeHeaderCells(worksheet, 2, _excelConfiguration.HeaderRowNumber, 2, _excelConfiguration.SubHeaderRowNumber);
            {
                var column = 3;
                foreach (var sensor in Product.SensorConfigurations)
                {
                    if (sensor.IsInEventLog)
                    {
                        Statics.SetHeader(_excelConfiguration, worksheet, column, sensor.SensorName, _stylesDictionary["Accent1"]);
                        Statics.MergeHeaderCells(worksheet, column, _excelConfiguration.HeaderRowNumber, column + 1, _excelConfiguration.HeaderRowNumber);
                        Statics.SetSubHeader(_excelConfiguration, worksheet, column, "Reading", _stylesDictionary["Accent3"]);
                        Statics.SetColumnFormat(_excelConfiguration, worksheet, column, "0.0");
                        column++;
                        Statics.SetSubHeader(_excelConfiguration, worksheet, column, "Status", _stylesDictionary["Accent3"]);
                        column++;
                    }
                }

                Statics.SetHeader(_excelConfiguration, worksheet, column, "Serial Number", _stylesDictionary["Accent1"]);
                Statics.MergeHeaderCells(worksheet, column, _excelConfiguration.HeaderRowNumber, column, _excelConfiguration.SubHeaderRowNumber);
                Statics.SetHeader(_excelConfiguration, worksheet, ++column, "User Message", _stylesDictionary["Accent1"]);
                Statics.MergeHeaderCells(worksheet, column, _excelConfiguration.HeaderRowNumber, column, _excelConfiguration.SubHeaderRowNumber);
            }
            Statics.FreezeTopRows(worksheet, _excelConfiguration.SubHeaderRowNumber);
        }

        /// <summary>
        /// The foreach casts every record to EventLogRecord; a record of another type throws, which
        /// writeToExcelWorkbook catches and logs.
        /// </summary>
        private void recordEventLogToExcel(IWorksheet worksheet, IEnumerable<ILogRecordBase> records)
        {
            writeEventLogHeaders(worksheet);

            // Rows begin at the first empty line after the subheader row.
            var row = Statics.FindNextEmptyLine(worksheet, _excelConfiguration.SubHeaderRowNumber);
            foreach (EventLogRecord record in records)
            {
                //write out event data
                var col = 0;
                Statics.SetCell(worksheet, row, col, record.RecordDate);
                Statics.SetCell(worksheet, row, ++col, record.DurationStr);
                // Each sensor record adds its peak and alarm status in order, so records must list
                // sensors in the same order as the header's event-log sensors.
                foreach (var sensorRecord in record.LogSensorRecords)
                {
                    setNumber(worksheet, row, ++col, sensorRecord.Peak, sensorRecord.DecimalPlaces);
                    setAlarmStatusText(worksheet, row, ++col, sensorRecord.AlarmStatus);
                }

                // HeaderBlock.UserId goes into the column headed User Message.
                Statics.SetCell(worksheet, row, ++col, HeaderBlock.Serial);
                Statics.SetCell(worksheet, row, ++col, HeaderBlock.UserId);
                fireOnStatusUpdated();
                row++;
            }
        }

        /// <summary>
        /// Lays out date, bump type and beeper, then reading, alarm and status columns for each
        /// sensor in the event log, merged under the sensor name, followed by serial and user
        /// message.
        /// </summary>
        private void writeBumpLogHeaders(IWorksheet worksheet)
        {
            Statics.SetHeader(_excelConfiguration, worksheet, 1, "Date/Time", _stylesDictionary["Accent1"]);
            Statics.SetColumnFormat(_excelConfiguration, worksheet, 1, "yyyy-MM-dd HH:mm:ss");
            Statics.MergeHeaderCells(worksheet, 1, _excelConfiguration.HeaderRowNumber, 1, _excelConfiguration.SubHeaderRowNumber);
            Statics.SetHeader(_excelConfiguration, worksheet, 2, "Bump Type", _stylesDictionary["Accent1"]);
            Statics.MergeHeaderCells(worksheet, 2, _excelConfiguration.HeaderRowNumber, 2, _excelConfiguration.SubHeaderRowNumber);
            Statics.SetHeader(_excelConfiguration, worksheet, 3, "Beeper", _stylesDictionary["Accent1"]);
            Statics.MergeHeaderCells(worksheet, 3, _excelConfiguration.HeaderRowNumber, 3, _excelConfiguration.SubHeaderRowNumber);
            {
                var column = 4;
                foreach (var sensor in Product.SensorConfigurations)
                {
                    if (sensor.IsInEventLog)
                    {
                        Statics.SetHeader(_excelConfiguration, worksheet, column, sensor.SensorName, _stylesDictionary["Accent1"]);
                        Statics.MergeHeaderCells(worksheet, column, _excelConfiguration.HeaderRowNumber, column + 2, _excelConfiguration.HeaderRowNumber);
                        Statics.SetSubHeader(_excelConfiguration, worksheet, column, "Reading", _stylesDictionary["Accent3"]);
                        Statics.SetColumnFormat(_excelConfiguration, worksheet, column, "0.0");
                        column++;
                        Statics.SetSubHeader(_excelConfiguration, worksheet, column, "Alarm", _stylesDictionary["Accent3"]);
                        column++;
                        Statics.SetSubHeader(_excelConfiguration, worksheet, column, "Status", _stylesDictionary["Accent3"]);
                        column++;
                    }
                }

                Statics.SetHeader(_excelConfiguration, worksheet, column, "Serial Number", _stylesDictionary["Accent1"]);
                Statics.MergeHeaderCells(worksheet, column, _excelConfiguration.HeaderRowNumber, column, _excelConfiguration.SubHeaderRowNumber);
                Statics.SetHeader(_excelConfiguration, worksheet, ++column, "User Message", _stylesDictionary["Accent1"]);
                Statics.MergeHeaderCells(worksheet, column, _excelConfiguration.HeaderRowNumber, column, _excelConfiguration.SubHeaderRowNumber);
            }
            Statics.FreezeTopRows(worksheet, _excelConfiguration.SubHeaderRowNumber);
        }

        /// <summary>
        /// Writes one row per bump record; the beeper and per-sensor bump status cells get the Bad
        /// style when they equal Fail.
        /// </summary>
        private void recordBumpLogToExcel(IWorksheet worksheet, IEnumerable<ILogRecordBase> records)
        {
            writeBumpLogHeaders(worksheet);

            var row = Statics.FindNextEmptyLine(worksheet, _excelConfiguration.SubHeaderRowNumber);
            foreach (BumpLogRecord record in records)
            {
                //write out event data
                var col = 0;
                Statics.SetCell(worksheet, row, col, record.RecordDate);
                Statics.SetCell(worksheet, row, ++col, EnumStrings.ToString(record.BumpType));
                setStatusCell(worksheet, row, ++col, EnumStrings.ToString(record.BeeperStatus), record.BeeperStatus == EventPassFail.Fail);
                foreach (var sensorRecord in record.LogSensorRecords)
                {
                    setNumber(worksheet, row, ++col, sensorRecord.Peak, sensorRecord.DecimalPlaces);
                    Statics.SetCell(worksheet, row, ++col, sensorRecord.AlarmStatus.ToString());
                    setStatusCell(worksheet, row, ++col, EnumStrings.ToString(sensorRecord.BumpStatus), sensorRecord.BumpStatus == EventPassFail.Fail);
                }

                Statics.SetCell(worksheet, row, ++col, HeaderBlock.Serial);
                Statics.SetCell(worksheet, row, ++col, HeaderBlock.UserId);
                fireOnStatusUpdated();
                row++;
            }
        }

        /// <summary>
        /// Writes one row per calibration record after its headers; each sensor always takes its
        /// concentration and status columns, plus the three DevMode columns, so later columns stay
        /// aligned.
        /// </summary>
        private void recordCalibrationLogToExcel(IWorkbook workbook)
        {
            //find the Calibration Log worksheet.
            var logSheet = Statics.FindWorksheetByName(workbook, WORKSHEET_CALIBRATION_LOG);
            if (logSheet == null)
            {
                return;
            }

            writeCalibrationLogHeaders(logSheet);

            var row = Statics.FindNextEmptyLine(logSheet, _excelConfiguration.SubHeaderRowNumber);
            foreach (CalibrationLogRecord record in _calibrationLog.Records)
            {
                //write out event data
                var col = 0;
                Statics.SetCell(logSheet, row, col, record.RecordDate);
                foreach (var sensorRecord in record.LogSensorRecords)
                {
                    ++col;

                    // Uncalibrated sensors leave the concentration cell empty, but col has already
                    // advanced past it.
                    if (sensorRecord.CalibrationPassFail != CalibrationPassFail.NotCalibrated)
                    {
                        //Put a sigfig 1 digit 
                        setNumber(logSheet, row, col, sensorRecord.Concentration.ToString(), 1);
                    }

                    setCalibrationPassFailText(logSheet, row, ++col, sensorRecord.CalibrationPassFail);
                    if (DevMode)
                    {
                        setNumber(logSheet, row, ++col, sensorRecord.Zero.ToString(CultureInfo.InvariantCulture), 0);
                        setNumber(logSheet, row, ++col, sensorRecord.Sensitivity.ToString(CultureInfo.InvariantCulture), 0);
                        setNumber(logSheet, row, ++col, sensorRecord.Tau.ToString(CultureInfo.InvariantCulture), 0);
                    }
                }

                Statics.SetCell(logSheet, row, ++col, HeaderBlock.Serial);
                Statics.SetCell(logSheet, row, ++col, HeaderBlock.UserId);
                fireOnStatusUpdated();
                row++;
            }
        }

        /// <summary>
        /// Rebuilds per-second data log rows from a stream of records: readings and configuration
        /// accumulate in one line object, events are queued, and a non-full timestamp flushes the
        /// line to the sheet. Because the same line object is reused, a sensor with no new reading
        /// keeps showing its last value.
        /// </summary>
        private void recordDataLogToExcel(IWorkbook workbook)
        {
            //find the Data Log worksheet.
            var logSheet = Statics.FindWorksheetByName(workbook, WORKSHEET_DATA_LOG);
            if (logSheet == null)
            {
                return;
            }

            writeDataLogHeaders(logSheet);

            //build an empty data log for each case:
            var emptyPrev = new DataLogLine(_products2.First(product => product.LogName.Equals(Product.LogName)).SensorConfigurations, DevMode);
            var empty = new DataLogLine(Product.SensorConfigurations, DevMode);
            var sensorEvents = new List<IDataLogEvent>();

            _log.LogInfo("Start writing Data log...");

            var row = Statics.FindNextEmptyLine(logSheet, _excelConfiguration.SubHeaderRowNumber);
            var curDlt = empty;

            foreach (var iRecord in _dataLog.Records)
            {
                if (iRecord.GetType() == typeof(DataLogTimeStamp))
                {
                    var recordTimestamp = (DataLogTimeStamp)iRecord;
                    curDlt.DateTime = recordTimestamp.RecordDate;

                    // A full timestamp only sets the time; a non-full one ends a second and
                    // triggers writing.
                    if (!recordTimestamp.IsFullTimeStamp)
                    {
                        recordDataLogLinesToExcel(logSheet, ref row, emptyPrev, curDlt, sensorEvents);
                    }
                }
                else if (iRecord is IDataLogEvent)
                {
                    var dataLogEvent = (IDataLogEvent)iRecord;
                    sensorEvents.Add(dataLogEvent);
                }
                else if (iRecord.GetType() == typeof(DataLogSensorOptions))
                {
                    var dataLogConfig = (DataLogSensorOptions)iRecord;
                    curDlt.SetConfiguration(dataLogConfig.SensorConfiguration);
                }
                else if (iRecord.GetType() == typeof(DataLogSensorReading))
                {
                    var reading = (DataLogSensorReading)iRecord;
                    // Readings are stored at the sensor's ConfigurationIndex, replacing that
                    // sensor's previous reading.
                    curDlt.SensorReadings[reading.SensorConfiguration.ConfigurationIndex] = reading;
                }
                else if (iRecord.GetType() == typeof(DataLogSyncMarker))
                {
                    //For when files are spliced together and you will know when it goes nonsequential
                    emptyPrev.Clear();
                }

                // Progress advances for every data log record, including timestamps and markers,
                // matching RecordCount summed during parsing.
                fireOnStatusUpdated();
            }

            _log.LogInfo("Finished writing Data log.");
        }

        /// <summary>
        /// Writes the rows for one second. When more than 1.5 seconds have passed and the previous
        /// line differs, the previous values are repeated to fill the gap; queued events are then
        /// written as their own rows, and the current line is written and copied into prev only
        /// when it differs.
        /// </summary>
        private void recordDataLogLinesToExcel(IWorksheet worksheet, ref int row, DataLogLine prev, DataLogLine cur, List<IDataLogEvent> sensorEvents)
        {
            if (cur.IsBuffered())
            {
                // Example: prev at 10:00:00 and cur at 10:00:04. With ShowEveryDataSecond, rows
                // are written at :01, :02 and :03 and the loop stops at a one second gap. Without
                // it, one row is written at :03, so a held value shows as a step just before the
                // change.
                while (prev.IsBuffered() && cur.DateTime.Subtract(prev.DateTime).TotalSeconds > 1.5 && !prev.Equals(cur))
                {
                    if (ShowEveryDataSecond && cur.DateTime.Subtract(prev.DateTime).TotalDays <= 1)
                    {
                        prev.DateTime = prev.DateTime.AddSeconds(1);
                    }
                    else
                    {
                        prev.DateTime = cur.DateTime.AddSeconds(-1);
                    }

                    recordDataLogLineToExcel(worksheet, row++, prev);
                }

                foreach (var sensorEvent in sensorEvents)
                {
                    recordDataLogLineToExcel(worksheet, row++, cur, sensorEvent);
                }

                // Events are written once and then dropped, so each appears in only one row.
                sensorEvents.Clear();

                // An unchanged line is not written; if the values later change, the gap fill above
                // writes the held values instead.
                if (!prev.IsBuffered() || !prev.Equals(cur))
                {
                    recordDataLogLineToExcel(worksheet, row++, cur);
                    prev.CopyFrom(cur);
                }
            }
        }

        /// <summary>
        /// Writes the time at column 0; an event row puts only the event text in column 1, red when
        /// it failed, while a reading row fills the sensor columns. Both kinds of row get the
        /// configuration columns.
        /// </summary>
        private void recordDataLogLineToExcel(IWorksheet worksheet, int row, DataLogLine line, IDataLogEvent sensorEvent = null)
        {
            Statics.SetCell(worksheet, row, 0, line.DateTime);
            if (sensorEvent != null)
            {
                setStatusCell(worksheet, row, 1, sensorEvent.ToString(DevMode), sensorEvent.EventStatus == EventPassFail.Fail);
            }
            else
            {
                foreach (var reading in line.SensorReadings)
                {
                    recordSensorReadingToDataLog(worksheet, row, 1, reading);
                }
            }

            recordCurrentConfigurationToDataLogLine(worksheet, row, line.DateTime, line.Configuration);
        }

        /// <summary>
        /// Starts after the event column plus the width of every visible sensor, writes serial and
        /// user message, then each visible option of each visible configuration. The order must
        /// match writeConfigurationHeaders.
        /// </summary>
        private void recordCurrentConfigurationToDataLogLine(IWorksheet worksheet, int row, DateTime recordDateTime, ISensorConfiguration[] configs)
        {
            var col = 1;

            //skip past all sensor columns
            foreach (var sensorConfig in Product.SensorConfigurations)
            {
                col += determineDataLogColumnsForSensorReading(sensorConfig);
            }

            // Write serial number and user message first
            Statics.SetCell(worksheet, row, ++col, HeaderBlock.Serial);
            Statics.SetCell(worksheet, row, ++col, HeaderBlock.UserId);

            foreach (var config in configs)
            {
                if (!config.IsRestricted || DevMode)
                {
                    if (config.NumericOptions.Length > 0 || config.FlagOptions.Length > 0)
                    {
                        foreach (var numericOption in config.NumericOptions)
                        {
                            if (!numericOption.Restricted || DevMode)
                            {
                                // Day-offset options are written as the date they resolve to from
                                // the row's time, or as a red "Failed" when the value is negative.
                                if (numericOption.GetType() == typeof(DaysOffsetNumericOption))
                                {
                                    var day = (DaysOffsetNumericOption)numericOption;
                                    if (numericOption.Value < 0)
                                    {
                                        Statics.SetCell(worksheet, row, ++col, "Failed", _stylesDictionary["Bad"]);
                                    }
                                    else
                                    {
                                        var date = day.GetLastDateTime(recordDateTime);
                                        // Subtracting the time of day leaves midnight of the same
                                        // date, so a result at 14:30 becomes 00:00 of that day.
                                        date = date.AddSeconds(-date.TimeOfDay.TotalSeconds);

                                        //Set the date value with the timestamp
                                        Statics.SetCell(worksheet, row, ++col, date);
                                    }
                                }
                                else
                                {
                                    setNumber(worksheet, row, ++col, numericOption.ValueString, (uint)numericOption.DecimalPlaces);
                                }
                            }
                        }

                        foreach (var flagOption in config.FlagOptions)
                        {
                            if (!flagOption.Restricted || DevMode)
                            {
                                Statics.SetCell(worksheet, row, ++col, flagOption.OnString);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places a sensor's readings by summing the widths of the visible sensors before it and
        /// then adding the event column. Example: after a sensor taking three columns, with the
        /// event column at 1, col becomes 4 and the first reading lands at 5.
        /// </summary>
        private void recordSensorReadingToDataLog(IWorksheet worksheet, int row, int columnEvent, IDataLogRecord iRecord)
        {
            var sensorReading = (DataLogSensorReading)iRecord;
            if (sensorReading.SensorConfiguration.IsRestricted && !DevMode)
            {
                return;
            }

            var col = calculateDataLogColumnForSensorReading(sensorReading.SensorConfiguration);
            col += columnEvent;
            // Blanks the event column on a reading row.
            Statics.SetCell(worksheet, row, columnEvent, string.Empty);

            foreach (var reading in sensorReading.SensorConfiguration.Readings)
            {
                setNumber(worksheet, row, ++col, reading.ToReadingString(sensorReading.SensorConfiguration.ReadingDecimals), (uint)sensorReading.SensorConfiguration.ReadingDecimals);
            }

            if (sensorReading.SensorConfiguration.HasStatus)
            {
                setAlarmStatusText(worksheet, row, ++col, sensorReading.SensorConfiguration.ReadingAlarmStatus, sensorReading.SensorConfiguration.ReadingLatched);
            }
        }

        /// <summary>
        /// Sums the widths of the sensors before the one with the same ConfigurationIndex; if none
        /// matches, the total width of all sensors is returned.
        /// </summary>
        private int calculateDataLogColumnForSensorReading(ISensorConfiguration searchSensor)
        {
            var ct = 0;

            foreach (var sensor in Product.SensorConfigurations)
            {
                if (sensor.ConfigurationIndex == searchSensor.ConfigurationIndex)
                {
                    break;
                }

                ct += determineDataLogColumnsForSensorReading(sensor);
            }

            return ct;
        }

        /// <summary>
        /// A hidden restricted sensor takes 0 columns; otherwise one per reading plus one when it
        /// has a status.
        /// </summary>
        private int determineDataLogColumnsForSensorReading(ISensorConfiguration sensor)
        {
            if (sensor.IsRestricted && !DevMode)
            {
                return 0;
            }

            return (sensor.HasStatus
                       ? 1
                       : 0) + sensor.Readings.Length;
        }

        /// <summary>
        /// Appends " (latched)" when asked and uses the Bad style when the status reports an alarm.
        /// </summary>
        private void setAlarmStatusText(IWorksheet worksheet, int rowIndex, int columnIndex, IAlarmStatus cellValue, bool latched = false)
        {
            var cellText = cellValue.ToString();
            if (latched)
            {
                cellText += " (latched)";
            }

            var isBad = cellValue.IsAlarm();

            setStatusCell(worksheet, rowIndex, columnIndex, cellText, isBad);
        }

        /// <summary>
        /// Only Fail gets the Bad style; every other value is written plainly.
        /// </summary>
        private void setCalibrationPassFailText(IWorksheet worksheet, int rowIndex, int columnIndex, CalibrationPassFail cellValue)
        {
            var cellText = EnumStrings.ToString(cellValue);
            var isBad = cellValue == CalibrationPassFail.Fail;

            setStatusCell(worksheet, rowIndex, columnIndex, cellText, isBad);
        }

        /// <summary>
        /// Applies the Bad style for alarms and otherwise leaves the cell's default style.
        /// </summary>
        private void setStatusCell(IWorksheet worksheet, int rowIndex, int columnIndex, object cellText, bool isAlarm)
        {
            if (isAlarm)
            {
                Statics.SetCell(worksheet, rowIndex, columnIndex, cellText, _stylesDictionary["Bad"]);
            }
            else
            {
                Statics.SetCell(worksheet, rowIndex, columnIndex, cellText);
            }
        }

        /// <summary>
        /// Text that parses as a number is stored as a rounded number with midpoints away from
        /// zero, so "3.25" with one decimal becomes 3.3 and "-3.25" becomes -3.3; text that does
        /// not parse is stored unchanged.
        /// </summary>
        private static void setNumber(IWorksheet worksheet, int rowIndex, int columnIndex, string numberString, uint decimalPlaces)
        {
            double numReading;
            if (!double.TryParse(numberString, out numReading))
            {
                Statics.SetCell(worksheet, rowIndex, columnIndex, numberString);
                return;
            }

            numReading = Math.Round(numReading, (int)decimalPlaces, MidpointRounding.AwayFromZero);
            Statics.SetCell(worksheet, rowIndex, columnIndex, numReading);
        }

        /// <summary>
        /// Runs ParseLog, writes all result strings to the log as one block of lines, and returns
        /// the plain status.
        /// </summary>
        public ParsingReturnStatus ParseToLog(byte[] logData)
        {
            var parsingReturnStatusWithStrings = ParseLog(logData);

            var stringBuilder = new StringBuilder();

            foreach (var likeCollection in parsingReturnStatusWithStrings.ParsedResults)
            {
                stringBuilder.AppendLine(likeCollection);
            }

            _log.LogInfo(stringBuilder.ToString());

            return parsingReturnStatusWithStrings.ToParsingReturnStatus();
        }
    }
}
