// Stand-in for Windows' Bluetooth LE API (Windows.Devices.Enumeration,
// Windows.Devices.Bluetooth.GenericAttributeProfile, Windows.Storage.Streams) and for a heart-rate
// belt: only the members HealthService calls, plus PutBeltInRange and Send for tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Storage.Streams;

namespace Windows.Devices.Enumeration
{
    public class DeviceInformation
    {
        public string Id { get; private set; }

        /// <summary>
        /// Windows takes an AQS filter here; this stub only keeps ids that end with the selector
        /// text.
        /// </summary>
        public static Task<IReadOnlyList<DeviceInformation>> FindAllAsync(string selector, IEnumerable<string> properties)
        {
            lock (GattDeviceService.InRange)
            {
                IReadOnlyList<DeviceInformation> found = GattDeviceService.InRange.Keys
                    .Where(id => id.EndsWith(selector))
                    .Select(id => new DeviceInformation { Id = id })
                    .ToList();
                return Task.FromResult(found);
            }
        }
    }
}

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    public enum GattClientCharacteristicConfigurationDescriptorValue
    {
        None,
        Notify
    }

    public static class GattServiceUuids
    {
        public static Guid HeartRate { get; } = new Guid("0000180d-0000-1000-8000-00805f9b34fb");
    }

    public static class GattCharacteristicUuids
    {
        public static Guid HeartRateMeasurement { get; } = new Guid("00002a37-0000-1000-8000-00805f9b34fb");
    }

    public class GattDeviceService : IDisposable
    {
        internal static readonly Dictionary<string, GattDeviceService> InRange = new Dictionary<string, GattDeviceService>();
        private readonly GattCharacteristic characteristic =
            new GattCharacteristic(GattCharacteristicUuids.HeartRateMeasurement);

        /// <summary>
        /// For tests: puts a heart-rate belt with the given Bluetooth address in range and returns
        /// its measurement characteristic.
        /// </summary>
        public static GattCharacteristic PutBeltInRange(string bluetoothAddress)
        {
            var belt = new GattDeviceService();
            lock (InRange)
            {
                InRange[$"BluetoothLE#{bluetoothAddress}" + GetDeviceSelectorFromUuid(GattServiceUuids.HeartRate)] = belt;
            }

            return belt.characteristic;
        }

        public static string GetDeviceSelectorFromUuid(Guid serviceUuid)
        {
            // Windows returns an AQS filter string; this stub returns just the braced UUID, which
            // is the suffix PutBeltInRange puts on each id.
            return "#{" + serviceUuid + "}";
        }

        public static Task<GattDeviceService> FromIdAsync(string deviceId)
        {
            lock (InRange)
            {
                InRange.TryGetValue(deviceId, out var service);
                return Task.FromResult(service);
            }
        }

        public IReadOnlyList<GattCharacteristic> GetCharacteristics(Guid characteristicUuid)
        {
            return new[] { characteristic }.Where(c => c.Uuid == characteristicUuid).ToList();
        }

        public void Dispose()
        {
        }
    }

    public class GattCharacteristic
    {
        private bool notifying;

        internal GattCharacteristic(Guid uuid)
        {
            Uuid = uuid;
        }

        public event Action<GattCharacteristic, GattValueChangedEventArgs> ValueChanged;

        internal Guid Uuid { get; }

        /// <summary>
        /// Always succeeds at once here; Windows writes the descriptor to the device and reports a
        /// communication status.
        /// </summary>
        public Task WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue value)
        {
            notifying = value == GattClientCharacteristicConfigurationDescriptorValue.Notify;
            return Task.CompletedTask;
        }

        /// <summary>
        /// For tests: the belt sends one Heart Rate Measurement value, which reaches ValueChanged
        /// only after notifications were switched on.
        /// </summary>
        public void Send(params byte[] value)
        {
            if (notifying)
            {
                ValueChanged?.Invoke(this, new GattValueChangedEventArgs(new ByteBuffer(value)));
            }
        }
    }

    public class GattValueChangedEventArgs
    {
        internal GattValueChangedEventArgs(IBuffer value)
        {
            CharacteristicValue = value;
        }

        public IBuffer CharacteristicValue { get; }
    }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Length { get; }
    }

    internal class ByteBuffer : IBuffer
    {
        internal ByteBuffer(byte[] bytes)
        {
            Bytes = bytes;
        }

        internal byte[] Bytes { get; }

        public uint Length => (uint)Bytes.Length;
    }

    public class DataReader
    {
        private readonly byte[] bytes;

        private DataReader(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public static DataReader FromBuffer(IBuffer buffer)
        {
            // Only the stub's own ByteBuffer is accepted; any other IBuffer throws
            // InvalidCastException, unlike Windows.
            return new DataReader(((ByteBuffer)buffer).Bytes);
        }

        public void ReadBytes(byte[] value)
        {
            // Always copies from the first byte; Windows' DataReader reads from its current
            // position and advances it.
            Array.Copy(bytes, value, value.Length);
        }
    }
}
