/*
 * Transaction contract for an external source: begin named, roll back, commit reporting success,
 * regenerate.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    public interface IExternalDataSource
    {
        void BeginTransaction(string name);

        void Rollback();

        bool Commit();

        void Regenerate();
    }
}
