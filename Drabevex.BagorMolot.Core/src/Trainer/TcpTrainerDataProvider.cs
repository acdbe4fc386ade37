/*
 * Talks to the trainer over one TCP connection. Initialize connects within a one-second limit and
 * records the outcome in IsInitialized. SendRequest writes a request with a CRC suffix and reads a
 * fixed three-byte reply. SendRequest requires a successful Initialize first; any I/O error,
 * timeout or closed connection yields null instead of an exception. Dispose releases the client
 * only once.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NLog;
using Drabevex.BagorMolot.Core.Extentions;

namespace Drabevex.BagorMolot.Core.Trainer
{
    internal class TcpTrainerDataProvider : ITrainerDataProvider, IDisposable
    {
        /// <summary>
        /// Every reply is exactly this many bytes; TrainerResponse interprets only the second one.
        /// </summary>
        private const int ResponseLength = 3;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private bool isDisposed;

        private TcpClient client;
        private IPEndPoint endPoint;

        public bool IsInitialized { get; private set; }

        public void Initialize(string ip, int port)
        {
            try
            {
                endPoint = new IPEndPoint(IPAddress.Parse(ip), port);
                client = new TcpClient();
                // Reads and writes give up after 500 ms, which SendRequest turns into a null
                // response.
                client.ReceiveTimeout = 500;
                client.SendTimeout = 500;
                // A bounded wait on BeginConnect keeps Initialize from blocking much longer than
                // one second; WaitOne returns false on timeout, and the client is then closed.
                var result = client.BeginConnect(endPoint.Address, endPoint.Port, null, null);
                var success = result.AsyncWaitHandle.WaitOne(1000, true);
                if (!client.Connected || !success)
                {
                    Logger.Error($"Trainer is not available on host - {ip}:{port}");
                    client.Close();
                    client.Dispose();
                    IsInitialized = false;
                }
                else
                {
                    IsInitialized = client.Connected;
                }
            }
            catch (ArgumentException e)
            {
                // A null address or an out-of-range port surfaces as an ArgumentException subclass
                // and is logged and rethrown. A malformed address raises FormatException, which
                // passes through unlogged.
                Logger.Error(e, $"Bad host {ip}:{port}");
                throw;
            }
        }

        public TrainerResponse SendRequest(TrainerRequest request, CancellationToken token)
        {
            if (!IsInitialized)
            {
                Logger.Error("Provider is not init");
                throw new InvalidOperationException("Provider is not init");
            }

            var stream = client.GetStream();
            // The two request bytes gain a CRC-8 byte, so three bytes go out: 0xA1, the light
            // state, then the CRC.
            var buffer = request.GetBytes().WithCrc8();

            try
            {
                stream.Write(buffer, 0, buffer.Length);
                Console.WriteLine(buffer[1]);
                var response = new byte[ResponseLength];
                // Read may return fewer bytes than asked for, so the loop keeps filling the rest
                // of the buffer until all three bytes arrive; a zero-byte read means the trainer
                // closed the connection.
                for (var read = 0; read < ResponseLength; )
                {
                    var count = stream.Read(response, read, ResponseLength - read);
                    if (count == 0)
                    {
                        return null;
                    }

                    read += count;
                }

                return TrainerResponse.FromBytes(response);
            }
            catch (Exception e)
            {
                // Timeouts and socket errors end up here and are reported as a null response,
                // which the caller skips.
                Console.WriteLine(e);
                return null;
            }
        }

        public void Dispose()
        {
            if (!isDisposed)
            {
                client?.Dispose();
                isDisposed = true;
            }
        }
    }
}
