using System;

namespace JaldeTix.Interfaces
{
    public interface ILoginService
    {
        event EventHandler<LoginChangedEventArgs> OnLoginChanged;
        void LogOut();
        void InitialLogin();
        bool CanShopping();
    }
}
