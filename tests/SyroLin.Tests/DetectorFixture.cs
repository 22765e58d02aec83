// Test helper, not a test: starts the stand-in detector (stubs/Detector) on a fresh pty pair and
// points IrCom at it through IRCOM_PORT. The test process must run with stubs/ptyshim preloaded.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

// The windows share one settings store and the stand-ins one IRCOM_PORT: test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyroLin.Tests
{
    /// <summary>
    /// Every test class that talks to a stand-in joins this collection, so that only one
    /// IRCOM_PORT is in force at a time.
    /// </summary>
    [CollectionDefinition("Detector", DisableParallelization = true)]
    public class DetectorCollection { }

    /// <summary>
    /// A stand-in MGC (id 6, serial MGC0001, firmware 2.3, all sensors). Derive with other
    /// arguments for other detectors, e.g. base(0, "SGC0001", "2.3", 0x01) for an SGC.
    /// </summary>
    public class DetectorFixture : IDisposable
    {
        private readonly Process process;
        private readonly List<string> output = new List<string>();

        public string Port { get; }

        public DetectorFixture() : this(6, "MGC0001", "2.3", 0x3F) { }

        protected DetectorFixture(byte id, string serial, string firmware, byte sensors, params string[] options)
        {
            Port = Path.Combine(Path.GetTempPath(), "ircom-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Detector.exe");
            var args = new[] { $"\"{exe}\"", id.ToString(), serial, firmware, "0x" + sensors.ToString("X2"), "--port", Port, "--cal-seconds", "2" };
            process = Process.Start(new ProcessStartInfo("mono", string.Join(" ", args.Concat(options)))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            var timer = Stopwatch.StartNew();
            while (!Output.Contains("Port: " + Port))
            {
                if (process.HasExited || timer.ElapsedMilliseconds > 20000)
                    throw new InvalidOperationException("stand-in detector did not start: " + string.Join("\n", Output));
                Thread.Sleep(50);
            }
            Environment.SetEnvironmentVariable("IRCOM_PORT", Port);
        }

        /// <summary>The lines the stand-in printed so far, one per command it received.</summary>
        public List<string> Output
        {
            get { lock (output) return output.ToList(); }
        }

        /// <summary>
        /// Sends a control line to the stand-in: "mute", "unmute" or "corrupt XX N" (the next N
        /// replies to command XX get a bad CRC). Returns once the stand-in has taken it.
        /// </summary>
        public void Control(string line)
        {
            process.StandardInput.WriteLine(line);
            process.StandardInput.Flush();
            var timer = Stopwatch.StartNew();
            while (!Output.Contains("control: " + line) && timer.ElapsedMilliseconds < 5000) Thread.Sleep(10);
        }

        public void Dispose()
        {
            try
            {
                process.StandardInput.WriteLine("quit");
                process.StandardInput.Flush();
                if (!process.WaitForExit(3000)) process.Kill();
            }
            catch (Exception) { }
            Environment.SetEnvironmentVariable("IRCOM_PORT", null);
        }
    }
}
