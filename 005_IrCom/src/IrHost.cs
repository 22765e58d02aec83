/*
 * Drives a device over a serial IR link. It opens the port, enters IR mode, identifies the device,
 * then sends commands with retries. It also moves memory in packets, upgrades firmware, downloads
 * logs and works with files on the device. Commands go through IrHostCommand, which needs
 * IsConnected: IrModeEntry must have set the flag, the port must be open, and a response must have
 * arrived in the last 1500 ms, with each good response renewing that time. Data moves by first
 * sending SetTransferParamsCommand with a packet size and address, then PutDataCommand or
 * GetDataCommand through PostData and GetData.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using IrCom.Utilities;
using IrCom.Commands;
using IrCom.Commands.Request;
using IrCom.Commands.Response;
using IrCom.Serial;
using log4net;

namespace IrCom
{
    public class IrHost
    {

        /// <summary>
        /// Stays null until Identify succeeds, so FirmwareImageIsValid, UpgradeClientFirmware and
        /// the id check in EstablishConnection need a prior Identify.
        /// </summary>
        private IdentifyResponse _identity;
        private bool _isConnected;
        /// <summary>
        /// When true, EstablishConnection also runs SetFactoryMode after Identify.
        /// </summary>
        public bool FactoryM = false;
        /// <summary>
        /// Set by IrModeEntry and after every accepted response in IrHostCommand; IsConnected
        /// expires 1500 ms after it.
        /// </summary>
        private DateTime _lastResponseTime;

        public IdentifyResponse Identity
        {
            get { return _identity; }
            set { _identity = value;}
        }

        public bool IsConnected
        {
            // The link counts as live only while all three hold, so 1.5 s without a good response
            // makes IrHostCommand refuse commands until IrModeEntry runs again.
            get { return _isConnected && Serial.PortIsOpen() && DateTime.Now.Subtract(this._lastResponseTime).TotalMilliseconds < 1500; }
            private set { _isConnected = value; }
        }


        /// <summary>
        /// Does not open the port; call EstablishConnection or OpenDevice first.
        /// </summary>
        public IrHost()
        {
            Identity = null;
            Serial = new IrSerial();

            IsConnected = false;

        }

        private IrSerial Serial { get; set; }



        public void OpenDevice()
        {
            Serial.OpenPort();
        }

        public void CloseDevice()
        {
            Serial.ClosePort();
        }

        /// <summary>
        /// Gets a percentage from 0 to 100; returning true cancels the running transfer.
        /// </summary>
        public delegate bool IrHostProgress(int percent);

        #region IR Commands


        private const int NUMB_RETRIES = 10;

        /// <summary>
        /// Passing this to EstablishConnection skips the device id check.
        /// </summary>
        public const IdentifyResponse.Ids AnyClient = (IdentifyResponse.Ids)0xff;

        private const int NUMB_TRANSFER_RETRIES = 10;
        private const int DEFAULT_TIMEOUT = 100;
        private const int PAYLOAD_TIMEOUT = 1000;
        private const uint ADDRESS_STREAM = 0xffffff;
        private const uint ADDRESS_FILE = 0xfffffe;
        private const uint ADDRESS_FILE_NEXT = 0xfffffd;

        /// <summary>
        /// Sends a command and parses its reply. numRetries is the total number of attempts: 10
        /// allows 10 tries, and 0 or 1 allows one. Only a missing or corrupted reply is retried. A
        /// send, read or parse exception throws at once. A size mismatch after the last try throws
        /// FAIL_NO_RESPONSE, and a device error reply throws ERROR_RESULT_FAILURE. Callers tell
        /// these apart by message text.
        /// </summary>
        public IResponse IrHostCommand(DALRERIXCommand command, int numRetries = NUMB_RETRIES, int timeout = 100)
        {
           
            if (!IsConnected)
            {
                throw new IrException(AppSettings.FAIL_NO_RESPONSE());
            }
              


           
            // A command carrying a payload gets a single attempt.
            if (command.CommandPayload != null)
            {
                numRetries = 0;
            }

            // Clears stale bytes so leftovers from an earlier exchange are not parsed as this
            // reply.
            Serial.DiscardBuffers();

            byte[] received;
            do
            {
                try
                {
                    Serial.Send(command.GeneratedBytes);
                }
                catch (Exception e)
                {
                    throw new IrException(AppSettings.ERROR_SEND(), e);
                }
                
                try
                {
                    // Reads the reply's expected size plus two bytes, waiting up to timeout ms.
                    received = Serial.Get(command.Response.ExpectedResponseSize() + 2, timeout);
                }
                catch (Exception e)
                {
                    throw new IrException(AppSettings.EXCEPTION_PORT_READ(), e);
                }

                try
                {
                    command.Parse(received);
                }
                catch (Exception e)
                {
                    throw new IrException(AppSettings.FAIL_G_PARSE(), e);
                }
            }
            // Trace with numRetries 10: after try 1 it drops to 9 and loops, and after try 10 it
            // reaches 0 and stops.
            while (--numRetries > 0 &&
                    (received == null || command.Response.ResponseIsCorrupted()));
            

            // The size check comes only here, so a size mismatch ends the call without another
            // try.
            if (received == null || command.Response.ResponseIsCorrupted() || !command.Response.ResponseSizeMatch())
            {
                throw new IrException(AppSettings.FAIL_NO_RESPONSE());
            }

            // Set before the error check, so a device error reply still keeps the link alive.
            _lastResponseTime = DateTime.Now;

       
            if (command.Response.ResponseIsError())
            {
                throw new IrException(AppSettings.ERROR_RESULT_FAILURE());

            }

            if (command.CommandPayload != null)
            {
                // Sends the payload as a follow-up with one attempt and a 1000 ms timeout. The
                // payload's response is returned, not the first command's.
                return IrHostCommand(command.CommandPayload, 0, PAYLOAD_TIMEOUT);
            }
            

            return command.Response;
        }

        /// <summary>
        /// Writes one packet to the current transfer pointer. The packet size and address must
        /// already be set by SetTransferParamsCommand. Only FAIL_NO_RESPONSE is retried; other
        /// errors rethrow. numRetries of 1 means the first such failure rethrows.
        /// </summary>
        private void PostData(byte[] data, int numRetries = NUMB_RETRIES)
        {
           

            DataTransferCommand.PointerOptionFlags options = DataTransferCommand.PointerOptionFlags.PostIncrement;
            do
            {
                DALRERIXCommand postCommand = new PutDataCommand(options, data);

                try
                {
                    IrHostCommand(postCommand);

                }
                catch (IrException e)
                {
                    if (e.Message.Equals(AppSettings.FAIL_NO_RESPONSE()))
                    {
                        // Later attempts add PreDecrement to PostIncrement, so the resent packet
                        // uses different pointer options from the first try.
                        options = DataTransferCommand.PointerOptionFlags.PostIncrement |
                                  DataTransferCommand.PointerOptionFlags.PreDecrement;
                        
                        if (--numRetries <= 0)
                        {
                            throw;
                        }
                    }
                    else
                    {
                        throw;

                    }
                    // In a do-while, continue jumps to the condition; numRetries is still positive
                    // there, because reaching zero threw above.
                    continue;
                }
                break;
            } while (numRetries > 0);

            


        }

        /// <summary>
        /// Reads numPages into a byte array, retrying the same way as PostData. The loop ends only
        /// by break after success or by a throw, so the result is the reply's bytes.
        /// </summary>
        private byte[] GetData(int numPages, int numRetries = NUMB_RETRIES)
        {
            byte[] result = null;

            DataTransferCommand.PointerOptionFlags options = DataTransferCommand.PointerOptionFlags.PostIncrement;
            do
            {
                DALRERIXCommand getCommand = new GetDataCommand(numPages, options);

                try
                {
                    IrHostCommand(getCommand);
                    result = getCommand.Response.ResponseBytes();
                }
                catch (Exception e)
                {
                    if (e.Message.Equals(AppSettings.FAIL_NO_RESPONSE()))
                    {
                        options = DataTransferCommand.PointerOptionFlags.PostIncrement |
                                  DataTransferCommand.PointerOptionFlags.PreDecrement;
                        
                        if (--numRetries <= 0)
                        {
                            throw;
                        }
                    }
                    else
                    {
                        throw;
                    }
                    continue;
                }
                break;
            } while (numRetries > 0);

            return result;
        }

        /// <summary>
        /// Probes for IR mode every 1 ms for up to 4.5 s. It then marks the link live, which
        /// IrHostCommand needs before Identify can run.
        /// </summary>
        public void IrModeEntry()
        {
            if (IrModeProbe(1, 4500) == false)
            {
                throw new IrException("No response from device. "+AppSettings.BAD_COMM_DEV());
            }
            IsConnected = true;
            _lastResponseTime = DateTime.Now;
        }

        /// <summary>
        /// Sends the IR mode command until the reply succeeds or timeout ms have passed, with at
        /// least one try. It bypasses IrHostCommand, so port exceptions are not wrapped in
        /// IrException.
        /// </summary>
        private bool IrModeProbe(int portTimeout, int timeout)
        {

            DALRERIXCommand cmd = new IrModeCommand();
            SingleByteResponse resp = null;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            do
            {
                Serial.Send(cmd.GeneratedBytes);
                
                byte[] received = Serial.Get(cmd.Response.ExpectedResponseSize() + 2, portTimeout);
                cmd.Parse(received);

                resp = (SingleByteResponse)cmd.Response;
                
            } while (resp.ResponseIsSuccessful() == false && sw.ElapsedMilliseconds < timeout);
            sw.Stop();

            // Timeout period to eliminate extra response bytes
            Serial.Get(32,1);

            return resp.ResponseIsSuccessful();
        }

        /// <summary>
        /// The order is required: IrModeEntry makes IsConnected true, and Identify needs that
        /// through IrHostCommand.
        /// </summary>
        public void EstablishConnection()
        {
            Serial.OpenPort();
            
            IrModeEntry();
            Identify();

            if (FactoryM)
            {
                SetFactoryMode();
            }
   
        }

        public void EstablishConnection(IdentifyResponse.Ids requiredId)
        {
            // The port stays open if any step throws here; only the id mismatch below closes it.
            EstablishConnection();
            
            if (requiredId != AnyClient)
            {
                // Another device than the required one is refused, except that a SingleGasClip430
                // is also accepted for a SingleGasClip request.
                if (Identity.Id != requiredId && !(requiredId == IdentifyResponse.Ids.SingleGasClip &&
                    Identity.Id == IdentifyResponse.Ids.SingleGasClip430))
                {
                    // Closes the link before throwing, so a rejected device does not leave the
                    // port open.
                    TerminateConnection();
                    throw new IrException(AppSettings.BAD_COMM_DEV());
                }

            }

        }

        /// <summary>
        /// Alternates two factory-mode commands, 100 ms read each, until either succeeds or 400 ms
        /// pass. Success of the first skips the second. It returns quietly even if neither
        /// succeeded.
        /// </summary>
        public void SetFactoryMode()
        {
            int resp_timeout = 400; //ms

            DALRERIXCommand cmd = new FactoryIrModeCommand();
            DALRERIXCommand cmd2 = new NewFactoryIrModeCommand();


            Stopwatch sw = new Stopwatch();
            sw.Start();
            do
            {
                Serial.Send(cmd.GeneratedBytes);

                byte[] received = Serial.Get(cmd.Response.ExpectedResponseSize() + 2, 100);
                cmd.Parse(received);

                if (((SingleByteResponse)(cmd.Response)).ResponseIsSuccessful() == true)
                {
                    break;
                }

                Serial.Send(cmd2.GeneratedBytes);

                received = Serial.Get(cmd2.Response.ExpectedResponseSize() + 2, 100);
                cmd2.Parse(received);

               

            } while ((!((SingleByteResponse)(cmd2.Response)).ResponseIsSuccessful() && sw.ElapsedMilliseconds < resp_timeout));

            sw.Stop();

            // Timeout period to eliminate extra response bytes
            Serial.Get(32,1);
        }

        /// <summary>
        /// Up to three Identify commands, each allowed IrHostCommand's own ten attempts. Only
        /// IrException is retried; the third failure rethrows.
        /// </summary>
        public void Identify()
        {
            int TRYS = 3;
            while (TRYS != 0)
            {
                try
                {
                    Identity = (IdentifyResponse) IrHostCommand(new IdentifyCommand());
                }
                catch (IrException)
                {
                    if ((--TRYS) == 0)
                    {
                        throw;
                    }
                    continue;
                }
                break;
            }
            
        }

        public void TerminateConnection()
        {
            // The exit command is sent only while the link is still live; its failure is ignored.
            if (IsConnected)
            {
                    try
                    {
                        IrHostCommand(new ExitIrModeCommand());
                    }
                    catch (Exception)
                    {
                    }
                  
            }
            // Runs in every case, so the port is closed and the flag cleared even when the link
            // had already expired.
            Serial.ClosePort();
            IsConnected = false;

        }


        /// <summary>
        /// Writes data in packets of at most maxPacketSize. For example, 200 bytes at 0x1000 with
        /// 0x80 gives 128 bytes at 0x1000, then 72 at 0x1080. Empty data sends nothing.
        /// </summary>
        public void SendDataToClient(uint address, byte[] data, byte maxPacketSize = 0x80, IrHostProgress progress = null)
        {
            int bytesSent = 0;
            uint curAddress = address;
            byte packetSize = 0;

            // Legacy mode applies when data exceeds 256 bytes or the address is 0xfffffd or above.
            // Transfer params are then sent only when the packet size changes, and PostData
            // retries each packet itself.
            bool legacyIrMnemonics = data.Length > 256 || !(curAddress < 0xfffffd);

          

            int retries = NUMB_RETRIES;

            while (bytesSent < data.Length)
            {
                var packetSizeToSend = (byte)Math.Min(data.Length - bytesSent, maxPacketSize);
                // packetSize starts at 0, so the first packet always sends params. Outside legacy
                // mode the current address is resent before every packet.
                if (packetSizeToSend != packetSize || !legacyIrMnemonics)
                {
                    packetSize = packetSizeToSend;
                    IrHostCommand(new SetTransferParamsCommand(packetSize, curAddress));
                }

                var bytes = new byte[packetSize];
                Buffer.BlockCopy(data, bytesSent, bytes, 0, packetSize);
                if (legacyIrMnemonics)
                {
                    // We cannot retry by sending repost command if we are using an
                    // auto incrementing pointer because we have no way of knowinng
                    // if the last packet was a complete or partial failure.
                    PostData(bytes);
                }
                else
                {
                    try
                    {
                        PostData(bytes, 1);
                        // Ten consecutive lost packets are allowed; each success resets the count.
                        retries = NUMB_RETRIES;
                    }
                    catch (IrException e)
                    {
                       
                        if (e.Message.Equals(AppSettings.FAIL_NO_RESPONSE()))
                        {
                            if (--retries <= 0)
                            {
                                throw;
                            }
                            // bytesSent is unchanged, so the same packet is sent again after its
                            // params are resent at the same address.
                            continue;
                        }
                        throw;
                        
                    }

                }
                // Addresses 0xfffffd and above are not advanced between packets.
                if (curAddress < 0xfffffd)
                {
                    curAddress += packetSize;
                }
                bytesSent = bytesSent + packetSize;

                if (progress != null && progress(bytesSent * 100 / data.Length))
                {
                    // A true return from progress stops early, with no error.
                    return; // abort sending
                }
            }
        }

        /// <summary>
        /// Reads size bytes in packets the same way SendDataToClient writes them, with the same
        /// legacy-mode rule. A cancel from progress returns the array with the unread tail left as
        /// zeros.
        /// </summary>
        public byte[] GetDataFromClient(uint address, uint size, byte maxPacketSize = 0x80, IrHostProgress progress = null)
        {
            int bytesGot =0;
            uint curAddress = address;
            byte packetSize = 0;
            var data = new byte[size];

            bool legacyIrMnemonics = (data.Length > 256 || !(curAddress < 0xfffffd));

            int retries = NUMB_RETRIES;
            while (bytesGot < size)
            {
                var packetSizeToGet = (byte)Math.Min(size - bytesGot, maxPacketSize);

                if (packetSizeToGet != packetSize || !legacyIrMnemonics)
                {
                    packetSize = packetSizeToGet;
                    IrHostCommand(new SetTransferParamsCommand(packetSize, curAddress));
                }

                byte[] bytes;
                if (legacyIrMnemonics)
                {
                    // We cannot retry by sending repost command if we are using an
                    // auto incrementing pointer because we have no way of knowinng
                    // if the last packet was a complete or partial failure.
                    bytes = GetData(packetSize);
                }
                else
                {
                    
                    try
                    {
                        bytes = GetData(packetSize, 1);
                        retries = NUMB_RETRIES;
                    }
                    catch (IrException e)
                    {

                        if (e.Message.Equals(AppSettings.FAIL_NO_RESPONSE()))
                        {
                            if (--retries <= 0)
                            {
                                throw;
                            }
                            continue;
                        }
                        throw;

                    }
                }

                // Copies packetSize bytes; BlockCopy throws if GetData returned fewer.
                Buffer.BlockCopy(bytes, 0, data, bytesGot, packetSize);
                if (curAddress < 0xfffffd)
                {
                    curAddress += packetSize;
                }
                bytesGot += packetSize;

                if (progress != null && progress(bytesGot * 100 / data.Length))
                {
                    break; // abort receiving
                }
            }
            return data;
        }

        /// <summary>
        /// Needs Identity. The image must be valid and match the device's hardware revision and id.
        /// The device's current firmware revision must be at least the image's minimum.
        /// </summary>
        public bool FirmwareImageIsValid(string filename)
        {
            var fwChecker = new IrFwImage(filename);

            if (!fwChecker.Valid) return false;
            if (Identity.HardwareRevision != fwChecker.HardwareRev) return false;
            if (Identity.Id != fwChecker.Id) return false;
            if (Identity.FirmwareRevision < fwChecker.MinimumFirmwareRevFloat)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// filename must be a path string or a byte array; any other type fails the cast. Only the
        /// id is checked first. Two full attempts are made. An IrException, or an upgrade reply
        /// that is not successful, moves to the next attempt, and false is returned after both.
        /// </summary>
        public bool UpgradeClientFirmware(Object filename, IrHostProgress progress = null, int timeoutMs = 1500, byte packetSize = 0x80)
        {
            var fwChecker = new IrFwImage(filename);

            if (fwChecker.Id != Identity.Id)
            {
                return false;
            }

            for (int i = 0; i < 2; i++)
            {

                BinaryReader src = null;
                // open file and send upgrade command
                if (filename.GetType() == typeof (string))
                {
                    src = new BinaryReader(new FileStream((string)filename, FileMode.Open, FileAccess.Read));
                }
                else
                {
                   src = new BinaryReader(new MemoryStream((byte[])filename));
                }
                
                using (src)
                {

                    int numBytes = (int)src.BaseStream.Length;
                    int numBytesSent = 0;
                    byte cPacketSize = packetSize;
                    try
                    {
                        // Packet size at address 0, then the prepare command gets 3 attempts with
                        // timeoutMs each.
                        IrHostCommand(new SetTransferParamsCommand(cPacketSize, 0x00000000));
                        IrHostCommand(new PrepareUpgradeCommand(), 3, timeoutMs);

                        while (numBytesSent < numBytes)
                        {
                            // Example with 300 bytes at 0x80: 128, 128, then 44, and the short
                            // tail packet resets params at 0x00ffffff.
                            if (numBytes - numBytesSent < cPacketSize)
                            {
                                // send a smaller packet to get to the end of the file
                                cPacketSize = (byte)(numBytes - numBytesSent);
                                IrHostCommand(new SetTransferParamsCommand(cPacketSize, 0x00ffffff));
                            }

                            var bytes = src.ReadBytes(cPacketSize);

                            PostData(bytes);

                            numBytesSent += cPacketSize;

                            if (progress != null && progress(numBytesSent * 100 / numBytes))
                            {
                                src.Close();
                                return false; // abort upgrade
                            }
                        }

                        // The final upgrade command gets a single attempt.
                        var upgResp = (UpgradeFirmwareResponse)IrHostCommand(new UpgradeFirmwareCommand(), 0, timeoutMs);
                        if (upgResp.FirmwareUpgradeSuccessful())
                        {
                            src.Close();
                            return true;
                        }
                    }
                    catch (IrException)
                    {
                        // Other exception types, such as file errors, are not caught and leave the
                        // method.
                        continue;
                    }
                    finally
                    {
                        src.Close();
                    }

                        
                    
                
                }
            }
            return false;
        }

        /// <summary>
        /// Prepares the log, asks its size, then reads it in packets from address 0x00ffffff.
        /// Params are resent only when the packet size changes. A log size of 0 returns an empty
        /// array. A cancel returns the partly filled array.
        /// </summary>
        public byte[] DownloadLog(PrepareLogDownloadCommand.LogType logType, byte maxPacketSize = 0x80, IrHostProgress progress = null)
        {
            IrHostCommand(new PrepareLogDownloadCommand(logType));

            var logSizeResponse = (LogStatusResponse)IrHostCommand(new LogStatusCommand());

            uint LogSize = logSizeResponse.LogSizeBytes;
            log.Info("Preparing log for download of type: "+logType+" Size: "+LogSize);
            byte packetSize = 0;
            int bytesGot = 0;
            var data = new byte[LogSize];
            while (bytesGot < LogSize)
            {
                var packetSizeToGet = (byte)Math.Min(LogSize - bytesGot, maxPacketSize);

                if (packetSizeToGet != packetSize)
                {
                    packetSize = packetSizeToGet;
                    IrHostCommand(new SetTransferParamsCommand(packetSize, 0x00ffffff));
                }

                byte[] bytes = GetData(packetSize);
                Buffer.BlockCopy(bytes, 0, data, bytesGot, packetSize);

                bytesGot += packetSize;

                if (progress != null && progress(bytesGot * 100 / data.Length))
                {
                    break; // abort log download
                }
            }
            return data;
        }

        public void SensorControl(SensorCommandType commandType, byte sensorNum = 0xff)
        {
            // Select must come before control, so the control command acts on the chosen sensor.
            IrHostCommand(new SensorSelectCommand(sensorNum));
            IrHostCommand(new SensorControlCommand(commandType));
        }


        #region File Io


        // returns false if failed to open
        public bool Fopen(string filename, FileOpenCommand.OpenType type)
        {
            // Uploads the name as UTF-8 to address 0xfffffe, then opens it (3 attempts, 2000 ms).
            // An empty name skips the upload. Returns false only on a device error reply; other
            // failures throw. The byte cast wraps lengths above 255, so 300 becomes 44.
            UTF8Encoding encoder = new UTF8Encoding();
            byte[] encodedFilename = encoder.GetBytes(filename);

            if (filename.Length > 0)
            {
                // reset the address just in case someone has tampered with it.
                IrHostCommand(new SetTransferParamsCommand((byte)encodedFilename.Length, 0xfffffe));
                IrHostCommand(new FileNameCommand() );
                PostData(encodedFilename);  
            }
           
            
            try
            {
                IrHostCommand(new FileOpenCommand(type), 3, 2000);
            }
            catch (IrException e)
            {
                if (e.Message.Equals(AppSettings.ERROR_RESULT_FAILURE()))
                {
                    return false;

                }
                throw;
            }
            return true;
        }

        /// <summary>
        /// Opens the next entry matching mask and reads 128 bytes of name from 0xfffffd. Returns an
        /// empty string when the open fails.
        /// </summary>
        public string FopenNext(string mask = "")
        {
            string name = "";
            if (Fopen(mask, FileOpenCommand.OpenType.Next))
            {
                IrHostCommand(new SetTransferParamsCommand(0x80, 0xfffffd));
                var fname = GetData(0x80);

                for (int i = 0; i < fname.Length && fname[i] != 0; i++)
                {
                    // Each byte up to the first zero becomes one char, so multi-byte UTF-8 names
                    // are not rebuilt as UTF-8.
                    name = name + (char) fname[i];
                }
            }
            
            return name;
        }

        public uint FTell()
        {
            return ((FileTellResponse) IrHostCommand(new FileTellCommand())).Offset;
        }

        public void FSeek(FileSeekCommand.SeekOrigin origin, int offset)
        {
            IrHostCommand(new FileSeekCommand(origin, offset));
        }

        /// <summary>
        /// Saves the position, seeks to the end, reads the offset there as the size, then restores
        /// the saved position.
        /// </summary>
        public uint FSize()
        {
            var currentPosition = (int)FTell();
            FSeek(FileSeekCommand.SeekOrigin.SeekEnd, 0);
            var fileSize = FTell();
            FSeek(FileSeekCommand.SeekOrigin.SeekSet, currentPosition);
            return fileSize;
        }

        /// <summary>
        /// Returns 0 when the file cannot be opened, which looks the same as an empty file.
        /// </summary>
        public uint FSize(string filename)
        {
            uint size = 0;
            if (Fopen(filename, FileOpenCommand.OpenType.ReadOnly))
            {
                size = FSize();
            }

            return size;
        }

        /// <summary>
        /// Uses the same name upload as Fopen, then deletes (10 attempts, 10000 ms). Returns false
        /// only on a device error reply.
        /// </summary>
        public bool FDelete(string nameOrMask)
        {
            UTF8Encoding encoder = new UTF8Encoding();
            byte[] encodedFilename = encoder.GetBytes(nameOrMask);
            IrHostCommand(new SetTransferParamsCommand((byte)encodedFilename.Length, 0xfffffe));

            IrHostCommand(new FileNameCommand());
            PostData(encodedFilename);

            try
            {
                IrHostCommand(new FileDeleteCommand(), 10, 10000);
            }
            catch (IrException e)
            {
                if ( e.Message.Equals(AppSettings.ERROR_RESULT_FAILURE()) )
                {
                    return false;

                }
                throw;
            }
            return true;
        }

        public bool FDiskExists()
        {
            // Reuses the delete path with a fixed name from AppSettings; true means the device
            // accepted it.
            return FDelete(AppSettings.MNT_EXISTS_CMD);
        }

        /// <summary>
        /// Reads from the open file in 128-byte packets at 0xFFFFFE into dest and returns the byte
        /// count read. A size of 0 reads nothing. The percentage math uses uint, so (size -
        /// bytesGot) * 100 wraps once it passes uint.MaxValue.
        /// </summary>
        public uint FRead(FileStream dest, uint size=uint.MaxValue, IrHostProgress progress=null)
        {
            byte packetSize = 0;
            uint bytesGot = size;

            while (bytesGot > 0)
            {
                var packetSizeToGet = (byte)Math.Min(bytesGot, 128u);

                if (packetSizeToGet != packetSize)
                {
                    IrHostCommand(new SetTransferParamsCommand(packetSizeToGet, 0xFFFFFE));
                    packetSize = packetSizeToGet;
                }
               
                var bytes = GetData(packetSize);

                
                // The writer is not disposed, so dest stays open for the caller.
                var binaryWriter = new BinaryWriter(dest);
                binaryWriter.Write(bytes);
                bytesGot -= (uint)bytes.Length;

                if (progress != null)
                {
                    var p = (int)((size - bytesGot) * 100 / size);
                    bool cancel = progress(p);
                    if (cancel) break;
                }

            }

            return size - bytesGot;
        }

        /// <summary>
        /// Sends up to 2048-byte pages of src to 0xfffffe. Those pages are over 256 bytes and at a
        /// special address, so they use legacy mode. Stops early at end of stream. Disposing the
        /// reader also closes src.
        /// </summary>
        public uint FWrite(FileStream src, uint size = uint.MaxValue, IrHostProgress progress = null)
        {


            using (var binaryReader = new BinaryReader(src))
            {
                uint bytesSent = size;

                while (bytesSent > 0)
                {
                    var pageToSend = (int)Math.Min(bytesSent, 2048);

                   
                    var bytes = binaryReader.ReadBytes(pageToSend);

                    if (bytes.Length == 0)
                    {
                        break;
                    }
                   

                    SendDataToClient(0xfffffe, bytes);
                    bytesSent -= (uint)bytes.Length;

                    if (progress != null)
                    {
                        var p = (int)((size - bytesSent) * 100 / size);
                        bool cancel = progress(p);
                        if (cancel) break;
                    }

                }

                return size - bytesSent;
            }
        }


        /// <summary>
        /// Returns -1 if the device file cannot be opened. Otherwise it returns the byte count
        /// copied, sized by FSize after the open.
        /// </summary>
        public int FCopyFromIr(string localDest, string irSource, IrHostProgress progress = null)
        {
            int result = -1;
            if (Fopen(irSource, FileOpenCommand.OpenType.ReadOnly))
            {
                using (FileStream dest = new FileStream(localDest, FileMode.Create))
                {
                    result = (int) FRead(dest, FSize(), progress);
                }
            }
            return result;

        }

        /// <summary>
        /// Returns -1 if the device file cannot be created, or if any exception occurs while
        /// opening or writing the local file. Otherwise it returns the byte count written.
        /// </summary>
        public int FCopyToIr(string irDest, string localSrc, IrHostProgress progress = null)
        {
            int result = -1;
            if (Fopen(irDest, FileOpenCommand.OpenType.Create))
            {

                try
                {
                    using (var src = new FileStream(localSrc, FileMode.Open, FileAccess.Read))
                    {
                        result = (int) FWrite(src, (uint) src.Length, progress);
                        src.Close();
                    }
                    
                }
                catch (Exception)
                {
                    return result;
                }
              
            }
            return result;
        }

        #endregion
        #endregion
       // ReSharper disable once InconsistentNaming
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger
        (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);



    }
}
