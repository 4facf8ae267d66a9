/*
 * A Xamarin.Forms map that exposes bindable properties for its pins, the selected pin, the current
 * position and a selection command. Setting CustomPins replaces the map's Pins and wires each
 * pin's MarkerClicked to Item_Clicked. A click then runs the command, stores the pin in
 * SelectedPinPosition, whose change handler recenters the map on it, and raises OnClickMapOrPin.
 * CurrentPosition changes also recenter the map, with a wider radius on the first change. Errors
 * while replacing pins or handling clicks are reported to App Center Crashes instead of being
 * thrown.
 */
using JaldeTix.Models;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace JaldeTix.Controls
{
    public class CustomMap : Map
    {
        /// <summary>
        /// Cleared by the first CurrentPosition change, so only that change uses the wide radius;
        /// nothing sets it back to true.
        /// </summary>
        private bool firstLoad { get; set; } = true;

        public CustomMap()
        {
        }

        /// <summary>
        /// Set map with the Pin sent.
        /// </summary>
        public static readonly BindableProperty SelectedPinPositionProperty = BindableProperty.Create(
        propertyName: "SelectedPinPosition",
        returnType: typeof(CustomPin),
      declaringType: typeof(CustomMap),
      defaultValue: null,
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            // Recenters on the new pin but keeps the current zoom by reusing VisibleRegion's
            // radius; a null pin leaves the map where it is.
            var control = bindable as CustomMap;
            if (control != null && control.SelectedPinPosition != null)
            {
                var position = control.SelectedPinPosition.Position;
                control.MoveToRegion(MapSpan.FromCenterAndRadius(position, control.VisibleRegion.Radius));
            }
        });

        public CustomPin SelectedPinPosition
        {
            get { return (CustomPin)GetValue(SelectedPinPositionProperty); }
            set { SetValue(SelectedPinPositionProperty, value); }
        }

        /// <summary>
        /// CurrentPosition from the Map
        /// </summary>
        public static readonly BindableProperty CurrentPositionProperty = BindableProperty.Create(
        propertyName: "CurrentPosition",
        returnType: typeof(Position),
      declaringType: typeof(CustomMap),
      defaultValue: new Position(),
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            CustomMap control = bindable as CustomMap;

            if (control == null) return;

            // Example: the first position update centers the map with a 15000 m radius and each
            // later one with 1000 m, so the map zooms in after the initial view.
            if (control.firstLoad)
            {
                control.firstLoad = false;
                control.MoveToRegion(MapSpan.FromCenterAndRadius(control.CurrentPosition, Distance.FromMeters(15000)));
            }
            else
            {
                control.MoveToRegion(MapSpan.FromCenterAndRadius(control.CurrentPosition, Distance.FromMeters(1000)));
            }
        });

        public Position CurrentPosition
        {
            get { return (Position)GetValue(CurrentPositionProperty); }
            set { SetValue(CurrentPositionProperty, value); }
        }

        /// <summary>
        /// Set a collection of CustomPin to the Map
        /// </summary>
        public static readonly BindableProperty CustomPinsProperty = BindableProperty.Create(
        propertyName: "CustomPins",
        returnType: typeof(IEnumerable<CustomPin>),
      declaringType: typeof(CustomMap),
      defaultValue: null,
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            CustomMap control = bindable as CustomMap;
            if (control == null) return;
            try
            {
                // Detaches the handler from the outgoing pins so that replaced pins no longer call
                // Item_Clicked on this map.
                if (control.Pins != null && control.Pins.Any())
                {
                    foreach (CustomPin item in control.Pins)
                        item.MarkerClicked -= control.Item_Clicked;
                }
                control.Pins.Clear();
                // Reads the new collection through the property. If it is null, the foreach
                // throws, the exception goes to TrackError and Pins stays empty.
                foreach (CustomPin item in control.CustomPins)
                {
                    // Removing the handler before adding it keeps at most one subscription per pin
                    // from this map, even when a pin is in the new collection again.
                    item.MarkerClicked -= control.Item_Clicked;
                    item.MarkerClicked += control.Item_Clicked;
                    control.Pins.Add(item);
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        });

        /// <summary>
        /// Event from when the pin is selected.
        /// </summary>
        public static readonly BindableProperty SelectedPinChangedCommandProperty = BindableProperty.Create(
        propertyName: "SelectedPinChangedCommand",
        returnType: typeof(ICommand),
      declaringType: typeof(CustomMap),
      defaultValue: null,
        defaultBindingMode: BindingMode.OneWay

        );

        /// <summary>
        /// Raised only from Item_Clicked, so its args from this class always have IsPinClicked set
        /// to true.
        /// </summary>
        public event EventHandler<ClickMapOrPinEventsArgs> OnClickMapOrPin;

        /// <summary>
        /// Handles every wired pin's MarkerClicked in three steps: it runs the command with the
        /// pin, then sets the selection, which recenters the map, then raises the event.
        /// </summary>
        private void Item_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (SelectedPinChangedCommand != null)
                {
                    SelectedPinChangedCommand.Execute(sender);
                }

                // If sender is not a CustomPin, this stores null and the map does not move.
                SelectedPinPosition = sender as CustomPin;

                if (OnClickMapOrPin != null)
                {
                    OnClickMapOrPin(this, new ClickMapOrPinEventsArgs(isPinClicked: true, pinClicked: sender as CustomPin));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public IEnumerable<CustomPin> CustomPins
        {
            get { return (IEnumerable<CustomPin>)GetValue(CustomPinsProperty); }
            set { SetValue(CustomPinsProperty, value); }
        }

        public ICommand SelectedPinChangedCommand
        {
            get { return (ICommand)GetValue(SelectedPinChangedCommandProperty); }
            set { SetValue(SelectedPinChangedCommandProperty, value); }
        }
    }


}
