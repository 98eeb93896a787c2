using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using RenveLix.GSDModel;
using RenveLix.ViewModel;
using BoxPconn;
using BoxPconn.Model;

namespace RenveLix.Model
{
    /// <summary>
    /// The board in slot 0 of a box, built from a device access point of the description, and the
    /// modules in slots 1-4. It owns the AIODevice through which it and its modules reach the
    /// box, over the serial port or the network as SelectInterface says.
    /// </summary>
    public class CommBoardModel : AioBoxbase, IDisposable
    {
        #region 字段
        private readonly AIODevice _aioDevice = new AIODevice();
        private ObservableCollection<SubmoduleModel> _submodules;
        private string _portName;
        private string _ipAddress;
        private string _selectInterface;
        #endregion

        #region 构造函数
        public CommBoardModel(ISO15745Profile profile, DeviceAccessPointItem deviceAccessPointItem)
            : base(Convert.ToUInt32(deviceAccessPointItem.ModuleIdentNumber, 16), new ModuleInfoModel(profile, deviceAccessPointItem))
        {
            DeviceAccessPointItem = deviceAccessPointItem;
            SlotNum = 0;
            // The first virtual submodule of the description carries the parameters and the
            // process data.
            VirtualSubmoduleItem = new VirtualSubmoduleItemModel(this, deviceAccessPointItem.VirtualSubmoduleList[0]);
            // A new name changes the address map's module names.
            PropertyChanged += Module_PropertyChanged;
            Submodules = new ObservableCollection<SubmoduleModel>();
        }
        #endregion

        #region property
        [Browsable(false)]
        public override AIODevice AIoDevice => _aioDevice;

        [Browsable(false)]
        public DeviceAccessPointItem DeviceAccessPointItem { get; }

        [Browsable(false)]
        public string PortName
        {
            get { return _portName; }
            set
            {
                _portName = value;
                RaisePropertyChanged(() => PortName);
            }
        }

