/*
 * Exposes two process data sources for one virtual submodule. IoDataLocal is an IoDataModel built
 * once from the item in the constructor. IoData reads the item's own IoData on every access, so it
 * follows whatever the item currently holds.
 */
using RenveLix.Model;

namespace RenveLix.ViewModel.DockingManagerVMModules
{
    public class ProcessImageViewModel
    {
        private readonly VirtualSubmoduleItemModel _virtualSubmodule;

        public ProcessImageViewModel(VirtualSubmoduleItemModel virtualSubmoduleItem)
        {
            _virtualSubmodule = virtualSubmoduleItem;
            this.IoDataLocal = new IoDataModel(virtualSubmoduleItem);
        }

        /// <summary>
        /// 在线过程数据界面数据显示
        /// </summary>
        public IoDataModel IoDataLocal
        {
            get;
            private set;
        }
        /// <summary>
        /// 离线过程数据界面数据显示
        /// </summary>
        public IoDataModel IoData
        {
            get
            {
                return this._virtualSubmodule.IoData;
            }
        }
    }
}
