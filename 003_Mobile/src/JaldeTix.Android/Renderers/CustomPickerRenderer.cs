/*
 * Picker renderer that gives the native Android picker field a transparent background and clears
 * the element's Title, so the control shows no underline and no title text.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace JaldeTix.Droid.Renderers
{
    public class CustomPickerRenderer : Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer
    {
        public CustomPickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            var element = base.Element;
            if (element != null)
            {
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(Xamarin.Forms.Color.Transparent.ToAndroid());
                // This writes to the shared Forms element, so shared code also sees the Picker's
                // Title as empty.
                base.Element.Title = "";

                Control.SetBackground(gd);
            }
        }
    }
}
