using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Drabevex.BagorMolot.Core;
using Drabevex.BagorMolot.Core.Health;
using Drabevex.BagorMolot.Core.Trainer;
using Drabevex.BagorMolot.Core.Utils;
using Drabevex.BagorMolot.Domain;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Drabevex.BagorMolot.Tests
{
    public class CoreTests
    {
        private static IContainer BuildCore()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<CoreDependencyModule>();
            return builder.Build();
        }

        [Fact]
        public async Task TrainerCountsLiftWhileHighlightedAndSendsLightByte()
        {
            var highlighted = new byte[] { 0xA1, 0x02, 0xE8 };
            // The frame the test waits for after HighLightEnd.
            var ended = new byte[] { 0xA1, 0x01, 0xBB };
            var answers = new Queue<byte>(new byte[] { 0x02, 0x01 });
            byte[] last = null;
            // Light, then Down, once a request asks for the light with a right CRC-8; Goodbye else.
            using (new TrainerStandIn(5101, request =>
            {
                last = (byte[])request.Clone();
                return request.SequenceEqual(highlighted) && answers.Count > 0 ? answers.Dequeue() : (byte)0x00;
            }))
            using (var container = BuildCore())
            {
                var service = container.Resolve<ITrainerService>();
                await service.InitializeServiceAsync(new DeviceInfo { Ip = "127.0.0.1", Port = 5101 });
                // A first request shows that the service polls the trainer once connected.
                Assert.True(SpinWait.SpinUntil(() => last != null, 5000));
                Assert.Equal(0, service.Trainer.Lifts);

                service.HighlightStart();
                // One Light then Down pair counts as a single lift.
                Assert.True(SpinWait.SpinUntil(() => service.Trainer.Lifts == 1, 5000));
                service.HighLightEnd();
                Assert.True(SpinWait.SpinUntil(() => last.SequenceEqual(ended), 5000));
                // Still one, since the queue is empty and every later answer is 0x00.
                Assert.Equal(1, service.Trainer.Lifts);
                service.StopService();
            }
        }

        [Fact]
        public void NetworkCheckTellsWhetherHostListens()
        {
            // Port 0 lets the system pick a free port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Assert.True(TcpHelper.CheckNetwork("127.0.0.1", port));

            listener.Stop();
            // With the listener stopped the connection is refused, so the check reports false.
            Assert.False(TcpHelper.CheckNetwork("127.0.0.1", port));
        }

        [Fact]
        public async Task PulseComesFromBeltIn8And16Bits()
        {
            // Registers the belt in the stub's table, where the health service's device lookup
            // finds it by address.
            var belt = GattDeviceService.PutBeltInRange("a1b2c3d4e5f6");
            using (var container = BuildCore())
            {
                var health = container.Resolve<IHealthService>();
                await health.InitializeServiceAsync(new DeviceInfo { BluetoothAddress = "a1b2c3d4e5f6" });

                // Flags byte 0x00 clears bit 0, so the heart rate is the single byte after it: 72.
                belt.Send(0x00, 72);
                Assert.Equal(72, health.GetPulse());
                // Flags bit 0 set means a 16-bit little-endian rate: bytes 0x2C, 0x01 give 0x012C,
                // which is 300.
                belt.Send(0x01, 0x2C, 0x01);
                Assert.Equal(300, health.GetPulse());
            }
        }

        [Fact]
        public void PrintedReportHoldsNamesAndLifts()
        {
            TestHost.EndBaseDirectoryWithSeparator();
            var students = new[] { new Student { Id = 1, Name = "Иван" }, new Student { Id = 2, Name = "Пётр" } };
            students[0].Exam.Task.Lifts = 10;
            students[0].Exam.Lifts = 7;
            students[1].Exam.Lifts = 3;
            // Removed first so the assertions read only the page this test prints.
            File.Delete("printed.html");

            using (var container = BuildCore())
            {
                container.Resolve<IReportService>().GenerateReport(students);
            }

            var page = WebUtility.HtmlDecode(File.ReadAllText("printed.html", Encoding.Unicode));
            Assert.Contains("Иван", page);
            Assert.Contains("Пётр", page);
            Assert.Contains("7 / 10", page);
            // The second student's target was never set, so it shows as 0.
            Assert.Contains("3 / 0", page);
        }
    }
}
