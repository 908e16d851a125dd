/*
 * Supplies the current CultureInfo from the platform.
 */
using System.Globalization;

namespace Messenger.Core.Interfaces
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
    }
}
