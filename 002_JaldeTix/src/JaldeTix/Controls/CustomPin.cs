/*
 * Map pin that adds string Name and Url properties to the standard pin.
 */
using Xamarin.Forms.Maps;

namespace JaldeTix.Controls
{
    public class CustomPin : Pin
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }
}
