/*
 * Drives the configurator window's layout and user actions. ProductSelect reshapes the controls
 * for the chosen detector family, rebuilds _detector through Detector.IDetectorFromId when the
 * family changes, then calls ResetSensorRanges to set the first channel's numeric limits. Window
 * size and expanded sections are restored when the form is shown, and these plus the current
 * product are saved when it closes; the restore step also sets lOpt from a stored license and
 * timestamp before FactoryModeUpdate runs. Menu handlers open child tool windows that share
 * _irWorker and load or save .cfg files through ConfigFile, keeping the UI and _detector in step
 * via UiFromCfg and UiToCfg. A message filter forwards mouse-wheel input to the control under the
 * cursor, and the remaining handlers enforce input rules such as at least one enabled gas channel,
 * a two-line user message and O2 values outside the normal-air band.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DALRERIX.Config;
using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Mgc;
using DALRERIX.Config.MgcPump;
using DALRERIX.Config.MgcSimple;
using DALRERIX.Config.Sgc;
using DALRERIX.Config.Utils;
using DALRERIX.Controls;
using DALRERIX.Controls.About;
using DALRERIX.Utilities;
using SyroLin.Properties;
using IrCom.Commands.Response;

namespace SyroLin
{
	public partial class SyroLinForm : Form, IMessageFilter
	{
		/// <summary>
		/// Both SGC ids are mapped to SingleGasClip, and any id without a case falls into the
		/// switch default and becomes MultiGasClip. _detector is replaced only when the resulting
		/// id differs from _irId, so selecting the product already shown keeps its edited settings.
		/// Every call ends by resetting the sensor ranges and clearing the firmware and serial
		/// fields.
		/// </summary>
		private void ProductSelect(IdentifyResponse.Ids id)
        {
            // map the classic units onto SGC
            if (id == IdentifyResponse.Ids.SingleGasClip || id == IdentifyResponse.Ids.TestStationSingleGasClip)
				id = IdentifyResponse.Ids.SingleGasClip;

            // Each shared show/hide toggle below uses this flag or its negation, so SGC-only and
            // MGC-only controls are never visible together.
            bool isSgc = id == IdentifyResponse.Ids.SingleGasClip;

            // gas names
            basicGasLabelH2s.Visible = basicGasLabelCo.Visible = basicGasLabelO2.Visible = basicGasLabelLel.Visible = !isSgc;
            advancedGasLabelH2s.Visible = advancedGasLabelCo.Visible = advancedGasLabelO2.Visible = advancedGasLabelLel.Visible = !isSgc;

            // detector panels on basic page
            basicCo.Visible = basicO2.Visible = basicLel.Visible = !isSgc;

            // detector panels on advanced page
            advancedCo.Visible = advancedO2.Visible = advancedLel.Visible = !isSgc;

            // sensor type selector
            sgcSensorTypeLabel.Visible = sgcSensorType.Visible =  isSgc;

            // alarm label and layout
            stelLabelBasic.Visible = stelAlarmH2s.Visible = twaLabelBasic.Visible = twaAlarmH2s.Visible = !isSgc;

            // user message length
            userMsg.MaxLength = isSgc ? 6 : 48;
            // The MGC limit of 48 is exactly what UserMsgTextChanged can produce: two lines of 23
            // characters joined by a two-character line break (23 + 2 + 23 = 48).
            userMsg.Height = isSgc ? 20 : 32;

            // advanced panel height
            advPanel.Height = advancedHeader.Height + (isSgc ? advPanelSgc.Height : advPanelMgc.Height);

            // set the label for interval/enabled
            sensorEnableLabel.Text = isSgc ? "Self-Test Interval" : "Sensor Enabled";

			// chosen panel
			advPanelMgc.Visible = factoryPanelMgc.Visible = enabledH2s.Visible = !isSgc;
            // The panel chosen here has to match the advPanel height computed above, which adds
            // the same panel's height to the header's.
            advPanelSgc.Visible = factoryPanelSgc.Visible = selfTestInterval.Visible = isSgc;

            // The default label shares the MultiGasClip body and rewrites id, so the later _irId
            // comparison and the stored product treat an unknown id as MGC.
            switch (id)
            {
                case IdentifyResponse.Ids.SingleGasClip:
                    lifeRemainPanel.Visible = true;
                    batteryRemainPanel.Visible = false;
                    productSplitButton.Text = "SGC";
                    productSplitButton.Image = Resources.Sgc;
                    mshaMode.Visible = false;
                    break;

                case IdentifyResponse.Ids.MultiGasClip:
                default:
					id = IdentifyResponse.Ids.MultiGasClip;
                    languageComboBox.DataSource = Enum.GetValues(typeof(MgcUnit.Languages));
                    offLock.Enabled = offLock.Visible = true;
                    mshaMode.Visible = true;
					pumpTestCheckBox.Visible = false;
					lifeRemainPanel.Visible = false;
					lifeDisplayCheckBox.Visible = false;
					batteryRemainPanel.Visible = false;
					autoZero.Visible = true;
                    factPanelMgc.Visible = true;
                    factPanelMgcPump.Visible = false;
                    factPanelMgcSimple.Visible = false;
                    factPanelMgcSimpleDepassivation.Visible = false;
					productSplitButton.Text = "MGC";
					productSplitButton.Image = Resources.MGC1;
                    // Plain MGC and MGC Pump cap every calibration interval at 365; MGC Simple
                    // below allows 1300.
                    calIntervalH2s.Maximum = 365;
                    calIntervalCo.Maximum = 365;
                    calIntervalLel.Maximum = 365;
                    calIntervalO2.Maximum = 365;
                    break;

				case IdentifyResponse.Ids.MultiGasClipPump:
					languageComboBox.DataSource = Enum.GetValues(typeof(MgcPumpUnit.Languages));
					offLock.Enabled = offLock.Visible = false;
					mshaMode.Visible = false;
					pumpTestCheckBox.Visible = true;
					batteryRemainPanel.Visible = false;
					lifeRemainPanel.Visible = false;
					autoZero.Visible = true;
                    factPanelMgc.Visible = true;
                    factPanelMgcPump.Visible = true;
                    factPanelMgcSimple.Visible = false;
                    factPanelMgcSimpleDepassivation.Visible = false;
                    productSplitButton.Text = "MGC Pump";
                    productSplitButton.Image = Resources.MgcPump;
                    calIntervalH2s.Maximum = 365;
                    calIntervalCo.Maximum = 365;
                    calIntervalLel.Maximum = 365;
                    calIntervalO2.Maximum = 365;
                    break;

				case IdentifyResponse.Ids.MultiGasClipSimple:
                    languageComboBox.DataSource = Enum.GetValues(typeof(MgcSimpleUnit.Languages));
					offLock.Enabled = offLock.Visible = true;
					mshaMode.Visible = false;
					pumpTestCheckBox.Visible = false;
					lifeRemainPanel.Visible = true;
					lifeDisplayCheckBox.Visible = true;
					// For MGC Simple, the battery panel, auto-zero and both factory panels follow
					// Opt.FactoryMode as it is when the product is selected.
					batteryRemainPanel.Visible = Opt.FactoryMode;
					autoZero.Visible = Opt.FactoryMode;
                    factPanelMgc.Visible = false;
                    factPanelMgcPump.Visible = false;
                    factPanelMgcSimple.Visible = Opt.FactoryMode;
                    factPanelMgcSimpleDepassivation.Visible = Opt.FactoryMode;
                    productSplitButton.Text = "MGC Simple";
                    productSplitButton.Image = Resources.MgcSimple;
                    calIntervalH2s.Maximum = 1300;
                    calIntervalCo.Maximum = 1300;
                    calIntervalLel.Maximum = 1300;
                    calIntervalO2.Maximum = 1300;
                    break;
            }
			// Recomputed from the final id so the settings below use the same product the switch
			// settled on.
			isSgc = id == IdentifyResponse.Ids.SingleGasClip;

			// allow configuring the activity LED
			activiyLedLabel.Visible = activiyLedLabel.Enabled = !isSgc;
			activityLedPeriod.Visible = !isSgc;
		    // The second LED label depends on the current period value: it is shown from 5 upward.
		    activiyLedLabel2.Visible = (activityLedPeriod.Value >= 5);

            // Called after mshaMode's visibility has been set for the chosen product.
            UpdateMshaMode();

            //  new detector type... re-draw the panels, update configuration
            if (_irId != id)
            {
                // The window panel is repainted before the new detector is built and loaded into
                // the controls.
                formWindowPanel.Refresh();
                _irId = id;
                typeLabel.Visible = false;
                // The new detector comes from the product id alone, so its content replaces
                // whatever the controls held for the previous product.
                _detector = Detector.IDetectorFromId((byte)id);
                UiFromCfg();
            }

            // sleep only on SGC and if the unit is enabled (hibernate flag set)
            hibernateButton.Enabled = hibernateToolStrip.Enabled = isSgc && (((_detector is Sgc) && (int)((SgcUnit)_detector.Unit).Hibernate == 0x80));

            // Runs after _detector may have been replaced, so the limits follow the new detector's
            // first channel.
            ResetSensorRanges();
            fwVersion.Text = serialNumber.Text = string.Empty;
        }

        /// <summary>
        /// Only an SGC's first gas channel can change the range; every other detector keeps NORMAL.
        /// For example, an SGC set to O2 gives Maximum 30, Increment 0.1 and one decimal place on
        /// the low alarm, high alarm and cal gas fields.
        /// </summary>
        private void ResetSensorRanges()
        {
            const int NORMAL = 0, CO = 1, O2 = 2;
            int sensorType = NORMAL;
            if (_detector is Sgc)
            {
                if (((SgcGas)_detector.Gas[0]).SensorType == SgcGas.GasTypes.O2)
                    sensorType = O2;
                if (((SgcGas)_detector.Gas[0]).SensorType == SgcGas.GasTypes.CO)
                    sensorType = CO;
            }

            // CO allows 0..300 in whole steps. Normal (H2S and every non-SGC model) allows
            // 0..100, and O2 allows 0..30, both in 0.1 steps.
            lowAlarmH2s.Maximum = highAlarmH2s.Maximum = calGasH2s.Maximum = sensorType==CO ? 300 : sensorType==NORMAL ? 100: 30;
            // CO steps in whole units with no decimals; H2S, O2 and every non-SGC model step by
            // 0.1 with one decimal.
            lowAlarmH2s.Increment = highAlarmH2s.Increment = calGasH2s.Increment = sensorType==CO ? 1 : (decimal)0.1;
            lowAlarmH2s.DecimalPlaces = highAlarmH2s.DecimalPlaces = calGasH2s.DecimalPlaces = sensorType==CO ? 0 : 1;
        }

        /// <summary>
        /// Forwards mouse-wheel messages to the window under the cursor instead of the focused one.
        /// LParam carries the screen position, x in the low 16 bits and y in the high 16; the casts
        /// to short keep negative coordinates on monitors left of or above the primary screen.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg == 522 /*WM_MOUSEWHEEL*/)
			{
				// mouse is hovering over a window of this thread
				IntPtr hwnd = WindowFromPoint(new Point((short)(long)m.LParam, (short)((long)m.LParam >> 16)));
				// Forwarding happens only when a window exists at that point, it differs from the
				// message's target, and it belongs to a WinForms control of this application.
				if (hwnd != IntPtr.Zero && hwnd != m.HWnd && Control.FromHandle(hwnd) != null)
				{
					// pass the message to the detected window, will not change system value for active window
					SendMessage(hwnd, m.Msg, m.WParam, m.LParam);
					// Returning true consumes the original message; false lets it be dispatched
					// normally.
					return true;
				}
			}
			return false;
		}

		//
		// Form
		//

		private void SyroLinShown(object sender, EventArgs e)
		{
			RestoreSettings();
		}

		private void SyroLinFormClosing(object sender, FormClosingEventArgs e)
		{
			SaveSettings();
		}
		
		// read and deserialize the size
		//
		private void RestoreSettings()
		{
				// Default size, which the saved geometry string can then override.
				Size = new Size(666, 501);		// the basic size of the width
			FormUtils.GeometryFromString(Properties.Settings.Default.WindowGeometry, this);

			// ExpandedPanels holds one bit per section: 1 basic, 2 advanced, 4 factory.
			// ToggleSection flips a section, so a clear bit collapses one that starts expanded; a
			// stored value of 5 keeps basic and factory open and collapses advanced.
			if ((Settings.Default.ExpandedPanels & 1u) == 0) ToggleSection(basicHeader);
			if ((Settings.Default.ExpandedPanels & 2u) == 0) ToggleSection(advancedHeader);

            // Factory controls start hidden and factory mode off on each start; only a license
            // that passes the checks below sets lOpt above zero.
            factoryPanelControls.Visible = false;
            serialWriteCheckBox.Visible = false;

			Opt.FactoryMode = false;

			ThumbPrint fp = new ThumbPrint();
			lOpt = 0;
			try
			{
				bool tauGood = true;

				// convert the Last UL into a regular value (based upon UTC)
				int Last = Settings.Default.Last, packed = (int)((uint)Last >> 16) + ((Last & 0xFFFF) * 65536);
				// The stored value has its two 16-bit halves swapped; swapping is its own inverse,
				// so one expression both decodes here and encodes on write. For example, stored
				// 0x00010002 decodes to 0x00020001.
				if (packed == 1472107167)
				{
					// locked-out marker
					tauGood = false;
				}
				// Current time in seconds since epochStart, compared against the decoded stored
				// time.
				int unixNow = (int)Convert.ToInt64((DateTime.UtcNow - epochStart).TotalSeconds);
				// Once the marker is stored it stays: a marker value clears tauGood, and neither
				// branch below writes then. A stored time later than now writes the marker;
				// otherwise the current time is stored for the next start.
				if (tauGood && packed > unixNow)
				{
					// last time is in the future -- lock out ability to use Factory Mode
					Last = 1472107167;
					Settings.Default.Last = (int)((uint)Last >> 16) + ((Last & 0xFFFF) * 65536);
					tauGood = false;
				}
				else if (tauGood)
				{
					// time valid and in the past... save this value to settings
					Last = unixNow;
					Settings.Default.Last = (int)((uint)Last >> 16) + ((Last & 0xFFFF) * 65536);
				}

				string License = Settings.Default.License;
				int len = License.Length;

				// A license is read only when it has exactly 64 characters and the stored time
				// check passed; anything else leaves lOpt at 0.
				if (len == (16 * 4) && tauGood)
					// 32 bytes, stored as 64 hex characters,
					// and tau is ok (valid and not in the future)
				{
					// convert license string back into bytes
					byte[] cipher = new byte[len / 2];
					for (int i = 0; i < len; i += 2)
					{
						// Each pair of characters is parsed as one hex byte; a non-hex pair throws
						// and lands in the catch, leaving lOpt at 0.
						cipher[i / 2] = Convert.ToByte(License.Substring(i, 2), 16);
					}

					// test the cipher against the fingerprint, if it matches go ahead and
					// retrieve the license info. If the token has the right expiration date in the future then unlock
					byte[] decode = ModeCheck.ModeRetrieveConfig(cipher, fp.FingerPrintByteArray());
					// A zero first byte means the cipher did not match this machine's fingerprint.
					// Otherwise that byte is the option value, and bytes 1 to 3 give the year
					// offset from 2000, the month and the day.
					if (decode[0] != 0)
					{
						// valid fingerprint! Check tau
						DateTime now = DateTime.Now;
						// The expiry counts until the last second of that day; an impossible month
						// or day throws and is swallowed by the catch.
						DateTime tau = new DateTime(2000 + decode[1], decode[2], decode[3], 23, 59, 59);
						// saved an unlockable state, and the date is either today or in the future?
						if (now < tau)
						{
							// unlock!
							lOpt = decode[0];
						}
					}
				}
			}
			catch
			{
				// bad configuration, silently skipped
			}
			// The factory section is collapsed or kept only after the license check, using bit 4
			// of the same stored value.
			if ((Settings.Default.ExpandedPanels & 4u) == 0) ToggleSection(factoryHeader);

 			// Runs last so it sees the final lOpt and the Opt.FactoryMode reset above.
 			FactoryModeUpdate();
		}

		// read current settings from the UI, save to isolated storage (fail silently)
		//
		private void SaveSettings()
		{
			// A minimized window's geometry is not stored, so the next start does not restore a
			// minimized size.
			if(WindowState!=FormWindowState.Minimized)
				Properties.Settings.Default.WindowGeometry = FormUtils.GeometryToString(this);

			uint expandedPanels = 0;

			// The bits mirror those read in RestoreSettings; with basic and factory open and
			// advanced closed, 5 is stored.
			if (basicPanelControls.Visible)	 	expandedPanels |= 1;
			if (advancedPanelControls.Visible)	expandedPanels |= 2;
			if (factoryBody.Visible)			expandedPanels |= 4;

			Settings.Default.ExpandedPanels = expandedPanels;
			// The current product is saved as its integer id.
			Settings.Default.productSelect = (int) _irId;

			Properties.Settings.Default.Save();
		}

		private void SetProgressFail()
		{
            // A failure fills the bar and paints it red.
            resultBar.Value = 100;
            resultBar.BarBackColor = Color.FromArgb(255, 0,0);
            resultBar.BarForeColor = Color.FromArgb(200, 0,0);
		}

		private void SetProgressSuccess()
		{
            resultBar.Value = 100;
            // A success fills the bar and paints it green, the background partly transparent
            // (alpha 190).
            resultBar.BarBackColor = Color.FromArgb(190, 0, 226, 0);
            resultBar.BarForeColor = Color.FromArgb(34, 170, 34);
		}

        private void SetProgressText(string text)
        {
            // Carriage returns are dropped and line feeds become spaces, so multi-line messages
            // show on one line in the bar and its tooltip.
            text = text.Replace("\r", "").Replace("\n", " ");
            resultBar.Text = text;
            toolTip.SetToolTip(resultBar, resultBar.Text);
            // Pending window messages are processed so the bar repaints before the caller
            // continues its work.
            Application.DoEvents();
        }

		//
		// event handlers
		//

		private void ExitToolStripMenuItemClick(object sender, EventArgs e)
		{
			Close();
		}

		// instantiate download logs form and set up event handler
		private void DownloadLogsToolStripMenuItemClick(object sender, EventArgs e)
		{
            // The form is created once and reused; ConfigUpdateEvent is attached only at creation,
            // so reopening never subscribes it twice. All tool windows share _irWorker with this
            // form.
            if (_logDownloadForm == null)
            {
                _logDownloadForm = new LogDownload(_irWorker);
                _logDownloadForm.ConfigRead += ConfigUpdateEvent;
            }

            _logDownloadForm.Show();
			_logDownloadForm.Focus();
			// A minimized window is restored so the menu click visibly brings it back.
			if (_logDownloadForm.WindowState == FormWindowState.Minimized)
				_logDownloadForm.WindowState = FormWindowState.Normal;
		}

		// instantiate firmware upgrade forms
		private void UpgradeFirmwareToolStripMenuItemClick(object sender, EventArgs e)
		{
            // Same create-once, show and restore pattern as the log download window.
            if (_firmwareUpgradeForm == null)
                _firmwareUpgradeForm = new FirmwareUpgrade(_irWorker);

            _firmwareUpgradeForm.Show();
			_firmwareUpgradeForm.Focus();
			if (_firmwareUpgradeForm.WindowState == FormWindowState.Minimized)
				_firmwareUpgradeForm.WindowState = FormWindowState.Normal;
		}

		// instantiate test commands forms
		private void TestCommandsToolStripMenuItemClick(object sender, EventArgs e)
		{
            if (_commandForm == null)
                _commandForm = new Commands(_irWorker);

            _commandForm.Show();
			_commandForm.Focus();
			if (_commandForm.WindowState == FormWindowState.Minimized)
				_commandForm.WindowState = FormWindowState.Normal;
		}

		private void PumpCalibrationToolStripMenuItemClick(object sender, EventArgs e)
		{
			// Unlike the other tool windows, pump calibration is modal and a new instance is
			// created on every click.
			PumpCal form = new PumpCal(_irWorker);
			form.ShowDialog(this);
		}

		private void HibernateButtonClick(object sender, EventArgs e)
		{
			HibernateIr();
		}

		// instantiate calibration forms forms
		private void CalibrateButtonClick(object sender, EventArgs e)
		{
            if (_calibrateForm == null)
                _calibrateForm = new Calibrate(_irWorker);

            _calibrateForm.Show();
			_calibrateForm.Focus();
			if (_calibrateForm.WindowState == FormWindowState.Minimized)
				_calibrateForm.WindowState = FormWindowState.Normal;
		}

		// instantiate calibration certificate form
		private CalCertForm _calCertForm;
		/// <summary>
		/// Same create-once, show and restore pattern, kept in the field declared just above.
		/// </summary>
		private void CalCertToolStripMenuItemClick(object sender, EventArgs e)
		{
            if (_calCertForm == null)
                _calCertForm = new CalCertForm(_irWorker);

            _calCertForm.Show();
			_calCertForm.Focus();
			if (_calCertForm.WindowState == FormWindowState.Minimized)
				_calCertForm.WindowState = FormWindowState.Normal;
		}

		private void AboutToolStripMenuItemClick(object sender, EventArgs e)
		{
			// The about box is modal, so the FactoryModeUpdate below runs only after it closes and
			// picks up any change made by AboutOkClicked.
			AboutBox about = new AboutBox(Assembly.GetExecutingAssembly());
			about.OkButtonClicked += AboutOkClicked;
			about.ShowDialog();

			FactoryModeUpdate();
		}

		// reset factory mode on ctrl-alt-shift
		private void AboutOkClicked(object sender, EventArgs e)
		{
			// Masking with the three modifiers and comparing requires all three held together; any
			// one missing leaves factory mode unchanged.
			if ((ModifierKeys & (Keys.Shift|Keys.Control|Keys.Alt)) == (Keys.Shift|Keys.Control|Keys.Alt))
				Opt.FactoryMode = false;
		}

		// open sgc file name
		//
		private void OpenToolStripMenuItemClick(object sender, EventArgs e)
		{
			// The dialog opens in the folder last used for configuration files.
			OpenFileDialog fdlg = new OpenFileDialog
			                      	{
			                      		Filter = "Configuration Files (*.cfg)|*.cfg",
			                      		RestoreDirectory = true,
			                      		InitialDirectory = Settings.Default.ConfigPath
			                      	};
			if (fdlg.ShowDialog() == DialogResult.OK)
			{
				
				bool check = false;
				try
				{
					FileInfo fi = new FileInfo(fdlg.FileName);
					// The folder is remembered before parsing, so it is kept even when the file
					// proves unreadable.
					Settings.Default.ConfigPath = fi.DirectoryName;
					
					// A null result or any exception leaves check false and shows the error box.
					IDetector ndetector = ConfigFile.Parse(fdlg.FileName);
					if (ndetector != null)
					{
						// spin up the appropriate layout for the new selection
						ProductSelect((IdentifyResponse.Ids)ndetector.DetectorId);
						
						// accept the new sensor vector content
						_detector = ndetector;
						
						// build ui from interface
						UiFromCfg();
						check = true;
					}
				}
				catch(Exception)
				{
				}
				if (!check)
				{
					MessageBox.Show("Could not read configuration" + Environment.NewLine + "Please select another file name", "File Open Error");
				}
			}
		}

        
	// save configuration file
	//
		private void SaveToolStripMenuItemClick(object sender, EventArgs e)
		{
			// The suggested file name is the serial number shown for the current unit.
			SaveFileDialog fdlg = new SaveFileDialog
			                      	{
			                      		Filter = "Config Files (*.cfg)|*.cfg",
			                      		FileName = serialNumber.Text,
			                      		RestoreDirectory = true,
			                      		InitialDirectory = Settings.Default.ConfigPath,
			                      		AddExtension = true,
			                      		OverwritePrompt = true
			                      	};
			if (fdlg.ShowDialog() == DialogResult.OK)
			{
				// first read the fields from the UI and save into the config-variant
				UiToCfg();

				// Save reports failure by returning false, which brings up the error box.
				if (!ConfigFile.Save(_detector, fdlg.FileName))
				{
					MessageBox.Show("Could not save configuration file" + Environment.NewLine + "Please select another file name", "File Save Error");
				}
			}
		}

        private void ExitButtonClick(object sender, EventArgs e)
		{
			Close();
		}

        // gas channel enable...
		private void EnabledSensorCheckedChanged(object sender, EventArgs e)
		{
            // must be at least one gas channel enabled
            if (enabledH2s.Checked || enabledCo.Checked || enabledO2.Checked || enabledLel.Checked)
            {
				// if disabled, disable controls in this row
				Panel[][] grid = {
					                 new[] {basicH2s, advancedH2s, factoryH2s},
					                 new[] {basicCo, advancedCo, factoryCo},
					                 new[] {basicO2, advancedO2, factoryO2},
					                 new[] {basicLel, advancedLel, factoryLel}
				                 };

                // The checkbox's parent is matched against column 1, the advanced panel of each
                // row, so only the row holding the clicked box is enabled or disabled. If all four
                // boxes end up unchecked, the clicked one is checked again instead.
                Panel sendPanel = (Panel)((CheckBox)sender).Parent;
                for (int gas = 0; gas < grid.GetLength(0); gas++)
                {
                    if (grid[gas][1]==sendPanel)
                        SetSensorControls((CheckBox)sender, grid[gas]);
                }
            }
            else
                ((CheckBox)sender).Checked = true;

            // Runs after every change, so the calibration fields' read-only state is reapplied
            // whether or not a row was toggled.
            WriteCalSetEnables();
        }

        /// <summary>
        /// Sets Enabled on the direct children of each panel in the row to match the checkbox; the
        /// checkbox itself is skipped so it stays clickable to re-enable the row.
        /// </summary>
        private static void SetSensorControls(CheckBox sender, Panel[] panels)
        {
            foreach (Panel sensorPanel in panels)
            {
                foreach (Control control in sensorPanel.Controls)
                {
                    if (control!=sender)
                        control.Enabled = sender.Checked;
                }
            }
        }

        // calibration record editing, disable text fields when not desired
        private void WriteCalCheckedChanged(object sender, EventArgs e)
        {
            WriteCalSetEnables();
        }

	    // disable calibration settings
	    //
        private void WriteCalSetEnables()
        {
            // With WriteCal unchecked, every calibration field on the four channels and the pump
            // duty field become read-only.
            SetReadOnly(calPanelH2s.Controls, !WriteCal.Checked);
            SetReadOnly(calPanelCo.Controls, !WriteCal.Checked);
            SetReadOnly(calPanelO2.Controls, !WriteCal.Checked);
            SetReadOnly(calPanelLel.Controls, !WriteCal.Checked);
            pumpDutyCal.ReadOnly = !WriteCal.Checked;
        }
    
        /// <summary>
        /// Only TextBox and NumericUpDown direct children change; other controls are left as they
        /// are.
        /// </summary>
        private static void SetReadOnly(Control.ControlCollection controls, bool state)
        {
            foreach (Control control in controls)
            {
                if (control is TextBox)
                    ((TextBox)control).ReadOnly = state;
                else if (control is NumericUpDown)
                    ((NumericUpDown)control).ReadOnly = state;
            }
        }

        // show the dropdown when the split button is pressed
        private void ProductSplitButtonClick(object sender, EventArgs e)
        {
            ((ToolStripSplitButton)sender).ShowDropDown();
        }

        // select the SGC
        private void ProductClickSgc(object sender, EventArgs e)
        {
            // Each product handler runs FactoryModeUpdate after the layout, since the MGC Simple
            // layout reads Opt.FactoryMode.
            ProductSelect(IdentifyResponse.Ids.SingleGasClip);
            FactoryModeUpdate();
        }

        // select the MGC
        private void ProductClickMgc(object sender, EventArgs e)
        {
            ProductSelect(IdentifyResponse.Ids.MultiGasClip);
            FactoryModeUpdate();
        }

        // select the MGC-LP
        private void ProductClickMgcPump(object sender, EventArgs e)
        {
            ProductSelect(IdentifyResponse.Ids.MultiGasClipPump);
            FactoryModeUpdate();
        }

        // select the MGC-Simple
        private void ProductClickMgcDisposable(object sender, EventArgs e)
        {
            ProductSelect(IdentifyResponse.Ids.MultiGasClipSimple);
            FactoryModeUpdate();
        }

        // changed user message string, but not on SGC
        private void UserMsgTextChanged(object sender, EventArgs e)
        {
			// On an SGC, the message is limited only by the MaxLength set in ProductSelect.
			if (_detector is Sgc) return;

            string[] lines = new string[2];
            // Carriage returns are removed so lines split cleanly on line feeds whatever break the
            // user typed.
            string[] val = userMsg.Text.Replace("\r", "").Split('\n');

            // limit characters
            lines[0] = val[0].Substring(0, Math.Min(23, val[0].Length));
			// Characters beyond 23 on the first line are kept, up to 23 of them, as overflow for
			// the second line.
			string split = val[0].Length > 23 ? val[0].Substring(23, Math.Min(23, val[0].Length - 23)): string.Empty;
            // The overflow becomes the second line only when there is no second line or it is
            // empty; otherwise it is dropped. Any lines past the second are always discarded.
            lines[1] = (val.Length == 1 || string.IsNullOrEmpty(val[1])) ? split : val[1].Substring(0, Math.Min(23, val[1].Length));

            // if different from text, replace... the if prevents a recursion
            string linestrip = lines[0] + Environment.NewLine + lines[1];
            // Assigning Text raises this handler again; the rebuilt text then equals the control's
            // text and nothing changes. The result always includes the line break, so "AB" becomes
            // "AB" plus a break and an empty second line.
            if (linestrip != userMsg.Text)
            {
                int pos = userMsg.SelectionStart;
                userMsg.Text = linestrip;
                // The caret keeps its position unless that would fall past the first line's length
                // plus the second line; then it moves to the end.
                userMsg.SelectionStart = (pos <= linestrip.Length-Environment.NewLine.Length) ? pos : linestrip.Length;
                // Typing a 24th character on the first line leaves the caret at 24, inside the
                // two-character break; moving it 2 forward to 26 places it after the character
                // that moved to the second line.
                if (userMsg.SelectionStart == lines[0].Length + 1)
                {
                    // go to second line!
                    userMsg.SelectionStart += Environment.NewLine.Length;
                }
            }
        }

        // toggle settings display
        private void HeaderClick(object sender, EventArgs e)
        {
            ToggleSection(sender);
        }

        /// <summary>
        /// The sender can be a header panel or a control inside it. The header's first or second
        /// child must be the arrow picture. The body is the header's one sibling at index 0 or 1 in
        /// their shared parent.
        /// </summary>
        private void ToggleSection(object sender)
        {
            Panel header = sender is Panel ? (Panel)sender : (Panel)((Control)sender).Parent;
            PictureBox image = (header.Controls[0] is PictureBox) ? (PictureBox)header.Controls[0] : (PictureBox)header.Controls[1];

            Control target = (header.Parent.Controls[0] == header) ? header.Parent.Controls[1] : header.Parent.Controls[0];

            if (target.Visible)
            {
                target.Visible = false;
                image.Image = Resources.expand;
                // Collapsing hides the body first and then shrinks the container to the header;
                // expanding grows the container first and then shows the body.
                header.Parent.Height = header.Height;
            }
            else
            {
                header.Parent.Height = header.Height + target.Height;
                image.Image = Resources.collapse;
                target.Visible = true;

            }
            // The grandparent is repainted so the sections below move to their new positions.
            header.Parent.Parent.Refresh();
        }

        // keep O2 settings out of the band around normal air (20.4% .. 21.3%)
        private void O2ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;

            // Both bounds are exclusive: 20.4 and 21.3 are accepted. For example, a low alarm set
            // to 21.0 is moved to 19.5. The new value lies outside the band, so the ValueChanged
            // this assignment raises changes nothing further.
            if (nud.Value > (decimal)(20.4) && nud.Value < (decimal)(21.3))
            {
                if (nud == lowAlarmO2)
                    nud.Value = (decimal)(19.5);
                else if (nud == highAlarmO2)
                    nud.Value = (decimal)(23.5);
                else if (nud == calGasO2)
                    nud.Value = 18;
                else
                    nud.Value = nud.Minimum;
            }
        }

        private void SgcSensorTypeChanged(object sender, EventArgs e)
        {
            // Skipped while the UI is being filled from the configuration, so loading a detector
            // does not reset it to defaults.
            if (UiUpdateActive)
                return;

            ((SgcGas)_detector.Gas[0]).SensorType = sgcSensorType.SelectedIndex==1 ? 
                                                    SgcGas.GasTypes.CO : sgcSensorType.SelectedIndex==2 ? 
                                                                                    SgcGas.GasTypes.O2 : SgcGas.GasTypes.H2S;
            // Changing the sensor type resets the whole detector to that type's factory defaults,
            // and the controls are refilled from them.
            _detector.FactoryDefaults();
            UiFromCfg();
        }

        //  if box is checked, set values to zero for configuration since this will be a manual change
        //
        private void DeadZoneCheckboxCheckedChanged(object sender, EventArgs e)
        {
			// The four locals are reused for each row of fields in turn.
			NumericUpDown x = deadZoneSpanH2s; NumericUpDown y = deadZoneSpanCo; NumericUpDown z = deadZoneSpanO2; NumericUpDown zz = deadZoneSpanLel;
			if (((CheckBox) sender).Checked)
            {
				x.Value = y.Value = z.Value = zz.Value = 0;

                x = deadZoneZeroNegH2s; y = deadZoneZeroNegCo; z = deadZoneZeroNegO2; zz = deadZoneZeroNegLel;
				x.Value = y.Value = z.Value = zz.Value = 0;

                x = deadZoneZeroPosMinH2s; y = deadZoneZeroPosMinCo; z = deadZoneZeroPosMinO2; zz = deadZoneZeroPosMinLel;
				x.Value = y.Value = z.Value = zz.Value = 0;

                x = deadZoneZeroPosMaxH2s; y = deadZoneZeroPosMaxCo; z = deadZoneZeroPosMaxO2; zz = deadZoneZeroPosMaxLel;
				x.Value = y.Value = z.Value = zz.Value = 0;

                x = deadZonePercentH2s; y = deadZonePercentCo; z = deadZonePercentO2; zz = deadZonePercentLel;
				x.Value = y.Value = z.Value = zz.Value = 0;
            }
			else
            {
				// take the values from a factory-default copy of the current configuration
				IDetector dummyCfg = (IDetector)((ICloneable)_detector).Clone();
				dummyCfg.FactoryDefaults();

				// easy to index
				GasBaseMgc[] dummyGas = { (GasBaseMgc)dummyCfg.Gas[0], (GasBaseMgc)dummyCfg.Gas[1], (GasBaseMgc)dummyCfg.Gas[2], (GasBaseMgc)dummyCfg.Gas[3] };

                deadZoneSpanH2s.Value = dummyGas[0].DeadZoneSpan;
				deadZoneSpanCo.Value = dummyGas[1].DeadZoneSpan;
				deadZoneSpanO2.Value = dummyGas[2].DeadZoneSpan;
				deadZoneSpanLel.Value = dummyGas[3].DeadZoneSpan;

				deadZoneZeroNegH2s.Value = dummyGas[0].DeadZoneZeroNeg;
				deadZoneZeroNegCo.Value = dummyGas[1].DeadZoneZeroNeg;
				deadZoneZeroNegO2.Value = dummyGas[2].DeadZoneZeroNeg;
				deadZoneZeroNegLel.Value = dummyGas[3].DeadZoneZeroNeg;

				deadZoneZeroPosMinH2s.Value = dummyGas[0].DeadZoneZeroPosMin;
				deadZoneZeroPosMinCo.Value = dummyGas[1].DeadZoneZeroPosMin;
				deadZoneZeroPosMinO2.Value = dummyGas[2].DeadZoneZeroPosMin;
				deadZoneZeroPosMinLel.Value = dummyGas[3].DeadZoneZeroPosMin;

				deadZoneZeroPosMaxH2s.Value = dummyGas[0].DeadZoneZeroPosMax;
				deadZoneZeroPosMaxCo.Value = dummyGas[1].DeadZoneZeroPosMax;
				deadZoneZeroPosMaxO2.Value = dummyGas[2].DeadZoneZeroPosMax;
				deadZoneZeroPosMaxLel.Value = dummyGas[3].DeadZoneZeroPosMax;

				// The percent values are converted with an explicit decimal cast, unlike the other
				// fields.
				deadZonePercentH2s.Value = (decimal)dummyGas[0].DeadZoneZeroPercent;
				deadZonePercentCo.Value = (decimal)dummyGas[1].DeadZoneZeroPercent;
				deadZonePercentO2.Value = (decimal)dummyGas[2].DeadZoneZeroPercent;
				deadZonePercentLel.Value = (decimal)dummyGas[3].DeadZoneZeroPercent;
			}
		}
	}
}
