/*
 * Contract for logging users in and out, with a login-change event and a shopping-permission
 * check.
 */
using System;

namespace JaldeTix.Interfaces
{
    public interface ILoginService
    {
        event EventHandler<LoginChangedEventArgs> OnLoginChanged;
        void LogIn(JaldeTix.Models.User.User user);
        void LogOut();
        void InitialLogin();
        bool CanShopping();
    }
}
