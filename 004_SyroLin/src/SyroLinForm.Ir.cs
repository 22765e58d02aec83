using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Utils;
using DALRERIX.Utilities;
using IrCom;
using IrCom.Commands;
using IrCom.Commands.Request;
using SyroLin.Properties;
using Ids = IrCom.Commands.Response.IdentifyResponse.Ids;

namespace SyroLin
{
    /// <summary>
    /// The main window's own IR jobs (read, write, hibernate, power down, silent mode), run on
    /// irBgWorker through the shared IrWorker; the configuration handed over by the log download
    /// window; and the licence dialog.
    /// </summary>
    public partial class SyroLinForm : Form, IMessageFilter
    {
        /// <summary>
        /// Offset of the calibration record (Zero .. LastSensitivity) in an MGC gas block; it ends
        /// the block's factory area and is written only while WriteCal is ticked.
        /// </summary>
        private const uint MgcCalRecordOffset = 104;

        /// <summary>
        /// The detector a read fills; built for the model that answered.
        /// </summary>
        private IDetector _irDetector;

        private void ReadConfigIr()
        {
            StartIrBackground(IrWorkerState.Reading, new IrWorkerArg(null, IrWorkerArg.Detectors, IrReadConnected));
        }

        /// <summary>
        /// Runs on the worker thread once the detector has identified itself: one receive per block
        /// of its model, after setting the clock of an MGC-family unit.
        /// </summary>
        private void IrReadConnected(IrWorkerArg arg)
        {
            _irDetector = Detector.IDetectorFromId((byte)_irWorker.Id);
            var mems = new List<IrMem> { new IrMem(_irDetector.Unit.Address, _irDetector.Unit.FullLen) };
            foreach (IGas gas in _irDetector.Gas)
                mems.Add(new IrMem(gas.Address, gas.FullLen));
            Transfer = new IrTransfer(_irWorker.irHost, mems);

            // The list is replaced, not added to, as the callback runs again when the serial changes.
            arg.Jobs = IrJobs(_irWorker.Id, new IrWorkerJob(_irWorker.IrCmdTransfer, null, Transfer));
        }

        private void IrReadDone()
        {
            _irDetector.Unit.Parse(Transfer.Transfers[0].Bytes);
            for (int i = 0; i < _irDetector.Gas.Length; i++)
                _irDetector.Gas[i].Parse(Transfer.Transfers[i + 1].Bytes);

            // the layout first (it loads defaults of a new model), then the values read
            ProductSelect((Ids)_irDetector.DetectorId);
            _detector = _irDetector;
            UiFromCfg();
            FactoryModeUpdate();
        }

        private void WriteConfigIr()
        {
            if (BusyState != IrWorkerState.Idle)
                return;

            UiToCfg();

            // The user area of every block; the factory area only in factory mode, and of an MGC
            // gas block the calibration record only while WriteCal is ticked.
            var mems = new List<IrMem>();
            mems.Add(new IrMem(_detector.Unit.Address, _detector.Unit.Generate(0, (int)(Opt.FactoryMode ? _detector.Unit.UserLen + _detector.Unit.FactoryLen : _detector.Unit.UserLen))));
            foreach (IGas gas in _detector.Gas)
            {
                uint len = !Opt.FactoryMode ? gas.UserLen : (gas is GasBaseMgc && !WriteCal.Checked) ? MgcCalRecordOffset : gas.UserLen + gas.FactoryLen;
                mems.Add(new IrMem(gas.Address, gas.Generate(0, (int)len)));
            }
            Transfer = new IrTransfer(_irWorker.irHost, mems);

            // The configuration's own model is asked for, so IrHost refuses an SGC image for
            // another model.
            var id = (Ids)_detector.DetectorId;
            StartIrBackground(IrWorkerState.Writing, new IrWorkerArg(IrJobs(id, new IrWorkerJob(_irWorker.IrCmdTransfer, null, Transfer)), id));
        }

        private void HibernateIr()
        {
            StartIrCommand(IrWorkerState.Hibernating, new HibernateCommand(), Ids.SingleGasClip);
        }

        private void PowerDownButtonClick(object sender, EventArgs e)
        {
            StartIrCommand(IrWorkerState.Command, new PowerDownCommand(), IrHost.AnyClient);
        }

