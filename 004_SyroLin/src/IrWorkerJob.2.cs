namespace SyroLin
{
    /// <summary>
    /// One step run by IrWorker.DoWork. Job gets the worker, and FnDone runs after it on the worker
    /// thread. UserObject is the step's input and UserResponse its output.
    /// </summary>
    public class IrWorkerJob
    {
        public delegate void IrComplete();
        public delegate void IrWork(IrWorker worker);

        public IrComplete FnDone { get; set; }
        public object UserObject { get; set; } // not in original fw. stays with server side code
        public object UserResponse { get; set; } // not in original fw.  stays with server side code
        public IrWork Job { get; set; }

        public IrWorkerJob(IrWork job, IrComplete fnDone = null, object userObject = null)
        {
            Job = job;
            FnDone = fnDone;
            UserObject = userObject; // not in original fw. stays with server side code
        }
    }
}
