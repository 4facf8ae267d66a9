using System;

namespace JaldeTix.Interfaces
{
    public class LoginChangedEventArgs : EventArgs
    {
        public LoginChangedEventArgs()
        {
        }
    }
}
