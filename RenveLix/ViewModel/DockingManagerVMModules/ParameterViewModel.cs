/*
 * Gives the parameter view the virtual submodule item that CommBoardViewModel passes in, exposed
 * as VirtualSubItem. The private setter means nothing outside this class can replace the
 * reference.
 */
using RenveLix.Model;
using GalaSoft.MvvmLight;

namespace RenveLix.ViewModel.DockingManagerVMModules
{
    public class ParameterViewModel : ViewModelBase
    {
        #region field

        private VirtualSubmoduleItemModel _virtualSubmoduleItem;

        #endregion

        public ParameterViewModel(VirtualSubmoduleItemModel item)
        {
            _virtualSubmoduleItem = item;
        }

        #region Property

        public VirtualSubmoduleItemModel VirtualSubItem
        {
            get
            {
                return this._virtualSubmoduleItem;
            }
            private set
            {
                this._virtualSubmoduleItem = value;
            }
        }

        #endregion
    }
}
