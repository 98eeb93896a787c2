using System;
using System.ComponentModel;
using System.Globalization;
using RenveLix.GSDModel;
using GalaSoft.MvvmLight;

namespace RenveLix.Model
{
    /// <summary>
    /// One field of a parameter record, read from and written into the record's Datas in
    /// place. A whole-value field takes its type's size from ByteOffset; a BitArea field is BitLength
    /// bits from BitOffset, counted from the least significant bit of the bytes it spans. Multi-byte
    /// values follow the record's byte order. Values are decimal text, floats in invariant culture.
    /// </summary>
    public class RefModel : ObservableObject
    {
        #region 字段
        private readonly RecordDataItemModel _recordDataItem;
        private readonly RefT _ref;
        private readonly int _byteLength;
        #endregion

        #region 构造函数
        /// <summary>
        /// Writes the default value into the record's Datas. Throws, and the record skips the field,
        /// when the type is unknown or the field lies beyond the record.
        /// </summary>
        public RefModel(RecordDataItemModel recordDataItem, RefT refItem)
        {
            _recordDataItem = recordDataItem;
            _ref = refItem;
            DataType = (RecordDataRefTypeEnum)Enum.Parse(typeof(RecordDataRefTypeEnum), refItem.DataType);
            _byteLength = DataType == RecordDataRefTypeEnum.BitArea
                ? (BitOffset + BitLength + 7) / 8
                : EnumTypeHelper.GetLength((DataItemTypeEnum)Enum.Parse(typeof(DataItemTypeEnum), refItem.DataType));
            if (ByteOffset + _byteLength > recordDataItem.Length)
                throw new Exception(string.Format("参数[{0}]超出记录长度{1}！", Text, recordDataItem.Length));
            WriteDefaultValue();
            // Another field or a new parameter set may change the shared bytes.
            recordDataItem.PropertyChanged += RecordDataItem_PropertyChanged;
        }
        #endregion

        #region property
        public string Text => _recordDataItem.Profile.GetTextByTextID(_ref.TextId);

        public RecordDataRefTypeEnum DataType { get; }

        public ushort ByteOffset => _ref.ByteOffset;

        public byte BitOffset => _ref.BitOffset;

        public byte BitLength => _ref.BitLength;

        public string DefaultValue => _ref.DefaultValue;

        public string AllowedValues => _ref.AllowedValues;

        /// <summary>
        /// Setting it writes the field into the record's Datas; text that does not parse, does not fit
        /// the type or is not among AllowedValues throws and leaves the bytes unchanged.
        /// </summary>
        public string Value
        {
            get { return ToText(ReadRaw()); }
            set
            {
                ulong raw = Parse(value);
                if (!IsAllowed(value))
                    throw new Exception(string.Format("参数值超出允许范围：{0}", AllowedValues));
                WriteRaw(raw);
                // The record announces its bytes, and every field of the record, this one included,
                // re-announces Value.
                _recordDataItem.RaisePropertyChanged(nameof(RecordDataItemModel.Datas));
            }
        }

        private bool IsBigEndian => _recordDataItem.IsBigEndian;

        private ulong BitMask => BitLength >= 64 ? ulong.MaxValue : (1UL << BitLength) - 1;
        #endregion

        internal void WriteDefaultValue()
        {
            if (!string.IsNullOrEmpty(DefaultValue))
                WriteRaw(Parse(DefaultValue));
        }

