/*
 * Builds the two-byte trainer request, a fixed start byte followed by the light state; the sender
 * appends the CRC byte.
 */
namespace Drabevex.BagorMolot.Core.Trainer
{
    internal class TrainerRequest
    {
        private const byte StartByte = 0xA1;
        private readonly byte lightState;

        public TrainerRequest(byte lightState)
        {
            this.lightState = lightState;
        }

        public byte[] GetBytes()
        {
            return new[]
            {
                StartByte,
                lightState
            };
        }
    }
}
