using System;

namespace RenveLix.Messages
{
    /// <summary>
    /// 重命名：the object whose name the rename dialog edits.
    /// </summary>
    public class RenameCommand : AIOCommand<IRenameable>
    {
        public RenameCommand(Action<IRenameable> action) : base(action)
        {
        }

        public RenameCommand(IRenameable content) : base(content)
        {
        }
    }
}
