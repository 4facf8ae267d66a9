/*
 * Supplies fixed option lists for forms, plus a store list that is fetched from the stores service
 * and cached in a static field. GetAllStores and GetStoresByStateName both fill that cache on
 * first use, and later calls reuse it while it holds any entries. State lookups compare names
 * after stripping accents and lowercasing, using the RemoveAccents extension defined here.
 * BaseItem pairs an Id with a display name for the catalogs, and StoreItem keeps a store's state
 * and branch name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaldeTix.Interfaces;
using JaldeTix.Models.Stores;
using Xamarin.Forms;

namespace JaldeTix.Helpers
{
    public static class CatalogsHelper
    {
        /// <summary>
        /// Resolved from the Xamarin.Forms DependencyService on the first store load, then reused
        /// by both store methods.
        /// </summary>
        static IStoresService storesService;

        public static List<BaseItem> GetTypesOfBusiness ()
        {
            // Each call builds a new list, so callers may change it without affecting other
            // callers.
            return new List<BaseItem> {
                new BaseItem { Name = "Cocina Económica", Id = 1 },
                new BaseItem { Name = "Comedores Industriales", Id = 2 },
                new BaseItem { Name = "Comercializadores", Id = 3 },
                new BaseItem { Name = "Carnicería", Id = 4 },
                new BaseItem { Name = "Empacadora", Id = 5 },
                new BaseItem { Name = "Food Service", Id = 6 },
                new BaseItem { Name = "Restaurante", Id = 7 },
                new BaseItem { Name = "Conveniencia", Id = 8 },
                new BaseItem { Name = "Taquería / Tortería / Lonchería", Id = 9 }
            };
        }

        public static List<BaseItem> GetTypesConsumibleKGs ()
        {
            return new List<BaseItem> {
                new BaseItem { Name = "Menor a 30 KG", Id = 1 },
                new BaseItem { Name = "30 KG a 149 KG", Id = 2 },
                new BaseItem { Name = "150 KG a 299 KG", Id = 3 },
                new BaseItem { Name = "300 KG a 499 KG", Id = 4 },
                new BaseItem { Name = "500 KG a 1000 KG", Id = 5 },
                new BaseItem { Name = "Mayor a 1000 KG", Id = 6 }
            };
        }

        public static List<BaseItem> GetTypesOfProducts ()
        {
            return new List<BaseItem> {
                new BaseItem { Name = "Cerdo", Id = 1 },
                new BaseItem { Name = "Res", Id = 2 },
                new BaseItem { Name = "Pollo", Id = 3 }
            };
        }

        public static List<BaseItem> GetTypeOfFrecuencies ()
        {
            // Ids do not follow list order: the first entry, "Diario", has Id 8, so selections
            // must be matched by Id, not by index.
            return new List<BaseItem>
            {
                new BaseItem {Name = "Diario", Id = 8},
                new BaseItem {Name = "1 vez por semana", Id = 1},
                new BaseItem {Name = "2 vez por semana", Id = 2},
                new BaseItem {Name = "3 vez por semana", Id = 3},
                new BaseItem {Name = "4 vez por semana", Id = 4},
                new BaseItem {Name = "Más de 4 veces por semana", Id = 5},
                new BaseItem {Name = "1 vez por quincena", Id = 6},
                new BaseItem {Name = "1 vez por mes", Id = 7}
            };
        }

        public static List<BaseItem> GetTypeOfYesNoQuestionItems ()
        {
            return new List<BaseItem> {
                new BaseItem { Name = "Si", Id = 1 },
                new BaseItem { Name = "No", Id = 2 }
            };
        }

        public static List<BaseItem> GetTypesOfSchedules ()
        {
            // "Día completo" has Id 3 but is listed after Id 4, so position and Id differ here
            // too.
            return new List<BaseItem> {
                new BaseItem { Name = "Matutino", Id = 1 },
                new BaseItem { Name = "Vespertino", Id = 2 },
                new BaseItem { Name = "Nocturno", Id = 4 },
                new BaseItem { Name = "Día completo", Id = 3 }
            };
        }

        public static List<BaseItem> GetTypesOfStablishments ()
        {
            return new List<BaseItem> {
                new BaseItem { Name = "Fijo", Id = 1 },
                new BaseItem { Name = "Móvil", Id = 2 }
            };
        }

        public static List<string> GetZoneList ()
        {
            var zones = new List<string> {
                "CAMPECHE",
                "CDMX",
                "CHIAPAS",
                "IRAPUATO",
                "PUEBLA",
                "QUERÉTARO",
                "QUINTANA ROO",
                "TABASCO",
                "TLAXCALA",
                "VERACRUZ",
                "YUCATAN",
                "OAXACA"
            };

            // Sorted with the default culture-aware string comparison, so the written order does
            // not matter; for example, OAXACA moves between IRAPUATO and PUEBLA.
            return zones.OrderBy(a => a).ToList();
        }

        public static List<CodigosPostales> ValidZipCodes { get; set; }

        /// <summary>
        /// Store cache shared by both store methods. Null or empty means it must be loaded from the
        /// service.
        /// </summary>
        static List<StoreItem> allStores { get; set; }

        /// <summary>
        /// Gets all stores.
        /// </summary>
        /// <returns>The all stores.</returns>
        public async static Task<IEnumerable<StoreItem>> GetAllStores ()
        {
            try {
                // An empty cached list counts as not loaded, so an empty service response is
                // fetched again on every call.
                if (allStores != null && allStores.Any()) {
                    return allStores;
                }

                storesService = storesService ?? DependencyService.Get<IStoresService> ();

                // Projects each service store to a StoreItem, keeping only State and Branchname,
                // which becomes StoreName.
                allStores = new List<StoreItem> ((await storesService.GetStoresAsync ()).Select (store => new StoreItem { State = store.State, StoreName = store.Branchname }));
                return allStores;
            }
            catch (System.Exception ex) {
                // Any failure in resolving the service or fetching stores is reported to App
                // Center Crashes and swallowed, so the caller gets null instead of an exception.
                Microsoft.AppCenter.Crashes.Crashes.TrackError (ex);
            }

            return null;
        }

        /// <summary>
        /// Gets the stores by name of state.
        /// </summary>
        /// <returns>The stores by state name.</returns>
        /// <param name="StateName">State name.</param>
        public async static Task<IEnumerable<StoreItem>> GetStoresByStateName (string StateName)
        {
            // A null or empty state name returns null rather than an empty list.
            if (string.IsNullOrEmpty (StateName)) {
                return null;
            }

            // Same cache fill as GetAllStores, but without a try/catch, so service exceptions
            // reach the caller here.
            if (allStores == null || (allStores != null && !allStores.Any ())) {
                storesService = storesService ?? DependencyService.Get<IStoresService> ();

                allStores = new List<StoreItem> ((await storesService.GetStoresAsync ()).Select (store => new StoreItem { State = store.State, StoreName = store.Branchname }));
            }

            // If the cache is still null or empty after the fetch, that is reported as null.
            if (allStores == null || (allStores != null && !allStores.Any ()))
                return null;

            // Both sides are accent-stripped and lowercased, so "QUERÉTARO" from GetZoneList
            // matches a stored state "Querétaro". A store with a null State would throw inside the
            // filter.
            return allStores.Where (a => a.State.RemoveAccents().ToLower () == StateName.RemoveAccents().ToLower ()).ToList ();
        }

        /// <summary>
        /// Removes the accents.
        /// </summary>
        /// <returns>The accents.</returns>
        /// <param name="text">Text.</param>
        public static string RemoveAccents (this string text)
        {
            var sb = new System.Text.StringBuilder ();
            // FormD normalization splits "é" into "e" plus a combining accent, and dropping
            // NonSpacingMark characters leaves "e". "ñ" loses its tilde the same way. A null text
            // throws.
            foreach (char c in text.Normalize (System.Text.NormalizationForm.FormD)) {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory (c) != System.Globalization.UnicodeCategory.NonSpacingMark) {
                    sb.Append (c);
                }
            }

            return sb.ToString ();
        }
    }

    /// <summary>
    /// Id and display name of one catalog option. Forms identify the choice by Id.
    /// </summary>
    public class BaseItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Trimmed store record used for state filtering.
    /// </summary>
    public class StoreItem
    {
        public string State { get; set; }
        public string StoreName { get; set; }
    }
}
