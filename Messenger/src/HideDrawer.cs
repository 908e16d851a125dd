/*
 * Holds one settable Show flag as a plain data object.
 */
namespace Messenger
{
    public class HideDrawer
    {
        public bool Show { get; set; }
    }
}
