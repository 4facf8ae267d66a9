/*
 * Adds change notification to the home item model by overriding its two image properties with
 * backing fields. SetProperty compares the old and new values with Equals and raises
 * PropertyChanged only when they differ, passing the caller's property name through
 * CallerMemberName.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JaldeTix.Infrastructure.Models
{
    public class HomeItem : JaldeTix.Models.Home.HomeItem, INotifyPropertyChanged
    {
        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged ([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
        }

        protected bool SetProperty<T> (ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Returning false for an equal value lets callers skip follow-up work, and bindings
            // are not refreshed needlessly.
            if (Equals (storage, value)) {
                return false;
            }

            storage = value;
            OnPropertyChanged (propertyName);
            return true;
        }

        #endregion PropertyChanged

        string imageUrl;
        public override string ImageUrl { 
            get { return imageUrl; }
            set { SetProperty (ref imageUrl, value); }
        }

        string defaultImage;
        public override string DefaultImage { 
            get { return defaultImage; }
            set { SetProperty (ref defaultImage, value); }
        }
    }
}