        [Browsable(false)]
        public string IPAddress
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
                RaisePropertyChanged(() => IPAddress);
            }
        }

        /// <summary>
        /// 通讯接口：AIOStringInfo.SerialPort 为串口，其他(AIOStringInfo.Ethernet)为网口。
        /// </summary>
        [Browsable(false)]
        public string SelectInterface
        {
            get { return _selectInterface; }
            set
            {
                _selectInterface = value;
                RaisePropertyChanged(() => SelectInterface);
            }
        }

        /// <summary>
        /// In slot order. Adding a module or replacing the list raises "Submodules" and recomputes the
        /// address map.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<SubmoduleModel> Submodules
        {
            get { return _submodules; }
            private set
            {
                if (_submodules != null)
                    _submodules.CollectionChanged -= Submodules_CollectionChanged;
                _submodules = value;
                _submodules.CollectionChanged += Submodules_CollectionChanged;
                RaisePropertyChanged(() => Submodules);
                UpdateAddressItems();
            }
        }

        [Browsable(false)]
        public bool IsOpened => _aioDevice.IsOpened;
        #endregion

        #region 模块管理
        /// <summary>
        /// Adds the module in the next slot. hexId is the module ID as hex text ("0x00020001"); an ID
        /// the description does not know throws.
        /// </summary>
        public SubmoduleModel AddModule(string hexId)
        {
            ModuleItem moduleItem = Profile.FindModuleItem(Convert.ToUInt32(hexId, 16));
            if (moduleItem == null)
                throw new Exception(string.Format(AIOStringInfo.ErrModuleNotFound, hexId));
            var submodule = CreateSubmodule(moduleItem, (byte)(Submodules.Count + 1));
            Submodules.Add(submodule);
            return submodule;
        }

        /// <summary>
        /// Sets the modules in list order, slots from 1. An entry whose Guid and ID are those of a module
        /// already on the board keeps that module and its parameters; other entries get new modules with the
        /// description's defaults. A non-empty DisplayName becomes the module's name. An ID the
        /// description does not know is logged and left out.
        /// </summary>
        public void UpdateModules(List<ModuleInfoTemp> modules)
        {
            var submodules = new ObservableCollection<SubmoduleModel>();
            foreach (ModuleInfoTemp module in modules)
            {
                byte slotNum = (byte)(submodules.Count + 1);
                SubmoduleModel submodule = Submodules.FirstOrDefault(m => m.Guid == module.Guid && m.ModuleID == module.ModuleID);
                if (submodule != null)
                {
                    submodule.MoveToSlot(slotNum);
                }
                else
                {
                    ModuleItem moduleItem = Profile.FindModuleItem(module.ModuleID);
                    if (moduleItem == null)
                    {
                        LoggerFactory.GetLogger().Warning(DisplayName, string.Format(AIOStringInfo.ErrModuleNotFound, "0x" + module.ModuleID.ToString("X8")));
                        continue;
                    }
                    submodule = CreateSubmodule(moduleItem, slotNum);
                }
                if (!string.IsNullOrEmpty(module.DisplayName))
                    submodule.DisplayName = module.DisplayName;
                submodules.Add(submodule);
            }
            Submodules = submodules;
        }

        private SubmoduleModel CreateSubmodule(ModuleItem moduleItem, byte slotNum)
        {
            var submodule = new SubmoduleModel(this, moduleItem, slotNum);
            submodule.PropertyChanged += Module_PropertyChanged;
            return submodule;
        }

        private void Submodules_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => Submodules);
            UpdateAddressItems();
        }

        private void Module_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DisplayName))
                UpdateAddressItems();
        }

        /// <summary>
        /// The board and then each module in slot order take the next input and output bytes of the
        /// process image. The board's list holds every entry, and each module's
        /// list its own.
        /// </summary>
        private void UpdateAddressItems()
        {
            var addressItems = new ObservableCollection<AddressItem>();
            int inputStart = 0;
            int outputStart = 0;
            foreach (AioBoxbase module in new AioBoxbase[] { this }.Concat(Submodules))
            {
                IoDataModel ioData = module.VirtualSubmoduleItem.IoData;
                var addressItem = new AddressItem
                {
                    ModuleName = module.DisplayName,
                    SlotNum = module.SlotNum,
                    InputStart = inputStart,
                    InputLength = ioData?.Input.Sum(m => m.DataItemDatalength) ?? 0,
                    OutputStart = outputStart,
                    OutputLength = ioData?.Output.Sum(m => m.DataItemDatalength) ?? 0
                };
                inputStart += addressItem.InputLength;
                outputStart += addressItem.OutputLength;
                addressItems.Add(addressItem);
                if (module is SubmoduleModel submodule)
                    submodule.AddressItems = new ObservableCollection<AddressItem> { addressItem };
            }
            AddressItems = addressItems;
        }
        #endregion

        #region 设备通讯
        public void OpenPort()
        {
            _aioDevice.OpenPort(PortName, IPAddress, SelectInterface == AIOStringInfo.SerialPort);
        }

        public void ClosePort()
        {
            _aioDevice.Dispose();
        }

        /// <summary>
        /// True only when the box's board has this board's ID and its modules are exactly the
        /// configured ones, slot by slot. BoxIoInfoStruct keeps the board's entry. The port must be open.
        /// </summary>
        public Task<bool> IsDeviceMatchAsync()
        {
            return Task.Run(() =>
            {
                List<BoxIOInfoStruct> infos = _aioDevice.GetBoxIOInfo();
                BoxIoInfoStruct = infos.FirstOrDefault(m => m.SlotNum == 0);
                if (BoxIoInfoStruct == null || BoxIoInfoStruct.ModuleID != ModuleID)
                    return false;
                var modules = infos.Where(m => m.SlotNum != 0).OrderBy(m => m.SlotNum).ToList();
                if (modules.Count != Submodules.Count)
                    return false;
                return modules.Zip(Submodules, (info, submodule) => info.SlotNum == submodule.SlotNum && info.ModuleID == submodule.ModuleID).All(m => m);
            });
        }

        public Task UploadAllParamsAsync()
        {
            return Task.Run(() => InOpenedPort(() =>
            {
                UploadParams();
                foreach (SubmoduleModel submodule in Submodules)
                    submodule.UploadParams();
            }));
        }

        /// <summary>
        /// A set the box refuses throws, and the modules after it are not sent.
        /// </summary>
        public Task DownloadAllParamsAsync()
        {
            return Task.Run(() => InOpenedPort(() =>
            {
                foreach (AioBoxbase module in new AioBoxbase[] { this }.Concat(Submodules))
                {
                    if (!module.DownloadParams())
                        throw new Exception(string.Format("[{0}]参数下载失败！", module.DisplayName));
                }
            }));
        }

        /// <summary>
        /// An open port is used and left open. Otherwise the port is opened for this one transfer and
        /// closed after it, also when it fails.
        /// </summary>
        private void InOpenedPort(Action action)
        {
            if (IsOpened)
            {
                action();
                return;
            }
            OpenPort();
            try
            {
                action();
            }
            finally
            {
                ClosePort();
            }
        }

        public void Dispose()
        {
            _aioDevice.Dispose();
        }
        #endregion
    }
}
