using System;
using System.Collections.Generic;
using System.Linq;
using RenveLix.GSDModel;
using GalaSoft.MvvmLight;

namespace RenveLix.Model
{
    /// <summary>
    /// The input and output data items of a board or module, in process-image order. The byte arrays
    /// below are the items' bytes joined in that order, as the device sends them.
    /// </summary>
    public class IoDataModel : ObservableObject
    {
        public IoDataModel(VirtualSubmoduleItemModel virtualSubmoduleItemModel)
        {
            VirtualSubmoduleItemModel = virtualSubmoduleItemModel;
            Input = new List<DataItemObject>();
            Output = new List<DataItemObject>();
            // Both lists exist even when the description has no data of that direction.
            IODataT ioData = virtualSubmoduleItemModel.VirtualSubmoduleItem.IOData;
            if (ioData?.Input?.DataItem != null)
            {
                foreach (DataItemT dataItem in ioData.Input.DataItem)
                    Input.Add(new DataItemObject(this, dataItem));
            }
            if (ioData?.Output?.DataItem != null)
            {
                foreach (DataItemT dataItem in ioData.Output.DataItem)
                    Output.Add(new DataItemObject(this, dataItem) { IsInput = false });
            }
        }

        public VirtualSubmoduleItemModel VirtualSubmoduleItemModel { get; }

        public List<DataItemObject> Input { get; }

        public List<DataItemObject> Output { get; }

        public bool IsBigEndian => VirtualSubmoduleItemModel.IsBigEndian;

        public ISO15745Profile Profile => VirtualSubmoduleItemModel.Profile;

        /// <summary>
        /// Null when there are no input items. Setting it hands each item its bytes in order; a shorter
        /// array fills only the leading items.
        /// </summary>
        public byte[] InputDatas
        {
            get { return Gather(Input, m => m.Datas); }
            set
            {
                Spread(Input, value);
                RaisePropertyChanged(() => InputDatas);
            }
        }

        /// <summary>
        /// The values last read back; null when there are no output items.
        /// </summary>
        public byte[] OutputDatas
        {
            get { return Gather(Output, m => m.Datas); }
            set
            {
                Spread(Output, value);
                RaisePropertyChanged(() => OutputDatas);
            }
        }

        /// <summary>
        /// The edited values (DatasTemp) still to be sent; null when there are no output items.
        /// </summary>
        public byte[] OutputDatasTemp => Gather(Output, m => m.DatasTemp);

        private static byte[] Gather(List<DataItemObject> items, Func<DataItemObject, byte[]> datas)
        {
            if (items.Count == 0)
                return null;
            return items.SelectMany(datas).ToArray();
        }

        private static void Spread(List<DataItemObject> items, byte[] datas)
        {
            int offset = 0;
            foreach (DataItemObject item in items)
            {
                int length = Math.Min(item.DataItemDatalength, datas.Length - offset);
                if (length <= 0)
                    break;
                item.Datas = datas.Skip(offset).Take(length).ToArray();
                offset += length;
            }
        }
    }
}
