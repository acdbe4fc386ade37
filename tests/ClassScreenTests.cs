using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Autofac;
using DataAccess;
using Drabevex.BagorMolot.Bootstrapper;
using Drabevex.BagorMolot.Core;
using Drabevex.BagorMolot.UI.WPF.Infrastructure;
using Drabevex.BagorMolot.UI.WPF.ViewModels;
using Xunit;

namespace Drabevex.BagorMolot.Tests
{
    public class ClassScreenTests
    {
        [Fact]
        public void StationCountsLiftsToTargetServesPhoneAndPrints()
        {
            TestHost.EndBaseDirectoryWithSeparator();
            TestHost.PointSettingsAtLoopback(5401);
            var builder = new ContainerBuilder();
            builder.RegisterModule<UiDependencyModule>();
            builder.RegisterModule<CoreDependencyModule>();
            builder.RegisterModule<DataAccessDependencyModule>();
            builder.RegisterType<MainWindowViewModel>();
            // Light, Down twice while the light is on; Goodbye else.
            var answers = new Queue<byte>(new byte[] { 0x02, 0x01, 0x02, 0x01 });

            // Requests whose second byte is 0x02 take the queued answers in turn; every other
            // request, and any after the queue empties, gets 0x00.
            using (new TrainerStandIn(5401, request => request[1] == 0x02 && answers.Count > 0 ? answers.Dequeue() : (byte)0x00))
            using (var container = builder.Build())
            {
                var classScreen = Assert.IsType<ClassViewModel>(container.Resolve<MainWindowViewModel>().CurrentVm);
                var station = classScreen.Students[0];
                station.Name = "Иван";
                station.LiftsTarget = 2;

                station.StartExam();
                Assert.True(station.IsExamStarted);
                // Waits up to ten seconds for the update loop to see two lifts and stop the exam.
                Assert.True(SpinWait.SpinUntil(() => !station.IsExamStarted, 10000));
                Assert.Equal(2, station.Student.Exam.Lifts);

                using (var phone = new TcpClient("127.0.0.1", 4001))
                {
                    var stream = phone.GetStream();
                    stream.Write(new byte[] { 0xAA, 0x01 }, 0, 2);
                    var response = new byte[128];
                    var length = stream.Read(response, 0, response.Length);
                    Assert.Equal(0xBB, response[0]);
                    // Lifts are a UInt16 at bytes 3 and 4, read in the machine's byte order.
                    Assert.Equal(2, BitConverter.ToUInt16(response, 3));
                    Assert.Equal("Иван", Encoding.UTF8.GetString(response, 12, response[11]));
                    // The name's UTF-8 length sits in byte 11 and the name follows from byte 12;
                    // "Иван" takes 8 bytes, so the reply is 20 bytes.
                    Assert.Equal(12 + response[11], length);
                }

                File.Delete("printed.html");
                classScreen.Report();
                var page = WebUtility.HtmlDecode(File.ReadAllText("printed.html", Encoding.Unicode));
                Assert.Contains("<td>Иван</td>", page);
                Assert.Contains("2 / 2", page);
            }
        }
    }
}
