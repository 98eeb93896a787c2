/*
 * Wraps an AioModuleInfo as a tree node: the constructor chooses a group icon for slot number 0
 * and a module icon otherwise, and exposes the wrapped info as SelectObject. NodeName reads and
 * writes the module name on that object.
 */
using IUpdateLib;

namespace RenveLix.ViewModel
{
    public class OperationT
    {
        public  string EnumValueName { get; set; }
        public OperationType OperationType { get; set; }
    }

    public class UpdateTreeNode : BaseNodeViewModel
    {
        AioModuleInfo _aioModuleInfo;
        public UpdateTreeNode(AioModuleInfo aioModuleInfo)
        {
            _aioModuleInfo = aioModuleInfo;
            if (_aioModuleInfo.SlotNumber == 0)
            {
                Icon = "/Images/Group.png";
            }
            else
            {
                Icon = "/Images/Module.png";
            }
            SelectObject = aioModuleInfo;
            // The tooltip is set once here, so a later rename through NodeName does not change it.
            ToolTip = aioModuleInfo.ModuleName;
        }
        public override string NodeName
        {
            get
            {
                return _aioModuleInfo.ModuleName;
            }
            set
            {
                _aioModuleInfo.ModuleName = value;
            }
        }

        public object SelectObject
        {
            get;
        }
    }
}
