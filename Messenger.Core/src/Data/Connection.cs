using Messenger.Core.Interfaces;
using Messenger.Models;
using SQLite;
using Xamarin.Forms;

namespace Messenger.Core.Data
{
    /// <summary>
    /// Holds one shared SQLite connection, opened on first use.
    /// </summary>
    public class Connection
    {
        private static SQLiteConnection _Database;

        public static SQLiteConnection Database
        {
            get
            {
                if (_Database == null)
                {
                    SetupDBConnection();
                }
                return _Database;
            }
        }

        /// <summary>
        /// Safe to repeat on an existing database, because SQLite-net's CreateTable only creates
        /// missing tables and adds missing columns.
        /// </summary>
        public static void SetupDBConnection()
        {
            _Database = DependencyService.Get<ISQLite>().GetConnection();
            _Database.CreateTable<SettingsModel>();
            _Database.CreateTable<LanguageModel>();
            _Database.CreateTable<AudioFileModel>();
        }

        /// <summary>
        /// Dropping first and then rerunning setup leaves the three tables present but empty, and
        /// it replaces the shared connection with a new one, closing the old.
        /// </summary>
        public static void ClearCache()
        {
            Database.DropTable<SettingsModel>();
            Database.DropTable<LanguageModel>();
            Database.DropTable<AudioFileModel>();
            Database.Close();
            SetupDBConnection();
        }
    }
}
