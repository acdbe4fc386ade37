using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DataAccess;
using Drabevex.BagorMolot.Core;
using Drabevex.BagorMolot.Core.Trainer;
using Drabevex.BagorMolot.Domain;
using Shuriken;

namespace Drabevex.BagorMolot.UI.WPF.ViewModels
{
    /// <summary>
    /// The class screen: one station per student, served to the phone app and updated every 100 ms
    /// until disposed.
    /// </summary>
    public class ClassViewModel : ObservableObject, IDisposable
    {
        private readonly IReportService reportService;
        private readonly List<Student> students;
        private readonly CancellationTokenSource cancellation;

        public List<StudentViewModel> Students { get; }

        public ClassViewModel(IDataContext dataContext, IMobileService mobileService, IReportService reportService,
            Func<Student, StudentViewModel> createStation) : base(false)
        {
            this.reportService = reportService;
            students = dataContext.Students.ToList();
            Students = students.Select(createStation).ToList();

            mobileService.Students = students;
            mobileService.RunServer();

            cancellation = new CancellationTokenSource();
            UpdateAsync(cancellation.Token);
        }

        public void Report()
        {
            reportService.GenerateReport(students);
        }

        public void Dispose()
        {
            cancellation.Cancel();
            cancellation.Dispose();
            foreach (var station in Students)
            {
                station.StopService();
            }
        }

        /// <summary>
        /// Runs on the calling thread's context, so the stations are updated on the UI thread when
        /// the screen is built there.
        /// </summary>
        private async void UpdateAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                foreach (var station in Students)
                {
                    station.Update();
                }

                await Task.Delay(100);
            }
        }
    }
}
