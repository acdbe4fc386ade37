/*
 * Starts the application. It shows the main window, then blocks until a TCP check against the
 * configured network endpoint succeeds. Only after that does it build the Autofac container and
 * resolve the main view model into the window's DataContext. Unhandled dispatcher exceptions are
 * logged and swallowed, and the container is disposed on exit.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using DataAccess;
using NLog;
using Shuriken.Monitoring;
using Drabevex.BagorMolot.Core;
using Drabevex.BagorMolot.Core.Utils;
using Drabevex.BagorMolot.Domain.Configs;
using Drabevex.BagorMolot.UI.WPF.Infrastructure;

namespace Drabevex.BagorMolot.Bootstrapper
{
    public partial class App : Application
    {
        private IContainer container;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public App()
        {
            DispatcherUnhandledException += ApplicationOnDispatcherUnhandledException;
        }

        private void BuildContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<UiDependencyModule>();
            builder.RegisterModule<CoreDependencyModule>();
            builder.RegisterModule<DataAccessDependencyModule>();
            builder.RegisterType<MainWindowViewModel>();

            // The monitor scope wraps the application Dispatcher in a WpfNotificationContext;
            // AutoActivate makes Build create the registration at once rather than on first
            // request.
            builder.RegisterInstance(new ApplicationMonitorScope(new WpfNotificationContext(Dispatcher)))
                .As<ApplicationMonitorScope>()
                .AutoActivate();


            container = builder.Build();
        }

        private void CheckNetwork()
        {
            var errorMessage = new ErrorMessageWindow("Программа не работает",
                "Нет подключения к сети, необходимо включить Wi-Fi роутер.",
                "Перезапустить программу");

            // ShowDialog blocks until the button hides the dialog, and then the endpoint is tested
            // again; the same window is reused for every retry, and startup stays here for as long
            // as the check fails.
            while (!TcpHelper.CheckNetwork(NetworkConfig.GetInstance().IP, NetworkConfig.GetInstance().Port))
            {
                errorMessage.ShowDialog();
            }

            errorMessage.Close();
        }

        private void ApplicationOnDispatcherUnhandledException(object sender,
            DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Fatal(e.Exception, "Application unhandled exception");
            // Marking the exception handled keeps the dispatcher running instead of letting the
            // process terminate.
            e.Handled = true;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            Current.MainWindow = new MainWindow();
            MainWindow.Show();

            // The check runs after the window is shown, so the dialog appears over it, and before
            // the container is built, so nothing is resolved until the endpoint answers; assigning
            // DataContext last is what starts the window's idle tracking.
            CheckNetwork();
            BuildContainer();
            MainWindow.DataContext = container.Resolve<MainWindowViewModel>();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            container?.Dispose();
            base.OnExit(e);
        }
    }
}
