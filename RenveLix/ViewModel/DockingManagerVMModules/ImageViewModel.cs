/*
 * Holds what the board's image panel shows. CommBoardViewModel fills AIoInfo from its model in its
 * constructor, sets OnlineModuleInfo on a successful connect, clears it on disconnect, and mirrors
 * its own IsOnline here. Assigning CommBoardViewModel subscribes to that node's PropertyChanged,
 * so NodeName changes copy the board's DisplayName into OnlineInfo.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight;
using System.Collections.Generic;

namespace RenveLix.ViewModel.DockingManagerVMModules
{
    public class ImageViewModel : ViewModelBase
    {
        private bool _isOnline;
        private CommBoardViewModel _commBoardViewModel;
        private AIoModuleInfo _aIoModuleInfo;
        private OnlineModuleInfo _onlineModuleInfo;
        private AIoModuleInfo _onlineInfo;

        public ImageViewModel()
        {
            _aIoModuleInfo = new AIoModuleInfo();
            _onlineInfo = new AIoModuleInfo();
            ImageVmItems = new List<ImageVMItem>();
        }

        public CommBoardViewModel CommBoardViewModel
        {
            get
            {
                return _commBoardViewModel;
            }
            // Each assignment adds another handler to the node that is assigned.
            // CommBoardViewModel assigns itself once, in its constructor.
            set
            {

                _commBoardViewModel = value;
                _commBoardViewModel.PropertyChanged += _commBoardViewModel_PropertyChanged;

            }
        }

        private void _commBoardViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // NodeName is raised on renames, on interface or address changes and on online
                // state changes, so OnlineInfo.ModuleName follows the board's current DisplayName.
                // AIoInfo.ModuleName is not touched here.
                case nameof(this.CommBoardViewModel.NodeName):
                    this.OnlineInfo.ModuleName = this.CommBoardViewModel.CommBoard.DisplayName;
                    break;
                default:
                    break;
            }
        }

        public bool IsOnline
        {
            get { return _isOnline; }
            set
            {
                _isOnline = value;
                RaisePropertyChanged(() => IsOnline);
            }
        }

        public AIoModuleInfo AIoInfo
        {
            get { return _aIoModuleInfo; }
            set
            {
                _aIoModuleInfo = value;
                RaisePropertyChanged(() => AIoInfo);
            }
        }

        public OnlineModuleInfo OnlineModuleInfo
        {
            get
            {
                return _onlineModuleInfo;
            }

            set
            {
                _onlineModuleInfo = value;
                RaisePropertyChanged(() => OnlineModuleInfo);
            }
        }

        public AIoModuleInfo OnlineInfo
        {
            get { return _onlineInfo; }
            set
            {
                _onlineInfo = value;
                RaisePropertyChanged(()=>OnlineInfo);
            }
        }

       

        public string NodeName { get; set; }
        public List<ImageVMItem> ImageVmItems { get; set; }
    }

    /// <summary>
    /// Plain data holder without change notification; editing its properties does not notify
    /// bindings by itself.
    /// </summary>
    public class AIoModuleInfo
    {
        public string ModuleName { get; set; }
        public string ModuleType { get; set; }
        public string Description { get; set; }
        public string HardwareRelease { get; set; }
        public string SoftwareRelease { get; set; }
        public string VendorName { get; set; }
    }


    /// <summary>
    /// Key and Value are plain properties. Only OnlineVal raises PropertyChanged, so it is the only
    /// one whose changes update the view while it is displayed.
    /// </summary>
    public class ImageVMItem : ObservableObject
    {
        
        private string _onlineValue;

        public string Key { get; set; }
        public string Value { get; set; }

        public string OnlineVal
        {
            get
            {

                return _onlineValue;
            }
            set
            {
                _onlineValue = value;
                RaisePropertyChanged(() => OnlineVal);
                
            }
        }

        
    }
}
