// Stand-in for the real detector: a console program that answers the IrCom wire protocol on one
// end of a pty pair, so that IrCom, SyroLin and the tests can run without the hardware.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Detector
{
    internal static class Program
    {
        private const string Usage =
            "usage: mono Detector.exe ID SERIAL FW SENSORS [--port PATH] [--ptys HOSTPTY DEVICEPTY] [--memory FILE] [--hw N] [--cal-seconds N]\n" +
            "  ID       0 SGC, 6 MGC, 7 MGC pump, 8 MGC simple\n" +
            "  FW       firmware version, e.g. 2.3\n" +
            "  SENSORS  identify sensor flags, e.g. 0x3F (H2S 01, CO 02, O2 04, LEL 08, BAT 10, TEMP 20)\n" +
            "  --port   host-side pty link made with socat (default /tmp/ircom-detector)\n" +
            "  --ptys   use an existing pty pair instead of starting socat\n" +
            "  --memory file that keeps the memory between runs\n" +
            "stdin: 'mute' / 'unmute' (stop / resume answering), 'corrupt XX [N]' (next N replies to\n" +
            "command XX get a bad CRC), 'quit'.";

        private static int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            var device = new Device(ParseByte(args[0]), args[1], (byte)Math.Round(double.Parse(args[2], CultureInfo.InvariantCulture) * 10), ParseByte(args[3]));
            string port = "/tmp/ircom-detector", devicePty = null;
            for (int i = 4; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = args[++i]; break;
                    case "--ptys": port = args[++i]; devicePty = args[++i]; break;
                    case "--memory": device.MemoryFile = args[++i]; break;
                    case "--hw": device.HardwareRev = ParseByte(args[++i]); break;
                    case "--cal-seconds": device.CalSeconds = double.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    default: Console.Error.WriteLine(Usage); return 2;
                }
            }
            device.LoadMemory();

            Process socat = null;
            if (devicePty == null)
            {
                devicePty = port + ".device";
                // setpriv ends socat when this process ends, however it ends.
                socat = Process.Start(new ProcessStartInfo("setpriv",
                    $"--pdeathsig TERM socat -d -d pty,raw,echo=0,link={port} pty,raw,echo=0,link={devicePty}") { UseShellExecute = false, RedirectStandardError = true });
                socat.ErrorDataReceived += (s, e) => { };
                socat.BeginErrorReadLine();
                for (int i = 0; i < 100 && !(File.Exists(port) && File.Exists(devicePty)); i++) Thread.Sleep(50);
                Console.CancelKeyPress += (s, e) => StopSocat(socat);
                AppDomain.CurrentDomain.ProcessExit += (s, e) => StopSocat(socat);
            }

            device.Link = new Link(devicePty);
            new Thread(() => Control(device, socat)) { IsBackground = true }.Start();
            Console.WriteLine($"Detector stand-in: id {device.Id}, serial {device.Serial}, fw {device.FirmwareTenths / 10.0:0.0}, sensors 0x{device.Sensors:X2}");
            Console.WriteLine("Port: " + port);
            device.Run();
            return 0;
        }

        private static byte ParseByte(string s)
        {
            return s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? byte.Parse(s.Substring(2), NumberStyles.HexNumber)
                : byte.Parse(s, CultureInfo.InvariantCulture);
        }

        private static void StopSocat(Process socat)
        {
            try { if (!socat.HasExited) socat.Kill(); } catch (Exception) { }
        }

        /// <summary>
        /// Reads test controls from standard input. End of input changes nothing, so the stand-in
        /// also runs in the background.
        /// </summary>
        private static void Control(Device device, Process socat)
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                switch (words[0])
                {
                    case "mute": device.Muted = true; break;
                    case "unmute": device.Muted = false; break;
                    case "corrupt":
                        device.Corrupt(byte.Parse(words[1], NumberStyles.HexNumber), words.Length > 2 ? int.Parse(words[2]) : 1);
                        break;
                    case "quit":
                        if (socat != null) StopSocat(socat);
                        Environment.Exit(0);
                        break;
                }
                Console.WriteLine("control: " + line.Trim());
            }
        }
    }
}
