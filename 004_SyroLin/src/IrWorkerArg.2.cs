using System.Collections.Generic;
using IrCom;
using IrCom.Commands;
using Response = IrCom.Commands.Response;

namespace SyroLin
{
    /// <summary>
    /// Argument for IrWorker.DoWork. It holds the target detector, an optional list of acceptable
    /// detectors, the jobs, and a callback run after connecting.
    /// </summary>
    public class IrWorkerArg
    {
        public delegate void IrConnected(IrWorkerArg arg);

        public Response.IdentifyResponse.Ids Client { get; set; }

        //these from server code without GUI
        public List<Response.IdentifyResponse.Ids> Clients { get; set; }
        public List<IrWorkerJob> Jobs { get; set; }
        public IrConnected Connected { get; set; }

        /// <summary>
        /// A new list is built on every read, so callers may change it. Factory mode accepts extra
        /// IDs as valid image targets. The repeated entry does no harm to Contains.
        /// </summary>
        public static List<Response.IdentifyResponse.Ids> Detectors
        {
            get
            {
                if (!Opt.FactoryMode)
                {
                    return new List<Response.IdentifyResponse.Ids>
			        {
				        //this menu only usable by applications
				        Response.IdentifyResponse.Ids.SgcAXis,
				        Response.IdentifyResponse.Ids.Sgc33Omp,
					    Response.IdentifyResponse.Ids.SgcTheia,
					    Response.IdentifyResponse.Ids.Mgc3014,
			        };
                }
                else
                {
                    //ok. just because we want fw rev, we should not have to do a fwupgrade
                    return new List<Response.IdentifyResponse.Ids>
			        {
				        //this menu only usable by applications
				        Response.IdentifyResponse.Ids.SgcAXis,
                        Response.IdentifyResponse.Ids.SgcAXis, //opt
                        Response.IdentifyResponse.Ids.Sgc33Omp,
					    Response.IdentifyResponse.Ids.SgcTheia,
					    Response.IdentifyResponse.Ids.Mgc3014,

                        // C# Team: Some clients are reporting receiving other responses for this ID.
                        // Adding them here got them past it in a pinch, mostly until a formal formware update.
                        //More will be added as they are observed.
                        Response.IdentifyResponse.Ids.SgcAXisDegc,  // 2
                        Response.IdentifyResponse.Ids.Mgc3PlusComboLEL,  // 4

			        };
                }
            }
        }

        public IrWorkerArg(List<IrWorkerJob> jobs,
            Response.IdentifyResponse.Ids client = Response.IdentifyResponse.Ids.Undetermined, IrConnected connected = null)
        {
            // A null job list becomes an empty one, so DoWork can always iterate it.
            Jobs = jobs ?? new List<IrWorkerJob>();
            Client = client;
            Connected = connected;
        }

        public IrWorkerArg(List<IrWorkerJob> jobs,
            List<Response.IdentifyResponse.Ids> clients, IrConnected connected = null)
        {
            Jobs = jobs ?? new List<IrWorkerJob>();
            Client = Response.IdentifyResponse.Ids.Undetermined;
            Connected = connected;
            // A single-entry list becomes Client, with Clients left null. Otherwise Client stays
            // Undetermined and DoWork reconnects to the first listed client when the connected
            // detector is not in the list.
            if (clients != null)
            {
                if (clients.Count == 1)
                {
                    Client = clients[0];
                }
                else
                {
                    Clients = clients;
                }
            }
        }
    }
}
