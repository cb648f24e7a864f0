using System;
using System.IO;
using System.Threading;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.CommunicationManager.ProtocolLayer;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.CommunicationManager.MessageHandler
{
    /// <summary>
    /// Runs one command over an open link: sends each request frame, waits for its response,
    /// repeats a request on time-out, CRC error, RETRANSMIT or BUSY (at most MAX_RETRIES times)
    /// and completes the command with its result.
    /// </summary>
    public class CommandMessageHandler
    {
        #region Constants

        /// <summary>Milliseconds to wait for a response.</summary>
        public const int RESPONSE_TIMEOUT = 2000;

        /// <summary>How much longer a boot-loader command waits.</summary>
        public const int BOOTLOADER_TIMEOUT_FACTOR = 5;

        /// <summary>Repeats of one request before the command fails.</summary>
        public const int MAX_RETRIES = 3;

        /// <summary>Milliseconds to wait before repeating a request the device was busy for.</summary>
        public const int BUSY_DELAY = 200;

        #endregion

        #region Private Fields

        private readonly Stream _stream;
        private byte _sequence;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stream">The open link</param>
        public CommandMessageHandler(Stream stream)
        {
            _stream = stream;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the command and raises its completion event. Returns false when the link failed.
        /// </summary>
        public bool Execute(CommandBase command)
        {
            CmdResult result;
            ErrorCode errorCode;
            bool linkAlive = true;
            try
            {
                Run(command, out result, out errorCode);
            }
            catch (Exception ex)
            {
                if (!(ex is IOException || ex is ObjectDisposedException))
                {
                    throw;
                }
                LogWriter.Write(LogWriter.Level.Error, "Link failed: " + ex.Message);
                result = CmdResult.CommunicationFailed;
                errorCode = ErrorCode.UNKNOWN_ERROR;
                linkAlive = false;
            }

            command.CommandFinished(result, errorCode);
            return linkAlive;
        }

        #endregion

        #region Private Methods

        private void Run(CommandBase command, out CmdResult result, out ErrorCode errorCode)
        {
            int retries = 0;
            int messageCount = 0;
            byte[] cpPacket = command.CreateMessage();
            _sequence++;
            if (_stream.CanTimeout)
            {
                _stream.ReadTimeout = command.IsBootloaderCommand ? RESPONSE_TIMEOUT * BOOTLOADER_TIMEOUT_FACTOR : RESPONSE_TIMEOUT;
            }

            while (true)
            {
                byte[] frame = TransportFrame.Create(_sequence, cpPacket);
                command.CPRequestPacket = cpPacket;
                command.TPRequestPacket = frame;
                _stream.Write(frame, 0, frame.Length);
                _stream.Flush();

                MsgStatus status;
                try
                {
                    status = ReadResponse(command);
                }
                catch (TimeoutException)
                {
                    status = MsgStatus.TIMEOUT;
                }

                if (status != MsgStatus.TIMEOUT)
                {
                    messageCount++;
                    command.ReportProgress(messageCount);
                }

                switch (status)
                {
                    case MsgStatus.ACK_OK:
                    case MsgStatus.ACK_BOOTLOADER:
                        result = CmdResult.Success;
                        errorCode = ErrorCode.OK_ERR_CODE;
                        return;

                    case MsgStatus.NEXT_MSG:
                    case MsgStatus.WRITE_MORE_DATA:
                        cpPacket = command.CreateMessage();
                        if (cpPacket == null)
                        {
                            result = CmdResult.Error;
                            errorCode = ErrorCode.WRONG_NO_BYTES;
                            return;
                        }
                        _sequence++;
                        retries = 0;
                        break;

                    case MsgStatus.TIMEOUT:
                    case MsgStatus.RETRANSMIT:
                    case MsgStatus.BUSY:
                        if (++retries > MAX_RETRIES)
                        {
                            result = (status == MsgStatus.TIMEOUT) ? CmdResult.Timeout
                                   : (status == MsgStatus.BUSY) ? CmdResult.Busy : CmdResult.Error;
                            errorCode = (status == MsgStatus.TIMEOUT) ? ErrorCode.TIMEOUT_ERR_CODE
                                      : (status == MsgStatus.BUSY) ? ErrorCode.BUSY_ERR_CODE : ErrorCode.RETRANSMIT_ERR_CODE;
                            return;
                        }
                        if (status == MsgStatus.BUSY)
                        {
                            Thread.Sleep(BUSY_DELAY);
                        }
                        break;

                    default:
                        LogWriter.Write(LogWriter.Level.Error, String.Format("Command failed: {0}, {1}", status, command.ErrorCode));
                        result = CmdResult.Error;
                        errorCode = (command.ErrorCode == ErrorCode.OK_ERR_CODE) ? ErrorCode.UNKNOWN_ERROR : command.ErrorCode;
                        return;
                }
            }
        }

        /// <summary>
        /// Reads frames until one answers the current request; frames of earlier requests are dropped.
        /// </summary>
        private MsgStatus ReadResponse(CommandBase command)
        {
            while (true)
            {
                byte sequence;
                byte[] frame;
                byte[] response = TransportFrame.Read(_stream, out sequence, out frame);
                command.TPResponsePacket = frame;
                if (response == null)
                {
                    return MsgStatus.RETRANSMIT;
                }
                if (sequence == _sequence)
                {
                    LogWriter.Write(LogWriter.Level.Debug, "TP request " + BitConverter.ToString(command.TPRequestPacket) + " response " + BitConverter.ToString(frame));
                    return command.MessageReceived(response);
                }
            }
        }

        #endregion
    }
}
