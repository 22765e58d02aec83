/*
 * Runs a queue of device jobs on a BackgroundWorker thread. DoWork connects the shared IrHost to
 * the requested client and can run a Connected callback, reconnecting until the same serial number
 * answers. It then calls each IrWorkerJob delegate in turn, passing this worker. The job methods
 * here (firmware upgrade, calibration, clock setting, transfer, log download, raw commands) read
 * their input from Job.UserObject, put output in Job.UserResponse, and report progress and
 * cancellation through IrHostProgress. That helper and several jobs read Worker, WorkerEventArgs,
 * IrArg or Job, so they only work while DoWork is running on this instance.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using IrCom;
using IrCom.Commands;
using IrCom.Commands.Request;
using IrCom.Commands.Response;

namespace SyroLin
{
    public class IrWorker
    {
        /// <summary>
        /// Licence option bit that allows the power-down command (lOpt of SyroLinForm).
        /// </summary>
        public const int OPT_SHUTDOWN = 2;

        /// <summary>
        /// Single connection shared by every job of a run; jobs reach it as worker.irHost, and
        /// DoWork closes or terminates it on the way out.
        /// </summary>
        public IrHost irHost;

        /// <summary>
        /// Re-entry guard: a DoWork call made while this is true returns at once without touching
        /// e.Result. The finally block clears it, also after an exception.
        /// </summary>
        public bool Active { get; private set; }

        /// <summary>
        /// Worker and WorkerEventArgs are captured by DoWork. IrHostProgress and the cancellation
        /// checks dereference them, so they must be set before any job or progress callback runs.
        /// </summary>
        public BackgroundWorker             Worker { get; set; }
        public DoWorkEventArgs       WorkerEventArgs { get; set; }
        public IrWorkerArg                    IrArg { get; private set; }
        public string                         Status { get; private set; }
        /// <summary>
        /// Current job, assigned before each cancellation check so that job methods can read
        /// Job.UserObject and write Job.UserResponse.
        /// </summary>
        public IrWorkerJob                       Job { get; private set; }

        /// <summary>
        /// Id of the device found by the most recent EstablishConnection, read from the host's
        /// identity.
        /// </summary>
        public IdentifyResponse.Ids Id { get { return ((IrCom.IrHost)irHost).Identity.Id; } }

        /// <summary>
        /// Copied to irHost.FactoryM at the start of each DoWork, so a change applies to the next
        /// run, not the current one.
        /// </summary>
        public bool FactoryM { get; set; }

        /// <summary>
        /// True for SingleGasClip, ProtegeZm and their test-station variants; IrCalibrationWorker
        /// uses it to address every status query to sensor 0.
        /// </summary>
        public static bool IsSgcFamilyId(IdentifyResponse.Ids id)
        {
            if ((id == IdentifyResponse.Ids.SingleGasClip) || (id == IdentifyResponse.Ids.ProtegeZm) || (id == IdentifyResponse.Ids.TestStationSingleGasClip) ||
                (id == IdentifyResponse.Ids.TestStationProtegeZm))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches only MultiGasClip, whereas IsMgcFamily below also accepts MultiGasClipPump and
        /// MultiGasClipSimple.
        /// </summary>
        public static bool IsMgcSimpleId(IdentifyResponse.Ids id)
        {
            if (id == IdentifyResponse.Ids.MultiGasClip)
            {
                return true;
            }

            return false;
        }

        public static bool IsMgcFamily(IdentifyResponse.Ids id)
        {
            if (id == IdentifyResponse.Ids.MultiGasClip || id == IdentifyResponse.Ids.MultiGasClipPump || id == IdentifyResponse.Ids.MultiGasClipSimple)
            {
                return true;
            }

            return false;
        }

        public IrWorker()
        {
            irHost = new IrCom.IrHost();
            this.Active = false;
        }

        /// <summary>
        /// DoWork handler. e.Argument must be an IrWorkerArg and sender a BackgroundWorker;
        /// otherwise no connection or job is attempted, though Status still ends as "Done!".
        /// </summary>
        public void DoWork (object sender, DoWorkEventArgs e)
        {
            if (!Active)
            {
                Active = true;
                WorkerEventArgs = e;
                IrArg           = e.Argument as IrWorkerArg;
                Worker          = sender as BackgroundWorker;

                irHost.FactoryM = FactoryM;

                try
                {
                    if (IrArg != null && Worker != null)
                    {
                        this.Status = "Establishing communication...";
                        // Set before any work, so it stays as the result unless an exception
                        // escapes; a cancelled run keeps it too, with Cancel set.
                        e.Result = "Success!";

                        string s;
                        
                        // Connect, run Connected if given, reconnect, and repeat while the
                        // reconnected device's serial differs from the one read before the
                        // callback; with no callback the loop ends after the first connection.
                        do
                        {
                            irHost.EstablishConnection(IrArg.Client);

                            if (IrArg.Clients != null)
                            {
                                // When a list of allowed ids is given and the device that answered
                                // is not in it, connect again to the first listed id.
                                if (!IrArg.Clients.Contains(this.Id))
                                {
                                    /* fall back to known good client */
                                    irHost.EstablishConnection(IrArg.Clients[0]);
                                }
                            }

                            if (IrArg.Connected != null)
                            {
                                s = irHost.Identity.SerialNumber;

                                // The callback runs while the connection is open; the
                                // EstablishConnection to IrArg.Client that follows then shows
                                // whether the same unit is still there.
                                IrArg.Connected(IrArg);

                                irHost.EstablishConnection(IrArg.Client);
                            }
                            else
                            {
                                break;
                            }
                        } while (irHost.Identity.SerialNumber != s);
                        


                        foreach (IrWorkerJob j in IrArg.Jobs)
                        {
                            this.Job = j;
                            // Cancellation is checked here only between jobs; a job already
                            // running stops early only if it polls IrHostProgress itself.
                            if (((BackgroundWorker)Worker).CancellationPending)
                            {
                                ((CancelEventArgs)WorkerEventArgs).Cancel = true;
                                break;
                            }

                            j.Job(this);
                            
                            if (j.FnDone != null)
                            {
                                // Runs only after its job has returned without throwing.
                                j.FnDone();
                            }
                        }
                    }
                }
                catch (IrException f)
                {
                    // Only IrException closes the device before propagating, and the
                    // BackgroundWorker then reports it as the run's error; other exceptions
                    // propagate without CloseDevice.
                    irHost.CloseDevice();
                    throw (f);
                }
                finally
                {
                    Active = false;
                    // Errors from terminating are swallowed so that cleanup cannot replace an
                    // exception that is already propagating.
                    if (((IrCom.IrHost)irHost).IsConnected == true)
                    {
                        try
                        {
                            ((IrCom.IrHost)irHost).TerminateConnection();
                        }
                        catch
                        { }
                    }
                    this.Status = "Done!";
                }
            }
        }

        public void FirmwareUpgradeWorker (IrWorker worker)
        {
            object o  = worker.Job.UserObject;

            worker.Status = "Upgrading firmware...";

            // The UserObject goes to the host unchanged, with IrHostProgress as its callback. A
            // false result is an error unless cancellation was requested, because IrHostProgress
            // sets WorkerEventArgs.Cancel when it tells the upgrade to stop.
            if (!worker.irHost.UpgradeClientFirmware (o, IrHostProgress, 1500, 128) && !WorkerEventArgs.Cancel )  
            {
                throw new IrCom.IrException("Upgrade Error");
            }
        }

        /// <summary>
        /// Selects sensor 15 and runs zero, then span. It then polls each present sensor about once
        /// a second until none is still calibrating or 210 polls have passed. A failing zero closes
        /// the device and throws its own message; a failing span command propagates without
        /// CloseDevice.
        /// </summary>
        public void IrCalibrationWorker (IrWorker worker)
        {
            worker.irHost.IrHostCommand(new SensorSelectCommand(15), 10, 100);
            try
            {
                worker.irHost.IrHostCommand(new SensorControlCommand(SensorCommandType.Zero), 10, 100);
            }
            catch (IrCom.IrException ex)
            {
                this.irHost.CloseDevice();
                throw new IrCom.IrException("Zero Calibration FAIL");
            }

            worker.irHost.IrHostCommand(new SensorControlCommand(SensorCommandType.Span), 10, 100);

            // One slot per sensor index 0 to 6. It is published as UserResponse before polling, so
            // the job's caller can read statuses as they fill; slots of absent sensors stay null.
            SensorStatusResponse[] sts = new SensorStatusResponse[7];
            worker.Job.UserResponse = sts;
            worker.Status = "Apply Gas...";
            
            List<byte> si = new List<byte>();
            for (byte i = 0 ; i < 7 ; i++)
            {
                // Bit i of the presence mask marks sensor i; for example, a mask of 0x05 yields
                // indices 0 and 2.
                if ((worker.irHost.Identity.SensorsPresentUnParsed & (byte)(1 << i)) != 0)
                    si.Add (i);
            }

            /* calibration (gas) takes up to 200 seconds + 10s for leak check (and battery check) */
            for (int n = 0 ; n < 210 && si.Count > 0; n++ )
            {
                foreach (byte i in si)
                {
                    // Single-gas family devices are always queried as sensor 0, but the answer is
                    // still stored under the index taken from the mask.
                    byte sn = (byte)(IrWorker.IsSgcFamilyId(this.Id) ? 0 : i);

                    // A failed query is retried once. If the retry also fails, the device is
                    // closed and the first exception is rethrown.
                    try
                    {
                        sts[i] = (SensorStatusResponse)worker.irHost.IrHostCommand(new SensorStatusCommand(sn), 10, 100);
                    }
                    catch (IrCom.IrException ex)
                    {
                        /* one more chance if we cross communication boundry during query */
                        try
                        {
                            sts[i] = (SensorStatusResponse)worker.irHost.IrHostCommand(new SensorStatusCommand(sn), 10, 100);
                        }
                        catch (IrCom.IrException ex1)
                        {
                            this.irHost.CloseDevice();
                            throw (ex);
                        }
                    }
                }

                // A sensor leaves the polling set once it is disabled or no longer reports
                // calibration in progress. When the set empties, the loop still reports progress
                // and sleeps once before ending.
                si.RemoveAll((byte s) => { return (sts[s].IsDisabled || !sts[s].CalibrationIsInProgress); });

                // Progress starts at 5: n = 0 gives 5, and n = 105 gives 5 + 10500 / 210 = 55. A
                // true return means cancellation was requested.
                if (IrHostProgress (5 + (n * 100 / 210)))
                {
                    try
                    {
                        worker.irHost.IrHostCommand(new SensorSelectCommand(15), 10, 100);
                        worker.irHost.IrHostCommand(new SensorControlCommand(SensorCommandType.Abort), 10, 100);
                    }
                    catch (IrCom.IrException ex)
                    {
                        this.irHost.CloseDevice();
                        throw (ex);
                    }

                    // After a cancelled calibration the pass/fail check below is skipped, so the
                    // job returns normally.
                    return;
                }
                
                System.Threading.Thread.Sleep(1000);
            }

            // Running out of polls is not a failure in itself. Only an enabled sensor whose last
            // calibration failed, or that is still due, fails the job; null slots for absent
            // sensors are ignored.
            if (sts.Any((SensorStatusResponse s) => { return (s != null) && 
                        (!s.IsDisabled && (s.LastCalibrationFailed || s.CalibrationIsDue)); }))
            {
                throw new IrCom.IrException("Calibration FAIL");
            }
        }

        /// <summary>
        /// Progress callback shared by the job methods and handed to the transfer helpers. It
        /// returns true and sets WorkerEventArgs.Cancel when cancellation is pending; otherwise it
        /// reports percent and returns false.
        /// </summary>
        private bool IrHostProgress (int percent)
        {
            if ( ((BackgroundWorker)Worker).CancellationPending)
            {
                ((CancelEventArgs)WorkerEventArgs).Cancel = true;
                return (true);
            }
            
            Worker.ReportProgress (percent);

            return (false);
        }

        public void IrCmdSetTime (IrWorker worker)
        {
            uint p = 0;
            // When set, UserObject must be a boxed uint, since unboxing to uint throws for any
            // other type; null or 0 selects the default time below.
            if (Job.UserObject != null)
            {
                p = (uint)Job.UserObject;
            }

            // Up to three attempts. An IrException on the first two is ignored and the command is
            // retried at once; on the third, the device is closed (ignoring close errors) and the
            // exception is rethrown.
            for ( int i = 0 ; i < 3 ; i ++ )
            {
                try
                {
                    if (p == 0)
                    {
                        if (worker.Id == IdentifyResponse.Ids.SingleGasClip || worker.Id == IdentifyResponse.Ids.ProtegeZm)
                        {
                            // SingleGasClip and ProtegeZm receive this fixed value instead of the
                            // PC clock.
                            worker.irHost.IrHostCommand(new SetDateTimeCommand(172800u), 10, 100);
                        }
                        else
                        {
                            worker.irHost.IrHostCommand(new SetDateTimeCommand(DateTime.Now), 10, 100);
                        }
                    }
                    else
                    {
                        worker.irHost.IrHostCommand(new SetDateTimeCommand(p), 10, 100);
                    }
                    break;
                }
                catch (IrCom.IrException ex)
                {
                    if (i >= 2)
                    {
                        try
                        {
                            irHost.CloseDevice();
                        }
                        catch
                        { }

                        throw;
                    }
                }
            }
        }

        public void IrCmdTransfer (IrWorker worker)
        {
            this.Status = "Transferring...";

            // Any UserObject that is not an IrTransfer makes this job do nothing.
            IrTransfer tx = Job.UserObject as IrTransfer;
            
            if (tx != null)
            {
                // Uses the IrArg.Client id rather than the identified device id, and passes
                // IrHostProgress as the callback.
                tx.Transfer(IrArg.Client, 128, IrHostProgress);
            }
        }

        public void IrCmdMgcLogDownload (IrWorker worker)
        {
            this.Status = "Retrieving logs...";

            IrLogDownload dw = Job.UserObject as IrLogDownload;

            if (dw != null)
            {
                dw.DownloadLogs(IrArg.Client, 128, IrHostProgress);
            }
        }

        public void IrCmd(IrWorker worker)
        {
            // UserObject must be a List<DALRERIXCommand>; anything else leaves UserResponse
            // untouched.
            List<DALRERIXCommand> cl = Job.UserObject as List<DALRERIXCommand>;

            if (cl != null)
            {
                List<IResponse> rs = new List<IResponse>();
                foreach (DALRERIXCommand c in cl)
                {
                    try
                    {
                        // Commands are sent in list order and responses kept in the same order.
                        // The first failure closes the device and rethrows, so UserResponse is not
                        // set and earlier responses are dropped.
                        IResponse r = irHost.IrHostCommand(c, 10, 100);
                        rs.Add(r);
                    }
                    catch (IrCom.IrException ex)
                    {
                        irHost.CloseDevice();
                        throw (ex);
                    }
                }

                Job.UserResponse = rs;
            }
        }
    }
}
