using System;
using Autofac;
using Shuriken;

namespace Drabevex.BagorMolot.UI.WPF.Infrastructure
{
    /// <summary>
    /// Resolves each screen's view model from the container, which owns and disposes it.
    /// </summary>
    internal class NavigationService : INavigationService
    {
        private readonly ILifetimeScope scope;

        public event Action<ObservableObject> OnNavigated;

        public ObservableObject Current { get; private set; }

        public NavigationService(ILifetimeScope scope)
        {
            this.scope = scope;
        }

        public void NavigateTo<T>() where T : ObservableObject
        {
            Current = scope.Resolve<T>();
            OnNavigated?.Invoke(Current);
        }
    }
}
