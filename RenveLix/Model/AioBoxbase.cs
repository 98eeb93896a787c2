/*
 * Base class for one module of an I/O device. It keeps the module ID, a GUID generated per
 * instance and the module description, and shows them in a property grid; members marked
 * Browsable(false) are hidden there. Configuration and process data move between the module's
 * VirtualSubmoduleItem and the device returned by AIoDevice, addressed by SlotNum and ModuleID.
 * Subclasses supply AIoDevice and must set VirtualSubmoduleItem and SlotNum before any transfer
 * method is called. Renaming goes through DisplayName.
 */
#region using

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using RenveLix.GSDModel;
using BoxPconn;
using BoxPconn.Model;
using GalaSoft.MvvmLight;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

#endregion

namespace RenveLix.Model
{
    public abstract class AioBoxbase : ObservableObject, IRenameable
    {
        /// <summary>
        /// 装置上的第一个功能模块ID总是1
        /// </summary>
        public const uint EmptyModuleId = 1;
        protected readonly uint _moduleId;
        protected readonly string guid;
        private string _displayName;

        [Browsable(false)]
        public abstract AIODevice AIoDevice { get; }

        private ObservableCollection<AddressItem> _addressItems = new ObservableCollection<AddressItem>();

        public AioBoxbase(uint moduleId, ModuleInfoModel moduleInfo)
        {
            // A fresh GUID is made for every instance, so two objects with the same module ID
            // still have distinct Guid values.
            guid = System.Guid.NewGuid().ToString();
            _moduleId = moduleId;
            ModuleInfo = moduleInfo;
            // The name starts as the module type. If it is later set to null or empty, the
            // DisplayName getter falls back to Description.
            _displayName = moduleInfo.ModuleType;
        }

        [Browsable(false)]
        public ISO15745Profile Profile
        {
            get { return ModuleInfo.Profile; }
        }

        /// <summary>
        /// 原型子模块
        /// </summary>
        [Browsable(false)]
        public VirtualSubmoduleItemModel VirtualSubmoduleItem { get; protected set; }

        [Browsable(false)]
        public virtual ObservableCollection<AddressItem> AddressItems
        {
            get { return _addressItems; }
            set
            {
                _addressItems = value;
                // Replacing the whole collection raises a change so bindings attach to the new
                // instance. Adding or removing items is reported by ObservableCollection itself.
                RaisePropertyChanged(() => AddressItems);
            }
        }

        [Browsable(false)]
        public BoxIOInfoStruct BoxIoInfoStruct { get; set; }

        [AioDisplay("AIOBoxBase_ID")]
        [PropertyOrder(2)]
        public uint ModuleID
        {
            get { return _moduleId; }
        }

        internal virtual bool IsBigEndian
        {
            get { return ModuleInfo.IsBigEndian; }
        }

        [Browsable(false)]
        public ModuleInfoModel ModuleInfo { get; protected set; }

        [Browsable(false)]
        public string Guid
        {
            get { return guid; }
        }

        [AioDisplay("AIOBoxBase_Name")]
        [PropertyOrder(1)]
        public virtual string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(_displayName))
                    return _displayName;
                return Description;
            }
            set
            {
                _displayName = value;
                RaisePropertyChanged(() => DisplayName);
            }
        }
        
        [PropertyOrder(3)]
        [AioDisplay("AIOBoxBase_Description")]
        public string Description
        {
            get { return ModuleInfo.Description; }
        }

        /// <summary>
        /// 模块槽位号
        /// </summary>
        [Browsable(false)]
        public virtual byte SlotNum { get; protected set; }


        /// <summary>
        /// 将当前参数值刷新给硬件
        /// </summary>
        public bool DownloadParams()
        {
            // Sends the virtual submodule's whole ConfigDatas to the device at this slot and
            // module ID, and returns the device's result. VirtualSubmoduleItem must already be
            // set.
            return AIoDevice.SetConfigsDatas(SlotNum, ModuleID, VirtualSubmoduleItem.ConfigDatas);
        }

        /// <summary>
        /// 设备当前的参数值刷新给上位机
        /// </summary>
        public void UploadParams()
        {
            // Overwrites the local configuration with whatever the device returns for this slot
            // and module ID.
            VirtualSubmoduleItem.ConfigDatas = AIoDevice.GetConfigsDatas(SlotNum, ModuleID);
        }

        /// <summary>
        /// 刷新模块以太网过程连接数据配置
        /// </summary>
        public void DownloadProcessParams()
        {
            // Fails before any transfer if the device is not open, so the caller gets an exception
            // instead of a silent no-op.
            if (!AIoDevice.IsOpened)
                throw new Exception(AIOStringInfo.ErrDeviceIsNotOpen);
            // The null-conditional chain skips the write when there is no submodule, no IoData or
            // no OutputDatas. What is written is OutputDatasTemp, the pending values, not
            // OutputDatas.
            if (VirtualSubmoduleItem?.IoData?.OutputDatas != null)
                AIoDevice.WriteProcessDatas(SlotNum, ModuleID, VirtualSubmoduleItem.IoData.OutputDatasTemp);
        }

        /// <summary>
        ///   刷新模块以太网过程连接数据配置
        /// </summary>
        public void UploadProcessParams()
        {
            if (!AIoDevice.IsOpened)
                throw new Exception(AIOStringInfo.ErrDeviceIsNotOpen);
            // With no IoData this returns without reading the device. Each direction is replaced
            // only when the device returned it, so a null part keeps the current local values.
            if (VirtualSubmoduleItem.IoData == null) return;
            var datas = AIoDevice.ReadProcessDatas(SlotNum, ModuleID);
            if (datas.InputDatas != null)
                VirtualSubmoduleItem.IoData.InputDatas = datas.InputDatas;
            if (datas.OutputDatas != null)
                VirtualSubmoduleItem.IoData.OutputDatas = datas.OutputDatas;
        }

        public string GetCurrentName()
        {
            return DisplayName;
        }

        /// <summary>
        /// Accepts any name, including empty. An empty name makes DisplayName show Description.
        /// </summary>
        public bool IsNameValid(string name)
        {
            return true;
        }

        /// <summary>
        /// Goes through the DisplayName setter, so the change notification is raised.
        /// </summary>
        public void SetCurrentName(string newname)
        {
            DisplayName = newname;
        }
    }
}
