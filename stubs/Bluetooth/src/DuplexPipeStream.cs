// Stand-in for the RFCOMM socket stream of a Bluetooth SPP link: an in-process duplex byte pipe.
// Closing either end ends the link for both; reads honour ReadTimeout with a TimeoutException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Stubs.Bluetooth
{
    /// <summary>
    /// One end of an in-process duplex byte pipe.
    /// </summary>
    public sealed class DuplexPipeStream : Stream
    {
        private sealed class Channel
        {
            public readonly Queue<byte> Bytes = new Queue<byte>();
            public bool Closed;
        }

        private readonly Channel _in;
        private readonly Channel _out;
        private int _readTimeout = Timeout.Infinite;

        private DuplexPipeStream(Channel inbound, Channel outbound)
        {
            _in = inbound;
            _out = outbound;
        }

        /// <summary>Makes the two connected ends of a new pipe.</summary>
        public static void CreatePair(out DuplexPipeStream first, out DuplexPipeStream second)
        {
            Channel a = new Channel();
            Channel b = new Channel();
            first = new DuplexPipeStream(a, b);
            second = new DuplexPipeStream(b, a);
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override bool CanTimeout { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

        public override int ReadTimeout
        {
            get { return _readTimeout; }
            set { _readTimeout = value; }
        }

        /// <summary>Returns 0 once the link is closed and drained.</summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (_in)
            {
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(_readTimeout);
                while (_in.Bytes.Count == 0 && !_in.Closed)
                {
                    int wait = Timeout.Infinite;
                    if (_readTimeout != Timeout.Infinite)
                    {
                        wait = Math.Max(0, (int)(deadline - DateTime.UtcNow).TotalMilliseconds);
                    }
                    if (!Monitor.Wait(_in, wait))
                    {
                        throw new TimeoutException("No data within the read time-out.");
                    }
                }
                int read = 0;
                while (read < count && _in.Bytes.Count > 0)
                {
                    buffer[offset + read++] = _in.Bytes.Dequeue();
                }
                return read;
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (_out)
            {
                if (_out.Closed)
                {
                    throw new IOException("The link was closed.");
                }
                for (int i = 0; i < count; i++)
                {
                    _out.Bytes.Enqueue(buffer[offset + i]);
                }
                Monitor.PulseAll(_out);
            }
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }

        protected override void Dispose(bool disposing)
        {
            foreach (Channel channel in new[] { _in, _out })
            {
                lock (channel)
                {
                    channel.Closed = true;
                    Monitor.PulseAll(channel);
                }
            }
            base.Dispose(disposing);
        }
    }
}
