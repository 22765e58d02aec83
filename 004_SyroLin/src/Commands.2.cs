using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using IrCom;
using IrCom.Commands;
using IrCom.Commands.Request;
using IrCom.Commands.Response;

using SyroLin.Properties;
using DALRERIX.Utilities;

using CheckBox = System.Windows.Forms.CheckBox;
using TextBox = System.Windows.Forms.TextBox;
using Label = System.Windows.Forms.Label;
using Button = System.Windows.Forms.Button;
using DALRERIX.Controls;

namespace SyroLin
{
	public partial class Commands : Form
	{
		/// <summary>
		/// Member names fill the combo box and are parsed back by name, so renaming one changes
		/// both the text shown and the switch handling; the order sets the list order.
		/// </summary>
		public enum IrCommands
		{
			Identify,
			SensorStatus,
			RightLed,
			LeftLed,
			Backlight,
			Beep,
			FactoryReset,
			LogReset,
			LogStatus,
			PowerDown,
			PowerUp,
			PowerCycle,
			Hibernate,
			Vibrate,
			CalZero,
			CalSpan,
			Cal,
			CalAbort,
			ClearPeaks,
			BumpFail,
			BumpPass,
			SetDateTime,
			FwUpgradePrep,
			FwUpgrade
		}

		readonly IrWorker _irWorker;
		IrTransfer _transfer;

		public Commands(IrWorker irWorker)
		{
			InitializeComponent();

			commandComboBox.DataSource = Enum.GetValues(typeof(IrCommands));
			_irWorker = irWorker;

			commandComboBox.Select();
		}

		void RestoreSettings()
		{
			FormUtils.GeometryFromString(SyroLin.Properties.Settings.Default.CommandGeometry, this);
			fileTextBox.Text = SyroLin.Properties.Settings.Default.CommandFile;
		}

		void SaveSettings()
		{
			// Skipping the minimized state keeps a minimized position and size from being restored
			// on the next show.
			if (this.WindowState != FormWindowState.Minimized)
				SyroLin.Properties.Settings.Default.CommandGeometry = FormUtils.GeometryToString(this);

			SyroLin.Properties.Settings.Default.CommandFile = fileTextBox.Text;
			SyroLin.Properties.Settings.Default.Save();
		}

		void SetProgressFail()
		{
			resultBar.BarBackColor = Color.FromArgb(0xff, 0x00, 0x00);
			resultBar.BarForeColor = Color.FromArgb(0xc8, 0x00, 0x00);
		}

		void SetProgressSuccess()
		{
			resultBar.BarBackColor = Color.FromArgb(0xbe, 0x00, 0xe2, 0x00);
			resultBar.BarForeColor = Color.FromArgb(0x22, 0xaa, 0x22);
		}

		void SetProgressText(string text)
		{
			resultBar.Text = text;
			toolTip.SetToolTip(resultBar, resultBar.Text);
			// DoEvents lets the bar repaint while the command path below makes blocking IR calls
			// on the UI thread.
			Application.DoEvents();
		}

		void FormShown(object sender, System.EventArgs e)
		{
			if (Visible)
			{
				RestoreSettings();
			}

			UpdateButtonState();
		}

		void BrowseClick(object sender, System.EventArgs e)
		{
			var f = new OpenFileDialog
						{
							Filter = "Binary Files (*.bin)|*.bin|All files (*.*)|*.*",
							RestoreDirectory = true,
							CheckFileExists = false
						};

			if (f.ShowDialog() == DialogResult.OK)
			{
				fileTextBox.Text = f.FileName;
				// Moves the caret to the end so the file name, not the directory, shows in the
				// narrow box.
				fileTextBox.SelectionStart = fileTextBox.Text.Length - 1;
			}
		}

		void CommandComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			var command = (IrCommands)Enum.Parse(typeof(IrCommands), commandComboBox.SelectedItem.ToString());
			switch (command)
			{
				// Enabling the sensor field is not only cosmetic: it also makes the send path
				// issue a select or log-prepare command first.
				case IrCommands.SensorStatus:
				case IrCommands.LogStatus:
				case IrCommands.CalZero:
				case IrCommands.CalSpan:
				case IrCommands.Cal:
				case IrCommands.ClearPeaks:
				case IrCommands.BumpFail:
				case IrCommands.BumpPass:
					sensorNumNumericUpDown.Enabled = true;
					break;

				default:
					sensorNumNumericUpDown.Enabled = false;
					break;
			}
		}

		void CancelButtonClick(object sender, EventArgs e)
		{
			CancelIrBackground(sender, e);
		}

		void ExitButtonClick(object sender, EventArgs e)
		{
			Close();
		}

		void FormClosingEvent(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// The form is hidden instead of closed, so the same instance is reused and settings
			// are saved on every hide.
			e.Cancel = true;
			Hide();

			SaveSettings();
		}

		void FileTextBoxTextChanged(object sender, EventArgs e)
		{
			UpdateButtonState();
		}

