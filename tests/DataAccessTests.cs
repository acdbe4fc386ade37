/*
 * Checks the data context built from the settings file: six students with ids 1 to 6, each
 * carrying its station's IP, trainer port and Bluetooth addresses, and that an added student shows
 * in the list afterwards.
 */
using System.Linq;
using Autofac;
using DataAccess;
using Drabevex.BagorMolot.Domain;
using Drabevex.BagorMolot.Domain.Configs;
using Xunit;

namespace Drabevex.BagorMolot.Tests
{
    public class DataAccessTests
    {
        private static IContainer BuildDataAccess()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<DataAccessDependencyModule>();
            return builder.Build();
        }

        [Fact]
        public void SixStationsAreBuiltFromSettings()
        {
            TestHost.PointSettingsAtLoopback(5301);
            using (var container = BuildDataAccess())
            {
                var students = container.Resolve<IDataContext>().Students.ToList();

                Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, students.Select(s => s.Id));
                Assert.All(students, s => Assert.Equal("127.0.0.1", s.DeviceInfo.Ip));
                // Station n's port is 5301 + n - 1, so station 6 gets 5306.
                Assert.Equal(new[] { 5301, 5302, 5303, 5304, 5305, 5306 }, students.Select(s => s.DeviceInfo.Port));
                // Index 1 is station 2; the expected values come from the loaded settings, not
                // from literals.
                Assert.Equal(NetworkConfig.GetInstance().Address_stud2, students[1].DeviceInfo.BluetoothAddress);
                Assert.Equal(NetworkConfig.GetInstance().Address_stud2_Temp, students[1].DeviceInfo.BluetoothAddressT);
            }
        }

        [Fact]
        public void AddedStudentShowsInStudents()
        {
            TestHost.PointSettingsAtLoopback(5301);
            using (var container = BuildDataAccess())
            {
                container.Resolve<IDataContext>().Add(new Student { Id = 7, Name = "Анна" });

                // The second Resolve must see the student added through the first.
                Assert.Equal("Анна", container.Resolve<IDataContext>().Students.Single(s => s.Id == 7).Name);
            }
        }
    }
}
