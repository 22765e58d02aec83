using System.Collections.Generic;
using IrCom.Utilities;
using IrCom.Commands.Response;

namespace IrCom
{
    public class IrTransfer
    {
        private IrHost Host { get; set; }

        public List<IrMem> Transfers { get; set; }

        public string Status { get; private set; } // for reporting

        private uint _totalSent;                   // need for progress reporting
        private uint _totalSize;                   // need for progress reporting
        private uint _curSize;
        private IrHost.IrHostProgress _progress; 
        private bool _abort;


        public IrTransfer(IrHost host, List<IrMem> transfers = null)
        {
            Host = host;
            Transfers = transfers ?? new List<IrMem>();
        }

        /// <summary>
        /// Runs every queued transfer over one connection, opening it first when needed. Progress
        /// is reported across the whole set.
        /// </summary>
        public void Transfer(IdentifyResponse.Ids id, byte maxPacketSize = 0x80, IrHost.IrHostProgress progress = null)
        {
            if (Transfers.Count == 0)
            {
                return;
            }

            // Whether the caller had the connection open, so that only one opened here is closed.
            bool isConnected = Host.IsConnected;

            try
            {
                _abort = false;

                if (!Host.IsConnected)
                {
                    Status = AppSettings.BEGIN_CONNECT();
                    Host.EstablishConnection(id);
                }

                _progress = progress;

                _totalSent = 0;
                _totalSize = 0;
                foreach (var transfer in Transfers)
                {
                    _totalSize += transfer.Length;
                }

                foreach (var transfer in Transfers)
                {
                    _curSize = transfer.Length;
                    if (transfer.MemDirection == IrMem.Direction.Receive)
                    {
                        transfer.Bytes = Host.GetDataFromClient(transfer.Address, transfer.Length, maxPacketSize, IrProgress);
                    }
                    else
                    {
                        Host.SendDataToClient(transfer.Address, transfer.Bytes, maxPacketSize, IrProgress);
                    }
                    // On abort, the remaining transfers are skipped. The finally block still runs.
                    if (_abort) return;
                    _totalSent += _curSize;


                }
                
            }
            finally
            {
                // A connection this method opened is torn down; the caller's stays open.
                if (!isConnected)
                {
                    try
                    {
                        Host.TerminateConnection();
                    }
                    catch //dont need to know what exception just closed the connection
                    {
                    }
                }
                Status = AppSettings.IDLE_CMD();

            }
             
        }

        /// <summary>
        /// this function is for passing the calling programs callback function to the IR host
        /// it essentially allows progress to be reported on sub-transfers while still being
        /// reported to the calling program as a total with all sub-transfers included.
        /// </summary>
        /// <param name="percent"></param>
        /// <returns></returns>
        private bool IrProgress(int percent)
        {
            if (_progress != null)
            {
                // Maps a sub-transfer percentage onto the overall total. Example: 100 of 400 bytes
                // already done, plus 50% of a 200-byte transfer, gives (100+100)*100/400 = 50.
                var subBytesSent = (int)((((_totalSent + (percent * _curSize / 100)) * 100) / _totalSize));
                _abort = _progress(subBytesSent);
            }
            return _abort;
        }
    }

    
}
