/*
 * Main view model that exposes the navigation service's current view model as CurrentVm and
 * refreshes it on every navigation.
 */
using Shuriken;
using Drabevex.BagorMolot.UI.WPF.Infrastructure;
using Drabevex.BagorMolot.UI.WPF.ViewModels;

namespace Drabevex.BagorMolot.Bootstrapper
{
    public class MainWindowViewModel : ObservableObject
    {
        private readonly INavigationService navigationService;

        [Observable]
        public ObservableObject CurrentVm { get; set; }

        public MainWindowViewModel(INavigationService navigationService) : base(false)
        {
            this.navigationService = navigationService;
            // Subscribing before the first navigation makes the ClassViewModel set there reach
            // CurrentVm.
            navigationService.OnNavigated += NavigationServiceOnOnNavigated;
            navigationService.NavigateTo<ClassViewModel>();
        }

        private void NavigationServiceOnOnNavigated(ObservableObject observableObject)
        {
            // The event argument is ignored; the value is read back from
            // navigationService.Current.
            CurrentVm = navigationService.Current;
        }
    }
}
