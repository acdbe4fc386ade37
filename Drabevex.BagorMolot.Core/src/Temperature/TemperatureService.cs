/*
 * Reads temperature from a Bluetooth serial device. InitializeServiceAsync connects over the
 * serial port profile to the address in BluetoothAddressT, then loops reading text chunks and
 * extracts the number after "T:" into a field that GetTemperature returns. The returned task
 * completes only when the device closes the stream or a connect or read error ends the loop, so a
 * caller that awaits it waits for the whole session. A chunk that does not parse leaves the
 * previous reading in place.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using NLog;
using Drabevex.BagorMolot.Domain;

namespace Drabevex.BagorMolot.Core.Temperature
{
    public class TemperatureService : ITemperatureService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private BluetoothClient _client;
        private NetworkStream _stream;

        /// <summary>
        /// Last parsed reading; 0 until the first chunk parses.
        /// </summary>
        private float currentTemp;

        public void Dispose()
        {
            _client?.Dispose();
            _stream?.Dispose();
        }


        public float GetTemperature()
        {
            return currentTemp;
        }

        public async Task InitializeServiceAsync(DeviceInfo deviceInfo)
        {
            // Captures only the digits after "T:" and optional whitespace. So "T: 36" yields 36,
            // and "T:36.6" also yields 36, because the fraction is dropped.
            var pattern = @"T:\s*(\d+)";
            var addrT = BluetoothAddress.Parse(deviceInfo.BluetoothAddressT);
            BluetoothEndPoint endPointT = new BluetoothEndPoint(addrT, BluetoothService.SerialPort);
            _client = new BluetoothClient();
            try
            {
                // Connect blocks the calling thread until the link is up or fails; failures land
                // in the outer catch, which logs them and disposes the client.
                _client.Connect(endPointT);
                _stream = _client.GetStream();

                while (true)
                {
                    string temperature = await ReadData();
                    if (temperature != null)
                    {
                        try
                        {
                            var match = Regex.Match(temperature, pattern);
                            // With no match the group value is empty, so float.Parse throws, and
                            // the catch below logs the raw text.
                            currentTemp = float.Parse(match.Groups[1].Value);
                        }
                        catch
                        {
                            Logger.Error("Ошибка при Parse данных: " + temperature);
                        }

                        // Pauses two seconds between reads. Data sent meanwhile arrives in the
                        // next chunk, possibly several readings at once, and Regex.Match takes the
                        // first.
                        await Task.Delay(TimeSpan.FromSeconds(2));
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка подключения к устройству: " + ex.Message);
                _client.Dispose();
            }
        }

        /// <summary>
        /// Returns up to 1024 bytes decoded as UTF-8, or null when a zero-byte read signals that
        /// the device closed the stream.
        /// </summary>
        private async Task<string> ReadData()
        {
            var buffer = new byte[1024];
            var byteCount = await _stream.ReadAsync(buffer, 0, buffer.Length);
            if (byteCount > 0)
            {
                return Encoding.UTF8.GetString(buffer, 0, byteCount);
            }

            return null;
        }
    }
}
