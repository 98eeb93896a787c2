/*
 * Binds one data item of a module's I/O data to the UI. Each item holds two byte buffers sized
 * from its data type and Length: Datas for values read from the device and DatasTemp for values
 * pending download. Text properties convert these buffers to and from hex or decimal, following
 * the item's endianness. When the item is used as bits, child BitDataItemObject instances edit
 * single bits in the same buffers, and their change events are relayed as changes of this item's
 * text. UpdateTempDataCommand pushes the pending values through the owning module's
 * DownloadProcessParams.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using RenveLix.GSDModel;
using BoxPconn.Tools;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenveLix.Model
{
    public class DataItemObject : ObservableObject
    {
        private readonly DataItemT _dataItem;
        private readonly IoDataModel _iODataModel;
        private readonly int _dataItemDatalength;
        private readonly byte[] _itemDatas;
        private readonly byte[] _itemDatasTemp;
        public bool IsInput { get; set; } = true;
        private bool _isModifyDataTemp;
        private bool _isHexDisplay = true;

        public DataItemObject(IoDataModel iODataModel, DataItemT dataItem)
        {
            _iODataModel = iODataModel;
            _dataItem = dataItem;
            // Buffer size is the per-element type length times the element count. For example, a
            // type length of 2 and Length 3 give 6-byte buffers for both Datas and DatasTemp.
            _dataItemDatalength = EnumTypeHelper.GetLength(DataType) * Length;
            _itemDatas = new byte[_dataItemDatalength];
            _itemDatasTemp = new byte[_dataItemDatalength];

            //生成位描述项
            if (UseAsBits)
            {
                BitDataItem = new ObservableCollection<BitDataItemObject>();
                // Each child gets its own command instance, because the UpdateTempDataCommand
                // getter builds a new RelayCommand on every access.
                foreach (BitDataItemT bitDataItemT in dataItem.BitDataItem)
                {
                    string Text = Profile.GetTextByTextID(bitDataItemT.TextId);
                    BitDataItemObject temp = new BitDataItemObject(this, Text, bitDataItemT.BitOffset)
                    {
                        UpdateTempDataCommand = UpdateTempDataCommand
                    };
                    // The subscription lets bit edits update this item's text and its modified
                    // flag.
                    temp.PropertyChanged += BitDataItem_PropertyChanged;
                    BitDataItem.Add(temp);
                }
            }
        }

        private void BitDataItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A pending-bit change marks the item as modified. A live-bit change only refreshes
            // the display.
            if (e.PropertyName == "DataTemp")
            {
                RaisePropertyChanged(() => DatasTempText);
                IsModifyDataTemp = true;
            }
            if (e.PropertyName == "Data")
            {
                RaisePropertyChanged(() => DatasText);
            }
        }

        public ObservableCollection<BitDataItemObject> BitDataItem { get; }

        /// <summary>
        /// The enum is parsed from the item's string on every access, so an unknown type name
        /// throws ArgumentException here and in every member that reads DataType.
        /// </summary>
        public DataItemTypeEnum DataType => (DataItemTypeEnum) Enum.Parse(typeof (DataItemTypeEnum), _dataItem.DataType);

        public byte[] Datas
        {
            get { return _itemDatas; }
            set
            {
                // Input longer than the buffer is rejected. Shorter input overwrites only the
                // leading bytes and leaves the rest unchanged.
                if (value.Length > DataItemDatalength)
                    throw new Exception("数据长度超过最大长度！");
                Array.Copy(value, 0, _itemDatas, 0, value.Length);
                RaisePropertyChanged(() => DatasText);
                // BitDataItem exists only when UseAsBits is true, so this guard is required before
                // iterating it.
                if (UseAsBits)
                {
                    foreach (BitDataItemObject bitDataItemObject in BitDataItem)
                    {
                        bitDataItemObject.RaisePropertyChanged("Data");
                        bitDataItemObject.RaisePropertyChanged("DatasText");
                    }
                }
            }
        }

        public byte[] DatasTemp
        {
            get { return _itemDatasTemp; }
            set
            {
                if (value.Length > DataItemDatalength)
                    throw new Exception(string.Format(AIOStringInfo.ErrDataTypeLenth, DataType, EnumTypeHelper.GetLength(DataType)));
                Array.Copy(value, 0, _itemDatasTemp, 0, value.Length);
                // Raising "DataTemp" on each child also runs BitDataItem_PropertyChanged. For bit
                // items, any assignment here therefore sets IsModifyDataTemp to true.
                if (UseAsBits)
                {
                    foreach (BitDataItemObject bitDataItemObject in BitDataItem)
                    {
                        bitDataItemObject.RaisePropertyChanged("DataTemp");
                        bitDataItemObject.RaisePropertyChanged("DatasTempText");
                    }
                }
                RaisePropertyChanged(() => DatasTempText);
            }
        }

        public string DatasText
        {
            get { return GetText(Datas); }
            set { }
        }

        public string DatasTempText
        {
            get { return GetText(DatasTemp); }
            set
            {
                // Upper-casing lets "0x" and "0X" both select the hex path. Hex parsing accepts
                // upper-case digits.
                string txtData = value.ToUpper();
                if (txtData.StartsWith("0X"))
                {
                    txtData = txtData.Substring(2, txtData.Length - 2);
                    // Allows at most two hex digits per buffer byte, then left-pads with zeros.
                    // Example: for a 2-byte item, "0x1A" becomes "001A".
                    if (txtData.Length > _dataItemDatalength*2)
                        throw new Exception(string.Format(AIOStringInfo.ErrDataTypeLenth, DataType, EnumTypeHelper.GetLength(DataType)));
                    txtData = txtData.PadLeft(_dataItemDatalength*2, '0');
                    var bts = ByteToolsHelper.HexStringToByteArray(txtData);
                    var btsspl = ByteToolsHelper.MyByteToSpecialLen(bts, _dataItemDatalength);
                    // The hex text is read most significant byte first, matching GetText's hex
                    // output. Little-endian items reverse it, so "0x001A" is stored as {1A, 00}.
                    if (IsBigEndian)
                        DatasTemp = btsspl;
                    else
                        DatasTemp = btsspl.Reverse().ToArray();
                    IsModifyDataTemp = true;
                    return;
                }

                // Without a prefix, integers are read as hex when IsHexDisplay is on and as
                // decimal otherwise. Floats are always decimal with invariant culture. Only the
                // first element is written, because DatasTemp copies from index 0.
                switch (DataType)
                {
                    case DataItemTypeEnum.Integer8:
                        // Hex text such as "FF" parses to -1 here, because the value is read as a
                        // signed byte.
                        var bValue = IsHexDisplay ? Convert.ToSByte(txtData, 16) : Convert.ToSByte(txtData);
                        DatasTemp = new[] {(byte) bValue};
                        IsModifyDataTemp = true;
                        break;
                    case DataItemTypeEnum.Unsigned8:
                        var bvalue = IsHexDisplay ? Convert.ToByte(txtData, 16) : Convert.ToByte(txtData);
                        DatasTemp = new[] {bvalue};
                        IsModifyDataTemp = true;
                        break;
                    case DataItemTypeEnum.Integer16:
                        var bvalue16 = IsHexDisplay ? Convert.ToInt16(txtData, 16) : Int16.Parse(txtData);
                        // BitConverter returns host byte order, which is little-endian on typical
                        // Windows hosts, so the bytes are reversed for big-endian items. Example:
                        // Int16 -2 gives FE FF and is stored as FF FE when big-endian.
                        var bbvalue16 = BitConverter.GetBytes(bvalue16);
                        DatasTemp = IsBigEndian ? bbvalue16.Reverse().ToArray() : bbvalue16;
                        IsModifyDataTemp = true;
                        break;
                    case DataItemTypeEnum.Integer32:
                        var bvalue32 = IsHexDisplay ? Convert.ToInt32(txtData, 16) : Int32.Parse(txtData);
                        var bbvalue32 = BitConverter.GetBytes(bvalue32);
                        DatasTemp = IsBigEndian ? bbvalue32.Reverse().ToArray() : bbvalue32;
                        IsModifyDataTemp = true;
                        break;
                    case DataItemTypeEnum.Integer64:
                        var bvalue64 = IsHexDisplay ? Convert.ToInt64(txtData, 16) : Int64.Parse(txtData);
                        var bbvalue64 = BitConverter.GetBytes(bvalue64);
                        DatasTemp = IsBigEndian ? bbvalue64.Reverse().ToArray() : bbvalue64;
                        IsModifyDataTemp = true;
                        break;
                    case DataItemTypeEnum.Unsigned16:
                        var buvalue16 = IsHexDisplay ? Convert.ToUInt16(txtData, 16) : UInt16.Parse(txtData);
                        var bbuvalue16 = BitConverter.GetBytes(buvalue16);
                        DatasTemp = IsBigEndian ? bbuvalue16.Reverse().ToArray() : bbuvalue16;
                        IsModifyDataTemp = true;
                        break;
                    case DataItemTypeEnum.Unsigned32:
                        var buvalue32 = IsHexDisplay ? Convert.ToUInt32(txtData, 16) : UInt32.Parse(txtData);
                        var bbuvalue32 = BitConverter.GetBytes(buvalue32);
                        DatasTemp = IsBigEndian ? bbuvalue32.Reverse().ToArray() : bbuvalue32;
                        IsModifyDataTemp = true;
                        break;
                    case DataItemTypeEnum.Unsigned64:
                        var buvalue64 = IsHexDisplay ? Convert.ToUInt64(txtData, 16) : UInt64.Parse(txtData);
                        var bbuvalue64 = BitConverter.GetBytes(buvalue64);
                        DatasTemp = IsBigEndian ? bbuvalue64.Reverse().ToArray() : bbuvalue64;
                        IsModifyDataTemp = true;
                        break;
                    case DataItemTypeEnum.Float32:
                        var bvaluef32 = float.Parse(txtData, CultureInfo.InvariantCulture);
                        var bbvaluef32 = BitConverter.GetBytes(bvaluef32);
                        DatasTemp = IsBigEndian ? bbvaluef32.Reverse().ToArray() : bbvaluef32;
                        IsModifyDataTemp = true;
                        break;
                    case DataItemTypeEnum.Float64:
                        var bvaluef64 = double.Parse(txtData, CultureInfo.InvariantCulture);
                        var bbvaluef64 = BitConverter.GetBytes(bvaluef64);
                        DatasTemp = IsBigEndian ? bbvaluef64.Reverse().ToArray() : bbvaluef64;
                        IsModifyDataTemp = true;
                        break;
                    default:
                        throw new Exception("Error data type!");
                }
            }
        }

        private string GetText(byte[] data)
        {
            var format = "";
            // Hex text shows the whole buffer, most significant byte first, by reversing
            // little-endian data.
            if (IsHexDisplay)
                return "0x" + CnifLibX.Tools.ByteToolsHelper.ByteArrayToHexString(IsBigEndian ? data : data.Reverse().ToArray());
            // Decimal text shows the first element, the one an edit writes, so only its bytes are
            // reordered to host order for BitConverter, which reads from the start of the buffer.
            var bts = IsBigEndian ? data.Take(EnumTypeHelper.GetLength(DataType)).Reverse().ToArray() : data;
            switch (DataType)
            {
                case DataItemTypeEnum.Integer8:
                    return ((sbyte) bts[0]).ToString(format);
                case DataItemTypeEnum.Integer16:

                    return BitConverter.ToInt16(bts, 0).ToString(format);
                case DataItemTypeEnum.Integer32:
                    return BitConverter.ToInt32(bts, 0).ToString(format);
                case DataItemTypeEnum.Integer64:
                    return BitConverter.ToInt64(bts, 0).ToString(format);
                case DataItemTypeEnum.Unsigned8:
                    return bts[0].ToString(format);
                case DataItemTypeEnum.Unsigned16:
                    return BitConverter.ToUInt16(bts, 0).ToString(format);
                case DataItemTypeEnum.Unsigned32:
                    return BitConverter.ToUInt32(bts, 0).ToString(format);
                case DataItemTypeEnum.Unsigned64:
                    return BitConverter.ToUInt64(bts, 0).ToString(format);
                case DataItemTypeEnum.Float32:
                    return BitConverter.ToSingle(bts, 0).ToString(CultureInfo.InvariantCulture);
                case DataItemTypeEnum.Float64:
                    return BitConverter.ToDouble(bts, 0).ToString(CultureInfo.InvariantCulture);
                default:
                    throw new Exception("Error data type!");
            }
        }

        public bool IsHexDisplay
        {
            get { return _isHexDisplay; }
            set
            {
                // Both texts are derived from this flag, so both are refreshed along with it.
                _isHexDisplay = value;
                RaisePropertyChanged(() => IsHexDisplay);
                RaisePropertyChanged(() => DatasText);
                RaisePropertyChanged(() => DatasTempText);
            }
        }

        public bool IsBigEndian => _iODataModel.IsBigEndian;

        public bool UseAsBits => _dataItem.UseAsBits;
        public bool InBit => _dataItem.InBit;
        public bool Subordinate => _dataItem.Subordinate;
        public UInt16 Length => _dataItem.Length;

        public bool IsModifyDataTemp
        {
            get { return _isModifyDataTemp; }
            set
            {
                _isModifyDataTemp = value;
                RaisePropertyChanged("IsModifyDataTemp");
            }
        }

        /// <summary>
        /// The text is looked up in the profile on every access; it is not cached.
        /// </summary>
        public string Text => Profile.GetTextByTextID(_dataItem.TextId);
        public ISO15745Profile Profile => _iODataModel.Profile;

        public int DataItemDatalength => _dataItemDatalength;
        public int Level => 0;

        public RelayCommand UpdateTempDataCommand
        {
            get
            {
                // Marks the item as modified, then downloads all output process data of the owning
                // module, not just this item. A failure, such as a closed device, is logged as a
                // warning instead of being thrown, and success is logged with the module and item
                // names.
                Action action = () =>
                {
                    try
                    {
                        IsModifyDataTemp = true;
                        _iODataModel.VirtualSubmoduleItemModel.AioBoxbase.DownloadProcessParams();
                        LoggerFactory.GetLogger().Info(_iODataModel.VirtualSubmoduleItemModel.AioBoxbase.DisplayName + "[" + Text + "]", AIOStringInfo.MsgProcessDataDownloadSuccess);
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Warning(ex.Message);
                    }
                };
                return new RelayCommand(action);
            }
        }
    }
}
