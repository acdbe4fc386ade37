/*
 * Contract for a temperature source that is initialized from a device description and then polled
 * for its latest reading.
 */
using System;
using System.Threading.Tasks;
using Drabevex.BagorMolot.Domain;

namespace Drabevex.BagorMolot.Core.Temperature
{
    public interface ITemperatureService : IDisposable
    {
        Task InitializeServiceAsync(DeviceInfo deviceInfo);
        float GetTemperature();
    }
}
