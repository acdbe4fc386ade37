/*
 * The implementation resolves T from the container into Current, then raises OnNavigated with it.
 */
using System;
using Shuriken;

namespace Drabevex.BagorMolot.UI.WPF.Infrastructure
{
    public interface INavigationService
    {
        event Action<ObservableObject> OnNavigated;

        ObservableObject Current { get; }

        void NavigateTo<T>() where T : ObservableObject;
    }
}
