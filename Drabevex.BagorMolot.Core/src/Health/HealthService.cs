/*
 * Reads heart rate from a Bluetooth LE device. InitializeServiceAsync finds the heart rate GATT
 * service whose device id contains the configured Bluetooth address, then subscribes to
 * notifications from its Heart Rate Measurement characteristic. Each notification is parsed into
 * the pulse that GetPulse returns. That single field is written by the notification handler and
 * read by callers, so it holds the most recent value; it stays 0 until a first notification
 * arrives, and also when no device is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;
using NLog;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Storage.Streams;
using Drabevex.BagorMolot.Domain;

namespace Drabevex.BagorMolot.Core.Health
{
    public partial class HealthService : IHealthService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Last parsed beats per minute, written by the notification handler.
        /// </summary>
        private int currentPulse;
        private GattDeviceService heartService;
        private GattCharacteristic hrMonitorCharacteristics;

        public int GetPulse()
        {
            return currentPulse;
        }

        public async Task InitializeServiceAsync(DeviceInfo deviceInfo)
        {
            // The ContainerId property is requested with each device, but the match below uses
            // only the Id string, which must contain the address text.
            var devices = await DeviceInformation.FindAllAsync(GattDeviceService.GetDeviceSelectorFromUuid(GattServiceUuids.HeartRate), new[] { "System.Devices.ContainerId" });
            var id = devices.FirstOrDefault(information => information.Id.Contains(deviceInfo.BluetoothAddress))?.Id;

            if (!string.IsNullOrEmpty(id))
            {
                heartService = await GattDeviceService.FromIdAsync(id);
                if (null != heartService)
                {
                    // обьект который будет содержать данные для считывания
                    hrMonitorCharacteristics = heartService.GetCharacteristics(GattCharacteristicUuids.HeartRateMeasurement)[0];
                    hrMonitorCharacteristics.ValueChanged += Characteristic_ValueChanged;

                    // подписка обьекта hrMonitorCharacteristics на события об изменение данных
                    await hrMonitorCharacteristics.WriteClientCharacteristicConfigurationDescriptorAsync(
                        GattClientCharacteristicConfigurationDescriptorValue.Notify);
                }
            }
            else
            {
                Logger.Warn($"HeartRate device  not found (id - {deviceInfo.BluetoothAddress})");
            }
        }

        /// <summary>
        /// Invoked for each notification: it copies the payload into an array and overwrites the
        /// stored pulse with the parsed value.
        /// </summary>
        private void Characteristic_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            var data = new byte[args.CharacteristicValue.Length];
            DataReader reader = DataReader.FromBuffer(args.CharacteristicValue);
            reader.ReadBytes(data);

            currentPulse = ProcessData(data);
        }

        /// <summary>
        /// Parses a Heart Rate Measurement value as the Bluetooth GATT format lays it out. Bit 0 of
        /// the flags byte selects either an 8-bit rate or a little-endian 16-bit rate, placed right
        /// after the flags. For example, {0x00, 0x48} gives 72 and {0x01, 0x48, 0x01} gives 0x0148
        /// = 328; other flag bits and trailing fields are ignored.
        /// </summary>
        private int ProcessData(IReadOnlyList<byte> data)
        {
            byte index = 0;
            // 8-bit flag
            var is16BitFlag = (data[index] & 0x1) != 0;
            index++;
            // 8 or 16 bit heart rate
            ushort result;
            if (is16BitFlag)
            {
                result = (ushort)((data[index + 1] << 8) + data[index]);
            }
            else
            {
                result = data[index];
            }

            return result;
        }
    }
}
