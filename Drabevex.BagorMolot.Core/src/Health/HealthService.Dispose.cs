/*
 * Detaches the measurement handler, if a characteristic was obtained, then disposes the heart-rate
 * service if present.
 */
namespace Drabevex.BagorMolot.Core.Health
{
    public partial class HealthService
    {
        public void Dispose()
        {
            if (hrMonitorCharacteristics != null)
            {
                hrMonitorCharacteristics.ValueChanged -= Characteristic_ValueChanged;
            }

            heartService?.Dispose();
        }
    }
}
