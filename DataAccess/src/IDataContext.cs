/*
 * Declares the data access contract: a queryable student set plus generic add and update.
 */
namespace DataAccess
{
    using System.Linq;
    using Drabevex.BagorMolot.Domain;

    public interface IDataContext
    {
        IQueryable<Student> Students { get; }

        void Add<T>(T entity);

        void Update<T>(T entity);
    }
}
