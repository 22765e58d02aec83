using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using DALRERIX.Utilities;
using IrCom;
using IrCom.Commands;
using IrCom.Commands.Request;
using Response = IrCom.Commands.Response;

namespace SyroLin
{
    /// <summary>
    /// Runs a list of IrWorkerJob steps over one IrHost connection on a BackgroundWorker thread.
    /// Job methods read Job, IrArg and Status from the worker passed to them.
    /// </summary>
    public class IrWorker
    {
        /*** Worker Thread ***/
        public bool Active { get; private set; }
        public BackgroundWorker Worker { get; set; }
        public DoWorkEventArgs WorkerEventArgs { get; set; }
        
        /*** Worker Args ***/
        public IrWorkerArg IrArg { get; private set; }
        public string Status { get; private set; }
        public IrWorkerJob Job { get; private set; }

        public Response.IdentifyResponse.Ids Id { get { return irHost.Identity.Id; } }

        public IrHost irHost;

        /// <summary>
        /// Family members skip the set-time job before an upgrade, and all their sensors are polled
        /// with address 0 during calibration.
        /// </summary>
        public static bool IsSgcFamilyId(Response.IdentifyResponse.Ids id)
        {
            return (
                (id == Response.IdentifyResponse.Ids.SgcAXis) ||
                (id == Response.IdentifyResponse.Ids.SgcAXisDegc) ||
                (id == Response.IdentifyResponse.Ids.Mgc3PlusComboLEL)
            );
        }
        public static bool IsMgcSimpleId(Response.IdentifyResponse.Ids id)
        {
            return (
                (id == Response.IdentifyResponse.Ids.Mgc3014)
            );
        }

        public IrWorker()
        {
            irHost = new IrHost();
            Active = false;
        }

        // one-time worker restart
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            // A call made while a run is active does no work and leaves Result unset.
            if (!Active)
            {
                Active = true;
                WorkerEventArgs = e;
                IrArg = e.Argument as IrWorkerArg;
                Worker = sender as BackgroundWorker;

                try
                {
                    // If the argument is not an IrWorkerArg or the sender is not a
                    // BackgroundWorker, no job runs.
                    if ((IrArg != null) && (Worker != null))
                    {
                        string sn; // Bugzilla #1098: SSR-500 MGC-3281 HF Connect issue
                        Status = "Establishing communication...";
                        // without this default a (multiple if+catch block) situation 
                        // can occur where the result status text has no value
                        e.Result = "Success!";

                        // if known, use specified client
                        do
                        {
                            // Connects to IrArg.Client. When a client list is given and the
                            // connected Id is not in it, the worker reconnects to the first listed
                            // client.
                            irHost.EstablishConnection(IrArg.Client);
                            if ((IrArg.Clients != null) && !IrArg.Clients.Contains(this.Id))
                            {
                                // swap to client of first job
                                irHost.EstablishConnection(IrArg.Clients[0]);
                            }
                            // With a callback, the serial number is read before it and the
                            // handshake is repeated after it. The loop repeats, running the
                            // callback once per pass, until the same serial is seen on both sides,
                            // so jobs run against the detector the callback checked.
                            if (IrArg.Connected != null)
                            {
                                // guard against multiple SGC's talking
                                sn = irHost.Identity.SerialNumber;
                                IrArg.Connected(IrArg);
                                // always rehandshake for now
                                irHost.EstablishConnection(IrArg.Client);
                                // exit if all looks fine
                                if (irHost.Identity.SerialNumber == sn)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        } while (true);
                        // process jobs
                        foreach (var job in IrArg.Jobs)
                        {
                            Job = job;
                            // Cancellation is seen here only between jobs. A running job sees it
                            // through IrHostProgress.
                            if (Worker.CancellationPending)
                            {
                                WorkerEventArgs.Cancel = true;
                                break;
                            }
                            job.Job.Invoke(this);
                            if (job.FnDone != null)
                            {
                                job.FnDone();
                            }
                        }
                    }
                }
                catch (IrException irex)
                {
                    // Only an IrException closes the device before propagating. Other exceptions
                    // go straight to finally.
                    irHost.CloseDevice();
                    throw irex;
                }
                finally
                {
                    Active = false;
                    // The connection is ended on every exit path. A failure here is swallowed, so
                    // it cannot replace the job's exception or result.
                    if (irHost.IsConnected)
                    {
                        try
                        {
                            irHost.TerminateConnection();
                        }
                        catch { } //just try once
                    }
                    Status = "Done!";
                }
            }
            Active = false;
        }

        public void FirmwareUpgradeWorker(IrWorker worker)
        {
            string fn = worker.Job.UserObject as string;
            worker.Status = "Upgrading firmware...";
            // A false return is an error unless IrHostProgress has flagged cancellation, in which
            // case the run ends as Cancelled.
            if (!worker.irHost.UpgradeClientFirmware(fn, IrHostProgress, 1500, 128) && !WorkerEventArgs.Cancel)
            {
                throw new IrException("Upgrade Error");
            }
        }

