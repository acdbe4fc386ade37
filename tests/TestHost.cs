using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Drabevex.BagorMolot.Core.Extentions;
using Drabevex.BagorMolot.Domain.Configs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Drabevex.BagorMolot.Tests
{
    internal static class TestHost
    {
        /// <summary>
        /// Mono gives the test domain's base directory without the trailing separator that .NET
        /// Framework gives it, and HtmlReportService appends its template path to it.
        /// </summary>
        public static void EndBaseDirectoryWithSeparator()
        {
            var setup = (AppDomainSetup)typeof(AppDomain)
                .GetProperty("SetupInformationNoCopy", BindingFlags.Instance | BindingFlags.NonPublic)
                ?.GetValue(AppDomain.CurrentDomain);
            if (setup != null && !setup.ApplicationBase.EndsWith("/"))
            {
                setup.ApplicationBase += "/";
            }
        }

        /// <summary>
        /// Writes the settings file with every address at 127.0.0.1 and station n's trainer port at
        /// firstTrainerPort + n - 1, then rereads it.
        /// </summary>
        public static void PointSettingsAtLoopback(int firstTrainerPort)
        {
            var settings = JObject.FromObject(new NetworkConfig());
            foreach (var property in settings.Properties())
            {
                if (property.Name.StartsWith("IP"))
                {
                    property.Value = "127.0.0.1";
                }
                else if (property.Name.StartsWith("Порт (stud "))
                {
                    property.Value = firstTrainerPort + property.Name[11] - '1';
                }
            }

            File.WriteAllText("Configs/NetworkConfig.conf", settings.ToString(Formatting.Indented));
            NetworkConfig.UpdateInstance();
        }
    }

    /// <summary>
    /// A lift trainer on a loopback port: answers each request of one client with the state that
    /// answer picks for it, framed as the trainer frames it.
    /// </summary>
    internal class TrainerStandIn : IDisposable
    {
        private readonly TcpListener listener;

        public TrainerStandIn(int port, Func<byte[], byte> answer)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(() => Serve(answer));
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private void Serve(Func<byte[], byte> answer)
        {
            try
            {
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var request = new byte[3];
                    while (stream.Read(request, 0, request.Length) == request.Length)
                    {
                        stream.Write(new byte[] { 0xA1, answer(request) }.WithCrc8(), 0, 3);
                    }
                }
            }
            catch (Exception)
            {
                // The listener was stopped or the provider closed its connection.
            }
        }
    }
}
