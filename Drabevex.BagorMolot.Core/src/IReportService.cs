/*
 * Contract for producing a report from a set of students; implementations are disposable.
 */
using System;
using System.Collections.Generic;
using Drabevex.BagorMolot.Domain;

namespace Drabevex.BagorMolot.Core
{
    public interface IReportService : IDisposable
    {
        void GenerateReport(IEnumerable<Student> students);
    }
}
