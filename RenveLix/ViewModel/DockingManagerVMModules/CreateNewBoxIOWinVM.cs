using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RenveLix.GSDModel;
using RenveLix.Messages;
using RenveLix.Model;

namespace RenveLix.ViewModel.DockingManagerVMModules
{
    /// <summary>
    /// View model of the new-box dialog. The board type is one of the description's device access
    /// points; OK builds the board with the chosen interface settings and sends it to the project
    /// that opened the dialog.
    /// </summary>
    public class CreateNewBoxIOWinVM : ViewModelBase
    {
        private ProjectsManager _projectsManager;
        private ISO15745Profile _profile;
        private DeviceAccessPointItem _selectedAccessPoint;
        private string _selectInterface = AIOStringInfo.SerialPort;
        private string _portName;
        private string _ipAddress = "192.168.1.100";
        private string _displayName;
        private bool? _dialogResult;

        public CreateNewBoxIOWinVM()
        {
            BoardTypes = new List<KeyValuePair<string, DeviceAccessPointItem>>();
            Interfaces = new List<string> { AIOStringInfo.SerialPort, AIOStringInfo.Ethernet };
            OKCommand = new RelayCommand(OnOKClick);
            CancelCommand = new RelayCommand(() => DialogResult = false);
        }

        /// <summary>
        /// Fills the board types from the project's description and selects the first. Without a
        /// loaded description the list stays empty.
        /// </summary>
        public void InitDataItem(ProjectsManager projectsManager)
        {
            _projectsManager = projectsManager;
            _profile = projectsManager.Profile;
            if (_profile != null)
            {
                BoardTypes = _profile.ProfileBody.ApplicationProcess.DeviceAccessPointList
                    .Select(item => new KeyValuePair<string, DeviceAccessPointItem>(
                        _profile.GetTextByTextID(item.ModuleInfo.Name.TextId), item))
                    .ToList();
                RaisePropertyChanged(() => BoardTypes);
            }
            if (BoardTypes.Count > 0)
            {
                SelectedAccessPoint = BoardTypes[0].Value;
            }
        }

        /// <summary>
        /// 描述文件中的通讯板类型（名称, 设备访问点）
        /// </summary>
        public List<KeyValuePair<string, DeviceAccessPointItem>> BoardTypes { get; private set; }

        /// <summary>
        /// Choosing a type also proposes its name as the board name.
        /// </summary>
        public DeviceAccessPointItem SelectedAccessPoint
        {
            get { return _selectedAccessPoint; }
            set
            {
                _selectedAccessPoint = value;
                RaisePropertyChanged(() => SelectedAccessPoint);
                if (value != null)
                {
                    DisplayName = BoardTypes.First(b => b.Value == value).Key;
                }
            }
        }

        public List<string> Interfaces { get; private set; }

        public string SelectInterface
        {
            get { return _selectInterface; }
            set
            {
                _selectInterface = value;
                RaisePropertyChanged(() => SelectInterface);
            }
        }

        public string PortName
        {
            get { return _portName; }
            set
            {
                _portName = value;
                RaisePropertyChanged(() => PortName);
            }
        }

        public string IPAddress
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
                RaisePropertyChanged(() => IPAddress);
            }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged(() => DisplayName);
            }
        }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                RaisePropertyChanged(() => DialogResult);
            }
        }

        public RelayCommand OKCommand { get; private set; }

        public RelayCommand CancelCommand { get; private set; }

        /// <summary>
        /// The dialog stays open with a message when no type is chosen or the name is empty.
        /// </summary>
        private void OnOKClick()
        {
            if (SelectedAccessPoint == null)
            {
                MessageBox.Show("请选择通讯板类型！");
                return;
            }
            if (string.IsNullOrEmpty(DisplayName))
            {
                MessageBox.Show(AIOStringInfo.ErrEmptyOrNullName);
                return;
            }

            var board = new CommBoardModel(_profile, SelectedAccessPoint)
            {
                SelectInterface = SelectInterface,
                PortName = PortName,
                IPAddress = IPAddress,
                DisplayName = DisplayName
            };
            // Addressed to the project that opened the dialog, so only it adds the board.
            AIOMessage.Send(new AddNewCommboard(board, _projectsManager));
            DialogResult = true;
        }
    }
}
