/*
 * Plain holder for a student's network endpoint and two Bluetooth addresses; values stay null or 0
 * until set.
 */
namespace Drabevex.BagorMolot.Domain
{
    public class DeviceInfo
    {
        public string Ip { get; set; }
        public int Port { get; set; }
        public string BluetoothAddress { get; set; }
        public string BluetoothAddressT { get; set; }  // BodyTemperature
    }
}
