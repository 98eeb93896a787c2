/*
 * Wraps one GSD parameter record of a virtual submodule for data binding, exposing its index,
 * length, transfer sequence and localized name from the underlying record item. The constructor
 * sizes the Const and Datas buffers to the record's Length and builds a RefModel for each Ref
 * entry, passing this model as owner. Endianness and the text profile come from the owning
 * submodule, whose ConfigDatas change is re-raised here as a Datas change.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;

namespace RenveLix.Model
{
    public class RecordDataItemModel : ObservableObject
    {

        #region 字段
        private VirtualSubmoduleItemModel _virtualSubmoduleItem;
        private GSDModel.ParameterRecordDataItem _parameterRecordDataItem;
        List<RefModel> _refList;
        private readonly byte[] _constData;
        private byte[] _datas;
        #endregion
        #region 构造函数
        public RecordDataItemModel( VirtualSubmoduleItemModel virtualSubmoduleItem, GSDModel.ParameterRecordDataItem recordDataItem)
        {
            _virtualSubmoduleItem = virtualSubmoduleItem;
            _parameterRecordDataItem = recordDataItem;
            virtualSubmoduleItem.PropertyChanged += SubmoduleItem_PropertyChanged;
            // Length reads the record item assigned just above, so these allocations must stay
            // after that assignment.
            _constData = new byte[Length];
            _datas = new byte[Length];
            _refList = new List<RefModel>();
            if (recordDataItem.Ref != null)
            {
                foreach (var @ref in recordDataItem.Ref)
                {
                    // A Ref entry whose RefModel constructor throws is logged as a warning naming
                    // the box, record and ref, then skipped, so RefList can hold fewer items than
                    // Ref.
                    try
                    {
                        _refList.Add(new RefModel(this, @ref));
                    }catch(Exception ex)
                    {
                        LoggerFactory.GetLogger().Warning(string.Format("[{0}]:{1}[{2}]", VirtualSubmoduleItem.AioBoxbase.DisplayName, recordDataItem.Name, Profile.GetTextByTextID(@ref.TextId)), ex.Message);
                    }
                }
            }
        }

        
        #endregion
        #region property
        public VirtualSubmoduleItemModel VirtualSubmoduleItem
        {
            get
            {
                return _virtualSubmoduleItem;
            }
        }

        private void SubmoduleItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other submodule property names are ignored; only ConfigDatas refreshes bindings on
            // Datas.
            if (e.PropertyName.Equals("ConfigDatas"))
            {
                RaisePropertyChanged(() => Datas);
            }
        }
        //常量只读
        public byte[] Const
        {
            get
            {
                return _constData;
            }
        }
        public byte[] Datas
        {
            get
            {
                return _datas;
            }
            set
            {
                // Notification fires only when the array reference is replaced; writing into the
                // existing array raises nothing.
                _datas = value;
                RaisePropertyChanged(() => Datas);
            }

        }
     

        public bool IsBigEndian
        {
            get
            {
                return _virtualSubmoduleItem.IsBigEndian;
            }
        }
        public GSDModel.ISO15745Profile Profile
        {
            get {
                return _virtualSubmoduleItem.Profile;
            }
        }
        public string Name
        {
            get
            {
                // Looked up through the profile on every read rather than cached.
                return Profile.GetTextByTextID(_parameterRecordDataItem.Name.TextId);
            }
        }
        public byte Index
        {
            get
            {
                return _parameterRecordDataItem.Index;
            }
        }
        public byte Length
        {
            get
            {
                return _parameterRecordDataItem.Length;
            }
        }
        public byte TransferSequence
        {
            get
            {
                return _parameterRecordDataItem.TransferSequence;
            }
        }
        public List<RefModel> RefList
        {
            get
            {
                return _refList;
            }
        }
        #endregion
    }
}
