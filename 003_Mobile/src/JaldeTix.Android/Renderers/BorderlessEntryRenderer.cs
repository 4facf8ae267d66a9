/*
 * Registers a renderer for BorderlessEntry that gives the native Android text field a transparent
 * GradientDrawable background, which removes the default underline so only the text shows.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(JaldeTix.Controls.BorderlessEntry), typeof(JaldeTix.Droid.Renderers.BorderlessEntryRenderer))]

namespace JaldeTix.Droid.Renderers
{
    public class BorderlessEntryRenderer : EntryRenderer
    {
        public BorderlessEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // A null OldElement means this is the first attach, so the background is set once and
            // not again on later element swaps.
            if (e.OldElement == null)
            {
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(Xamarin.Forms.Color.Transparent.ToAndroid());                
                Control.SetBackground(gd);
            }
        }
    }
}
