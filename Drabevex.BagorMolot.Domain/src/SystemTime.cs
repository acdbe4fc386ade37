/*
 * Process-wide replaceable clock: SetDateTime freezes Now at one value for every caller until
 * ResetDateTime restores the local wall clock.
 */
using System;

namespace Drabevex.BagorMolot.Domain
{
    public static class SystemTime
    {
        private static Func<DateTime> timeFunc = () => DateTime.Now;

        public static DateTime Now => timeFunc();
        public static void SetDateTime(DateTime dateTimeNow)
        {
            timeFunc = () => dateTimeNow;
        }
        public static void ResetDateTime()
        {
            timeFunc = () => DateTime.Now;
        }
    }
}
