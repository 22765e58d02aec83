/*
 * Sends single IR commands to a device through the supplied IrWorker's irHost, and moves a memory
 * range between the device and a binary file. Command sends run synchronously on the UI thread: an
 * optional sensor or log selection step goes first, then the command, and the response is
 * formatted into the response box. Memory reads and writes wrap an IrTransfer in an IrWorkerJob
 * and hand it to irBgWorker, whose DoWork delegates to the IrWorker while progress and the final
 * result come back to resultBar. _transfer is shared between the click handler that creates it and
 * SaveBytes. The window geometry and file path are restored when the form is shown and saved
 * whenever it closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using DALRERIX.Utilities;
using IrCom;
using IrCom.Commands;
using IrCom.Commands.Request;
using SyroLin.Properties;

using DALRERIX.Controls;
using IrCom.Commands.Response;


namespace SyroLin
{
	public partial class Commands : Form
	{
		/// <summary>
		/// Declaration order matters. The finally block in SendCommandButtonClick compares against
		/// the RightLed..Vibrate range to choose CloseDevice over TerminateConnection, so
		/// reordering members changes how each command's link is closed. The combo box shows these
		/// names, and the handlers parse the selected text back into a value.
		/// </summary>
		public enum IrCommands : int
		{
			Identify, SensorStatus, RightLed, LeftLed, Backlight, Beep, FactoryReset, LogReset, LogStatus,
			PowerDown, PowerUp, PowerCycle, Hibernate, Vibrate, CalZero, CalSpan, Cal, CalAbort, ClearPeaks, BumpFail, BumpPass, SetDateTime,
			FwUpgradePrep, FwUpgrade, DoubleFactoryReset
		};

		//Private Class Properties
		private readonly IrWorker _irWorker;
		/// <summary>
		/// Holds the transfer most recently started by Read or Write. SaveBytes reads Transfers[0]
		/// from it, so starting a new transfer replaces what a pending save would write.
		/// </summary>
		private IrTransfer _transfer;

		//Constructor
		public Commands(IrWorker irWorker)
		{
			InitializeComponent();
		    // Binding the enum values makes the combo list every command, in declaration order.
		    commandComboBox.DataSource = Enum.GetValues(typeof(IrCommands));
		    _irWorker = irWorker;
		    commandComboBox.Select();
		}

		//Restore and Save Local Settings
		private void RestoreSettings()
		{
			// Only called from FormShown, and only when the form is visible.
			FormUtils.GeometryFromString(Settings.Default.CommandGeometry, this);
			fileTextBox.Text = Settings.Default.CommandFile;
		}
		private void SaveSettings()
		{
			// Skipping the geometry while minimized keeps the minimized bounds from being stored
			// and restored next time.
			if (WindowState != FormWindowState.Minimized)
			{
				Settings.Default.CommandGeometry = FormUtils.GeometryToString(this);
			}
			Settings.Default.CommandFile = fileTextBox.Text;
			Settings.Default.Save();
		}

        //Control Sets

		private void SetProgressFail()
		{
			resultBar.BarBackColor = Color.FromArgb(255, 0, 0);
			resultBar.BarForeColor = Color.FromArgb(200, 0, 0);
		}
		private void SetProgressSuccess()
		{
			// The success bar uses a partly transparent green with an alpha of 190.
			resultBar.BarBackColor = Color.FromArgb(190, 0, 226, 0);
			resultBar.BarForeColor = Color.FromArgb(34, 170, 34);
		}
		private void SetProgressText( string text )
		{
            resultBar.Text = text;
            toolTip.SetToolTip( resultBar, resultBar.Text );
            // Pumping messages lets the new text paint even while SendCommandButtonClick is
            // blocking the UI thread with device calls.
            Application.DoEvents();
		}


        //Event methods and handlers
		private void FormShown(object sender, EventArgs e)
		{
			if (Visible)
			{
				RestoreSettings();
			}
			UpdateButtonState();
		}
		private void BrowseClick(object sender, EventArgs e)
		{
			var f = new OpenFileDialog {
                Filter = @"Binary Files (*.bin)|*.bin|All files (*.*)|*.*",
				RestoreDirectory = true, CheckFileExists = false
			};
			if (f.ShowDialog() == DialogResult.OK)
			{
				fileTextBox.Text = f.FileName;
				// Placing the caret near the end scrolls a long path so that the file name is
				// visible.
				fileTextBox.SelectionStart = fileTextBox.Text.Length - 1;
			}
		}
	    private void CommandComboBoxSelectedIndexChanged(object sender, EventArgs e)
	    {
	        // These are the commands for which SendCommandButtonClick runs a selection step before
	        // the command itself. Enabling the sensor number is what triggers that step, and
	        // LogStatus uses the number as a log type instead.
	        var com = (IrCommands) Enum.Parse(typeof (IrCommands), commandComboBox.SelectedItem.ToString());
	        switch (com)
	        {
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
		private void CancelButtonClick(object sender, EventArgs e)
		{
		    CancelIrBackground(sender, e);
		}
		private void ExitButtonClick(object sender, EventArgs e)
		{
			Close();
		}
		private void FormClosingEvent(object sender, FormClosingEventArgs e)
		{
			// Closing by the user only hides the form, so the same instance and its worker survive;
			// an application exit or a shutdown goes ahead. Settings are saved on every close.
			e.Cancel = e.CloseReason == CloseReason.UserClosing;
			Hide();
			SaveSettings();
		}
		private void FileTextBoxTextChanged(object sender, EventArgs e)
		{
			UpdateButtonState();
		}
        private void UpdateButtonState()
        {
			// Only Write needs an existing file, because Read creates or overwrites it. Neither
			// starts while a transfer runs.
			readButton.Enabled = !irBgWorker.IsBusy;
			writeButton.Enabled = !irBgWorker.IsBusy && File.Exists(fileTextBox.Text);
		}

        /// <summary>
        /// Maps the selected entry to a request object and then talks to the device on the UI
        /// thread. It connects, runs the optional selection step, sends the command and checks the
        /// response. For DoubleFactoryReset it resends, then shows the result and closes the link
        /// in finally.
        /// </summary>
        private void SendCommandButtonClick(object sender, EventArgs e)
        {
            commandComboBox.Select();
            IrCommands com = (IrCommands)Enum.Parse(typeof(IrCommands), commandComboBox.SelectedItem.ToString());
            DALRERIXCommand command;

            switch ( com )
            {
                case IrCommands.FactoryReset:
                    command = new FactoryResetCommand();
                    break;
                case IrCommands.LogReset:
                    command = new LogResetCommand();
                    break;
                case IrCommands.PowerDown:
                    command = new PowerDownCommand();
                    break;
                case IrCommands.PowerUp:
                    command = new PowerUpCommand();
                    break;
                case IrCommands.PowerCycle:
                    command = new PowerCycleCommand();
                    break;
                case IrCommands.Hibernate:
                    command = new HibernateCommand();
                    break;
                case IrCommands.Beep:
                    command = new BeeperOnCommand();
                    break;
                case IrCommands.RightLed:
                    command = new RightLedOnCommand();
                    break;
                case IrCommands.LeftLed:
                    command = new LeftLedOnCommand();
                    break;
                case IrCommands.Backlight:
                    command = new BacklightOnCommand();
                    break;
                case IrCommands.Vibrate:
                    command = new VibratorOnCommand();
                    break;
                case IrCommands.CalZero:
                    command = new SensorControlCommand(SensorCommandType.Zero);
                    break;
                case IrCommands.CalSpan:
                    command = new SensorControlCommand(SensorCommandType.Span);
                    break;
                case IrCommands.Cal:
                    command = new SensorControlCommand(SensorCommandType.Calibrate);
                    break;
                case IrCommands.CalAbort:
                    command = new SensorControlCommand(SensorCommandType.Abort);
                    break;
                case IrCommands.ClearPeaks:
                    command = new SensorControlCommand(SensorCommandType.ClearPeaks);
                    break;
                case IrCommands.BumpFail:
                    command = new SensorControlCommand(SensorCommandType.BumpFailure);
                    break;
                case IrCommands.BumpPass:
                    command = new SensorControlCommand(SensorCommandType.BumpPass);
                    break;
                case IrCommands.SetDateTime:
                    // The time is taken when the button is clicked, before any connection is made.
                    command = new SetDateTimeCommand(DateTime.Now);
                    break;
                case IrCommands.Identify:
                    command = new IdentifyCommand();
                    break;
                case IrCommands.SensorStatus:
                    // The value is cast to byte, and the control's maximum is 15.
                    command = new SensorStatusCommand((byte)sensorNumNumericUpDown.Value);
                    break;
                case IrCommands.LogStatus:
                    command = new LogStatusCommand();
                    break;
                case IrCommands.FwUpgradePrep:
                    command = new PrepareUpgradeCommand();
                    break;
                case IrCommands.FwUpgrade:
                    command = new UpgradeFirmwareCommand();
                    break;
                // The same FactoryResetCommand object is sent a second time further down.
                case IrCommands.DoubleFactoryReset:
                    command = new FactoryResetCommand();
                    break;
                // Every declared member has a case, so this only catches values outside the enum.
                // It returns before the try, so no connection is opened or closed.
                default:
                    return;
            }
    
            SetProgressText( string.Empty );
            resultBar.Value = 0;
            try
            {
                _irWorker.irHost.EstablishConnection();

                //see if we need to select a sensor
                if (sensorNumNumericUpDown.Enabled)
                {
                    // An error response to the selection step throws, so the main command is never
                    // sent. For LogStatus the number is cast to PrepareLogDownloadCommand.LogType
                    // rather than used as a sensor index.
                    byte sensorNum = (byte)sensorNumNumericUpDown.Value;
                    IResponse sensorResp;
                    if (com == IrCommands.LogStatus)
                        sensorResp = _irWorker.irHost.IrHostCommand(
                            new PrepareLogDownloadCommand(
                                (PrepareLogDownloadCommand.LogType)sensorNum), 10, 100 ) ;
                    else
                        sensorResp = _irWorker.irHost.IrHostCommand(new SensorSelectCommand(sensorNum), 10, 100);

                    if (sensorResp.ResponseIsError())
                    {
                        throw new IrException("Command Error");
                    }

                }

                //make sure it is possible to set the date and time
                if (com == IrCommands.SetDateTime && IrWorker.IsSgcFamilyId(_irWorker.Id))
                {
                    // The check runs after connecting, so finally still closes the link.
                    throw new IrException("Invalid Command - SGC");
                }

                IResponse response;
                response = _irWorker.irHost.IrHostCommand(command, 10, 100);
                // A corrupted response and an error response are both treated as failure.
                if (response.ResponseIsCorrupted() || response.ResponseIsError())
                {
                    throw new IrException("Command Error");
                }

                SetProgressSuccess();

                if (com == IrCommands.DoubleFactoryReset)
                {
                    // The second reset shows 50% while it runs. The loop waits for irBgWorker to
                    // go idle, then the UI thread sleeps 10 seconds before reconnecting and
                    // resending.
                    resultBar.Value = 50;
                    SetProgressText("First Reset Complete - Please Wait");
                    //make sure the irworker finshes prior to continuing
                    while (irBgWorker.IsBusy)
                        Application.DoEvents();
                    
                    Thread.Sleep(10000);
                    _irWorker.irHost.EstablishConnection();
                    response = _irWorker.irHost.IrHostCommand(command, 10, 100);
                    if (response.ResponseIsCorrupted() || response.ResponseIsError())
                    {
                        throw new IrException("Command Error");
                    }
                }

                resultBar.Value = 100;
                SetProgressText( commandComboBox.SelectedItem.ToString() );
                // Only these three response types are shown. For any other type the response box
                // keeps its previous text.
                if (response is IdentifyResponse)
                {
                    IdentifyResponse identResponse = (IdentifyResponse) response;
                    // Sensors present is printed as two hex digits, e.g. 5 becomes "05".
                    string info = String.Format("ID:\t{1}{0}H/W:\t{2}{0}F/W:\t{3}{0}Sensors:\t{4:X2}{0}Serial:\t{5}{0}",
                           Environment.NewLine,
                           identResponse.Id,
                           identResponse.HardwareRevision,
                           identResponse.FirmwareRevisionStr,
                           (uint) identResponse.SensorsPresent,
                           identResponse.SerialNumber);
                    IRCommandResponse.Text = info;
                }
                else if (response is SensorStatusResponse)
                {
                    SensorStatusResponse statusResp = (SensorStatusResponse) response;
                    // Flags and alarm are cast to byte and printed as two hex digits. For example,
                    // 10 becomes "0x0A".
                    string info = String.Format("Reading:\t{1}{0}ADC:\t{2}{0}Flags:\t0x{3:X2}{0}Alarm:\t0x{4:X2}{0}",
                                                Environment.NewLine,
                                                statusResp.CurrentSensorReading,
                                                statusResp.PeakReadingUnparsed,
                                                (byte) statusResp.SensorStatus,
                                                (byte) statusResp.AlarmStatus);
                    IRCommandResponse.Text = info;
                }
                else if (response is LogStatusResponse)
                {
                    LogStatusResponse logStatusResp = (LogStatusResponse) response;
                    IRCommandResponse.Text = string.Format("{0} bytes", logStatusResp.LogSizeBytes);
                }

            }
            catch (Exception @where)
            {
                // Any exception, including the IrExceptions thrown above, leaves the bar red at
                // 100% with the exception message.
                SetProgressFail();
                resultBar.Value = 100;
                SetProgressText(@where.Message);
            }
            finally
            {
                // Commands outside RightLed..Vibrate in declaration order terminate the
                // connection, which covers Identify, SensorStatus and CalZero onward. Any
                // exception from that is swallowed. Commands inside the range close the device,
                // and an exception there is not caught here.
                if( com < IrCommands.RightLed || com > IrCommands.Vibrate )
                {
                    try
                    {
                        _irWorker.irHost.TerminateConnection();
                    }
                    catch //just in case the terminate causes an exception
                    {
                    }
                }
                else
                {
                    _irWorker.irHost.CloseDevice();
                }
            }
        }
		private void ReadButtonClick(object sender, EventArgs e)
		{
			// Read describes one region by start address and length. Both controls have a maximum
			// of 4294967295, which fits in a uint.
			var mems = new List<IrMem> { new IrMem((uint)memAddressNumericUpDown.Value, (uint)memLengthNumericUpDown.Value) };

            _transfer = new IrTransfer(_irWorker.irHost, mems);
            // SaveBytes goes into the job next to the transfer, while Write passes null in that
            // position.
            var workItems = new List<IrWorkerJob> { new IrWorkerJob(_irWorker.IrCmdTransfer, SaveBytes, _transfer) };
            StartIrBackground(workItems);
        }

        /// <summary>
        /// Save the bytes returned by the IRCommand to the filename in the text box
        /// </summary>
        private void SaveBytes()
        {
            try
            {
                // FileMode.Create truncates an existing file. Failures are shown in a message box
                // and not passed on.
                using (var writer = new BinaryWriter(File.Open(fileTextBox.Text, FileMode.Create, FileAccess.Write)))
                {
                    //memory transfer always starts from 0 -> they let the guy ripping the memory do the math
                    writer.Write(_transfer.Transfers[0].Bytes);   
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

		private void WriteButtonClick(object sender, EventArgs e)
		{
			var mems = new List<IrMem>();
            //load the bytes from the file
            Byte[] bytes;
		    try
		    {
                using (var reader = new BinaryReader(File.Open(fileTextBox.Text, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    //only load memory length bytes
                    bytes = reader.ReadBytes((int) Math.Min(memLengthNumericUpDown.Value, reader.BaseStream.Length));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
			// This IrMem carries the data itself, so the number of bytes written is the number of
			// bytes read from the file.
			mems.Add(new IrMem((uint)memAddressNumericUpDown.Value, bytes));
            _transfer = new IrTransfer(_irWorker.irHost, mems);
            var workItems = new List<IrWorkerJob> { new IrWorkerJob(_irWorker.IrCmdTransfer, null, _transfer) };
            StartIrBackground(workItems);
        }





        //Commonn IR Methods
        private void StartIrBackground(List<IrWorkerJob> jobs)
        {
            // Read and Write are disabled before the run starts, so a second RunWorkerAsync cannot
            // be started while the worker is busy. IrBackgroundFinished turns them back on.
            UseWaitCursor = true;
            cancelButton.Enabled = true;
            readButton.Enabled = writeButton.Enabled = false;
            resultBar.Value = 0;
            SetProgressSuccess();
            SetProgressText( "Establishing connection..." );
            // The argument bundles the jobs, IrHost.AnyClient and IrConnected, which is an empty
            // callback.
            irBgWorker.RunWorkerAsync(new IrWorkerArg(jobs, IrHost.AnyClient, IrConnected));
        }
        private void IrConnected(IrWorkerArg arg)
        {
        }
        private void CancelIrBackground(object sender, EventArgs e)
        {
            // CancelAsync only sets the pending-cancel flag. The work stops only if the IrWorker's
            // DoWork checks it, and then completion reports Cancelled.
            irBgWorker.CancelAsync();
        }
        private void IrBackgroundFinished()
        {
            cancelButton.Enabled = false;
            UseWaitCursor = false;
            //Needed to allow tooltips to appear after mouse back in form - nice problem
            Cursor.Position = Cursor.Position;
            //Update button state based on completion of background
            UpdateButtonState();
        }

        // The methods that fire on the background thread when you call StartIrBackground.
        private void IrBgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on a thread-pool thread, so controls must not be touched here. UI updates
            // go through ProgressChanged and RunWorkerCompleted.
            _irWorker.DoWork(sender, e);
        }
        // This method is called from the thread that created the background thread.
        private void IrBgWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The bar text comes from the IrWorker's Status rather than from the event's
            // UserState.
            SetProgressText( _irWorker.Status );
            resultBar.Value = e.ProgressPercentage;
        }
        private void IrBgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancellation is checked first, and Result is read only on success, because reading
            // e.Result when Error is set throws. A cancelled run leaves the bar colour as it was
            // and resets the value to 0.
            if (e.Cancelled)
            {
                SetProgressText("Cancelled");
                resultBar.Value = 0;
            }
            else if (e.Error != null)
            {
                SetProgressFail();
                resultBar.Value = 100;
                SetProgressText( e.Error.Message );
            }
            else
            {
                resultBar.Value = 100;
                SetProgressText( e.Result.ToString() );
            }
            IrBackgroundFinished();
        }

    }
}
