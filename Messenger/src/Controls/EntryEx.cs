/*
 * Entry subclass that adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace Messenger.Controls
{
    public class EntryEx: Entry
    {
    }
}
