/*
 * Wraps a PopupOption in an EventArgs so that a dialog's chosen answer can be passed along through
 * an event.
 */
using System;
namespace JaldeTix.Popups
{
    public class ConfirmDialogEventArgs : EventArgs
    {
        public PopupOption OptionAnwser;
        public ConfirmDialogEventArgs(PopupOption option)
        {
            OptionAnwser = option;
        }
    }
}
