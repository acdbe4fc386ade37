/*
 * Contract for a pulse source that is initialized from a device description and then polled for
 * its latest value.
 */
using System;
using System.Threading.Tasks;
using Drabevex.BagorMolot.Domain;

namespace Drabevex.BagorMolot.Core.Health
{
    public interface IHealthService : IDisposable
    {
        Task InitializeServiceAsync(DeviceInfo deviceInfo);
        int GetPulse();
    }
}
