/*
 * Reads calibration data from an IR-connected gas detector, checks its newest calibration and
 * fills a Word template into a calibration certificate. A click on Generate runs certIRBgWorker,
 * whose connection callback queues three jobs: set time, memory transfer and calibration-log
 * download. When that worker completes, WriteBin writes the transferred bytes into a temporary
 * .cal.bin file in the destination folder. certLogParseBgWorker then reads that file, takes the
 * newest calibration record and sets goodcal. When the parse worker completes, the file is deleted
 * and, only if goodcal is true, the certificate is built, saved and printed. The progress bar gets
 * 0–80% from the IR stage and 80–100% from parsing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DALRERIX.Utilities;

using IrCom;
using IrCom.Commands.Request;

using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Mgc;
using DALRERIX.Config.Utils;

using DALRERIX.Word;

using LogParser;
using LogParser.Domain;
using LogParser.Interfaces;

namespace SyroLin
{
    public partial class CalCertForm : Form
    {
        /// <summary>
        /// Supplied by the caller and shared with certIRBgWorker: its DoWork runs the IR jobs, and
        /// its Id, Status and irHost are read here after connection.
        /// </summary>
        private readonly IrWorker _irWorker;

        #region -Properties-

        /// <summary>
        /// Memory blocks read by the transfer job; WriteBin parses them by position: index 0 is the
        /// unit, 1 onward the gases.
        /// </summary>
        private IrTransfer Transfer { get; set; }

        /// <summary>
        /// Holds the downloaded calibration log; only one log type is requested, so WriteBin reads
        /// Logs[0].
        /// </summary>
        private IrLogDownload Logs { get; set; }

        /// <summary>
        /// Base path of the temporary file without extension; the parse and completion steps both
        /// append ".cal.bin" to it.
        /// </summary>
        private string LogFileName { get; set; }

        string WordTemplate { get; set; }

        private string ProgressText { get; set; }

        /// <summary>
        /// Reset to true at the start of each parse and cleared by the age or pass checks; the
        /// completion handler builds the certificate only when it stays true.
        /// </summary>
        private bool goodcal { get; set; }

        /// <summary>
        /// Set by the connection callback for SGC units and cleared again once the completion
        /// handler has reported it.
        /// </summary>
        private bool sgcunit { get; set; }

        /// <summary>
        /// Newest calibration record from the last parse; Generate takes its date for the
        /// certificate.
        /// </summary>
        CalibrationLogRecord rec { get; set; }

        private BackgroundWorker LogWorker { get; set; }

        /// <summary>
        /// Built and parsed in WriteBin from the transferred memory; later read by DocumentName,
        /// the pass check, SetTemplate and Generate, so none of them work before a successful
        /// WriteBin.
        /// </summary>
        IDetector _detector { get; set; }

        GasBaseMgc gas { get; set; }

        /// <summary>
        /// Indexed by the parsed log's product value, so the order of these three entries must
        /// match that value's numbering.
        /// </summary>
        private readonly List<IProduct> _products = new List<IProduct>
        {
            new LogParser.Domain.Mgc.ProductMgc(),
            new LogParser.Domain.MgcPump.ProductMgcPump(),
            new LogParser.Domain.MgcDisposable.ProductMgcDisposable()
        };

        #endregion

        #region -Construction-

        public CalCertForm(IrWorker irWorker)
        {
            _irWorker = irWorker;

            InitializeComponent();
        }

        #endregion

        public string DocumentName
        {
            get
            {
                // Valid only after WriteBin has set _detector. It is also the default file name in
                // the save dialog, so the NULs padding a short serial to its field are dropped.
                return "Calibration Certificate " + _detector.Serial.TrimEnd('\0');
            }
        }

        #region -Calibration Certificate Methods-

        #region -Certificate Tab-

        /// <summary>
        /// Opens the folder picker at the current destination; the text box keeps its value if the
        /// dialog is cancelled.
        /// </summary>
        private void CertDestBrowse(object sender, EventArgs e)
        {
            var f = new FolderBrowserDialog { SelectedPath = certDestTextBox.Text };

            if (f.ShowDialog() == DialogResult.OK)
            {
                certDestTextBox.Text = f.SelectedPath;
                // Moves the caret to the end of the path so the last folder name shows in a narrow
                // box.
                certDestTextBox.SelectionStart = certDestTextBox.Text.Length - 1;
            }
        }

        #endregion

        #region -View Settings-

        /// <summary>
        /// Runs every time the form becomes visible, so saved values replace any edits made before
        /// the last hide.
        /// </summary>
        private void RestoreSettings()
        {
            FormUtils.GeometryFromString(SyroLin.Properties.Settings.Default.LogWindowGeometry, this);
            certDestTextBox.Text = SyroLin.Properties.Settings.Default.CalCertPath;
            companyNameTextBox.Text = SyroLin.Properties.Settings.Default.CompanyName;
            companyAddressTextBox.Text = SyroLin.Properties.Settings.Default.CompanyAddress;
            companyPhoneTextBox.Text = SyroLin.Properties.Settings.Default.CompanyPhone;

            // With no saved destination the user's desktop is used.
            if (string.IsNullOrEmpty(certDestTextBox.Text))
            {
                certDestTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
        }

        private void SaveSettings()
        {
            // A minimized window's geometry is not stored, so the next restore does not reopen it
            // minimized.
            if (WindowState != FormWindowState.Minimized)
            {
                SyroLin.Properties.Settings.Default.LogWindowGeometry = FormUtils.GeometryToString(this);
            }
            SyroLin.Properties.Settings.Default.CompanyName = companyNameTextBox.Text;
            SyroLin.Properties.Settings.Default.CompanyAddress = companyAddressTextBox.Text;
            SyroLin.Properties.Settings.Default.CompanyPhone = companyPhoneTextBox.Text;
            SyroLin.Properties.Settings.Default.CalCertPath = certDestTextBox.Text;
            SyroLin.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Hooked to VisibleChanged, which also fires on hide; only the transition to visible
        /// restores settings.
        /// </summary>
        private void CalCertDownloadShown(object sender, EventArgs e)
        {
            if (Visible)
            {
                RestoreSettings();
            }
        }

        /// <summary>
        /// don't close this form when [X] is clicked. Hide it instead.
        /// </summary>
        private void FormClosingEvent(object sender, FormClosingEventArgs e)
        {
            // Closed by the user, the form is hidden rather than closed, so this instance and its
            // workers can be shown again; an application exit or a shutdown goes ahead. Settings
            // are saved on every hide.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            Hide();
            SaveSettings();
        }

        #endregion

        #endregion

        #region -Generate Certificate-
        /// <summary>
        /// Validates first, then starts the IR stage; the first empty field wins, so with both
        /// empty only the gas lot message shows.
        /// </summary>
        private void CertGenButtonClick(object sender, EventArgs e)
        {
            if (!CheckCertInput())
            {
                if (gasLotNumberTextBox.Text == string.Empty)
                {
                    MessageBox.Show("You must enter the Gas Lot Number to proceed.", "GAS LOT NUMBER", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    gasLotNumberTextBox.Focus();
                }
                else
                {
                    MessageBox.Show("You must enter the name of who is preparing this Certification.", "PREPARED BY", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    preparedByTextBox.Focus();
                }
                return;
            }
            StartUnitIrBackground();
        }

        private bool CheckCertInput()
        {
            // Only exactly empty text fails; a field of spaces passes.
            if (gasLotNumberTextBox.Text == string.Empty || preparedByTextBox.Text == string.Empty)
            {
                return false;
            }

            return true;
        }

        #region -Certificate IR Transfer-

        /// <summary>
        /// All IR work runs inside the shared worker, including calling IrConnectionEstablished to
        /// add jobs.
        /// </summary>
        private void CertIrBgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            _irWorker.DoWork(sender, e);
            
        }

        private void CertIrBgWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Updates are skipped while the memory transfer job runs; delegate inequality compares
            // method and target, so any other job still reports.
            if (_irWorker.Job.Job != new IrWorkerJob.IrWork(_irWorker.IrCmdTransfer))
            {
                SetCalCertProgressText(_irWorker.Status);
                // The IR stage fills the first 80% of the bar, so 50% progress shows as 40.
                calCertResultBar.Value = (int)(e.ProgressPercentage * 0.8);
            }
        }

        /// <summary>
        /// Four outcomes: cancelled resets the bar, an error shows its message in red, an SGC unit
        /// is refused, and otherwise the log parse begins.
        /// </summary>
        private void CertIrBgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                SetCalCertProgressText("Cancelled");
                calCertResultBar.Value = 0;
                CertIrBackgroundFinished();
            }
            else if (e.Error != null)
            {
                SetCalCertProgressFail();
                calCertResultBar.Value = 100;
                SetCalCertProgressText(e.Error.Message);
                CertIrBackgroundFinished();
            }
            else if (sgcunit)
            {
                MessageBox.Show("SGC Units do not have a Calibration Log. No Calibration Certificate can be generated.", "SGC UNIT", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                SetCalCertProgressFail();
                calCertResultBar.Value = 100;
                SetCalCertProgressText("SGC UNITS HAVE NO CALIBRATION LOG");
                sgcunit = false;
                CertIrBackgroundFinished();
            }
            else
            {
                CalLogsParse();
            }
        }

        /// <summary>
        /// Returns the buttons to Ready and drops the wait cursor; every end path of both workers
        /// calls it.
        /// </summary>
        private void CertIrBackgroundFinished()
        {
            SetCalCertButtonState(CertWorkStatus.Ready);
            UseWaitCursor = false;
            Cursor.Position = Cursor.Position;  // needed to refresh cursor after long operation
        }

        /// <summary>
        /// Prepares the bar and buttons before the worker starts, since the worker's
        /// ProgressChanged updates come later.
        /// </summary>
        private void StartUnitIrBackground()
        {
            UseWaitCursor = true;
            SetCalCertButtonState(CertWorkStatus.Working);
            calCertResultBar.Value = 0;
            SetCalCertProgressSuccess();
            SetCalCertProgressText("Establishing connection...");
            // IrConnectionEstablished travels in the argument and adds the job list once the
            // connected unit is known.
            certIRBgWorker.RunWorkerAsync(new IrWorkerArg(null, IrWorkerArg.Detectors, IrConnectionEstablished));
        }

        /// <summary>
        /// For an SGC unit no jobs are added, so the worker ends without a log and the completion
        /// handler reports it.
        /// </summary>
        private void IrConnectionEstablished(IrWorkerArg arg)
        { 
            if (IrWorker.IsSgcFamilyId(_irWorker.Id))
            {
                sgcunit = true;
            }
            else
            {
                arg.Jobs.AddRange(IrMgcFamilyCalLogDownload());   // Rebuild job configuration for connected detector
            }
        }

        /// <summary>
        /// Reads all necessary configuration and calibration from an MGC family detector attached via IR.
        /// </summary>
        private List<IrWorkerJob> IrMgcFamilyCalLogDownload()
        {

            // A fresh Mgc supplies only the memory addresses; it holds no data from the unit.
            var det = new Mgc();
            // Five 256-byte reads in fixed order: unit block then gases 0 to 3; WriteBin depends
            // on this order.
            var transfers = new List<IrMem>
            {
                new IrMem(det.Unit.Address, 256u),
                new IrMem(det.Gas[0].Address, 256u),
                new IrMem(det.Gas[1].Address, 256u),
                new IrMem(det.Gas[2].Address, 256u),
                new IrMem(det.Gas[3].Address, 256u)
            };

            Transfer = new IrTransfer(_irWorker.irHost, transfers);

            var lognums = new List<PrepareLogDownloadCommand.LogType>
            {
                PrepareLogDownloadCommand.LogType.CalLog
            };

            Logs = new IrLogDownload(_irWorker.irHost, lognums);

            // Job order: the unit clock is set first, then memory is transferred, then the
            // calibration log is downloaded.
            return new List<IrWorkerJob> 
            { 
                new IrWorkerJob(_irWorker.IrCmdSetTime, null, null), 
                new IrWorkerJob(_irWorker.IrCmdTransfer, null, Transfer), 
                new IrWorkerJob(_irWorker.IrCmdMgcLogDownload, null, Logs) 
            };
        }

        /// <summary>
        /// Runs on the UI thread after the IR worker completes; a null file name means WriteBin
        /// failed and already reported it.
        /// </summary>
        private void CalLogsParse()
        {
            SetCalCertProgressText("Parsing Calibration Log...");
            
            LogFileName = WriteBin();

            if (!string.IsNullOrEmpty(LogFileName))
            {
                // The worker gets the base path; its DoWork adds ".cal.bin" to reach the written
                // file.
                certLogParseBgWorker.RunWorkerAsync(LogFileName);
            }
            else
            {
                SetCalCertProgressFail();
                calCertResultBar.Value = 100;
                CertIrBackgroundFinished();
            }
        }

        private void CertLogParserOnOnStatusUpdated(object sender, LogParser.Utilities.EventArgs<Status> e)
        {
            // Percent is integer math: record 25 of 200 reports 12. LogWorker must already be set,
            // which DoWork does before subscribing.
            LogWorker.ReportProgress(e.Payload.CurrentRecordNumber * 100 / e.Payload.TotalRecordCount, e);
        }

        /// <summary>
        /// Runs off the UI thread; any exception here, including Last on an empty record list,
        /// arrives in the completion handler as e.Error.
        /// </summary>
        private void CertLogParseBgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            goodcal = true;

            LogWorker = sender as BackgroundWorker;
            var filename = (string)e.Argument + ".cal.bin";
            var fileData = File.ReadAllBytes(filename);
            var logParser = new LogParser.LogParser(Opt.FactoryMode);
            logParser.OnStatusUpdated += CertLogParserOnOnStatusUpdated;
            var status = logParser.ParseLog(fileData);
            var head = HeaderBlock.Parse(fileData);
            var product = _products[(int)status.Product];
            // The 'C' block is the calibration log that WriteBin placed after its 'C' block
            // header.
            var blk = LogBlockFind.ExtractBlock(fileData, 'C');
            var records = new List<CalibrationLogRecord>();
            var length = CalibrationLogRecord.ExpectedRecordLength(product);
            // Only whole records are read: a 250-byte block with 60-byte records gives offsets 0,
            // 60, 120 and 180, leaving 10 bytes unused.
            for (int offset = 0; blk.Length >= offset + length; offset += length)
            {
                var recordBytes = new byte[length];
                Buffer.BlockCopy(blk, offset, recordBytes, 0, length);
                // Records that fail to parse come back null and are dropped.
                var record = CalibrationLogRecord.Parse(recordBytes, product);
                if (record != null)
                {
                    records.Add(record);
                }
            }

            // Sorted oldest first, so Last below is the newest record.
            records.Sort((x, y) => x.RecordDate.CompareTo(y.RecordDate));

            var Difference = new TimeSpan();
            rec = records.Last();
            Difference = DateTime.Now - rec.RecordDate;
            // The newest record's age is checked before its pass state: a record 49 hours old
            // fails here whether it passed or not.
            if (Difference.TotalHours > 48)
            {
                MessageBox.Show(string.Format("Unit {0} doesn't have a passing calibration that is under 48 hours old.  It must have a more recent passing calibration in order to generate a valid Calibration Certificate.", head.Serial.ToString()), "RECENT CALIBRATION", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ProgressText = "Need Recent Successful Calibration";
                goodcal = false;
            }
            else
            {
                int gasnumber = 0;
                // Sensor records are matched to detector gases by position; a failing gas marked
                // NoCalibration does not block the certificate.
                foreach (var logSensorData in rec.LogSensorRecords)
                {
                    gas = (GasBaseMgc)_detector.Gas[gasnumber];

                    if (logSensorData.CalibrationPassFail != CalibrationPassFail.Pass && !gas.Options.HasFlag(MgcGasOptionsFlags.NoCalibration))
                    {
                        MessageBox.Show(string.Format("The last calibration for unit {0} failed. In order to generate a valid Calibration Certificate the last calibration must pass.", head.Serial.ToString()), "FAILED CALIBRATION", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        ProgressText = "Last Calibration Failed";
                        goodcal = false;
                        break;
                    }
                    gasnumber++;
                }
            }
        }

        private void CertLogParseBgWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Parsing fills the remaining 20%, mapping 0–100% onto roughly 80–100.
            calCertResultBar.Value = (int)(e.ProgressPercentage * (1 - 0.8) + 80);
        }

        private void CertLogParseBgWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The temporary .cal.bin file is deleted once the checks finish, whether they passed,
            // failed or threw, and the settings are saved here on the UI thread.
            CalCertFormClose(LogFileName + ".cal.bin");
            if (e.Cancelled)
            {
                SetCalCertProgressText("Cancelled");
                calCertResultBar.Value = 0;
            }
            else if (e.Error != null)
            {
                SetCalCertProgressFail();
                calCertResultBar.Value = 100;
                SetCalCertProgressText(e.Error.Message);
            }
            else if (goodcal)
            {
                // Generate reads rec and _detector, both set earlier in this run.
                MsWord word_doc = Generate(rec);

                var save = new SaveFileDialog
                {
                    CreatePrompt = false,
                    DefaultExt = ".pdf",
                    Filter = "PDF File (*.pdf)|*.pdf|Word Doc (*.docx)|*.docx",
                    FileName = DocumentName,
                    InitialDirectory = certDestTextBox.Text,
                    RestoreDirectory = false
                };

                // The print dialog is shown even if the save dialog was cancelled. The document is
                // closed after printing, or when saving or printing throws.
                try
                {
                    if (save.ShowDialog() == DialogResult.OK)
                    {
                        // Save with no extension defaults to .pdf; the chosen filter decides
                        // between PDF and Word.
                        word_doc.Save(save.FileName);
                    }

                    word_doc.PrintWithDialog();
                }
                finally
                {
                    word_doc.Close();
                }

                SetCalCertProgressText("Calibration Certificate Successfully Created");
                calCertResultBar.Value = 100;
            }
            else
            {
                SetCalCertProgressFail();
                SetCalCertProgressText(ProgressText);
                calCertResultBar.Value = 100;
            }
            CertIrBackgroundFinished();
        }

        /// <summary>
        /// Deletes the given file if present and saves settings; a missing file is not an error.
        /// </summary>
        private void CalCertFormClose(string closefile)
        {
            if (File.Exists(closefile))
            {
                File.Delete(closefile);
            }
            SaveSettings();
        }

        /// <summary>
        /// Returns the base path of the written file, or null for an SGC unit or any failure while
        /// writing.
        /// </summary>
        private string WriteBin()
        {
            string returnfile = null;

            if (!sgcunit)
            {
                SetCalCertProgressText("Parsing Calibration Log...");
                var id = _irWorker.irHost.Identity;
                try
                {
                    // Characters not allowed in file or path names are removed from the unit's
                    // serial before it becomes part of the name.
                    var invalid = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
                    var regEx = new System.Text.RegularExpressions.Regex(string.Format("[{0}]", System.Text.RegularExpressions.Regex.Escape(invalid)));
                    var serialNumberSafe = regEx.Replace(id.SerialNumber, "");

                    // If nothing usable is left, a fixed name is used instead.
                    if (string.IsNullOrWhiteSpace(serialNumberSafe))
                    {
                        serialNumberSafe = "DALRERIX";
                    }

                    // Colons in the time are written as hyphens because colons are invalid in file
                    // names.
                    returnfile = Path.Combine(certDestTextBox.Text, serialNumberSafe + " " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));

                    using (
                        var writer =
                            new BinaryWriter(
                                File.Open(returnfile + ".cal.bin", FileMode.Create, FileAccess.Write)))
                    {
                        // The detector configuration type is chosen from the unit's id and filled
                        // from the transferred bytes; this is where _detector is set.
                        var det = DALRERIX.Config.Utils.Detector.IDetectorFromId((byte)id.Id);

                        DALRERIX.Config.Interfaces.IConfig unit = det.Unit;
                        unit.Parse(Transfer.Transfers[0].Bytes);
                        _detector = det;
                        // Reads NumGases gas blocks, which must not exceed the four gas blocks
                        // transferred.
                        for (int num = 0; num < _detector.NumGases; ++num)
                            _detector.Gas[num].Parse(Transfer.Transfers[num + 1].Bytes);

                        // File layout: ASCII text header, an 'X' block with every transferred
                        // memory block in order, then a 'C' block with the raw calibration log;
                        // byte arrays are written with no length prefix.
                        writer.Write(CalLogComposeHeader(id, det));
                        writer.Write(CalLogComposeBlockHeader('X'));
                        foreach (var im in Transfer.Transfers)
                        {
                            writer.Write(im.Bytes);
                        }
                        writer.Write(CalLogComposeBlockHeader('C'));
                        writer.Write(Logs.Logs[0]);
                        writer.Close();
                    }
                }
                catch (Exception) 
                {
                    // A partly written file is not left behind.
                    if (returnfile != null && File.Exists(returnfile + ".cal.bin"))
                        File.Delete(returnfile + ".cal.bin");
                    SetCalCertProgressText("Could not save file");
                    return null;
                }
            }
            return returnfile;
        }

        /// <summary>
        /// Four text lines, each ended by Environment.NewLine: unit type string, 'v' plus firmware
        /// revision, serial with product lines, and the current time; ASCII turns any non-ASCII
        /// character into '?'.
        /// </summary>
        private byte[] CalLogComposeHeader(IrCom.Commands.Response.IdentifyResponse id, IDetector det)
        {
            var sb = new StringBuilder();
            sb.Append(IrCom.Commands.Response.IdentifyResponse.IdString(id.Id));
            sb.Append(Environment.NewLine);
            sb.Append('v');
            sb.Append(id.FirmwareRevisionStr);
            sb.Append(Environment.NewLine);
            // A one-line UserMsg (the single-gas units') leaves the second part empty.
            string[] productLines = det.Unit.UserMsg.Split(new[] { Environment.NewLine }, StringSplitOptions.None); // split product number and ama number code
            // A UserMsg like "P1" then newline then "A2" gives serial followed by "P1 A2".
            sb.AppendFormat("{0} {1} {2}", id.SerialNumber, productLines[0], productLines.Length > 1 ? productLines[1] : "");
            sb.Append(Environment.NewLine);
            sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            sb.Append(Environment.NewLine);
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        /// <summary>
        /// Builds the block header for the specified block identifier.
        /// </summary>
        /// <param name="blockCode">The block code.</param>
        /// <returns></returns>
        private byte[] CalLogComposeBlockHeader(char blockCode)
        {
            // Twelve bytes: four zeros, a fixed four-byte marker, then the block code in square
            // brackets and a space.
            return new byte[]
            {
                0,       //Bit packed unused.
                0,       //Bit packed unused.
                0,       //Bit packed unused.
                0,       //Unused
                0xFF,    //'\xFF'
                0x93,    //'\x93'
                0x93,    //'\x93'
                0xFF,    //'\xFF'
                0x5B,    //'['
                (byte)blockCode,   //Block Code.
                0x5D,    //']'
                0x20     //' '
            };

        }

        #endregion

        #region -Certificate IR Background-
        /// <summary>
        /// Only the IR worker can be cancelled; the parse worker does not support cancellation, so
        /// a click during parsing only greys the button.
        /// </summary>
        private void CertCancelButtonClick(object sender, EventArgs e)
        {
            SetCalCertButtonState(CertWorkStatus.Cancelling);
            CancelCertIrBackground(sender, e);
        }

        private void CancelCertIrBackground(object sender, EventArgs e)
        {
            // CancelAsync only raises the request; the work ends when IrWorker.DoWork checks it,
            // and completion then restores the buttons.
            certIRBgWorker.CancelAsync();
        }

        /// <summary>
        /// Generate and Cancel share one place on the form, so each state shows exactly one of
        /// them.
        /// </summary>
        private void SetCalCertButtonState(CertWorkStatus status)
        {
            switch (status)
            {
                case (CertWorkStatus.Waiting):
                    certGenButton.Visible = true;
                    certGenButton.Enabled = false;
                    certCancelButton.Visible = false;
                    certBrowseButton.Enabled = true;
                    break;
                case (CertWorkStatus.Ready):
                    certGenButton.Visible = true;
                    certGenButton.Enabled = true;
                    certCancelButton.Visible = false;
                    certBrowseButton.Enabled = true;
                    break;
                case (CertWorkStatus.Working):
                    certGenButton.Visible = false;
                    certCancelButton.Visible = true;
                    certCancelButton.Enabled = true;
                    certBrowseButton.Enabled = false;
                    break;
                case (CertWorkStatus.Cancelling):
                    certGenButton.Visible = false;
                    certCancelButton.Visible = true;
                    certCancelButton.Enabled = false;
                    certBrowseButton.Enabled = false;
                    break;
            }
        }

        private void SetCalCertProgressEmpty()
        {
            // Fully transparent colors clear the bar's fill.
            calCertResultBar.BarBackColor = Color.FromArgb(0, 0, 0, 0);
            calCertResultBar.BarForeColor = Color.FromArgb(0, 0, 0, 0);
        }

        private void SetCalCertProgressFail()
        {
            calCertResultBar.BarBackColor = Color.FromArgb(255, 0, 0);
            calCertResultBar.BarForeColor = Color.FromArgb(200, 0, 0);
        }

        private void SetCalCertProgressSuccess()
        {
            // Semi-transparent green background with a solid green fill.
            calCertResultBar.BarBackColor = Color.FromArgb(190, 0, 226, 0);
            calCertResultBar.BarForeColor = Color.FromArgb(34, 170, 34);
        }

        /// <summary>
        /// The text is mirrored into the tooltip so long messages can still be read in full.
        /// </summary>
        private void SetCalCertProgressText(string text)
        {
            calCertResultBar.Text = text;
            toolTip.SetToolTip(calCertResultBar, calCertResultBar.Text);
            // Lets the label repaint during long UI-thread work such as WriteBin and template
            // writing.
            Application.DoEvents();
        }

        public enum CertWorkStatus
        {
            Waiting,
            Ready,
            Working,
            Cancelling
        }
        #endregion
        #endregion

        #region Word Functions

        /// <summary>
        /// Every merge field in the template is replaced; a trailing digit names the gas, so "low2"
        /// becomes field "low" read from the gas for '2'.
        /// </summary>
        private MsWord Generate(CalibrationLogRecord passedrec)
        {
            SetTemplate();
            var CertDoc = new MsWord(WordTemplate);

            CertDoc.SetProperties(DocumentName, preparedByTextBox.Text);

            foreach (string mergeField in CertDoc.MergeFields)
            {
                string replaceVal = null;
                string field = mergeField;
                char num = field[field.Length - 1];
                // Built from the last character even when it is not a digit; only the per-gas
                // cases use it.
                var pgas = new GasParams(num, _detector);

                if (char.IsDigit(num))
                {
                    field = field.Remove(field.Length - 1);
                }

                switch (field)
                {
                    case "CustName":
                        replaceVal = companyNameTextBox.Text;
                        break;
                    case "CustAddress":
                        replaceVal = companyAddressTextBox.Text;
                        break;
                    case "CustPhone":
                        replaceVal = companyPhoneTextBox.Text;
                        break;
                    case "PreppedBy":
                        replaceVal = preparedByTextBox.Text;
                        break;
                    case "SerialNum":
                        replaceVal = _detector.Serial.TrimEnd('\0');
                        break;
                    case "ModelBest":
                        // A third serial character of 'C' picks the fixed model text, matching the
                        // template choice in SetTemplate.
                        replaceVal = _detector.Serial[2] == 'C' ? "MGC-S-CCC" : _detector.Product;
                        break;
                    case "calDate":
                        replaceVal = passedrec.RecordDate.Date.ToString("MM/dd/yyyy");
                        break;
                    case "gas":
                        replaceVal = pgas.Name;
                        break;
                    case "low":
                        replaceVal = pgas.Low;
                        break;
                    case "high":
                        replaceVal = pgas.High;
                        break;
                    case "twa":
                        replaceVal = pgas.Twa;
                        break;
                    case "stel":
                        replaceVal = pgas.Stel;
                        break;
                    case "conc":
                        replaceVal = pgas.Conc;
                        break;
                    case "units":
                        replaceVal = pgas.Units;
                        break;
                    case "lotNum":
                        replaceVal = gasLotNumberTextBox.Text;
                        break;
                    case "lotProd":
                        replaceVal = dt_GasProduction.Value.ToString("yyyy/MM/dd");
                        break;
                }

                // Unknown fields and empty values become one space, so no merge field is left
                // without a value.
                if (string.IsNullOrEmpty(replaceVal))
                {
                    replaceVal = " ";
                }

                CertDoc.SetMergeField(mergeField, replaceVal);
            }

            return CertDoc;
        }

        /// <summary>
        /// Sets the certification document template based on the GAS DETECTOR in use
        /// </summary>
        private void SetTemplate()
        {
            DeleteTemporaryTemplateFile();

            WordTemplate = Path.GetTempPath() + "GCTcc.docx";
            var tempbyte = new byte[0];
            if (_detector.Serial[2] == 'C')
                tempbyte = SyroLin.Properties.Resources.CalCert_Triple_C;
            else
                tempbyte = SyroLin.Properties.Resources.CalCertSyroLin;
            File.WriteAllBytes(WordTemplate, tempbyte);
        }

        /// <summary>
        /// Errors on deleting the old template, such as a file still in use, are ignored; the path
        /// is cleared either way.
        /// </summary>
        private void DeleteTemporaryTemplateFile()
        {
            if (!string.IsNullOrEmpty(WordTemplate))
            {
                try
                {
                    File.Delete(WordTemplate);
                }
                catch (Exception)
                {
                }
            }
            WordTemplate = null;
        }

        #endregion

    }


}
