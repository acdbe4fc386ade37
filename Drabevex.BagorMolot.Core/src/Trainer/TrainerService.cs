/*
 * Drives the trainer. InitializeServiceAsync connects the injected provider and, on success,
 * starts a background loop that sends the current light state about every 30 ms and applies each
 * reply to the Trainer object. HighlightStart and HighLightEnd only change the byte the loop sends
 * next. StopService cancels the loop and disposes the provider. The cancellation source is
 * disposed on stop and never recreated, so the service cannot be started again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Drabevex.BagorMolot.Domain;

namespace Drabevex.BagorMolot.Core.Trainer
{
    internal class TrainerService : ITrainerService
    {
        private readonly ITrainerDataProvider dataProvider;
        private readonly CancellationTokenSource cancellation;
        /// <summary>
        /// Sent with every request: 0 until a highlight method is called, then 0x02 while
        /// highlighted and 0x01 afterwards.
        /// </summary>
        private byte lightState;

        public Domain.Trainer Trainer { get; }

        public TrainerService(ITrainerDataProvider dataProvider)
        {
            Trainer = new Domain.Trainer();
            this.dataProvider = dataProvider;
            cancellation = new CancellationTokenSource();
        }

        public async Task InitializeServiceAsync(DeviceInfo deviceInfo)
        {
            // A bad address throws from here; an unreachable trainer only leaves IsInitialized
            // false, and then no loop is started.
            dataProvider.Initialize(deviceInfo.Ip, deviceInfo.Port);
            if (dataProvider.IsInitialized)
            {
                // The loop is not awaited, so this method returns as soon as the connection
                // attempt ends.
                Task.Run(() => LoopRequestAsync(cancellation.Token));
            }
        }

        public void StopService()
        {
            // Cancelling makes the next ThrowIfCancellationRequested or the pending Task.Delay
            // throw OperationCanceledException, which the loop catches before it exits.
            cancellation?.Cancel();
            cancellation?.Dispose();
            dataProvider.Dispose();
        }

        public void HighlightStart()
        {
            lightState = 0x02;
        }

        public void HighLightEnd()
        {
            lightState = 0x01;
        }

        private async void LoopRequestAsync(CancellationToken token)
        {
            try
            {
                while (true)
                {
                    token.ThrowIfCancellationRequested();
                    Console.WriteLine(lightState.ToString());
                    var responce = dataProvider.SendRequest(new TrainerRequest(lightState), token);
                    // A null response, from a timeout or a closed link, is ignored, and the loop
                    // tries again after the delay.
                    ProcessResponce(responce);
                    await Task.Delay(30, token);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Light raises the trainer, Down lowers it, and Goodbye or a null response changes
        /// nothing.
        /// </summary>
        private void ProcessResponce (TrainerResponse response)
        {
            if (response != null)
            {
                Console.WriteLine(response.TrainerState.ToString());

                switch (response.TrainerState)
                {
                    case TrainerState.Goodbye:
                        break;
                    case TrainerState.Light:
                        Trainer.Up();
                        break;
                    case TrainerState.Down:
                        Trainer.Down();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
