/*
 * Expands the enclosing CardView when tapped, by walking three levels up the visual tree; any
 * exception from that walk or the expansion is reported to App Center Crashes and not rethrown.
 */
using JaldeTix.Views;
using Microsoft.AppCenter.Crashes;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Controls.Toolbar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToolbarExpandCardControl : ContentView
    {
        public ToolbarExpandCardControl()
        {
            InitializeComponent();
        }

        void expandAnimationTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // If the control sits fewer than three levels deep, or the third ancestor is not a
                // CardView, the pattern match fails and the tap does nothing.
                if (Parent?.Parent?.Parent is CardView card)
                {
                    card.ExpandCard();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
