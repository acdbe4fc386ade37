/*
 * Tracks one timed exam run: Start clears the results and stamps the clock, Stop stamps the end,
 * and callers raise Lifts. The end check and the remaining time compare against Task. All times
 * come from SystemTime, so tests can freeze the clock.
 */
using System;

namespace Drabevex.BagorMolot.Domain
{
    public class Exam
    {
        public DateTime? StartTime { get; private set; }
        public DateTime? StopTime { get; private set; }

        public bool IsExamStarted => StartTime.HasValue && !StopTime.HasValue;

        public ExamTask Task { get; }  // Task(Lifts & Time)

        public int Lifts { get; set; }

        // For Information
        public int Pulse { get; set; }
        public float Temperature { get; set; }

        public Exam()
        {
            Task = new ExamTask();
        }

        public void Start()
        {
            ResetResults();
            StartTime = SystemTime.Now;
        }

        public void Stop()
        {
            // Stop may be called again; each call moves StopTime to the current clock.
            if (!StartTime.HasValue)
            {
                throw new InvalidOperationException("not started");
            }
            StopTime = SystemTime.Now;
        }

        public TimeSpan GetRestOfTime()
        {
            if (!StartTime.HasValue)
            {
                return TimeSpan.Zero;
            }
            // Once stopped, the rest is frozen: a 10:00:00 start with a 30 s Time, stopped at
            // 10:00:20, gives 10 s. Before a stop it shrinks with the clock and is clamped to zero
            // below.
            var rest = StopTime.HasValue ? StartTime.Value + Task.Time - StopTime.Value : StartTime.Value + Task.Time - SystemTime.Now;
            if (rest <= TimeSpan.Zero)
            {
                return TimeSpan.Zero;
            }
            return rest;
        }

        /// <summary>
        /// StopTime is not consulted; with Task.Lifts left at its default 0, any started exam
        /// reports ended at once.
        /// </summary>
        public bool CheckIsExamEnded()
        {
            if (!StartTime.HasValue)  // Strudent didn't started
            {
                return false;
            }
            // A count that has passed the target ends it too.
            if (Lifts >= Task.Lifts)  // Task done
            {
                return true;
            }
            if (SystemTime.Now - StartTime >= Task.Time)  // the time has come
            {
                return true;
            }
            return false;
        }

        private void ResetResults()
        {
            Lifts = 0;
            StartTime = null;
            StopTime = null;
        }
    }
}
