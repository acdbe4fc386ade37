using System;
using System.Threading;

namespace Drabevex.BagorMolot.Core.Trainer
{
    internal interface ITrainerDataProvider : IDisposable
    {
        bool IsInitialized { get; }

        void InitializeAsync(string ip, int port);

        TrainerResponse SendRequestAsync(TrainerRequest request, CancellationToken token);
    }
}