        private void RecordDataItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RecordDataItemModel.Datas))
                RaisePropertyChanged(() => Value);
        }

        /// <summary>
        /// The field's bytes as one unsigned value, most significant byte first in big-endian records.
        /// </summary>
        private ulong ReadRaw()
        {
            byte[] datas = _recordDataItem.Datas;
            ulong raw = 0;
            for (int i = 0; i < _byteLength; i++)
            {
                int index = IsBigEndian ? ByteOffset + i : ByteOffset + _byteLength - 1 - i;
                raw = (raw << 8) | datas[index];
            }
            return raw;
        }

        /// <summary>
        /// Writes the field's value; a BitArea changes only its own bits of the bytes it spans.
        /// </summary>
        private void WriteRaw(ulong value)
        {
            if (DataType == RecordDataRefTypeEnum.BitArea)
                value = (ReadRaw() & ~(BitMask << BitOffset)) | ((value & BitMask) << BitOffset);
            byte[] datas = _recordDataItem.Datas;
            for (int i = 0; i < _byteLength; i++)
            {
                int index = IsBigEndian ? ByteOffset + _byteLength - 1 - i : ByteOffset + i;
                datas[index] = (byte)(value >> (8 * i));
            }
        }

        /// <summary>
        /// Text to the field's bit pattern; signed values in two's complement, floats as IEEE 754.
        /// </summary>
        private ulong Parse(string text)
        {
            var culture = CultureInfo.InvariantCulture;
            switch (DataType)
            {
                case RecordDataRefTypeEnum.BitArea:
                    ulong bits = ulong.Parse(text, culture);
                    if (bits > BitMask)
                        throw new OverflowException(string.Format("参数值超出{0}位范围！", BitLength));
                    return bits;
                case RecordDataRefTypeEnum.Integer8:
                    return (byte)sbyte.Parse(text, culture);
                case RecordDataRefTypeEnum.Integer16:
                    return (ushort)short.Parse(text, culture);
                case RecordDataRefTypeEnum.Integer32:
                    return (uint)int.Parse(text, culture);
                case RecordDataRefTypeEnum.Integer64:
                    return (ulong)long.Parse(text, culture);
                case RecordDataRefTypeEnum.Unsigned8:
                    return byte.Parse(text, culture);
                case RecordDataRefTypeEnum.Unsigned16:
                    return ushort.Parse(text, culture);
                case RecordDataRefTypeEnum.Unsigned32:
                    return uint.Parse(text, culture);
                case RecordDataRefTypeEnum.Unsigned64:
                    return ulong.Parse(text, culture);
                case RecordDataRefTypeEnum.Float32:
                    return BitConverter.ToUInt32(BitConverter.GetBytes(float.Parse(text, culture)), 0);
                case RecordDataRefTypeEnum.Float64:
                    return (ulong)BitConverter.DoubleToInt64Bits(double.Parse(text, culture));
                default:
                    throw new Exception("Error data type!");
            }
        }

        private string ToText(ulong raw)
        {
            var culture = CultureInfo.InvariantCulture;
            switch (DataType)
            {
                case RecordDataRefTypeEnum.BitArea:
                    return ((raw >> BitOffset) & BitMask).ToString(culture);
                case RecordDataRefTypeEnum.Integer8:
                    return ((sbyte)raw).ToString(culture);
                case RecordDataRefTypeEnum.Integer16:
                    return ((short)raw).ToString(culture);
                case RecordDataRefTypeEnum.Integer32:
                    return ((int)raw).ToString(culture);
                case RecordDataRefTypeEnum.Integer64:
                    return ((long)raw).ToString(culture);
                case RecordDataRefTypeEnum.Unsigned8:
                case RecordDataRefTypeEnum.Unsigned16:
                case RecordDataRefTypeEnum.Unsigned32:
                case RecordDataRefTypeEnum.Unsigned64:
                    return raw.ToString(culture);
                case RecordDataRefTypeEnum.Float32:
                    return BitConverter.ToSingle(BitConverter.GetBytes((uint)raw), 0).ToString(culture);
                case RecordDataRefTypeEnum.Float64:
                    return BitConverter.Int64BitsToDouble((long)raw).ToString(culture);
                default:
                    throw new Exception("Error data type!");
            }
        }

        /// <summary>
        /// AllowedValues lists single values and ranges "a..b", separated by spaces or commas: "1 2 5..10".
        /// </summary>
        private bool IsAllowed(string text)
        {
            if (string.IsNullOrWhiteSpace(AllowedValues))
                return true;
            var culture = CultureInfo.InvariantCulture;
            double value = double.Parse(text, culture);
            foreach (string part in AllowedValues.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] range = part.Split(new[] { ".." }, StringSplitOptions.None);
                double low = double.Parse(range[0], culture);
                double high = range.Length > 1 ? double.Parse(range[1], culture) : low;
                if (value >= low && value <= high)
                    return true;
            }
            return false;
        }
    }
}
