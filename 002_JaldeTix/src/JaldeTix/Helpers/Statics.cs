/*
 * Holds one shared warning icon instance, drawn from a FontAwesome solid glyph in a fixed color.
 */
using Xamarin.Forms;

namespace JaldeTix.Helpers
{
    /// <summary>
    /// Statics.
    /// </summary>
    public static class Statics
    {
        public static FontImageSource warningIcon = new FontImageSource
        {
            FontFamily = "FontAwesomeSolid",
            Glyph = "\uf071",
            Color = Color.FromHex ("be1246")
        };
    }
}