		void UpdateButtonState()
		{
			// Only Write needs an existing file; Read creates or overwrites its target.
			writeButton.Enabled = File.Exists(fileTextBox.Text);
		}

		void SendCommandButtonClick(object sender, EventArgs e)
		{
			commandComboBox.Select();

			DALRERIXCommand dalrerixCommand;
			var command = (IrCommands)Enum.Parse(typeof(IrCommands), commandComboBox.SelectedItem.ToString());

			switch (command)
			{
				case IrCommands.FactoryReset:
					dalrerixCommand = new FactoryResetCommand();
					break;

				case IrCommands.LogReset:
					dalrerixCommand = new LogResetCommand();
					break;

				case IrCommands.PowerDown:
					dalrerixCommand = new PowerDownCommand();
					break;

				case IrCommands.PowerUp:
					dalrerixCommand = new PowerUpCommand();
					break;

				case IrCommands.PowerCycle:
					dalrerixCommand = new PowerCycleCommand();
					break;

				case IrCommands.Hibernate:
					dalrerixCommand = new HibernateCommand();
					break;

				case IrCommands.Beep:
					dalrerixCommand = new BeeperOnCommand();
					break;

				case IrCommands.RightLed:
					dalrerixCommand = new RightLedOnCommand();
					break;

				case IrCommands.LeftLed:
					dalrerixCommand = new LeftLedOnCommand();
					break;

				case IrCommands.Backlight:
					dalrerixCommand = new BacklightOnCommand();
					break;

				case IrCommands.Vibrate:
					dalrerixCommand = new VibratorOnCommand();
					break;

				case IrCommands.CalZero:
					dalrerixCommand = new SensorControlCommand(SensorCommandType.Zero);
					break;

				case IrCommands.CalSpan:
					dalrerixCommand = new SensorControlCommand(SensorCommandType.Span);
					break;

				case IrCommands.Cal:
					dalrerixCommand = new SensorControlCommand(SensorCommandType.Cal);
					break;

				case IrCommands.CalAbort:
					dalrerixCommand = new SensorControlCommand(SensorCommandType.Abort);
					break;

				case IrCommands.ClearPeaks:
					dalrerixCommand = new SensorControlCommand(SensorCommandType.Clear);
					break;

				case IrCommands.BumpFail:
					dalrerixCommand = new SensorControlCommand(SensorCommandType.BumpFail);
					break;

				case IrCommands.BumpPass:
					dalrerixCommand = new SensorControlCommand(SensorCommandType.BumpPass);
					break;

				case IrCommands.SetDateTime:
					dalrerixCommand = new SetDateTimeCommand(DateTime.Now);
					break;

				case IrCommands.Identify:
					dalrerixCommand = new IdentifyCommand();
					break;

				case IrCommands.SensorStatus:
					dalrerixCommand = new SensorStatusCommand((byte)sensorNumNumericUpDown.Value);
					break;

				case IrCommands.LogStatus:
					dalrerixCommand = new LogStatusCommand();
					break;

				case IrCommands.FwUpgradePrep:
					dalrerixCommand = new PrepareUpgradeCommand();
					break;

				case IrCommands.FwUpgrade:
					dalrerixCommand = new UpgradeFirmwareCommand();
					break;

				// A member added to the enum without a case here does nothing, and no connection
				// is opened.
				default:
					return;
			}

			SetProgressText(string.Empty);
			resultBar.Value = 0;
			
			try
			{
				_irWorker.irHost.EstablishConnection();

				if (sensorNumNumericUpDown.Enabled)
				{
					var sensorNum = (byte)sensorNumNumericUpDown.Value;

					// For LogStatus the sensor number is reused as the log type; every other
					// enabled command selects that sensor first.
					var r = command == IrCommands.LogStatus ? _irWorker.irHost.IrHostCommand(new PrepareLogDownloadCommand((PrepareLogDownloadCommand.LogType)sensorNum), 10, 100) : _irWorker.irHost.IrHostCommand(new SensorSelectCommand(sensorNum), 10, 100);

					// A failed select throws before the main command is sent, and the catch shows
					// it in red.
					if (r.ResponseIsError()) throw new IrException("Command Error");
				}

				IResponse response = _irWorker.irHost.IrHostCommand(dalrerixCommand, 10, 100);

				// A corrupted reply and an error reply are both reported as failure.
				if (response.ResponseIsCorrupted() || response.ResponseIsError()) throw new IrException("Command Error");

				SetProgressSuccess();
				resultBar.Value = 100;
				SetProgressText(commandComboBox.SelectedItem.ToString());

				if (response is IdentifyResponse)
				{
					var r = (IdentifyResponse)response;
					MessageBox.Show(string.Format("ID:\t{1}{0}H/W:\t{2}{0}F/W:\t{3}{0}Sensors:\t{4:X2}{0}Serial:\t{5}{0}", Environment.NewLine, r.Id, r.HardwareRevision, r.FirmwareRevisionStr, (uint)r.SensorsPresent, r.SerialNumber));
				}
				else if (response is SensorStatusResponse)
				{
					var r = (SensorStatusResponse)response;
					MessageBox.Show(string.Format("Reading:\t{1}{0}ADC:\t{2}{0}Flags:\t0x{3:X2}{0}Alarm:\t0x{4:X2}{0}", Environment.NewLine, r.CurrentSensorReading, r.PeakReadingUnparsed, (byte)r.SensorStatus, (byte)r.AlarmStatus));
				}
				else if (response is LogStatusResponse)
				{
					var r = (LogStatusResponse)response;
					MessageBox.Show(string.Format("{0} bytes", r.LogSizeBytes));
				}
			}
			catch (Exception ex)
			{
				SetProgressFail();
				resultBar.Value = 100;
				SetProgressText(ex.Message);
			}
			finally
			{
				// CalAbort and FwUpgrade close the device instead of ending the connection.
				if (command == IrCommands.CalAbort || command == IrCommands.FwUpgrade)
				{
					// Errors while closing are swallowed so they do not replace the result already
					// shown.
					try
					{
						_irWorker.irHost.CloseDevice();
					}
					catch { }
				}
				else
				{
					try
					{
						_irWorker.irHost.TerminateConnection();
					}
					catch { }
				}
			}
		}

