/*
 * Registers the UI types with Autofac: one navigation service shared by all, and screen view
 * models built anew on each resolve, with ClassViewModel's stations made through Autofac's
 * generated Func<Student, StudentViewModel> factory.
 */
using Autofac;
using Drabevex.BagorMolot.UI.WPF.ViewModels;

namespace Drabevex.BagorMolot.UI.WPF.Infrastructure
{
    public class UiDependencyModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            builder.RegisterType<ClassViewModel>();
            builder.RegisterType<StudentViewModel>();
            base.Load(builder);
        }
    }
}
