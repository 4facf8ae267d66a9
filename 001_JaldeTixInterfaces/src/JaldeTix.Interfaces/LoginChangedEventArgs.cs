/*
 * Event data for login changes, carrying a settable login status and user, both left at their
 * defaults by the constructor.
 */
using System;
using JaldeTix.Models.Enums;
using JaldeTix.Models.User;

namespace JaldeTix.Interfaces
{
    public class LoginChangedEventArgs : EventArgs
    {
        public LoginChangedEventArgs()
        {
        }

        public LoginStatus CurrentLoginStatus { get; set; }

        public User CurrentUser { get; set; }
    }
}
