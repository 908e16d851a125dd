/*
 * Plain id and name pair; the book list passes both on when a book is chosen.
 */
namespace Messenger.Models
{
    public class LookupModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
