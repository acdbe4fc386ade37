/*
 * Contract for a trainer link that is initialized with an address before requests are sent;
 * IsInitialized reports whether that succeeded.
 */
using System;
using System.Threading;

namespace Drabevex.BagorMolot.Core.Trainer
{
    internal interface ITrainerDataProvider : IDisposable
    {
        bool IsInitialized { get; }

        void Initialize(string ip, int port);

        TrainerResponse SendRequest(TrainerRequest request, CancellationToken token);
    }
}
