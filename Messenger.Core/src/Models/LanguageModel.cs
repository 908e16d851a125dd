/*
 * SQLite row for a language, keyed by Id, with its code and display name.
 */
using SQLite;

namespace Messenger.Models
{
    public class LanguageModel
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
