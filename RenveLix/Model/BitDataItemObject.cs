/*
 * Exposes one bit of a DataItemObject's byte buffers as a 0/1 value for binding. Both the live
 * buffer (Datas) and the pending buffer (DatasTemp) are read and written in place in the parent's
 * arrays, so no copy is kept here. The parent subscribes to this object's PropertyChanged and
 * relays "Data" and "DataTemp" as changes of its own text properties.
 */
using System;
using System.Linq.Expressions;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenveLix.Model
{
    public class BitDataItemObject : ObservableObject
    {
        public BitDataItemObject(DataItemObject dataItemObject, string name, byte bitoffSet)
        {
            DataItemObject = dataItemObject;
            Text = name;
            BitOffset = bitoffSet;
        }

        public DataItemObject DataItemObject { get; }
        public byte BitOffset { get; }

        /// <summary>
        /// Picks the byte that holds the bit. Example: a 2-byte item with BitOffset 10 is in
        /// logical byte 1 at bit 2. Little-endian items use array index 1; big-endian items use
        /// 2-1-1 = 0, because the most significant byte comes first.
        /// </summary>
        private int OffIndex => DataItemObject.IsBigEndian ? DataItemObject.DataItemDatalength - BitOffset / 8 - 1 : BitOffset / 8;
        private int OffSet => BitOffset%8;

        public byte Data
        {
            get { return (byte) ((DataItemObject.Datas[OffIndex] >> OffSet) & 0x1); }
            set
            {
                // Only the addressed bit is cleared or set; the other bits of the byte stay as
                // they were.
                if (value == 0)
                {
                    DataItemObject.Datas[OffIndex] &= (byte) ~(0x1 << OffSet);
                    RaisePropertyChanged(() => Data);
                    return;
                }
                if (value == 1)
                {
                    DataItemObject.Datas[OffIndex] |= (byte) (0x1 << OffSet);
                    RaisePropertyChanged(() => Data);
                    return;
                }
                // Any value other than 0 or 1 is rejected with an exception and leaves the buffer
                // unchanged.
                throw new IndexOutOfRangeException("该值为0或1");
            }
        }


        public byte DataTemp
        {
            get { return (byte) ((DataItemObject.DatasTemp[OffIndex] >> OffSet) & 0x1); }
            set
            {
                if (value == 0)
                {
                    DataItemObject.DatasTemp[OffIndex] &= (byte) ~(0x1 << OffSet);
                    RaisePropertyChanged(() => DataTemp);
                    return;
                }
                if (value == 1)
                {
                    DataItemObject.DatasTemp[OffIndex] |= (byte) (0x1 << OffSet);
                    RaisePropertyChanged(() => DataTemp);
                    return;
                }
                throw new IndexOutOfRangeException("该值为0或1");
            }
        }

        public string DataType => "Bit";

        public string DatasTempText
        {
            get { return DataTemp.ToString(); }
            set
            {
                // byte.Parse throws FormatException on non-numeric text, and a number above 1 hits
                // the DataTemp setter's exception.
                DataTemp = byte.Parse(value);
                RaisePropertyChanged(() => DatasTempText);
            }
        }

        public string DatasText
        {
            get { return Data.ToString(); }
            set
            {
                Data = byte.Parse(value);
                RaisePropertyChanged(() => DatasText);
            }
        }

        public string Text { get; }
        public int Level => 1;
        public RelayCommand UpdateTempDataCommand { get; set; }
    }
}
