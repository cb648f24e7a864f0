using System;
using System.IO;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.CommunicationManager.ProtocolLayer
{
    /// <summary>
    /// Transport (TP) frame carrying one CP packet. Wire form, multi-byte values big-endian:
    /// [0x02 start][sequence][CP length u16][CP packet][CRC_Modbus u16 over sequence, length and CP packet].
    /// A response carries the sequence of its request; a repeated request keeps its sequence.
    /// </summary>
    public static class TransportFrame
    {
        #region Constants

        /// <summary>Start marker of every frame.</summary>
        public const byte START_MARKER = 0x02;

        /// <summary>Bytes a frame adds around its CP packet.</summary>
        public const int FRAME_OVERHEAD = 6;

        #endregion

        #region Public Methods

        /// <summary>
        /// Wraps a CP packet in a TP frame.
        /// </summary>
        public static byte[] Create(byte sequence, byte[] cpPacket)
        {
            byte[] frame = new byte[cpPacket.Length + FRAME_OVERHEAD];
            frame[0] = START_MARKER;
            frame[1] = sequence;
            Array.Copy(CustomBitConverter.GetBytes((UInt16)cpPacket.Length), 0, frame, 2, 2);
            Array.Copy(cpPacket, 0, frame, 4, cpPacket.Length);
            Array.Copy(CustomBitConverter.GetBytes(Checksum(frame, cpPacket.Length + 3)), 0, frame, frame.Length - 2, 2);
            return frame;
        }

        /// <summary>
        /// Reads the next frame from the stream, skipping bytes before a start marker.
        /// Returns the CP packet, or null when the CRC does not match.
        /// </summary>
        /// <param name="stream">Link to read from; its read time-out applies to every byte</param>
        /// <param name="sequence">Sequence byte of the frame read</param>
        /// <param name="frame">The whole frame as read</param>
        public static byte[] Read(Stream stream, out byte sequence, out byte[] frame)
        {
            while (ReadExactly(stream, 1)[0] != START_MARKER)
            {
            }

            byte[] head = ReadExactly(stream, 3);
            int length = CustomBitConverter.ToUInt16(head, 1);
            byte[] rest = ReadExactly(stream, length + 2);

            frame = new byte[length + FRAME_OVERHEAD];
            frame[0] = START_MARKER;
            Array.Copy(head, 0, frame, 1, 3);
            Array.Copy(rest, 0, frame, 4, rest.Length);
            sequence = head[0];

            if (CustomBitConverter.ToUInt16(frame, frame.Length - 2) != Checksum(frame, length + 3))
            {
                return null;
            }

            byte[] cpPacket = new byte[length];
            Array.Copy(frame, 4, cpPacket, 0, length);
            return cpPacket;
        }

        #endregion

        #region Private Methods

        private static UInt16 Checksum(byte[] frame, int count)
        {
            byte[] covered = new byte[count];
            Array.Copy(frame, 1, covered, 0, count);
            return (UInt16)new CRC_Modbus().CRC16(covered, count);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = stream.Read(buffer, offset, count - offset);
                if (read <= 0)
                {
                    throw new IOException("The link was closed.");
                }
                offset += read;
            }
            return buffer;
        }

        #endregion
    }
}
