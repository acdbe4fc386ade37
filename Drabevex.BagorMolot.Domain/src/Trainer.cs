/*
 * Counts lifts from a sequence of Up and Down signals; a lift is counted only when Down follows
 * Up.
 */
namespace Drabevex.BagorMolot.Domain
{
    public class Trainer
    {
        private TrainerState lastTrainerState;

        public int Lifts { get; private set; }

        public Trainer()
        {
            lastTrainerState = TrainerState.Down;
        }

        public void Reset()
        {
            lastTrainerState = TrainerState.Down;
            Lifts = 0;
        }

        public void Up()
        {
            lastTrainerState = TrainerState.Up;
        }

        /// <summary>
        /// Repeated signals count once: Up, Up, Down, Down gives 1, and a Down with no prior Up
        /// adds nothing.
        /// </summary>
        public void Down()
        {
            if (lastTrainerState == TrainerState.Up)
            {
                Lifts++;
            }
            lastTrainerState = TrainerState.Down;
        }
    }
}
