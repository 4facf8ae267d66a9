/*
 * Persists app state in Xamarin.Essentials Preferences, one key per property named with nameof, so
 * renaming a property leaves its stored value behind under the old key. Simple values are stored
 * directly. Objects are stored as Newtonsoft JSON and deserialized fresh on every get, so changing
 * a returned object has no effect until it is assigned back. The shopping cart expires when the
 * calendar day changes, tracked through a stored timestamp, and every cart assignment broadcasts
 * the new item count through MessagingCenter. The barcode format is derived from the stored user's
 * type rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldeTix.Infrastructure.Models;
using JaldeTix.Models.Enums;
using JaldeTix.Models.Home;
using JaldeTix.Models.User;
using JaldeTix.Payloads;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing;

namespace JaldeTix.Helpers
{
    public static class Settings
    {
        public static bool IsEnabledShopping {
            get {
                return Preferences.Get(nameof(IsEnabledShopping), false);
            }
            set {
                Preferences.Set(nameof(IsEnabledShopping), value);
            }
        }

        public static string CurrentZone
        {
            get
            {
                return Preferences.Get(nameof(CurrentZone), null);
            }
            set
            {
                Preferences.Set(nameof(CurrentZone), value);
            }
        }

        public static string CurrentZipCode
        {
            get
            {
                return Preferences.Get(nameof(CurrentZipCode), null);
            }
            set
            {
                Preferences.Set(nameof(CurrentZipCode), value);
            }
        }

        public static bool IsAvailableShoppingCart {
            get {
                return Preferences.Get(nameof(IsAvailableShoppingCart), false);
            }
            set {
                Preferences.Set(nameof(IsAvailableShoppingCart), value);
            }
        }

        public static bool IsLogginIn {
            get {
                return Preferences.Get(nameof(IsLogginIn), false);
            }
            set {
                Preferences.Set(nameof(IsLogginIn), value);
            }
        }

        public static double CurrentScreenBirghtness {
            get {
                // Defaults to 0.5 until a value has been saved.
                return Preferences.Get(nameof(CurrentScreenBirghtness), 0.5);
            }
            set {
                Preferences.Set(nameof(CurrentScreenBirghtness), value);
            }
        }

        public static string GuestsAdditionals {
            get {
                return Preferences.Get (nameof (GuestsAdditionals), null);
            }
            set {
                Preferences.Set (nameof (GuestsAdditionals), value);
            }
        }

        /// <summary>
        /// Plain in-memory property, not persisted, so it is true again at every app start; the
        /// promotions flag below behaves the same way.
        /// </summary>
        public static bool IsNeedsReloadProducts { get; set; } = true;

        public static bool IsNeedsReloadPromotions { get; set; } = true;

        public static bool IsNeedReloadCards {
            get {
                return Preferences.Get (nameof (IsNeedReloadCards), false);
            }
            set {
                Preferences.Set (nameof (IsNeedReloadCards), value);
            }
        }

        public static string CurrentBarCodeNumber {
            get {
                // Defaults to an empty string, not null.
                return Preferences.Get (nameof (CurrentBarCodeNumber), "");
            }
            set {
                Preferences.Set (nameof (CurrentBarCodeNumber), value);
            }
        }

        public static BarcodeFormat CurrentBarCodeType {
            get {
                // Clients and privilege-card holders get EAN-13, while every other user type, and
                // no user at all, gets Code 39. Each read deserializes the stored user again.
                return CurrentUser?.UserType == TypeOfUser.Client || CurrentUser?.UserType == TypeOfUser.PrivilegeCard ?
                    BarcodeFormat.EAN_13 :
                    BarcodeFormat.CODE_39;
            }
        }

        public static List<MaxiProducto> CurrentShoppingCar {
            get {
                // A read on a different calendar day than the stored start clears the cart, resets
                // the start to now and returns null. Only year, month and day are compared, so a
                // cart started at 23:59 expires at 00:00.
                if (LastShoppingCartInitialize.Year != DateTime.Now.Year || 
                    LastShoppingCartInitialize.Month != DateTime.Now.Month || 
                    LastShoppingCartInitialize.Day != DateTime.Now.Day)
                {
                    Preferences.Set(nameof(CurrentShoppingCar), null);
                    LastShoppingCartInitialize = DateTime.Now;
                    return null;
                }

                // Returns a newly deserialized list each time. A stored "[]" yields an empty list,
                // not null.
                var jsonData = Preferences.Get (nameof (CurrentShoppingCar), "");

                if (!string.IsNullOrEmpty (jsonData)) {
                    return JsonConvert.DeserializeObject<List<MaxiProducto>> (jsonData);
                }

                return null;
            }
            set {
                // A null cart serializes to the text "null", which the getter turns back into
                // null.
                var jsonData = JsonConvert.SerializeObject (value);

                var currenShoppingCartJson = Preferences.Get (nameof (CurrentShoppingCar), null);

                // The day timer starts only when no cart JSON was stored before, so replacing an
                // existing cart keeps its original start day.
                if (string.IsNullOrEmpty (currenShoppingCartJson) && currenShoppingCartJson != "[]" && !string.IsNullOrEmpty(jsonData)) {
                    LastShoppingCartInitialize = DateTime.Now;
                }

                Preferences.Set (nameof (CurrentShoppingCar), jsonData);

                // Reads the cart back through the getter, which re-parses the JSON and may apply
                // the day check, then sends its count, or 0 for null, under the
                // "CartUpdatePayload" message.
                if (CurrentShoppingCar != null) {
                    MessagingCenter.Send (new CartUpdatePayload (CurrentShoppingCar.Count ()), "CartUpdatePayload");
                } else {
                    MessagingCenter.Send (new CartUpdatePayload (0), "CartUpdatePayload");
                }
            }
        }
        static DateTime LastShoppingCartInitialize {
            get {
                // If no timestamp is stored, the value is now, so a missing timestamp never
                // expires the cart on its first read.
                return Preferences.Get(nameof(LastShoppingCartInitialize), DateTime.Now);
            }
            set {
                Preferences.Set(nameof(LastShoppingCartInitialize), value);
            }
        }
        public static User CurrentUser {
            get {
                var userInfoJson = Preferences.Get (nameof (CurrentUser), null);

                if (string.IsNullOrEmpty (userInfoJson)) {
                    return null;
                }
                return JsonConvert.DeserializeObject<User> (userInfoJson);
            }
            set {
                // A name containing "|" is cut to the part before the first "|" ("A|B" becomes
                // "A"). This also changes the passed object itself, not only the saved copy.
                var name = value?.Name;
                if (!string.IsNullOrEmpty(name) && name.Contains('|'))
                {
                    value.Name = name?.Split('|')?.FirstOrDefault();
                }

                // A null user serializes to "null", and the getter returns null for it.
                var userInfo = JsonConvert.SerializeObject(value);
                Preferences.Set(nameof(CurrentUser), userInfo);
            }
        }

        public static UserDataTax DataTaxOfLastPurchase {
            get {
                var userDataTaxJson = Preferences.Get (nameof (DataTaxOfLastPurchase), "");

                if (string.IsNullOrEmpty (userDataTaxJson)) {
                    return null;
                }
                return JsonConvert.DeserializeObject<UserDataTax> (userDataTaxJson);
            }
            set {
                // Storing null is then overwritten by the JSON text "null", which the getter also
                // turns back into null.
                if (value == null) {
                    Preferences.Set (nameof (DataTaxOfLastPurchase), null);
                }
                var userDataTaxJson = JsonConvert.SerializeObject (value);
                Preferences.Set (nameof (DataTaxOfLastPurchase), userDataTaxJson);
            }
        }

        public static IEnumerable<HomeItemImage> LastHomeItems {
            get {
                // An empty or missing value returns null; otherwise the stored JSON is parsed into
                // a new sequence on each read.
                var homeItems = Preferences.Get (nameof (LastHomeItems), "");

                if (string.IsNullOrEmpty (homeItems)) {
                    return null;
                }
                return JsonConvert.DeserializeObject<IEnumerable<HomeItemImage>> (homeItems);
            }
            set {
                if (value == null) {
                    Preferences.Set (nameof (LastHomeItems), null);
                }
                var homeItems = JsonConvert.SerializeObject (value);
                Preferences.Set (nameof (LastHomeItems), homeItems);
            }
        }

        public static UserAddress AddressOfLastPurchase
        {
            get
            {
                // Kept under its own key, separate from the tax data, despite the variable name.
                var userDataTaxJson = Preferences.Get(nameof(AddressOfLastPurchase), "");

                if (string.IsNullOrEmpty(userDataTaxJson))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<UserAddress>(userDataTaxJson);
            }
            set
            {
                if (value == null)
                {
                    Preferences.Set(nameof(AddressOfLastPurchase), null);
                }
                var userDataTaxJson = JsonConvert.SerializeObject(value);
                Preferences.Set(nameof(AddressOfLastPurchase), userDataTaxJson);
            }
        }
    }

    /// <summary>
    /// Contact and delivery details saved as JSON through AddressOfLastPurchase.
    /// </summary>
    public class UserAddress
    {
        public string Phone { get; set; }
        public string Name { get; set; }
        public string Street { get; set; }
        public string HomeNumber { get; set; }
        public string Neighborhood { get; set; }
        public string Email { get; set; }
        public string AddressReference { get; set; }
    }
}
