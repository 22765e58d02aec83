/*
 * Pairs a job delegate, which DoWork calls with the running IrWorker, with an optional callback
 * run after it succeeds; input goes in UserObject and output in UserResponse.
 */
namespace SyroLin
{
    public class IrWorkerJob
    {
        public delegate void        IrWork(IrWorker worker);
        public delegate void        IrComplete();

        public IrComplete             FnDone { get; set; }
        public object              UserObject { get; set; }

        public object              UserResponse { get; set; }

        public IrWork                      Job { get; set; }

        public IrWorkerJob(IrWork job, IrComplete fnDone = null , object userObject = null)
        {
            this.Job = job;
            this.FnDone = fnDone;
            this.UserObject = userObject;
        }
    }
}