        private void SilentModeOnButtonClick(object sender, EventArgs e)
        {
            StartIrCommand(IrWorkerState.Command, new SilentModeOnCommand(), IrHost.AnyClient);
        }

        private void SilentModeOffButtonClick(object sender, EventArgs e)
        {
            StartIrCommand(IrWorkerState.Command, new SilentModeOffCommand(), IrHost.AnyClient);
        }

        private void StartIrCommand(IrWorkerState state, DALRERIXCommand command, Ids client)
        {
            var job = new IrWorkerJob(_irWorker.IrCmd, null, new List<DALRERIXCommand> { command });
            StartIrBackground(state, new IrWorkerArg(new List<IrWorkerJob> { job }, client));
        }

        /// <summary>
        /// The MGC family gets its clock set before the transfer, as in the other windows.
        /// </summary>
        private List<IrWorkerJob> IrJobs(Ids id, IrWorkerJob transfer)
        {
            var jobs = new List<IrWorkerJob>();
            if (IrWorker.IsMgcFamily(id))
                jobs.Add(new IrWorkerJob(_irWorker.IrCmdSetTime, null, null));
            jobs.Add(transfer);
            return jobs;
        }

        private void StartIrBackground(IrWorkerState state, IrWorkerArg arg)
        {
            // One job at a time: the IrWorker is shared with the other windows.
            if (BusyState != IrWorkerState.Idle || irBgWorker.IsBusy || _irWorker.Active)
                return;

            BusyState = state;
            UseWaitCursor = true;
            SetProgressSuccess();
            resultBar.Value = 0;
            SetProgressText("Establishing connection...");
            irBgWorker.RunWorkerAsync(arg);
        }

        private void IrBgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            _irWorker.DoWork(sender, e);
        }

        private void IrBgWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The bar first: SetProgressText pumps messages, and the completion may run inside it.
            resultBar.Value = e.ProgressPercentage;
            SetProgressText(_irWorker.Status);
        }

        private void IrBgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var state = BusyState;
            BusyState = IrWorkerState.Idle;
            UseWaitCursor = false;
            Cursor.Position = Cursor.Position;              // force cursor icon update

            if (e.Cancelled)
            {
                resultBar.Value = 0;
                SetProgressText("Cancelled");
            }
            else if (e.Error != null)
            {
                SetProgressFail();
                SetProgressText(e.Error.Message);
            }
            else
            {
                SetProgressSuccess();
                SetProgressText((string)e.Result);
                // UiFromCfg shows its own failure on the bar when the values do not fit.
                if (state == IrWorkerState.Reading)
                    IrReadDone();
            }
        }

        /// <summary>
        /// A configuration image from the log download window: the MGC-family memory image (unit
        /// block, then the gas blocks) that the window saved with the logs. It is shown in this
        /// window as the window's MGC-family product, or as an MGC when an SGC is shown.
        /// </summary>
        private void ConfigUpdateEvent(byte[] config, EventArgs e)
        {
            var id = IrWorker.IsMgcFamily((Ids)_detector.DetectorId) ? (Ids)_detector.DetectorId : Ids.MultiGasClip;
            IDetector det = Detector.IDetectorFromId((byte)id);
            det.Parse(config);
            ProductSelect(id);
            _detector = det;
            UiFromCfg();
            FactoryModeUpdate();
        }

        /// <summary>
        /// Runs after each product switch. The MSHA mode box's visibility is set by ProductSelect
        /// and its tick by UiFromCfgMgcBase; nothing in the tree tells what else this updated.
        /// </summary>
        private void UpdateMshaMode()
        {
        }

        /// <summary>
        /// Shows this PC's fingerprint, keeps a key the user enters and evaluates the licence again.
        /// </summary>
        private void MenuItemLicenseClick(object sender, EventArgs e)
        {
            using (var form = new License())
            {
                form.textBoxPcId.Text = BitConverter.ToString(new ThumbPrint().FingerPrintByteArray()).Replace("-", "");
                form.ShowDialog(this);
                if (!string.IsNullOrEmpty(form.key))
                {
                    Settings.Default.License = form.key.Trim();
                    Settings.Default.Save();
                }
            }

            UpdateRepConfig();
            FactoryModeUpdate();
        }
    }
}
