/*
 * Returns a new SQLiteConnection to Messenger.db3 in the Personal folder on every call. Each
 * caller owns the connection it gets and must dispose it. The default flags create the file if it
 * is missing.
 */
using System;
using System.IO;
using Messenger.Core.Interfaces;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(Messenger.Droid.InterfaceImplementation.SQLiteImplementation))]

namespace Messenger.Droid.InterfaceImplementation
{
    /// <summary>
    /// The database file in the app's personal folder.
    /// </summary>
    public class SQLiteImplementation : ISQLite
    {
        public SQLiteConnection GetConnection()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Messenger.db3");
            return new SQLiteConnection(path);
        }
    }
}
