/*
 * Registers the core services with Autofac so that consumers resolve them through their
 * interfaces. The report and mobile services are shared single instances, the others get a new
 * instance per resolve, and the trainer data provider is left for its user to dispose.
 */
using Autofac;
using Drabevex.BagorMolot.Core.Health;
using Drabevex.BagorMolot.Core.Temperature;
using Drabevex.BagorMolot.Core.Trainer;

namespace Drabevex.BagorMolot.Core
{
    public class CoreDependencyModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // One shared HtmlReportService means its constructor, and with it Cef.Initialize, runs
            // once per container.
            builder.RegisterType<HtmlReportService>().As<IReportService>().SingleInstance();
            builder.RegisterType<HealthService>().As<IHealthService>();
            builder.RegisterType<TemperatureService>().As<ITemperatureService>();
            builder.RegisterType<TrainerService>().As<ITrainerService>();
            builder.RegisterType<MobileService>().As<IMobileService>().SingleInstance();
            // ExternallyOwned keeps Autofac from disposing the provider;
            // TrainerService.StopService disposes the one injected into it.
            builder.RegisterType<TcpTrainerDataProvider>().As<ITrainerDataProvider>().ExternallyOwned();
            base.Load(builder);
        }
    }
}
