using System;

namespace RenveLix.Messages
{
    /// <summary>The object whose name the rename dialog edits.</summary>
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
