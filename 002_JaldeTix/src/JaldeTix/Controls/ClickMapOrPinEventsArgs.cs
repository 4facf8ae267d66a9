/*
 * Event data for a map or pin click, holding a flag for whether a pin was clicked and the pin
 * itself.
 */
using System;

namespace JaldeTix.Controls
{
    public class ClickMapOrPinEventsArgs : EventArgs
    {
        public Boolean IsPinClicked { get; set; }
        public CustomPin PinClicked { get; set; }

        public ClickMapOrPinEventsArgs(Boolean isPinClicked, CustomPin pinClicked)
        {
            this.IsPinClicked = isPinClicked;
            this.PinClicked = pinClicked;
        }
    }
}
