using IrCom.Commands.Request;
using IrCom.Commands.Response;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IrCom
{
    /// <summary>
    /// Class to handle logfile download
    /// The Logfile is available as a byte array
    /// The byte array is in format as send from the DFW5
    /// </summary>
    public class IrLogDownload
    {
        #region attributes

        private IrHost _host { get; set; }

        private List<byte[]> _logs;

        private List<PrepareLogDownloadCommand.LogType> _logTypes;

        private string _status;

        /// <summary>
        /// Size of log File
        /// </summary>
        private uint logsize;
        private uint totallogsize;
        private uint totallogsizeSum;
        /// <summary>
        /// Callback that returns true to ask for the download to stop.
        /// </summary>
        private IrHost.IrHostProgress _progress;
        private bool _interrupt;
       

        #endregion
        #region Properties

        /// <summary>
        /// Actual downloaded logfile
        /// </summary>
        public List<byte[]> Logs
        {
            get { return _logs; }
            set { _logs = value; }
        }

        /// <summary>
        /// Defines which logs to download
        /// </summary>
        public List<PrepareLogDownloadCommand.LogType> LogTypes
        {
            get { return _logTypes; }
            set { _logTypes = value; }
        }

        /// <summary>
        /// Downloadstatus for user
        /// </summary>
        public string Status
        {
            get { return _status; }
            private set { _status = value; }
        }



        #endregion
        #region Constructor

        /// <summary>
        /// C-tor
        /// </summary>
        /// <param name="host">Instance of IrHost</param>
        /// <param name="logs">Which logs to download</param>
        public IrLogDownload(IrHost host, List<PrepareLogDownloadCommand.LogType> logs = null)
        {
            _host = host;
            LogTypes = (logs != null) ? logs : new List<PrepareLogDownloadCommand.LogType>();
            Logs = new List<byte[]>();
        }
        #endregion



        /// <summary>
        /// Downloads the selected logs into Logs
        /// </summary>

        public void DownloadLogs(IdentifyResponse.Ids id,byte maxPacketSize = 128, IrHost.IrHostProgress progress = null)
        {
            if(LogTypes.Count == 0)
            {
                return;
            }
            // Earlier results are discarded; one array is added per log type, in LogTypes order.
            Logs = new List<byte[]>(LogTypes.Count);
            // Whether the caller had the connection open, so that only one opened here is closed.
            bool isConnected = _host.IsConnected;
            try
            {
                _interrupt = false;
                if (!_host.IsConnected)
                {
                    Status = StringsResources.LblConnecting;
                    _host.EstablishConnection(id);
                }
                _progress = progress;
                logsize = 0;
                totallogsizeSum = 0;
                LogStatusResponse lsr;
                List<uint> sizelist = new List<uint>();
                // All sizes are queried first so the total is known before any data arrives, which
                // lets progress span every log.
                for (int i = 0; i < LogTypes.Count; i++)
                {
                    _host.IrHostCommand(new PrepareLogDownloadCommand(LogTypes[i]),10,100);
                    lsr = (LogStatusResponse)_host.IrHostCommand(new LogStatusCommand(), 10, 100);
                    sizelist.Add(lsr.LogSizeBytes);
                    totallogsizeSum += lsr.LogSizeBytes;
                }

                for (int i = 0; i < LogTypes.Count; i++)
                {
                    // Size of the log being downloaded; Progress scales the current log's percent
                    // by it.
                    totallogsize = sizelist[i];

                    Logs.Add(
                        _host.DownloadLog(LogTypes[i], maxPacketSize, Progress));
                    // logsize sums the sizes of logs already finished and forms the progress base
                    // for the next log.
                    logsize += totallogsize;
                }
            }
            finally
            {
                // A connection this method opened is closed, and any exception from it is
                // ignored; the caller's stays open.
                if (!isConnected)
                {
                    try
                    {
                        _host.TerminateConnection();
                    }
                    catch { }
                }
                // Status is set to completed even when an exception is propagating.
                Status = StringsResources.LblCompleted;
            }
            
        }

        /// <summary>
        /// Calculates download progress and calls update event ih IrHost
        /// </summary>
        /// <param name="bytes">Progress of the current log in percent</param>
        /// <returns>True if the download shall be interrupted</returns>


        private bool Progress(int bytes)
        {
            if (_progress != null)
            {
                // The current log's percent is scaled to bytes, added to finished bytes and
                // divided by the total. Example: logs of 1000 and 3000 bytes, second at 50%: (1000
                // + 1500) * 100 / 4000 = 62. A total of zero makes the division throw.
                int percent = (int)((int)(logsize + bytes * (long)totallogsize / 100) * 100 / (long)totallogsizeSum);
                // The last callback answer is kept and returned so the downloader can stop.
                _interrupt = _progress(percent);
            }
            return _interrupt;
        }
    }
}
