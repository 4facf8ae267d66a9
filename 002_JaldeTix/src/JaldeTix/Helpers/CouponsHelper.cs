using JaldeTix.Models.Enums;
using JaldeTix.Models.User;

namespace JaldeTix.Helpers
{
    /// <summary>
    /// Picks the coupon key: padded number for clients, fixed segments for employees and guests.
    /// </summary>
    public static class CouponsHelper
    {
        /// <summary>
        /// Gets the user identifier.
        /// </summary>
        /// <returns>The user identifier.</returns>
        public static string GetUserIdOrSegmentForCoupons ()
        {
            var idOrSegment = string.Empty;

            if (Settings.CurrentUser?.UserType == TypeOfUser.Client || Settings.CurrentUser?.UserType == TypeOfUser.PrivilegeCard) {
                // A client with a null Number gets null here and so falls through to the guest
                // segment below.
                idOrSegment = FillUserIdWithThirteenDigits (Settings.CurrentUser?.Number);
            } else if (Settings.CurrentUser?.UserType == TypeOfUser.Employee || Settings.CurrentUser?.UserType == TypeOfUser.PrivilegeEmployee) {
                idOrSegment = "EMPLEADOS0000";
            }

            // Also covers no signed-in user, since every comparison above is false then.
            if (string.IsNullOrEmpty (idOrSegment)) {
                idOrSegment = "INVITADOS0000";
            }

            return idOrSegment;
        }

        /// <summary>
        /// Fills the user id with thirteen digits.
        /// </summary>
        /// <returns>The user identifier with thirteen digits.</returns>
        /// <param name="idClient">identifier client.</param>
        public static string FillUserIdWithThirteenDigits (string idClient)
        {
            // "12345" becomes "0000000012345"; longer ids are returned unchanged, never cut; null
            // stays null.
            return idClient?.PadLeft (13, '0');
        }
    }
}
