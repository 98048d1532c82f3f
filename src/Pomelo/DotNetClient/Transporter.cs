/*
 * Moves whole packages over one socket: a background thread reads each 4-byte header and then
 * exactly the body length it names, handing type and body to onPackage, while send writes complete
 * packages under a lock. The end of reading, a failed send and an explicit close all lead to
 * close, which shuts the socket and calls onClose.
 */
namespace Pomelo.DotNetClient
{
    using System;
    using System.Net.Sockets;
    using System.Threading;
    using garnotix.units;

    /// <summary>
    /// Reads packages off the socket on its own thread and hands each one on; sends whole
    /// packages. The close handler runs once, whichever side closed.
    /// </summary>
    public class Transporter
    {
        private Socket socket;
        private Action<PackageType, byte[]> onPackage;
        private Action onClose;
        /// <summary>
        /// Becomes closed once close begins; send and the receive loop both check it.
        /// </summary>
        private volatile TransportState transportState = TransportState.readHead;
        /// <summary>
        /// Holds other sends off until a whole package is written, so packages from the caller and
        /// the heartbeat timer never interleave.
        /// </summary>
        private object sendLock = new object();
        private int closed;

        public Transporter(Socket socket, Action<PackageType, byte[]> onPackage, Action onClose)
        {
            this.socket = socket;
            this.onPackage = onPackage;
            this.onClose = onClose;
        }

        public void start()
        {
            Thread thread = new Thread(this.receive);
            // A background thread does not keep the process alive.
            thread.IsBackground = true;
            thread.Name = "pomelo-transporter";
            thread.Start();
        }

        public void send(byte[] buffer)
        {
            if (this.transportState == TransportState.closed)
            {
                return;
            }
            try
            {
                lock (this.sendLock)
                {
                    this.socket.Send(buffer);
                }
            }
            catch (Exception e)
            {
                LogManager.debug("pomelo: send failed", e.Message);
                // Any send error closes the whole connection.
                this.close();
            }
        }

        public void close()
        {
            if (Interlocked.Exchange(ref this.closed, 1) == 1)
            {
                return;
            }
            this.transportState = TransportState.closed;
            try
            {
                // Shutdown can throw on a socket that is not connected; that is ignored so Close
                // and onClose still run.
                this.socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            this.socket.Close();
            this.onClose();
        }

        private void receive()
        {
            byte[] head = new byte[PackageProtocol.HEADER_LENGTH];
            try
            {
                while (this.transportState != TransportState.closed)
                {
                    this.transportState = TransportState.readHead;
                    if (!this.read(head))
                    {
                        break;
                    }
                    // 24-bit big-endian length from header bytes 1 to 3, at most 16777215; bytes
                    // 0x00 0x01 0x00 give 256.
                    int length = (head[1] << 16) | (head[2] << 8) | head[3];
                    this.transportState = TransportState.readBody;
                    byte[] body = new byte[length];
                    if (!this.read(body))
                    {
                        break;
                    }
                    // Runs on this thread; an exception from the handler, such as a decoding
                    // error, lands in the catch and closes the connection.
                    this.onPackage((PackageType) head[0], body);
                }
            }
            catch (Exception e)
            {
                // Errors from a socket closed on purpose are not logged.
                if (this.transportState != TransportState.closed)
                {
                    LogManager.debug("pomelo: receive failed", e.Message);
                }
            }
            this.close();
        }

        /// <summary>
        /// Fills the buffer; false when the other side closed first.
        /// </summary>
        private bool read(byte[] buffer)
        {
            int offset = 0;
            while (offset < buffer.Length)
            {
                // Receive may return fewer bytes than asked: a 10-byte body can arrive as 6 then
                // 4, so the loop continues from offset. A zero-length buffer returns true without
                // reading.
                int n = this.socket.Receive(buffer, offset, buffer.Length - offset, SocketFlags.None);
                if (n <= 0)
                {
                    return false;
                }
                offset += n;
            }
            return true;
        }
    }
}