        public void IrCalibrationWorker(IrWorker worker)
        {
            // select all available sensors
            worker.irHost.IrHostCommand(new SensorSelectCommand(am: 0x0F), 10, 100);
            // issue zero calibration
            try
            {
                worker.irHost.IrHostCommand(new SensorControlCommand(IrCom.Commands.Request.SensorCommandType.ZeroGas), 10, 100);
            }
            catch (IrException)
            {
                irHost.CloseDevice();
                throw new IrException("Zero Calibration FAIL");
            }
            // issue span calibration
            worker.irHost.IrHostCommand(new SensorControlCommand(IrCom.Commands.Request.SensorCommandType.SpanGas), 10, 100);
            // Indexed by sensor number 0 to 6. Entries for absent sensors stay null. Callers get
            // the array through Job.UserResponse.
            Response.SensorStatusResponse[] statusResponses = new Response.SensorStatusResponse[7];
            worker.Job.UserResponse = statusResponses; //job has no response, put it here
            // poll sensor status to see when cal is done & if successful
            worker.Status = "Apply Gas...";
            int progress = 5;
            int attempts = 210;
            List<byte> polling = new List<byte>();
            // Bit n of SensorsPresentUnParsed marks sensor n as present. For example, 0x05 polls
            // sensors 0 and 2.
            for (byte sensor = 0; sensor < 7; sensor++)
            {
                if ((worker.irHost.Identity.SensorsPresentUnParsed & (1 << sensor)) != 0)
                {
                    polling.Add(sensor);
                }
            }
            // Polls about once a second for at most 210 rounds, until every polled sensor is
            // disabled or no longer calibrating.
            while ((attempts > 0) && (polling.Count > 0))
            {
                foreach (byte sensor in polling)
                {
                    byte am = (IsSgcFamilyId(this.Id)) ? (byte)0 : sensor;
                    try
                    {
                        statusResponses[sensor] = (Response.SensorStatusResponse)worker.irHost.IrHostCommand(
                            new SensorStatusCommand(am), 10, 100);
                    }
                    catch (IrException irex)
                    {
                        try
                        {
                            statusResponses[sensor] = (Response.SensorStatusResponse)worker.irHost.IrHostCommand(
                                new SensorStatusCommand(am), 10, 100);
                        }
                        catch (IrException)
                        {
                            irHost.CloseDevice();
                        }
                        throw irex;
                    }
                }
                polling.RemoveAll(delegate(byte s) { return (statusResponses[s].IsDisabled || !statusResponses[s].CalibrationIsInProgress); });
                // Progress starts at 5 and climbs with the elapsed rounds. After 105 rounds it
                // reads 5 + 105*100/210 = 55.
                if (IrHostProgress(progress + ((210 - attempts) * 100) / 210))
                {
                    //cancel
                    try
                    {
                        worker.irHost.IrHostCommand(new SensorSelectCommand(am: 0x0F), 10, 100);
                        worker.irHost.IrHostCommand(new SensorControlCommand(IrCom.Commands.Request.SensorCommandType.CancelCalibration), 10, 100);
                    }
                    catch (IrException irex)
                    {
                        irHost.CloseDevice();
                        throw irex;
                    }
                    // Returns normally after cancelling on the device. The run still ends as
                    // Cancelled, because IrHostProgress set the Cancel flag.
                    return;
                }
                Thread.Sleep(1000); //hopefully this happens quick enough
                attempts--;
            }
            // test for failure
            if (statusResponses.Any(s => ((s != null) && !s.IsDisabled && ((s.LastCalibrationFailed || s.CalibrationIsDue) ))))
            {
                throw new IrException("Calibration FAIL");
            }
        }
        /// <summary>
        /// Progress callback for IrHost jobs. Returning true means stop, and it also flags the run
        /// as cancelled.
        /// </summary>
        private bool IrHostProgress(int percent)
        {
            if (Worker.CancellationPending)
            {
                WorkerEventArgs.Cancel = true;
                return true;
            }
            Worker.ReportProgress(percent);
            return false;
        }

        public void IrCmdSetTime(IrWorker worker)
        {
            // UserObject, when set, must be a boxed uint Unix time. Null or 0 sends the PC's
            // current local time.
            uint unixTime = 0;
            if (Job.UserObject != null)
            {
                unixTime = (uint)Job.UserObject;
            }
            // Up to three attempts. After the third failure the device is closed and the exception
            // is rethrown with its stack intact.
            for (int loopdie = 0; loopdie < 3; loopdie++)
            {
                try
                {
                    if (unixTime == 0)
                    {
                        worker.irHost.IrHostCommand(new SetDateTimeCommand(DateTime.Now), 10, 100);
                    }
                    else
                    {
                        worker.irHost.IrHostCommand(new SetDateTimeCommand(unixTime), 10, 100);
                    }
                    break;
                }
                catch (IrException)
                {
                    if (loopdie >= 2)
                    {
                        try
                        {
                            irHost.CloseDevice();
                        }
                        catch { }
                        throw;
                    }
                }
            }
        }

        public void IrCmdTransfer(IrWorker worker)
        {
            Status = "Transferring...";
            IrTransfer job = Job.UserObject as IrTransfer;
            if (job != null)
            {
                job.Transfer(IrArg.Client, 128, IrHostProgress);
            }
        }

        public void IrCmdMgcLogDownload(IrWorker worker)
        {
            Status = "Retrieving logs...";
            IrLogDownload job = Job.UserObject as IrLogDownload;
            if (job != null)
            {
                job.DownloadLogs(IrArg.Client, 128, IrHostProgress);
            }
        }

        /// <summary>
        /// Sends the commands in order and stores the responses in the same order in
        /// Job.UserResponse. The first failure closes the device and skips the rest, and
        /// UserResponse is then not set.
        /// </summary>
        public void IrCmd(IrWorker worker)
        {
            List<DALRERIXCommand> cmds = Job.UserObject as List<DALRERIXCommand>;
            if (cmds != null)
            {
                var responses = new List<IResponse>();
                foreach (DALRERIXCommand cmd in cmds)
                {
                    try
                    {
                        IResponse response = irHost.IrHostCommand(cmd, 10, 100);
                        responses.Add(response);
                    }
                    catch (IrException irex)
                    {
                        irHost.CloseDevice();
                        throw irex;
                    }
                }
                Job.UserResponse = responses;
            }
        }
    }
}
