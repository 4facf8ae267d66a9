/*
 * Adds nothing to the inherited maxi tips details view model; all behavior is inherited.
 */
using JaldeTix.Infrastructure.ViewModels;

namespace JaldeTix.ViewModels
{
    public class MaxiTipsDetailsViewModel : Infrastructure.ViewModels.MaxiTipsDetailsViewModel
    {
        #region Constructor

        public MaxiTipsDetailsViewModel()
        {

        }

        #endregion
    }
}
