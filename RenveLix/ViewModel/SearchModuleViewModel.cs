/*
 * Drives the module search dialog: it reads module records from a box over a serial port or a
 * network address, shows them as a tree, and on confirmation creates a project module from them.
 * OnSearchCommand runs ReadInfoAsync on a worker thread, keeps the result in searchInfos and feeds
 * it to AddInfos, which rebuilds ModuleTree with the slot 0 record as root and all others as its
 * children. OnOKClick reads the same searchInfos, so a search must succeed before OK does
 * anything; a failed search resets it to null. DialogResult becomes true after a module is created
 * and false on Cancel.
 */
using RenveLix.Common;
using RenveLix.GSDModel;
using RenveLix.Model;
using RenveLix.View;
using RenveLix.ViewModel.DockingManagerVMModules;
using BoxPconn;
using BoxPconn.Model;
using BoxPconn.Tools;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace RenveLix.ViewModel
{
    public class SearchModuleViewModel : ViewModelBase
    {
        /// <summary>
        /// Taken from the projects manager at construction and used both for naming tree nodes and
        /// for checking module IDs on OK.
        /// </summary>
        public ISO15745Profile Profile { get; set; }
        private string deviceIP { get; set; } = "192.168.1.100";
        public string PortName
        {
            get
            {
                return portName;
            }
            set
            {
                portName = value;
                RaisePropertyChanged("PortName");
            }
        }
        public string DeviceIP
        {
            get
            {
                return deviceIP;
            }
            set
            {
                deviceIP = value;
                RaisePropertyChanged("DeviceIP");
            }
        }
        private string selectInterface = AIOStringInfo.SerialPort;
        public string SelectInterface
        {
            get
            {
                return selectInterface;
            }
            set
            {
                selectInterface = value;
                RaisePropertyChanged("SelectInterface");
            }
        }
        private AIODevice IODevice;
        private readonly ProjectsManager projectsManager;
        private string portName;

        public SearchModuleViewModel(ProjectsManager projectsManager)
        {
            this.projectsManager = projectsManager;
            Profile = projectsManager.Profile;
            OKCommand = new RelayCommand(OnOKClick);
            ModuleTree = new ObservableCollection<SearchModuleTreeBaseNodeViewModel>();
            IODevice = new AIODevice();
        }

        public void OnOKClick()
        {
            // Without a successful search there is nothing to confirm, so the click does nothing.
            if (this.searchInfos != null)
            {
                // Slot 0 identifies the communication board; only the first such record is used.
                var configModule = this.searchInfos.Where(m => m.SlotNum == 0);
                if (configModule.Any())
                {
                    var commBoard = configModule.FirstOrDefault();
                    // A board ID the profile does not know ends with a message and creates
                    // nothing.
                    if (Profile.FindDeviceAccessPointItem(commBoard.ModuleID) is { } identModuleInfo)
                    {
                        // Each slot module whose ID is missing from the profile's module list
                        // prompts a Yes/No question; any answer but Yes cancels the whole
                        // confirmation before a model is built.
                        foreach(var module in this.searchInfos.Where(m => m.SlotNum != 0))
                        {
                            // ModuleIdentNumber is stored as hex text, so it is parsed with base
                            // 16 before being compared with the numeric ID read from the box.
                            if(!Profile.ProfileBody.ApplicationProcess.ModuleList
                                .Where(m => module.ModuleID.Equals(Convert.ToUInt32(m.ModuleIdentNumber, 16))).Any())
                            {
                                if(System.Windows.MessageBox.Show(string.Format(AIOStringInfo.MsgUnknowModule, "0x" + module.ModuleID.ToString("X8")), "", MessageBoxButton.YesNo)
                                    != MessageBoxResult.Yes)
                                {
                                    return;
                                }
                            }
                        }
                        // The board model takes the same port, address and interface that were
                        // used for the search, plus the board's own name as its display name.
                        var commBoardModel = new CommBoardModel(Profile, identModuleInfo);
                        commBoardModel.PortName = this.PortName;
                        commBoardModel.IPAddress = this.DeviceIP;
                        commBoardModel.SelectInterface = this.SelectInterface;
                        commBoardModel.DisplayName = ByteToolsHelper.GetString(commBoard.DeviceName);
                        List<ModuleInfoTemp> msGsds = new List<ModuleInfoTemp>();
                        // Modules accepted at the prompt are included here by name and ID; any
                        // failure while converting a name shows the error and aborts creation,
                        // leaving DialogResult unchanged.
                        foreach (var module in this.searchInfos.Where(m => m.SlotNum != 0))
                        {
                            try
                            {
                                var moduleName = ByteToolsHelper.GetString(module.DeviceName);
                                var temp = new ModuleInfoTemp(moduleName, module.ModuleID);
                                msGsds.Add(temp);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                return;
                            }
                        }
                        commBoardModel.UpdateModules(msGsds);
                        this.projectsManager.CreateModule(commBoardModel);
                        this.DialogResult = true;
                    }
                    else
                    {
                        MessageBox.Show(string.Format(AIOStringInfo.MsgUnknowCommboard, "0x" + commBoard.ModuleID.ToString("X8")));
                    }
                }
                else
                {
                    MessageBox.Show("没有找到通讯板！");
                }
            }
        }

        public RelayCommand SearchCommand
        {
            get
            {
                // Each read of the property returns a new command instance bound to
                // OnSearchCommand.
                return new RelayCommand(OnSearchCommand);
            }
        }

        public RelayCommand SacnCommand
        {
            get
            {
                // Opens the scan dialog modally over the main window, giving its view model a
                // reference back to this one.
                return new RelayCommand(() =>
                {
                    var scanViewModel = new ScanModuleViewModel();
                    scanViewModel.searchModuleViewModel = this;
                    ScanModuleView scanModuleView = new ScanModuleView();
                    scanModuleView.DataContext = scanViewModel;
                    scanModuleView.Owner = Application.Current.MainWindow;
                    scanModuleView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    scanModuleView.ShowDialog();
                });
            }
        }

        private List<BoxIOInfoStruct> searchInfos = null;
        /// <summary>
        /// async void leaves the caller no task to observe, so every exception is handled inside:
        /// the message is shown and logged, and searchInfos is cleared so OK does nothing.
        /// </summary>
        public async void OnSearchCommand()
        {
            IsBusy = true;
            try
            {
                // Serial mode needs a port name; network mode skips this check. The early return
                // still runs the finally block, so IsBusy is reset.
                if (this.SelectInterface == AIOStringInfo.SerialPort && string.IsNullOrEmpty(this.PortName))
                {
                    MessageBox.Show(AIOStringInfo.ErrSelectCom);
                    return;
                }
                // The await resumes on the captured context, so AddInfos updates ModuleTree on the
                // thread that started the search.
                searchInfos = await ReadInfoAsync();
                AddInfos(searchInfos);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LoggerFactory.GetLogger().Error(ex.Message, ex);
                searchInfos = null;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Open, read and dispose run in that order on one worker thread; a failed read disposes
        /// too. The last OpenPort argument is true for serial and false for network.
        /// </summary>
        public Task<List<BoxIOInfoStruct>> ReadInfoAsync()
        {
            return Task<List<BoxIOInfoStruct>>.Factory.StartNew(() =>
            {
                IODevice.OpenPort(PortName, this.DeviceIP, SelectInterface == AIOStringInfo.SerialPort);
                try
                {
                    return IODevice.GetBoxIOInfo();
                }
                finally
                {
                    IODevice.Dispose();
                }
            });
        }

        /// <summary>
        /// Clears the tree first, so each search replaces the previous result; with no slot 0
        /// record the tree stays empty even when other slots were read.
        /// </summary>
        public void AddInfos(List<BoxIOInfoStruct> infos)
        {
            ModuleTree.Clear();
            var configModule = infos.Where(m => m.SlotNum == 0);
            if (configModule.Any())
            {
                var configInfo = configModule.FirstOrDefault();
                var commBoardInfo = new SearchModuleTreeBaseNodeViewModel(new OnlineModuleInfo(configInfo), Profile);
                // Set before the node is added, since IsExpanded raises no change notification.
                commBoardInfo.IsExpanded = true;
                ModuleTree.Add(commBoardInfo);
                var modules = infos.Where(m => m.SlotNum != 0);
                foreach (var module in modules)
                {
                    commBoardInfo.Children.Add(new SearchModuleTreeBaseNodeViewModel(new OnlineModuleInfo(module), Profile));
                }
            }
        }

        public ObservableCollection<SearchModuleTreeBaseNodeViewModel> ModuleTree
        {
            get; set;
        }

        private bool? _dialogResult;
        public bool? DialogResult
        {
            get
            {
                return _dialogResult;
            }
            set
            {
                _dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }

        private bool _isBusy;
        /// <summary>
        /// True for the whole search and reset in OnSearchCommand's finally block, whether the read
        /// succeeds, fails or returns early.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public RelayCommand OKCommand { get; set; }

        public RelayCommand CancelCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    this.DialogResult = false;
                });
            }
        }
    }
}
