/*
 * Describes one DoWork run: the device id to connect to, an optional list of acceptable ids, the
 * jobs to run in order, and an optional callback invoked after connecting. Both constructors
 * replace a null job list with an empty one, so Jobs is never null after construction.
 */
using System.Collections.Generic;
using IrCom.Commands.Response;

namespace SyroLin
{
    public class IrWorkerArg
    {
        public IdentifyResponse.Ids Client { get; set; }
        /// <summary>
        /// Non-null only when the second constructor received two or more ids; DoWork then
        /// reconnects to Clients[0] if the identified device is not listed.
        /// </summary>
        public List<IdentifyResponse.Ids> Clients { get; set;}
        
        public List<IrWorkerJob> Jobs { get; set; }
        
        public delegate void        IrConnected (IrWorkerArg arg);
        /// <summary>
        /// Called by DoWork with this argument after each connection. DoWork then reconnects and
        /// repeats until the serial number matches.
        /// </summary>
        public IrConnected          Connected { get; set; }

        /// <summary>
        /// Builds a new list on every read; when Opt.FactoryMode is set, the two test-station ids
        /// are included as well.
        /// </summary>
        public static List<IdentifyResponse.Ids> Detectors
        {
            get
            {
                if (!Opt.FactoryMode)
                {
                    return new List<IdentifyResponse.Ids>
                    { 
                            IdentifyResponse.Ids.SingleGasClip, 
                            IdentifyResponse.Ids.MultiGasClipPump, 
                            IdentifyResponse.Ids.MultiGasClipSimple,
                            IdentifyResponse.Ids.MultiGasClip, 
                            IdentifyResponse.Ids.SingleGasClip430,
                            IdentifyResponse.Ids.ProtegeZm
                    };
                }
                else
                {
                    return new List<IdentifyResponse.Ids>
                    { 
                            IdentifyResponse.Ids.SingleGasClip, 
                            IdentifyResponse.Ids.MultiGasClipPump, 
                            IdentifyResponse.Ids.MultiGasClipSimple,
                            IdentifyResponse.Ids.MultiGasClip, 
                            IdentifyResponse.Ids.TestStationSingleGasClip, 
                            IdentifyResponse.Ids.TestStationProtegeZm, 
                            IdentifyResponse.Ids.SingleGasClip430,
                            IdentifyResponse.Ids.ProtegeZm
                    };
                }
            }
        }

        public IrWorkerArg(List<IrWorkerJob> jobs, IdentifyResponse.Ids client = IrCom.IrHost.AnyClient, IrConnected connected = null)
        {
            this.Jobs = (jobs != null) ? jobs : new List<IrWorkerJob>();
            this.Client = client;
            this.Connected = connected;
        }
        /// <summary>
        /// A single id becomes Client with no list. Several ids leave Client as AnyClient and are
        /// kept in Clients. Null keeps AnyClient with no list.
        /// </summary>
        public IrWorkerArg (List<IrWorkerJob> jobs, List<IdentifyResponse.Ids> clients, IrConnected connected = null)
        {
            this.Jobs = (jobs != null) ? jobs : new List<IrWorkerJob>();
            this.Client = IrCom.IrHost.AnyClient;
            this.Connected = connected;
            if (clients != null)
            {
                if (clients.Count == 1)
                {
                    this.Client = clients[0];
                }
                else
                {
                    this.Clients = clients;
                }
            }
        }
    }
}
