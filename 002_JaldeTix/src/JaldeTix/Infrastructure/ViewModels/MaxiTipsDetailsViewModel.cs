/*
 * Holds the single MaxiTip shown on a details screen, assigned from outside.
 */
using JaldeTix.Models.MaxiTips;

namespace JaldeTix.Infrastructure.ViewModels
{
    public class MaxiTipsDetailsViewModel : BaseViewModel
    {
        MaxiTip _currentMaxiTip;
        public MaxiTip CurrentMaxiTip
        {
            get => _currentMaxiTip;
            set => SetProperty(ref _currentMaxiTip, value);
        }
    }
}
