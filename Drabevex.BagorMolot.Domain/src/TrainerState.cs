/*
 * Positions a trainer can report; Trainer uses only Up and Down.
 */
namespace Drabevex.BagorMolot.Domain
{
    public enum TrainerState
    {
        Up,
        Down,
        Unknown,
        Light,
        Goodbye
    }
}
