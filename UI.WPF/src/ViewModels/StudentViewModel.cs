using System;
using System.Threading.Tasks;
using Drabevex.BagorMolot.Core.Health;
using Drabevex.BagorMolot.Core.Temperature;
using Drabevex.BagorMolot.Core.Trainer;
using Drabevex.BagorMolot.Domain;
using NLog;
using Shuriken;

namespace Drabevex.BagorMolot.UI.WPF.ViewModels
{
    /// <summary>
    /// One station: the student, the exam and the station's own trainer, belt and thermometer.
    /// </summary>
    public class StudentViewModel : ObservableObject
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly ITrainerService trainerService;
        private readonly IHealthService healthService;
        private readonly ITemperatureService temperatureService;

        public Student Student { get; }

        [Observable]
        public int Id => Student.Id;

        [Observable]
        public string Name
        {
            get => Student.Name;
            set => Student.Name = value;
        }

        [Observable]
        public int LiftsTarget
        {
            get => Student.Exam.Task.Lifts;
            set => Student.Exam.Task.Lifts = value;
        }

        [Observable]
        public int Lifts => Student.Exam.Lifts;

        [Observable]
        public int RestOfTime => (int)Student.Exam.GetRestOfTime().TotalSeconds;

        [Observable]
        public int Pulse => Student.Exam.Pulse;

        [Observable]
        public float Temperature => Student.Exam.Temperature;

        [Observable]
        public bool IsExamStarted => Student.Exam.IsExamStarted;

        /// <summary>
        /// Each device starts on a thread of its own, off the UI thread and the thread pool, since a
        /// trainer's connect blocks for up to a second; so a missing device holds up nothing else.
        /// </summary>
        public StudentViewModel(Student student, ITrainerService trainerService, IHealthService healthService,
            ITemperatureService temperatureService) : base(false)
        {
            Student = student;
            this.trainerService = trainerService;
            this.healthService = healthService;
            this.temperatureService = temperatureService;

            StartDevice(() => trainerService.InitializeServiceAsync(student.DeviceInfo));
            StartDevice(() => healthService.InitializeServiceAsync(student.DeviceInfo));
            StartDevice(() => temperatureService.InitializeServiceAsync(student.DeviceInfo));
        }

        public void StartExam()
        {
            Student.Exam.Start();
            trainerService.Trainer.Reset();
            trainerService.HighlightStart();
        }

        public void StopExam()
        {
            Student.Exam.Stop();
            trainerService.HighLightEnd();
        }

        /// <summary>
        /// Copies the devices' readings into the exam and stops it once it has ended.
        /// </summary>
        public void Update()
        {
            var exam = Student.Exam;
            exam.Pulse = healthService.GetPulse();
            exam.Temperature = temperatureService.GetTemperature();

            if (exam.IsExamStarted)
            {
                exam.Lifts = trainerService.Trainer.Lifts;
                if (exam.CheckIsExamEnded())
                {
                    StopExam();
                }
            }
        }

        public void StopService()
        {
            trainerService.StopService();
        }

        private static void StartDevice(Func<Task> initialize)
        {
            Task.Factory.StartNew(initialize, TaskCreationOptions.LongRunning).Unwrap()
                .ContinueWith(task => Logger.Error(task.Exception, "Device service failed"),
                    TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
