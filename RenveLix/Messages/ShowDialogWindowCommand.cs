using System;

namespace RenveLix.Messages
{
    /// <summary>A window for the main window to show as its dialog.</summary>
    public class ShowDialogWindowCommand : AIOCommand<System.Windows.Window>
    {
        public ShowDialogWindowCommand(Action<System.Windows.Window> action) : base(action)
        {
        }

        public ShowDialogWindowCommand(System.Windows.Window content) : base(content)
        {
        }
    }
}
