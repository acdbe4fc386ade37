/*
 * Covers the domain: the settings file is written with defaults when missing and reread after
 * TestHost rewrites it, and the exam clock is driven through SystemTime, so time moves only when a
 * test sets it. Each clock test resets SystemTime in finally, so later tests get the real clock
 * back.
 */
using System;
using System.IO;
using Drabevex.BagorMolot.Domain;
using Drabevex.BagorMolot.Domain.Configs;
using Xunit;

namespace Drabevex.BagorMolot.Tests
{
    public class DomainTests
    {
        [Fact]
        public void SettingsFileIsWrittenWithDefaultsThenRead()
        {
            // Deleting the file makes UpdateInstance write it again with default values.
            File.Delete("Configs/NetworkConfig.conf");
            NetworkConfig.UpdateInstance();
            Assert.Contains("\"Порт (APP)\": 4000", File.ReadAllText("Configs/NetworkConfig.conf"));
            Assert.Equal(4000, NetworkConfig.GetInstance().Port);

            TestHost.PointSettingsAtLoopback(5201);
            Assert.Equal("127.0.0.1", NetworkConfig.GetInstance().IP_stud6);
            // Station 6's port is 5201 + 6 - 1, which is 5206.
            Assert.Equal(5206, NetworkConfig.GetInstance().Port_stud6);
            // PointSettingsAtLoopback rewrites only IP and station-port entries, so the Bluetooth
            // address keeps its default.
            Assert.Equal("d846b85dfbfa", NetworkConfig.GetInstance().Address_stud1);
        }

        [Fact]
        public void RestOfTimeRunsWithClockAndFreezesAfterStop()
        {
            var start = new DateTime(2026, 1, 1, 10, 0, 0);
            var exam = new Exam();
            try
            {
                SystemTime.SetDateTime(start);
                // Stopping an exam that was never started throws.
                Assert.Throws<InvalidOperationException>(() => exam.Stop());
                exam.Start();
                SystemTime.SetDateTime(start.AddSeconds(12));
                // Twelve seconds in, 18 seconds are left, so an exam lasts 30 seconds.
                Assert.Equal(TimeSpan.FromSeconds(18), exam.GetRestOfTime());

                exam.Stop();
                SystemTime.SetDateTime(start.AddSeconds(20));
                // Stopped at 12 seconds, the remaining time stays at 18 even though the clock has
                // moved on to 20.
                Assert.Equal(TimeSpan.FromSeconds(18), exam.GetRestOfTime());
                Assert.False(exam.IsExamStarted);
            }
            finally
            {
                SystemTime.ResetDateTime();
            }
        }

        [Fact]
        public void ExamEndsOnReachingOrPassingTargetOrOnTime()
        {
            var start = new DateTime(2026, 1, 1, 10, 0, 0);
            var exam = new Exam();
            exam.Task.Lifts = 5;
            try
            {
                SystemTime.SetDateTime(start);
                Assert.False(exam.CheckIsExamEnded());
                exam.Start();
                exam.Lifts = 4;
                SystemTime.SetDateTime(start.AddSeconds(29));
                // Four of five lifts at 29 seconds: the exam is still running.
                Assert.False(exam.CheckIsExamEnded());
                exam.Lifts = 5;
                Assert.True(exam.CheckIsExamEnded());
                exam.Lifts = 6;
                // Passing the target ends the exam just as reaching it does.
                Assert.True(exam.CheckIsExamEnded());

                exam.Lifts = 4;
                SystemTime.SetDateTime(start.AddSeconds(30));
                // At 30 seconds the exam ends on time with only four lifts, and the remaining time
                // is zero rather than negative.
                Assert.True(exam.CheckIsExamEnded());
                Assert.Equal(TimeSpan.Zero, exam.GetRestOfTime());
            }
            finally
            {
                SystemTime.ResetDateTime();
            }
        }
    }
}
