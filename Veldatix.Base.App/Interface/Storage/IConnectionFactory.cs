/*
 * Declares a call that returns a sqlite-net SQLiteConnection.
 */
using SQLite;

namespace Veldatix.Base.App.Interface.Storage
{
    public interface IConnectionFactory
    {
        SQLiteConnection GetNewConnection();
    }
}
