/*
 * Target for an exam: a lift count (default 0) and a time limit (default 30 s).
 */
using System;

namespace Drabevex.BagorMolot.Domain
{
    public class ExamTask
    {
        public int Lifts { get; set; }
        public TimeSpan Time { get; set; } = TimeSpan.FromSeconds(30);
    }
}
