/*
 * Registers the in-memory data context with Autofac as one shared IDataContext for every resolve.
 */
namespace DataAccess
{
    using Autofac;

    public class DataAccessDependencyModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<MemoryDataContext>().As<IDataContext>().SingleInstance();
            base.Load(builder);
        }
    }
}