		void ReadButtonClick(object sender, EventArgs e)
		{
			var mem = new List<IrMem> { new IrMem((uint)memAddressNumericUpDown.Value, (uint)memLengthNumericUpDown.Value) };

			_transfer = new IrTransfer(_irWorker.irHost, mem);
			var jobs = new List<IrWorkerJob> { new IrWorkerJob(_irWorker.IrCmdTransfer, SaveBytes, _transfer) };

			StartIrBackground(jobs);
		}

		void SaveBytes()
		{
			try
			{
				// FileMode.Create overwrites any existing file with the first transfer's bytes.
				using (var bw = new BinaryWriter(File.Open(fileTextBox.Text, FileMode.Create, FileAccess.Write)))
				{
					bw.Write(_transfer.Transfers[0].Bytes);
					bw.Close();
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		void WriteButtonClick(object sender, EventArgs e)
		{
			var mem = new List<IrMem>();

			try
			{
				using (var br = new BinaryReader(File.Open(fileTextBox.Text, FileMode.Open)))
				{
					// Writes at most Length bytes, fewer if the file is shorter: a length of 256
					// with a 100-byte file sends 100 bytes.
					byte[] bytes = br.ReadBytes((int)Math.Min(memLengthNumericUpDown.Value, br.BaseStream.Length));

					mem.Add(new IrMem((uint)memAddressNumericUpDown.Value, bytes));
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				return;
			}

			_transfer = new IrTransfer(_irWorker.irHost, mem);
			// No completion callback is needed for a write, unlike the read path.
			var jobs = new List<IrWorkerJob> { new IrWorkerJob(_irWorker.IrCmdTransfer, null, _transfer) };
			StartIrBackground(jobs);
		}

		void StartIrBackground(List<IrWorkerJob> jobs)
		{
			UseWaitCursor = true;
			cancelButton.Enabled = true;

			resultBar.Value = 0;
			SetProgressSuccess();
			SetProgressText("Establishing connection...");

			// The client starts as Unknown; IrConnected runs once the device is identified and can
			// still change the job list.
			irBgWorker.RunWorkerAsync(new IrWorkerArg(jobs, IrCom.Commands.Response.IdentifyResponse.Ids.Unknown, IrConnected));
		}

		void IrConnected(IrWorkerArg arg)
		{
			// Devices outside the SGC family get a set-time job inserted at the front, so it runs
			// before the transfer.
			if (!IrWorker.IsSgcFamilyId(arg.Client))
				arg.Jobs.Insert(0, new IrWorkerJob(_irWorker.IrCmdSetTime, null, null));
		}

		void CancelIrBackground(object sender, EventArgs e)
		{
			irBgWorker.CancelAsync();
		}

		void IrBackgroundFinished()
		{
			cancelButton.Enabled = false;
			UseWaitCursor = false;
			// Without this, the wait cursor can stay visible until the mouse moves.
			Cursor.Position = Cursor.Position; // magic workaround
			UpdateButtonState();
		}

		void IrBgWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			_irWorker.DoWork(sender, e);
		}

		void IrBgWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			SetProgressText(_irWorker.Status);
			resultBar.Value = e.ProgressPercentage;
		}

		void IrBgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Cancelled)
			{
				SetProgressText("Cancelled");
				resultBar.Value = 0;
			}
			else if (e.Error != null)
			{
				SetProgressFail();
				resultBar.Value = 100;
				SetProgressText(e.Error.Message);
			}
			else
			{
				// The success colors were already set in StartIrBackground, so only the value and
				// text are updated here.
				resultBar.Value = 100;
				SetProgressText(e.Result.ToString());
			}

			IrBackgroundFinished();
		}
	}
}
