/*
 * Derives login state from values kept in Settings and announces each transition through
 * OnLoginChanged. GetLoginStatus is the single test of a session, and InitialLogin uses it to
 * replay either a login or a logout at startup, so listeners receive the stored state. LogIn and
 * LogOut write Settings before raising the event, so handlers that read Settings see the new
 * state.
 */
using System;

using Xamarin.Forms;
using JaldeTix.Interfaces;
using JaldeTix.Models.Enums;
using JaldeTix.Models.User;
using JaldeTix.Helpers;

namespace JaldeTix.Services
{
    public class LoginService : ILoginService
    {
        #region Constructor
        public LoginService()
        {
        }
        #endregion Constructor

        #region Events
        public event EventHandler<LoginChangedEventArgs> OnLoginChanged;
        #endregion Events

        /// <summary>
        /// True only for a session whose user type is User or Public; any other type, or no user,
        /// returns false.
        /// </summary>
        public bool CanShopping()
        {
            if (GetLoginStatus() == LoginStatus.InSession &&
                 (Settings.CurrentUser?.UserType == TypeOfUser.User 
                 ||
                 Settings.CurrentUser?.UserType == TypeOfUser.Public)
                )
            {
                return true;
            }
            return false;
        }

        public LoginStatus GetLoginStatus()
        {
            // A session needs the flag set and a user with both a non-empty name and a non-empty
            // number; a stored user missing either counts as logged out.
            if (Settings.IsLogginIn && Settings.CurrentUser != null && !string.IsNullOrEmpty(Settings.CurrentUser.Name)
                && !string.IsNullOrEmpty(Settings.CurrentUser.Number))
            {
                return LoginStatus.InSession;
            }
            return LoginStatus.LoggedOut;
        }

        public void InitialLogin()
        {
            LoginStatus loginStatus = GetLoginStatus();
            switch (loginStatus)
            {
                case LoginStatus.InSession:
                    LogIn(Settings.CurrentUser);
                    break;
                case LoginStatus.LoggedOut:
                    LogOut();
                    break;
            }
        }

        public void LogIn(User currentUser)
        {
            // Incomplete data clears the flag and reports IncompleteUserData without changing the
            // stored user.
            if (currentUser == null || string.IsNullOrEmpty(currentUser.Name) || string.IsNullOrEmpty(currentUser.Number))
            {
                Settings.IsLogginIn = false;
                OnLoginChanged?.Invoke(this, new LoginChangedEventArgs()
                {
                    CurrentLoginStatus = LoginStatus.IncompleteUserData
                });
                return;
            }
            if (!string.IsNullOrEmpty(currentUser.Name) && !string.IsNullOrEmpty(currentUser.Number))
            {
                Settings.CurrentUser = currentUser;
                Settings.IsLogginIn = true;
                OnLoginChanged?.Invoke(this, new LoginChangedEventArgs()
                {
                    CurrentLoginStatus = LoginStatus.InSession,
                    CurrentUser = currentUser
                });
            }
        }

        public void LogOut()
        {
            // Clears both the user and the flag; the raised event carries no user.
            Settings.CurrentUser = null;
            Settings.IsLogginIn = false;
            OnLoginChanged?.Invoke(this, new LoginChangedEventArgs()
            {
                CurrentLoginStatus = LoginStatus.LoggedOut
            });
        }
    }
}
