/*
 * Decodes a trainer reply from its second byte: 0x02 is Light, 0x01 is Down, 0x00 is Goodbye. Any
 * other value leaves TrainerState at the enum default, and the array must hold at least two bytes.
 */
using Drabevex.BagorMolot.Domain;

namespace Drabevex.BagorMolot.Core.Trainer
{
    internal class TrainerResponse
    {
        public TrainerState TrainerState { get; set; }

        public static TrainerResponse FromBytes(byte[] bytes)
        {
            var result = new TrainerResponse();

            if (bytes[1] == 0x02) result.TrainerState = TrainerState.Light;
            if (bytes[1] == 0x01) result.TrainerState = TrainerState.Down;
            if (bytes[1] == 0x00) result.TrainerState = TrainerState.Goodbye;

            return result;
        }
    }
}
