/*
 * Downloads a detector's logs over IR and saves them in the destination folder. The user can also
 * re-parse saved logs or read the configuration stored in them. A download runs the shared
 * IrWorker on irBgWorker. That worker calls IrConnectionEstablished, which builds the job list and
 * fills the Transfer and Logs properties. When irBgWorker completes, SGC-family units are written
 * straight to a CSV file. Other units are written to a .bin file, and logParseBgWorker then turns
 * that file into an .xlsx workbook. Closing the form by hand only hides it. Settings are saved on
 * each hide and restored each time the form is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DALRERIX.Controls;
using DALRERIX.Utilities;
using LogParser.Domain;
using StatusEventArgs = LogParser.Utilities.EventArgs<LogParser.Domain.Status>;

using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Sgc;
using DALRERIX.Config.Utils;
using DALRERIX.Config.Mgc;
using IrCom;
using IrCom.Commands.Request;
using Identify = IrCom.Commands.Response.IdentifyResponse;

namespace SyroLin
{
	public partial class LogDownload : Form
	{

		/// <summary>
		/// Handler type for ConfigRead, which receives the configuration block read from a saved
		/// log file.
		/// </summary>
		public delegate void ConfigUpdate(byte[] config, EventArgs e);

		/// <summary>
		/// Raised only by ReadConfigButtonClick. It passes the 'X' block without its last 4 bytes
		/// and a null EventArgs.
		/// </summary>
		public event ConfigUpdate ConfigRead;

		/// <summary>
		/// Splits the progress bar between two stages: the IR download covers 0 to 80 and the Excel
		/// conversion covers 80 to 100. For example, 50% of the download shows 40, and 50% of the
		/// conversion shows 50 * 0.2 + 80 = 90.
		/// </summary>
		const double IrExcelProgressRatio = 0.8;

		/// <summary>
		/// Shared IR worker. Its Id, irHost, Job and Status are read both while the download runs
		/// and after it finishes.
		/// </summary>
		readonly IrWorker _irWorker;

		/// <summary>
		/// Button states that SetButtonState applies to the download, cancel and browse buttons.
		/// </summary>
		enum WorkStatus
		{
			Waiting,
			Ready,
			Working,
			Cancelling
		}

		/// <summary>
		/// Set inside LogParseBgWorkerDoWork so that LogParserOnOnStatusUpdated can report progress
		/// through the worker that is running the parse.
		/// </summary>
		private BackgroundWorker LogWorker { get; set; }

		/// <summary>
		/// Filled by the job list built in IrConnectionEstablished. Logs.Logs[i] holds the data for
		/// Logs.LogTypes[i], and WriteBin depends on that pairing.
		/// </summary>
		private IrLogDownload Logs { get; set; }
		/// <summary>
		/// The memory blocks read from the unit. Transfers[0] is always the unit block, which
		/// LogParseSgc and WriteBin parse as configuration.
		/// </summary>
		private IrTransfer Transfer { get; set; }

		/// <summary>
		/// Export path without an extension. WriteBin sets it, and the conversion's completed
		/// handler adds ".xlsx" to it when opening the file.
		/// </summary>
		private string LogFileName { get; set; }

		// CONSTRUCTOR - INITIALIZATION
		public LogDownload(IrWorker irWorker)
		{
			_irWorker = irWorker;
			InitializeComponent();
		}

		/// <summary>
		/// Runs every time the form becomes visible. An empty saved path falls back to the Desktop
		/// folder. The saved uint is used directly as the combo box index.
		/// </summary>
		private void RestoreSettings()
		{
			FormUtils.GeometryFromString(Properties.Settings.Default.LogWindowGeometry, this);
			SetConvertState();
			destinationTextBox.Text = Properties.Settings.Default.LogPath;
			if (String.IsNullOrEmpty(destinationTextBox.Text))
				destinationTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			logSelection.SelectedIndex = (int)Properties.Settings.Default.LogCheckboxes;
			openCheckBox.Checked = Properties.Settings.Default.logOpen;
			UpdateButtonState();
		}

		/// <summary>
		/// Geometry is skipped while minimized so the stored size is never the minimized one. The
		/// other settings are saved in all cases.
		/// </summary>
		private void SaveSettings()
		{
			if (WindowState != FormWindowState.Minimized)
				Properties.Settings.Default.LogWindowGeometry = FormUtils.GeometryToString(this);
			Properties.Settings.Default.LogPath = destinationTextBox.Text;
			Properties.Settings.Default.LogCheckboxes = (uint)logSelection.SelectedIndex;
			Properties.Settings.Default.logOpen = openCheckBox.Checked;
			Properties.Settings.Default.Save();
		}

		// UI SUPPORT FUNCTIONS
		private void SetProgressEmpty()
		{
			// Fully transparent colours, which hide the bar's fill.
			resultBar.BarBackColor = Color.FromArgb(0, 0, 0, 0);
			resultBar.BarForeColor = Color.FromArgb(0, 0, 0, 0);
		}

		private void SetProgressFail()
		{
			resultBar.BarBackColor = Color.FromArgb(255, 0, 0);
			resultBar.BarForeColor = Color.FromArgb(200, 0, 0);
		}

		private void SetProgressSuccess()
		{
			resultBar.BarBackColor = Color.FromArgb(190, 0, 226, 0);
			resultBar.BarForeColor = Color.FromArgb(34, 170, 34);
		}

		/// <summary>
		/// DoEvents lets the new text paint even while the UI thread is busy with synchronous work
		/// such as LogParseSgc or WriteBin. The tooltip repeats the text.
		/// </summary>
		private void SetProgressText(string text)
		{
			resultBar.Text = text;
			toolTip.SetToolTip(resultBar, resultBar.Text);
			Application.DoEvents();
		}

		#region FORM CONTROL EVENTS
		private void LogDownloadLoad(object sender, EventArgs e)
		{
			SetConvertState();
		}

		/// <summary>
		/// The convert panel appears only in factory mode, where the form height is set to 243
		/// instead of 185.
		/// </summary>
		private void SetConvertState()
		{
			if (Opt.FactoryMode)
			{
				convertPanel.Visible = true;
				Size = new Size(Size.Width, 243);
			}
			else
			{
				convertPanel.Visible = false;
				Size = new Size(Size.Width, 185);
			}
		}

		/// <summary>
		/// VisibleChanged fires both when the form is shown and when it is hidden. Settings are
		/// restored only when it is shown.
		/// </summary>
		private void LogDownloadShown(object sender, EventArgs e)
		{
			if (Visible)
				RestoreSettings();
		}

		/// <summary>
		/// In Working the cancel button is enabled. In Cancelling it stays visible but disabled
		/// until the worker reports that it has finished.
		/// </summary>
		private void SetButtonState(WorkStatus status)
		{
			switch (status)
			{
				case WorkStatus.Waiting:
					downloadButton.Visible = true;
					downloadButton.Enabled = false;
					cancelButton.Visible = false;
					browseButton.Enabled = true;
					break;
				case WorkStatus.Ready:
					downloadButton.Visible = true;
					downloadButton.Enabled = true;
					cancelButton.Visible = false;
					browseButton.Enabled = true;
					break;
				case WorkStatus.Working:
					downloadButton.Visible = false;
					cancelButton.Visible = true;
					cancelButton.Enabled = true;
					browseButton.Enabled = false;
					break;
				case WorkStatus.Cancelling:
					downloadButton.Visible = false;
					cancelButton.Visible = true;
					cancelButton.Enabled = false;
					browseButton.Enabled = false;
					break;
			}
		}

		private void Browse(object sender, EventArgs e)
		{
			FolderBrowserDialog f = new FolderBrowserDialog { SelectedPath = destinationTextBox.Text };
			if (f.ShowDialog() == DialogResult.OK)
			{
				destinationTextBox.Text = f.SelectedPath;
				destinationTextBox.SelectionStart = destinationTextBox.Text.Length - 1;
			}
			UpdateButtonState();
		}


		private void LogDestinationTextChanged(object sender, EventArgs e)
		{
			// While a download or conversion runs the buttons stay in the working state.
			if (!irBgWorker.IsBusy && !logParseBgWorker.IsBusy)
				UpdateButtonState();
		}

		private void ConvertBrowse(object sender, EventArgs e)
		{
			var f = new OpenFileDialog { Filter = "Log Files|*.xlsx;*.bin", RestoreDirectory = true, };
			if (f.ShowDialog() == DialogResult.OK)
				logConvertTextBox.Text = f.FileName;
		}

		/// <summary>
		/// Only the first dropped file is checked. A drop is accepted only if that name ends with
		/// ".xlsx" or ".bin" (case-sensitive); otherwise no effect is set and the drop is refused.
		/// </summary>
		private void LogConvertTextBoxDragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
			{
				string f = ((string[])e.Data.GetData(DataFormats.FileDrop))[0];
				if (!string.IsNullOrEmpty(f))
					if (f.EndsWith(".xlsx") || f.EndsWith(".bin"))
						e.Effect = DragDropEffects.All;
			}
		}

		private void LogConvertTextBoxDragDrop(object sender, DragEventArgs e)
		{
			string f = ((string[])e.Data.GetData(DataFormats.FileDrop))[0];
			logConvertTextBox.Text = string.IsNullOrEmpty(f) ? "" : f;
		}

		private void LogConvertTextBoxTextChanged(object sender, EventArgs e)
		{
			// Re-Parse and Read Config are enabled only while the text names an existing file.
			convertButton.Enabled = readConfigButton.Enabled = File.Exists(logConvertTextBox.Text);
		}

		/// <summary>
		/// Runs on the UI thread. A .bin file is converted to an .xlsx file with the same name next
		/// to it. An .xlsx file is re-parsed in place. If opening the result fails, the error is
		/// ignored.
		/// </summary>
		private void ConvertButtonClick(object sender, EventArgs e)
		{
			var parser = new LogParser.LogParser(Opt.FactoryMode);
			var logFileName = logConvertTextBox.Text;
			if (logFileName.EndsWith(".bin"))
			{
				var bin = logFileName;
				logFileName = Path.ChangeExtension(logFileName, ".xlsx");
				parser.ParseLogToExcel(bin, logFileName);
			}
			else
				parser.ReParseExcel(logFileName, null);
			if (openCheckBox.Checked)
			{
				try
				{
					Process.Start(logFileName);
				}
				catch (Exception)
				{
					// ignored
				}
			}
		}
		/// <summary>
		/// Does nothing unless ConfigRead has a subscriber. With Shift, Ctrl and Alt all held, the
		/// extra path argument is passed when extracting from an .xlsx file. A block of 4 bytes or
		/// fewer raises nothing. For a 260-byte block, the first 256 bytes are passed on.
		/// </summary>
		private void ReadConfigButtonClick(object sender, EventArgs e)
		{
			if (ConfigRead != null)
			{
				var parser = new LogParser.LogParser(Opt.FactoryMode);
				var dbgFormat = (Control.ModifierKeys & (Keys.Shift | Keys.Control | Keys.Alt)) == (Keys.Shift | Keys.Control | Keys.Alt) ? @"C:\mgc.bin" : null;
				var filename = logConvertTextBox.Text;
				var configBlock = filename.EndsWith(".bin") ? parser.ExtractBlock(filename, 'X') : parser.ExtractBlock(logConvertTextBox.Text, 'X', dbgFormat);
				if (configBlock != null && configBlock.Length > 4)
				{
					var arg = new byte[configBlock.Length - 4];
					Array.Copy(configBlock, 0, arg, 0, arg.Length);
					ConfigRead(arg, null);
				}
			}
		}

		/// <summary>
		/// Only asks for cancellation. The final state is set by IrBgWorkerRunWorkerCompleted once
		/// the worker stops.
		/// </summary>
		private void CancelButtonClick(object sender, EventArgs e)
		{
			SetButtonState(WorkStatus.Cancelling);
			CancelIrBackground(sender, e);
		}

		private void ExitButtonClick(object sender, EventArgs e)
		{
			Close();
		}

		private void FormClosingEvent(object sender, FormClosingEventArgs e)
		{
			// Closing by the user only hides the form so the same instance is reused; an application
			// exit or a shutdown goes ahead. Settings are saved on each hide and restored when the
			// form becomes visible again.
			e.Cancel = e.CloseReason == CloseReason.UserClosing;
			Hide();
			SaveSettings();
		}

		/// <summary>
		/// Ready only when the destination folder exists; otherwise Waiting, which keeps Download
		/// disabled.
		/// </summary>
		private void UpdateButtonState()
		{
			SetButtonState(Directory.Exists(destinationTextBox.Text) ? WorkStatus.Ready : WorkStatus.Waiting);
		}

		private void DownloadButtonClick(object sender, EventArgs e)
		{
			StartIrBackground();
		}

		/// <summary>
		/// Sets the working UI state and then starts irBgWorker. IrConnectionEstablished is passed
		/// in the worker argument and supplies the jobs.
		/// </summary>
		private void StartIrBackground()
		{
			UseWaitCursor = true;
			SetButtonState(WorkStatus.Working);
			resultBar.Value = 0;
			SetProgressSuccess();
			SetProgressText("Establishing connection...");
			irBgWorker.RunWorkerAsync(new IrWorkerArg(null, IrWorkerArg.Detectors, IrConnectionEstablished));
		}

		/// <summary>
		/// SGC-family units replace the job list. Other units add their jobs to whatever arg.Jobs
		/// already holds.
		/// </summary>
		private void IrConnectionEstablished(IrWorkerArg arg)
		{
			if (IrWorker.IsSgcFamilyId(_irWorker.Id))
				arg.Jobs = IrSgcLogDownload();
			else
				arg.Jobs.AddRange(IrMgcFamilyLogDownload());
		}

		/// <summary>
		/// SGC path: one read of the full unit block and the event log only. The transfer job runs
		/// before the log download.
		/// </summary>
		private List<IrWorkerJob> IrSgcLogDownload()
		{

			var sgc = new Sgc(SgcGas.GasTypes.H2S);
			var mems = new List<IrMem>
				{
					new IrMem(sgc.Unit.Address, sgc.Unit.FullLen)
				};
			Transfer = new IrTransfer(_irWorker.irHost, mems);

			var logType = new List<PrepareLogDownloadCommand.LogType> { PrepareLogDownloadCommand.LogType.EventLog };
			Logs = new IrLogDownload(_irWorker.irHost, logType);

			return new List<IrWorkerJob>
			{
				new IrWorkerJob(_irWorker.IrCmdTransfer, null, Transfer),
				new IrWorkerJob(_irWorker.IrCmdMgcLogDownload, null, Logs),
			};
		}

		/// <summary>
		/// Multi-gas path: reads the unit block plus four gas blocks of 256 bytes each. It always
		/// downloads the event, bump and calibration logs.
		/// </summary>
		private List<IrWorkerJob> IrMgcFamilyLogDownload()
		{

			var mgc = new Mgc();
			var mems = new List<IrMem>
				{
					new IrMem(mgc.Unit.Address, 256),
					new IrMem(mgc.Gas[0].Address, 256),
					new IrMem(mgc.Gas[1].Address, 256),
					new IrMem(mgc.Gas[2].Address, 256),
					new IrMem(mgc.Gas[3].Address, 256)
				};
			Transfer = new IrTransfer(_irWorker.irHost, mems);

			var logType = new List<PrepareLogDownloadCommand.LogType> { PrepareLogDownloadCommand.LogType.EventLog, PrepareLogDownloadCommand.LogType.BumpLog, PrepareLogDownloadCommand.LogType.CalLog };

			var sel = 1;
			// Invoke runs the read synchronously on the UI thread, so sel always takes the current
			// index before the checks below.
			Invoke((Action)(() => { sel = logSelection.SelectedIndex; }));

			// Index 0 (events only) adds no data log. Indexes 1 to 3 each add one data log type.
			if (sel == 1)        // Events + Datalog part
				logType.Add(PrepareLogDownloadCommand.LogType.FixedSizeLog);
			else if (sel == 2)   // Events + Full Datalog
				logType.Add(PrepareLogDownloadCommand.LogType.LastLog);
			else if (sel == 3)   // Full Datalog only
				logType.Add(PrepareLogDownloadCommand.LogType.FullLog);


			Logs = new IrLogDownload(_irWorker.irHost, logType);
			// Order: set the unit's time, read its configuration, then download its logs.
			return new List<IrWorkerJob>
			{
				new IrWorkerJob(_irWorker.IrCmdSetTime, null, null),
				new IrWorkerJob(_irWorker.IrCmdTransfer, null, Transfer),
				new IrWorkerJob(_irWorker.IrCmdMgcLogDownload, null, Logs),
			};
		}

		private void CancelIrBackground(object sender, EventArgs e)
		{
			irBgWorker.CancelAsync();
		}

		private void IrBackgroundFinished()
		{
			SetButtonState(WorkStatus.Ready);
			UseWaitCursor = false;
			Cursor.Position = Cursor.Position;              // force cursor icon update
		}

		private void IrBgWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			_irWorker.DoWork(sender, e);
		}

		private void IrBgWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Progress is not shown while the configuration transfer job is running.
			if (_irWorker.Job.Job != new IrWorkerJob.IrWork(_irWorker.IrCmdTransfer))
			{
				SetProgressText(_irWorker.Status);
				resultBar.Value = (int)(e.ProgressPercentage * IrExcelProgressRatio);
			}
		}

		/// <summary>
		/// Only a successful download goes on to LogsParse. Cancellation and errors end the working
		/// state here.
		/// </summary>
		private void IrBgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			//If the process was cancelled
			if (e.Cancelled)
			{
				SetProgressText("Cancelled");
				resultBar.Value = 0;
				IrBackgroundFinished();
			}
			else
			{
				//If an error was encountered
				if (e.Error != null)
				{
					SetProgressFail();
					resultBar.Value = 100;
					SetProgressText(e.Error.Message);
					IrBackgroundFinished();
				}
				else
				{
					LogsParse();
				}
			}
		}

		/// <summary>
		/// The SGC path finishes synchronously here. The other path stays in the Working state
		/// until LogParseBgWorkerCompleted calls IrBackgroundFinished.
		/// </summary>
		private void LogsParse()
		{
			if (IrWorker.IsSgcFamilyId(_irWorker.Id))
			{
				LogParseSgc();
				IrBackgroundFinished();
			}
			else
			{
				SetProgressText("Converting to Excel format...");
				LogFileName = WriteBin();
				if (!String.IsNullOrEmpty(LogFileName))
				{
					logParseBgWorker.RunWorkerAsync(LogFileName);
				}
				else
				{
					SetProgressFail();
					resultBar.Value = 100;
					IrBackgroundFinished();
				}
			}
		}

		/// <summary>
		/// The unit configuration is parsed from the first transfer. LifeRemainingSec is then
		/// overwritten with the identity's raw date-time value. Each event record is 9 bytes. The
		/// record count is limited by both the buffer size and AlarmCount: a 40-byte log with
		/// AlarmCount 10 gives min(4, 10) = 4 records, at offsets 0, 9, 18 and 27.
		/// </summary>
		private void LogParseSgc()
		{
			var sgc = new Sgc(SgcGas.GasTypes.H2S);
			var now = DateTime.Now;
			sgc.Unit.Parse(Transfer.Transfers[0].Bytes, 0, 0);
			var unit = ((SgcUnit)sgc.Unit);
			unit.LifeRemainingSec = (uint)_irWorker.irHost.Identity.DateTimeUnParsed;

			var logs = new List<SgcLogItem>();

			var nev = Math.Min(Logs.Logs[0].Length / 9, (int)unit.AlarmCount);
			for (var i = 0; i < nev; i++)
			{
				var item = SgcLogItem.Parse(now, unit.LifeRemainingSec, Logs.Logs[0], i * 9);
				// Records that SgcLogItem.Parse returns as null are dropped. The rest are sorted
				// by alarm start time.
				if (item != null)
					logs.Add(item);
			}

			logs.Sort((q1, q2) => q1.AlarmStart.CompareTo(q2.AlarmStart));

			if (logs.Count == 0)
			{
				SetProgressText("Log Is Empty");
				MessageBox.Show("Event log is empty", "Log Event", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				var data = new StringBuilder();
				data.AppendFormat("Product Name,{0}", Identify.IdString(_irWorker.Id));
				if (unit.Hibernate == Hibernate.Hibernated)
					data.Append("+");
				data.AppendLine();
				data.AppendLine("Log Type,Event Log");
				data.AppendLine(String.Format("Serial Number,{0}", unit.Serial));
				data.AppendLine(String.Format("Firmware Version,{0}", unit.FwVersion));
				// Removes NUL characters, question marks and runs of six spaces from the user
				// message.
				data.AppendLine(String.Format("ID,{0}", unit.UserMsg.Replace("\0", "").Replace("?", "").Replace("      ", "")));
				data.AppendLine(String.Format("Life Remaining,{0}months {1}days (expires {2:yyyy/MM/dd})", unit.LifeRemainMonths, unit.LifeRemainDays, DateTime.Now.AddSeconds(unit.LifeRemainingSec)));
				data.AppendLine(String.Format("Total Number of Events,{0}", unit.AlarmCount));
				// Formats AlarmTimeSec as hh:mm:ss. For example, 3725 seconds gives 01:02:05.
				data.AppendLine(String.Format("Duration of events,{0:00}:{1:00}:{2:00}", unit.AlarmTimeSec / 3600, (unit.AlarmTimeSec / 60) % 60, unit.AlarmTimeSec % 60));
				data.AppendLine(String.Format("Number of self-tests,{0}", unit.TestCount));
				data.AppendLine();
				data.AppendLine("Event Date,Event Time,Bump Test,Duration(s),Sensor Reading,Alarm");
				foreach (var item in logs)
					data.AppendLine(item.ToString());

				// Removes characters that are invalid in file names or paths from the serial. An
				// empty result falls back to "DALRERIX". The file name is
				// serial_LOG_yyMMddHHmmss.csv.
				var invalidFn = new String(Path.GetInvalidFileNameChars()) + new String(Path.GetInvalidPathChars());
				var regex = new Regex(String.Format("[{0}]", Regex.Escape(invalidFn)));
				var serial = regex.Replace(unit.Serial, "");
				if (String.IsNullOrWhiteSpace(serial))
					serial = "DALRERIX";

				var fn = Path.Combine(destinationTextBox.Text, serial + "_LOG_" + System.DateTime.Now.ToString("yyMMddHHmmss") + ".csv");
				File.WriteAllText(fn, data.ToString());

				if (openCheckBox.Checked)
				{
					SetProgressText("Opening Log File");
					try
					{
						Process.Start(fn);
					}
					catch (Exception)
					{
						// ignored
					}
				}
				SetProgressText("Log Successfully Downloaded");

			}
			resultBar.Value = 100;

		}

		/// <summary>
		/// Converts a record position to a percentage with integer maths. For example, record 25 of
		/// 200 gives 12.
		/// </summary>
		private void LogParserOnOnStatusUpdated(object sender, StatusEventArgs e)
		{
			LogWorker.ReportProgress(e.Payload.CurrentRecordNumber * 100 / e.Payload.TotalRecordCount, e);
		}

		/// <summary>
		/// Returns the export path without an extension, or null if any step fails. File layout:
		/// the ASCII header, then the 'X' block header followed by every transfer's bytes back to
		/// back, then one block header and its data for each log type in download order.
		/// </summary>
		private string WriteBin()
		{
			SetProgressText("Converting to Excel format...");

			var id = _irWorker.irHost.Identity;

			string fn = null;

			try
			{
				// Compose log export file name
				var invalidFn = new String(Path.GetInvalidFileNameChars()) + new String(Path.GetInvalidPathChars());
				var regex = new Regex(String.Format("[{0}]", Regex.Escape(invalidFn)));
				var serial = regex.Replace(id.SerialNumber, "");
				if (String.IsNullOrWhiteSpace(serial))
					serial = "DALRERIX";
				// Characters that are invalid in a path are stripped from the serial, so "A1/B2"
				// becomes "A1B2". An empty result falls back to "DALRERIX".
				fn = Path.Combine(destinationTextBox.Text, serial + " " + System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));

				// Create bin file for offline processing
				using (var writer = new BinaryWriter(File.Open(fn + ".bin", FileMode.Create, FileAccess.Write)))
				{
					// The unit block is parsed here only to get UserMsg for the file header.
					var det = DALRERIX.Config.Utils.Detector.IDetectorFromId((byte)id.Id);
					det.Unit.Parse(Transfer.Transfers[0].Bytes, 0, 0);
					// Write FileID Preamble
					writer.Write(LogComposeHeader(id, det));

					// Write Configuration
					writer.Write(LogComposeBlockHeader('X'));
					foreach (var transfer in Transfer.Transfers)
						writer.Write(transfer.Bytes);

					// Write Logs
					for (int i = 0; i < Logs.LogTypes.Count; i++)
					{
						writer.Write(LogComposeBlockHeader(LogTypeCode(Logs.LogTypes[i])));
						writer.Write(Logs.Logs[i]);
					}
					writer.Close();
				}

			}
			catch (Exception)
			{
				SetProgressText("Could not save file");
				return null;
			}

			return fn;
		}

		/// <summary>
		/// Builds four lines: the product ID string, "v" plus the firmware revision, the serial
		/// number with the user message's lines, and the local save time.
		/// </summary>
		private byte[] LogComposeHeader(Identify id, IDetector det)
		{
			var str = new StringBuilder();
			str.Append(Identify.IdString(id.Id));
			str.Append(System.Environment.NewLine);
			str.Append("v");
			str.Append(id.FirmwareRevisionStr);
			str.Append(System.Environment.NewLine);
			var lines = det.Unit.UserMsg.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None);
			// A one-line UserMsg (the single-gas units') leaves the second part empty.
			str.AppendFormat("{0} {1} {2}", id.SerialNumber, lines[0], lines.Length > 1 ? lines[1] : "");
			str.Append(System.Environment.NewLine);
			str.Append(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			str.Append(System.Environment.NewLine);

			return Encoding.ASCII.GetBytes(str.ToString());
		}

		/// <summary>
		/// EventLog maps to 'E', BumpLog to 'B' and CalLog to 'C'. Every other type (the
		/// fixed-size, last and full data logs) maps to 'D'.
		/// </summary>
		private char LogTypeCode(PrepareLogDownloadCommand.LogType logType)
		{
			return logType == PrepareLogDownloadCommand.LogType.EventLog ? 'E' :
				logType == PrepareLogDownloadCommand.LogType.BumpLog ? 'B' :
				logType == PrepareLogDownloadCommand.LogType.CalLog ? 'C' :
				'D';
		}
		/// <summary>
		/// A 12-byte marker. The block code sits at index 9, between fixed bytes. The 'X' code used
		/// here is what ReadConfigButtonClick passes to ExtractBlock.
		/// </summary>
		private byte[] LogComposeBlockHeader(char blockCode)
		{
			return new byte[] { 0, 0, 0, 0, 0xff, 0x93, 0x93, 0xff, 0x5b, (byte)blockCode, 0x5d, 0x20 };
		}

		private void LogParseBgWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			// paramater: full path name without extension for .xlsx and .bin
			LogWorker = sender as BackgroundWorker;
			// The argument is the path without an extension from WriteBin.
			var fn = (string)e.Argument;
			var binFileName = fn + ".bin";
			var xlsxFileName = fn + ".xlsx";

			var parser = new LogParser.LogParser(Opt.FactoryMode);
			parser.OnStatusUpdated += LogParserOnOnStatusUpdated;
			var result = parser.ParseLogToExcel(File.ReadAllBytes(binFileName), xlsxFileName);
			// Each failure is thrown, so it reaches LogParseBgWorkerCompleted as e.Error and its
			// message is shown on the bar.
			if (!result.IsExcelWorkbookCreated)
				throw new Exception("Excel conversion error");
			if (result.Results.Any(parseResult => parseResult.Result == ParseResult.Error))
				throw new Exception("Excel conversion error");

			// The .bin file is deleted only after a successful conversion that left an .xlsx file.
			// If the deletion fails, the .bin file is kept.
			if (File.Exists(xlsxFileName))
				try
				{
					File.Delete(binFileName);
				}
				catch
				{
					// ignored
				}
		}

		private void LogParseBgWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Maps conversion progress onto 80 to 100. For example, 50 gives 50 * 0.2 + 80 = 90.
			resultBar.Value = (int)(e.ProgressPercentage * (1 - IrExcelProgressRatio) + 80);
		}

		/// <summary>
		/// This ends the whole non-SGC download. IrBackgroundFinished runs in every branch to leave
		/// the Working state.
		/// </summary>
		private void LogParseBgWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			//If the process was cancelled
			if (e.Cancelled)
			{
				SetProgressText("Cancelled");
				resultBar.Value = 0;
			}
			else
			{
				//If an error was encountered
				if (e.Error != null)
				{
					SetProgressFail();
					resultBar.Value = 100;
					SetProgressText(e.Error.Message);
				}
				else
				{
					if (openCheckBox.Checked)
					{
						SetProgressText("Opening Log File");
						try
						{
							Process.Start(LogFileName + ".xlsx");
						}
						catch (Exception)
						{
							// ignored
						}
					}
					SetProgressText("Log Successfully Downloaded");
					resultBar.Value = 100;
				}
			}
			IrBackgroundFinished();
		}

		#endregion FORM CONTROL EVENTS
	}
}
