// Stand-in for the real detector: the detector's end of the IR link, a pty read by a background
// thread so that every read can have a timeout.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Detector
{
    internal class Link
    {
        private readonly FileStream input;
        private readonly FileStream output;
        private readonly Queue<byte> received = new Queue<byte>();

        public Link(string path)
        {
            // One stream per direction: the reader blocks in Read while replies are written.
            input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            output = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            new Thread(Pump) { IsBackground = true }.Start();
        }

        private void Pump()
        {
            var chunk = new byte[512];
            while (true)
            {
                int n;
                try { n = input.Read(chunk, 0, chunk.Length); }
                catch (IOException) { Thread.Sleep(20); continue; }
                if (n <= 0) { Thread.Sleep(5); continue; }
                lock (received)
                {
                    for (int i = 0; i < n; i++) received.Enqueue(chunk[i]);
                    Monitor.PulseAll(received);
                }
            }
        }

        /// <summary>
        /// Waits up to timeoutMs (forever when negative) for the first byte, then up to restMs
        /// for the others. Returns null when count bytes did not come; what came is dropped.
        /// </summary>
        public byte[] Read(int count, int timeoutMs, int restMs = 50)
        {
            var timer = Stopwatch.StartNew();
            lock (received)
            {
                while (received.Count == 0)
                {
                    if (timeoutMs < 0) Monitor.Wait(received);
                    else if (timer.ElapsedMilliseconds >= timeoutMs || !Monitor.Wait(received, timeoutMs - (int)timer.ElapsedMilliseconds)) return null;
                }
                timer.Restart();
                while (received.Count < count)
                {
                    var left = restMs - (int)timer.ElapsedMilliseconds;
                    if (left <= 0 || !Monitor.Wait(received, left))
                    {
                        if (received.Count >= count) break;
                        received.Clear();
                        return null;
                    }
                }
                var data = new byte[count];
                for (int i = 0; i < count; i++) data[i] = received.Dequeue();
                return data;
            }
        }

        /// <summary>
        /// Drops what is queued and whatever else arrives until the line has been quiet for quietMs.
        /// </summary>
        public void Drain(int quietMs)
        {
            lock (received)
            {
                do received.Clear();
                while (Monitor.Wait(received, quietMs));
                received.Clear();
            }
        }

        public void Write(byte[] frame)
        {
            output.Write(frame, 0, frame.Length);
            output.Flush();
        }
    }
}
