/*
 * Wraps the product model with change notification and derived display values. Setting Url1 or
 * Url2 to an absolute URL appends it to ImagesUrlList, and any change to that collection makes its
 * first entry the MainImageUrl, which starts as a placeholder name. The price text is parsed into
 * a number for display, and the unit decides the quantity step. ColumnNumber and RowNumber are
 * left out of JSON, and InternalId gets a new GUID for each instance unless a deserialized value
 * replaces it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using JaldeTix.Extensions;
using JaldeTix.Helpers;
using Newtonsoft.Json;

namespace JaldeTix.Infrastructure.Models
{
    public class MaxiProducto : JaldeTix.Models.Products.MaxiProducto, INotifyPropertyChanged
    {
        public string InternalId { get; set; } = Guid.NewGuid().ToString();

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged ([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
        }

        protected bool SetProperty<T> (ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals (storage, value)) {
                return false;
            }

            storage = value;
            OnPropertyChanged (propertyName);
            return true;
        }

        #endregion PropertyChanged

        string mainImageUrl = "noAvailableImage";

        public MaxiProducto() : base()
        {
            ImagesUrlList = new ObservableCollection<string> ();
            // Removing the handler before adding it keeps it attached only once.
            ImagesUrlList.CollectionChanged -= ImagesUrlList_CollectionChanged;
            ImagesUrlList.CollectionChanged += ImagesUrlList_CollectionChanged;
        }

        void ImagesUrlList_CollectionChanged (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only the collection created in the constructor is hooked, so a collection assigned
            // later through ImagesUrlList does not update MainImageUrl.
            UpdateMainImageUrl ();
        }

        ObservableCollection<string> imagesUrlList;
        public ObservableCollection<string> ImagesUrlList {
            get { return imagesUrlList; }
            set { SetProperty (ref imagesUrlList, value); }
        }

        public string FormattedDescription {
            get {
                return Descripcion?.ToCapitalizeEachWord ();
            }
        }

        double numberOfUnities;
        public double NumberOfUnities {
            get { return numberOfUnities; }
            set { SetProperty (ref numberOfUnities, value); }
        }

        public double Increment {
            get {
                // Kilogram units step by 0.5, compared case-insensitively. Any other unit, or a
                // missing unit, steps by 1.
                return Unidad != null ? Unidad.ToUpper () == "KG" ? 0.5 : 1 : 1;
            }
        }

        public string MainImageUrl {
            get {
                return mainImageUrl;
            }
            set {
                SetProperty (ref mainImageUrl, value);
            }
        }

        private void UpdateMainImageUrl ()
        {
            // An empty list leaves the current image, so the placeholder stays until a URL is
            // added, and removing every entry does not bring it back.
            if (ImagesUrlList != null && ImagesUrlList.Any()) {
                MainImageUrl = ImagesUrlList.FirstOrDefault ();
            }
        }

        public string FormattedPrice {
            get {
                // The "c" format uses the current culture's currency. For example, a price of 25.5
                // with unit "KG" shows as "$25.50 kg" under a culture that uses $.
                return $"{ NumericPrice.ToString("c")} {Unidad?.ToLower ()}";
            }
        }

        public double NumericPrice {
            get {
                // A null or unparseable Precio yields 0, because TryParse sets the output to 0
                // when it fails. Parsing follows the current culture.
                double.TryParse (Precio, out double price);

                return price;
            }
        }

        string url1;
        public override string Url1 {
            get {
                return url1;
            }
            set {
                url1 = value;
                // The value is always stored, but it becomes an image only when it is non-empty
                // and ValidateAbsoluteURLString returns non-null. Duplicates are skipped, so
                // identical Url1 and Url2 add a single entry.
                if (!string.IsNullOrEmpty (url1) && url1.ValidateAbsoluteURLString () != null) {
                    if (ImagesUrlList != null && !ImagesUrlList.Contains (url1)) {
                        ImagesUrlList.Add (url1);
                    }
                }
            }
        }

        string url2;
        public override string Url2 {
            get {
                return url2;
            }
            set {
                url2 = value;
                if (!string.IsNullOrEmpty (url2) && url2.ValidateAbsoluteURLString () != null) {
                    if (ImagesUrlList != null && !ImagesUrlList.Contains (url2)) {
                        ImagesUrlList.Add (url2);
                    }
                }
            }
        }

        /// <summary>
        /// Grid placement stays out of the serialized JSON, so items saved in the cart carry no
        /// layout.
        /// </summary>
        [JsonIgnore]
        public int ColumnNumber { get; set; }
        [JsonIgnore]
        public int RowNumber { get; set; }
    }
}
