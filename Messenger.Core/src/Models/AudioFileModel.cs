/*
 * SQLite row for one audio track of a language, with its book and chapter placement and the place
 * where it is stored on the device.
 */
using SQLite;

namespace Messenger.Models
{
    public class AudioFileModel
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string LanguageId { get; set; }
        public AudioTypeEnum AudioType { get; set; }
        public string TrackName { get; set; }
        public string TrackUrl { get; set; }
        public string MediaId { get; set; }
        public string DamId { get; set; }
        public string BookId { get; set; }
        public string BookName { get; set; }
        public string ChapterId { get; set; }
        public int BookNumber { get; set; }
        /// <summary>
        /// The message list treats any non-null value as meaning the file is stored on the device.
        /// </summary>
        public string LocalStorageLocation { get; set; }
    }
}
