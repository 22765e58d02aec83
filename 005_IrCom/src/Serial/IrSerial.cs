/*
 * Talks to the dongle over a serial port set to 115200 baud, 8 data bits, no parity and one stop
 * bit, named by IRCOM_PORT or found through WMI. Incoming chunks are read by the DataReceived
 * handler or by polling, queued, then joined into one linear buffer that Get consumes. Send and
 * Get busy-wait a 150 µs gap first and do nothing while the port is closed, so OpenPort must run
 * first. Closing runs on a separate thread, and portCloseSent makes the port read as closed until
 * that finishes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Management;
using System.Threading;
using log4net.Config;
using System.Reflection;
using System.Linq;
using log4net;

namespace IrCom.Serial
{
    public class IrSerial
    {
        /// <summary>
        /// Chunks read from the port in arrival order, waiting to be joined into buffer. Replacing
        /// the queue on open or discard drops any chunks not yet joined.
        /// </summary>
        private ConcurrentQueue<byte[]> queue = new ConcurrentQueue<byte[]>();
        /// <summary>
        /// Received bytes not yet consumed by PortRead; null stands for empty.
        /// </summary>
        private byte[] buffer;
        /// <summary>
        /// Busy-wait gap, in microseconds, before each Send and each Get.
        /// </summary>
        private const int TimeoutUsec = 150;
        private readonly SerialPort serial = new SerialPort();
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// True from ClosePort until CloseActual finishes on its thread; PortIsOpen reports false
        /// during that time even if the port is still open.
        /// </summary>
        private bool portCloseSent;
        /// <summary>
        /// Taken while a chunk is read from the port and queued, from the event thread or from
        /// PortAvailableBytes, so chunks keep their arrival order.
        /// </summary>
        private readonly object readLock = new object();

        private string PortName { get; set; }

        public bool PortIsOpen()
        {
            return !portCloseSent && serial.IsOpen;
        }

        /// <summary>
        /// With the port closed, the data is dropped after the gap without any error. When the port
        /// is open, it waits until the driver has nothing left to write or 25 ms pass, and does not
        /// report which happened.
        /// </summary>
        public void Send(byte[] sendData)
        {
            if (Log.IsDebugEnabled) Log.Debug("Sending:" + DALRERIXConversion.BytesToHex(sendData));
            var timer = new Stopwatch();
            SleepMicro(TimeoutUsec);
            timer.Start();
            if (PortIsOpen())
            {
                serial.Write(sendData, 0, sendData.Length);
                while (serial.BytesToWrite > 0 && timer.ElapsedMilliseconds < 25) ;
            }
        }

        /// <summary>
        /// Returns null when the port is closed or nothing arrives, and may return fewer than
        /// numBytes bytes.
        /// </summary>
        public byte[] Get(int numBytes, int timeoutMs)
        {
            byte[] data = null;

            if (PortIsOpen())
            {
                var timer = new Stopwatch();
                SleepMicro(TimeoutUsec);
                timer.Start();
                // The wait grows with the size asked for: 18 bytes with 100 ms allowed gives 100 +
                // 1 + 2 = 103 ms.
                timeoutMs += numBytes / 10 + 2;
                int availableBytes = PortAvailableBytes();
                // Each poll reads the port directly, so the loop makes progress even without the
                // DataReceived event.
                while (availableBytes < numBytes && timer.ElapsedMilliseconds < timeoutMs)
                    availableBytes = PortAvailableBytes();
                if (availableBytes > 0)
                {
                    numBytes = numBytes < availableBytes ? numBytes : availableBytes;
                    data = new byte[numBytes];
                    PortRead(data, 0, numBytes);
                    // Any bytes beyond numBytes are dropped here, so each Get starts from data
                    // received after the previous one.
                    PortDiscardBuffer();
                    if (Log.IsDebugEnabled) Log.Debug("Got:" + DALRERIXConversion.BytesToHex(data));
                }
            }

            return data;
        }

        /// <summary>
        /// Clears the driver's input and output buffers, pending chunks and the linear buffer;
        /// nothing happens while the port counts as closed.
        /// </summary>
        public void DiscardBuffers()
        {
            if (PortIsOpen())
            {
                serial.DiscardInBuffer();
                serial.DiscardOutBuffer();
                queue = new ConcurrentQueue<byte[]>();
                PortDiscardBuffer();
            }
        }

        /// <summary>
        /// Spins the calling thread, keeping a core busy, until toSleep microseconds have passed.
        /// </summary>
        private void SleepMicro(int toSleep)
        {
            Stopwatch timer = new Stopwatch();
            timer.Start();
            while (timer.ElapsedMicroseconds() < toSleep) ;
        }

        /// <summary>
        /// Order matters: closing an open port clears PortName, so the name is looked up again
        /// before the port is reopened.
        /// </summary>
        public void OpenPort()
        {
            ClosePortIfItsOpen();
            AquirePortName();
            CreateAndOpenSerialPort();
        }

        private void ClosePortIfItsOpen()
        {
            // A close still running on its thread is waited for too, so a quick reopen does not
            // find the port open.
            if (serial.IsOpen)
            {
                ClosePort();
                var timer = new Stopwatch();
                timer.Start();
                while ((serial.IsOpen || portCloseSent) && timer.ElapsedMilliseconds < 1200) ;
            }
        }

        private void AquirePortName()
        {
            if (string.IsNullOrEmpty(PortName))
            {
                // log4net is configured from the application's XML configuration here, on the
                // first name lookup.
                XmlConfigurator.Configure();
                // A port named by IRCOM_PORT is used as it is; otherwise WMI finds the dongle.
                var configured = Environment.GetEnvironmentVariable("IRCOM_PORT");
                // An empty result from GetIrPort makes CreateAndOpenSerialPort throw
                // FailedToFindPort.
                PortName = string.IsNullOrEmpty(configured) ? GetIrPort() : configured;
            }
        }

        private void CreateAndOpenSerialPort()
        {
            if (!string.IsNullOrEmpty(PortName))
            {
                // A fresh queue drops chunks left over from an earlier session.
                queue = new ConcurrentQueue<byte[]>();
                const int tries = 3;
                // Up to three attempts, 600 ms apart; if the third fails, an IrException is thrown
                // in place of the original exception.
                for (int i = 0; i < tries; i++)
                {
                    serial.PortName = PortName;
                    serial.WriteBufferSize = 256;
                    serial.ReadBufferSize = 256;
                    serial.BaudRate = 115200;
                    serial.DataBits = 8;
                    serial.StopBits = StopBits.One;
                    serial.Parity = Parity.None;
                    // The handler is removed before it is added, so every attempt and every reopen
                    // leaves it subscribed once.
                    serial.DataReceived -= SerialDataReceived;
                    serial.DataReceived += SerialDataReceived;
                    try
                    {
                        serial.Open();
                    }
                    catch (Exception)
                    {
                        // Sometimes unhandled exceptions occur here when we are opening the port.
                        // We'll try several times, then throw an IrException.
                        if (i < tries - 1)
                        {
                            var timer = new Stopwatch();
                            timer.Start();
                            while (timer.ElapsedMilliseconds < 600) ;
                            continue;
                        }
                        throw new IrException(I18N.FailedToOpenPort);
                    }
                    // Reached only when Open succeeds.
                    break;
                }
            }
            else
            {
                throw new IrException(I18N.FailedToFindPort);
            }
        }

        /// <summary>
        /// Runs on the serial port's event thread, and from PortAvailableBytes. It copies only the
        /// bytes that are available right now.
        /// </summary>
        private void SerialDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (PortIsOpen())
            {
                try
                {
                    lock (readLock)
                    {
                        // When polled, the sender is this class's own port.
                        var port = (SerialPort)sender;
                        var bytesToRead = port.BytesToRead;
                        // With nothing pending, which is common when polled, nothing is queued.
                        if (bytesToRead == 0) return;
                        var array = new byte[bytesToRead];
                        port.Read(array, 0, bytesToRead);
                        queue.Enqueue(array);
                    }
                }
                catch (Exception)
                {
                    // Don't care if we cannot read during close
                }
            }
        }

        /// <summary>
        /// Joins queued chunks onto buffer in order, copying into a new array each time: a 3-byte
        /// buffer and a 5-byte chunk become one 8-byte array. It runs only on the caller's thread,
        /// outside readLock.
        /// </summary>
        private void PortConvertReceivedBytesToLinearBytes()
        {
            while (!queue.IsEmpty)
            {
                byte[] receivedBytes;
                if (queue.TryDequeue(out receivedBytes))
                {
                    byte[] newBuffer;
                    if (buffer == null)
                    {
                        newBuffer = new byte[receivedBytes.Length];
                        System.Buffer.BlockCopy(receivedBytes, 0, newBuffer, 0, receivedBytes.Length);
                    }
                    else
                    {
                        newBuffer = new byte[buffer.Length + receivedBytes.Length];
                        System.Buffer.BlockCopy(buffer, 0, newBuffer, 0, buffer.Length);
                        System.Buffer.BlockCopy(receivedBytes, 0, newBuffer, buffer.Length, receivedBytes.Length);
                    }
                    buffer = newBuffer;
                }
            }
        }

        private int PortAvailableBytes()
        {
            // Mono never raises DataReceived, so the bytes that BytesToRead reports are taken here.
            SerialDataReceived(serial, null);
            PortConvertReceivedBytesToLinearBytes();
            return buffer != null ? buffer.Length : 0;
        }

        public void PortDiscardBuffer()
        {
            buffer = null;
        }

        /// <summary>
        /// Copies up to count bytes from the front of buffer and returns how many it copied. With
        /// 10 available and count 6, six are copied and the last four stay; with 4 available, all
        /// four are copied and buffer becomes null.
        /// </summary>
        private int PortRead(byte[] data, int offset, int count)
        {
            int ret = 0;
            var available = PortAvailableBytes();
            if (available > count) // Copy part of incoming all that we need.
            {
                System.Buffer.BlockCopy(buffer, 0, data, offset, count);
                ret = count;
                var tmp = new byte[available - count];
                System.Buffer.BlockCopy(buffer, count, tmp, 0, available - count);
                buffer = tmp;
            }
            else if (available > 0) // Copy some or all of available and discard
            {
                System.Buffer.BlockCopy(buffer, 0, data, offset, available);
                ret = available;
                buffer = null;
            }
            return ret;
        }

        /// <summary>
        /// Takes the first sorted caption containing "Silicon" and cuts out the port name: "...
        /// (COM7)" gives "COM7)" after the parenthesis, then "COM7". No match, or any error, gives
        /// an empty string.
        /// </summary>
        private string GetIrPort()
        {
            try
            {
                var portNumber = string.Empty;
                string[] ports = GetSerialPorts();
                foreach (string port in ports)
                {
                    if (port.Contains("Silicon"))
                    {
                        portNumber = port.Substring(port.IndexOf("(COM", StringComparison.Ordinal) + 1);
                        portNumber = portNumber.TrimEnd(new[] { ')' });
                        break;
                    }
                }
                return portNumber;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private static string[] GetSerialPorts()
        {
            var ports = new List<string>();
            // Lists Plug and Play entities of one device setup class and keeps captions that
            // contain "(COM".
            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\""))
            using (var found = searcher.Get())
            {
                foreach (ManagementBaseObject mbo in found)
                {
                    if (mbo != null && mbo["Caption"] != null)
                    {
                        string caption = mbo["Caption"].ToString();
                        if (!string.IsNullOrEmpty(caption) && caption.Contains("(COM"))
                            ports.Add(caption);
                    }
                }
            }
            try
            {
                // Sorting makes GetIrPort pick the same matching caption between runs; the
                // fallback keeps the unsorted list.
                return ports.Distinct().OrderBy(p => p).ToArray();
            }
            catch (Exception)
            {
                return ports.Count > 0 ? ports.ToArray() : new string[0];
            }
        }

        /// <summary>
        /// Returns at once while the port is closed on a new thread. PortName is cleared even when
        /// the port was not open, forcing a new lookup on the next OpenPort.
        /// </summary>
        public void ClosePort()
        {
            if (PortIsOpen())
            {
                portCloseSent = true;
                var t = new Thread(CloseActual);
                t.Start();
            }
            PortName = string.Empty;
        }

        /// <summary>
        /// Close errors are ignored and portCloseSent is cleared either way, which ends the wait in
        /// ClosePortIfItsOpen.
        /// </summary>
        private void CloseActual()
        {
            try
            {
                serial.Close();
            }
            catch (Exception)
            {
                // Don't Care. 
            }
            portCloseSent = false;
        }
    }
}
