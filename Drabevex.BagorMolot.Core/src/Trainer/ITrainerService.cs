/*
 * Contract for a trainer session: initialize from a device, switch the highlight, stop; Trainer
 * reflects received state.
 */
using System.Threading.Tasks;
using Drabevex.BagorMolot.Domain;

namespace Drabevex.BagorMolot.Core.Trainer
{
    public interface ITrainerService
    {
        Domain.Trainer Trainer { get; }

        Task InitializeServiceAsync(DeviceInfo deviceInfo);

        void StopService();

        void HighlightStart();

        void HighLightEnd();
    }
}
