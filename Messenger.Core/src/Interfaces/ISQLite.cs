/*
 * Platform hook returning the SQLiteConnection that Connection uses for its tables.
 */
using SQLite;

namespace Messenger.Core.Interfaces
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
