using System;
using System.ComponentModel;
using RenveLix.GSDModel;
using BoxPconn;

namespace RenveLix.Model
{
    /// <summary>
    /// 功能模块: an I/O module in slot 1-4 of a communication board. It talks to the device through the
    /// board's AIODevice, addressed by its slot and module ID.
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

        /// <summary>
        /// 描述文件中的模块项
        /// </summary>
        [Browsable(false)]
        public ModuleItem ModuleItem { get; }

        /// <summary>
        /// 模块移到另一槽位(模块重新排列时)
        /// </summary>
        internal void MoveToSlot(byte slotNum)
        {
            SlotNum = slotNum;
            RaisePropertyChanged(() => SlotNum);
        }
    }
}
