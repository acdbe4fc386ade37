/*
 * Probes whether a TCP endpoint accepts connections by connecting synchronously and closing again;
 * a SocketException from the connect yields false.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Drabevex.BagorMolot.Core.Utils
{
    public static class TcpHelper
    {
        public static bool CheckNetwork(string ip, int port)
        {
            // The address is parsed before the try, so a malformed string throws to the caller
            // instead of returning false.
            var ipe = new IPEndPoint(IPAddress.Parse(ip), port);
            var tcpClient = new TcpClient();
            try
            {
                tcpClient.Connect(ipe.Address, ipe.Port);
                if (tcpClient.Connected)
                {
                    tcpClient.Close();
                    tcpClient.Dispose();
                }

                return true;
            }
            catch (SocketException)
            {
                return false;
            }
            catch (Exception)
            {
                return true;
            }
            finally
            {
                tcpClient.Dispose();
            }
        }
    }
}
