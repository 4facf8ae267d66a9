/*
 * Subclasses the Xamarin.Forms Entry without adding any members, so it behaves like a plain Entry.
 */
using Xamarin.Forms;

namespace JaldeTix.Controls
{
    public class BorderlessEntry : Entry
    {
        public BorderlessEntry()
        {

        }
    }
}
