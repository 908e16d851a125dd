/*
 * SQLite key-value row; the database assigns Id, so nothing in the schema keeps Key unique.
 */
using SQLite;

namespace Messenger.Models
{
    public class SettingsModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
