using System;
using System.Collections.Generic;
using System.Linq;
using RenveLix.GSDModel;
using GalaSoft.MvvmLight;

namespace RenveLix.Model
{
    public class VirtualSubmoduleItemModel : ObservableObject
    {
        #region 字段
        private readonly VirtualSubmoduleItem _virtualSubmoduleItem;
        #endregion

        #region 构造函数
        public VirtualSubmoduleItemModel(AioBoxbase aioBoxbase, VirtualSubmoduleItem virtualSubmoduleItem)
        {
            AioBoxbase = aioBoxbase;
            _virtualSubmoduleItem = virtualSubmoduleItem;
            RecordDataItems = new List<RecordDataItemModel>();
            if (virtualSubmoduleItem.RecordDataList?.ParameterRecordDataItem != null)
            {
                // OrderBy is stable, so records with the same TransferSequence keep the file's order.
                foreach (var recordDataItem in virtualSubmoduleItem.RecordDataList.ParameterRecordDataItem.OrderBy(m => m.TransferSequence))
                {
                    var record = new RecordDataItemModel(this, recordDataItem);
                    if (recordDataItem.Const != null)
                        SetConstDatas(record, recordDataItem.Const);
                    RecordDataItems.Add(record);
                }
            }
            // Without IOData in the description there is no process data, and IoData stays null.
            if (virtualSubmoduleItem.IOData != null)
                IoData = new IoDataModel(this);
        }
        #endregion

        #region property
        public AioBoxbase AioBoxbase { get; }

        internal VirtualSubmoduleItem VirtualSubmoduleItem => _virtualSubmoduleItem;

        public bool IsBigEndian => AioBoxbase.IsBigEndian;

        public ISO15745Profile Profile => AioBoxbase.Profile;

        public List<RecordDataItemModel> RecordDataItems { get; }

        public IoDataModel IoData { get; }

        /// <summary>
        /// The parameter set exchanged with the device: the records' Datas joined in transfer order.
        /// Setting it splits the bytes back over the records in the same order; a shorter array
        /// overwrites only the leading bytes and bytes beyond the records' total length are ignored.
        /// </summary>
        public byte[] ConfigDatas
        {
            get
            {
                return RecordDataItems.SelectMany(m => m.Datas).ToArray();
            }
            set
            {
                int offset = 0;
                foreach (var record in RecordDataItems)
                {
                    var datas = (byte[])record.Datas.Clone();
                    Array.Copy(value, offset, datas, 0, Math.Max(0, Math.Min(datas.Length, value.Length - offset)));
                    offset += datas.Length;
                    record.Datas = datas;
                }
                RaisePropertyChanged(() => ConfigDatas);
            }
        }
        #endregion

        /// <summary>
        /// Const bytes are the record's base: they fill Const and Datas, and the fields' default values
        /// are then written over them again.
        /// </summary>
        private static void SetConstDatas(RecordDataItemModel record, List<ConstT> consts)
        {
            foreach (var constItem in consts)
            {
                // "0x00,0x01": one hex byte per comma-separated entry.
                var bytes = constItem.Data.Split(',').Select(m => Convert.ToByte(m.Trim(), 16)).ToArray();
                Array.Copy(bytes, 0, record.Const, constItem.ByteOffset, bytes.Length);
            }
            record.Datas = (byte[])record.Const.Clone();
            foreach (var refModel in record.RefList)
            {
                refModel.WriteDefaultValue();
            }
        }
    }
}
