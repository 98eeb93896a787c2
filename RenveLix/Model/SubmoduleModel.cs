using System;
using System.ComponentModel;
using RenveLix.GSDModel;
using BoxPconn;

namespace RenveLix.Model
{
    /// <summary>
    /// An I/O module in slot 1-4; it reaches the device through the board's AIODevice, by slot and module ID.
    /// </summary>
    public class SubmoduleModel : AioBoxbase
    {
        private readonly CommBoardModel _commBoard;

        public SubmoduleModel(CommBoardModel commBoard, ModuleItem moduleItem, byte slotNum)
            : base(Convert.ToUInt32(moduleItem.ModuleIdentNumber, 16), new ModuleInfoModel(commBoard.Profile, moduleItem))
        {
            _commBoard = commBoard;
            ModuleItem = moduleItem;
            SlotNum = slotNum;
            // The first virtual submodule of the description carries the parameters and the
            // process data.
            VirtualSubmoduleItem = new VirtualSubmoduleItemModel(this, moduleItem.VirtualSubmoduleList[0]);
        }

        [Browsable(false)]
        public override AIODevice AIoDevice => _commBoard.AIoDevice;

        [Browsable(false)]
        public ModuleItem ModuleItem { get; }

        internal void MoveToSlot(byte slotNum)
        {
            SlotNum = slotNum;
            RaisePropertyChanged(() => SlotNum);
        }
    }
}
