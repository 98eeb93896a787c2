using System;

namespace RenveLix.Messages
{
    /// <summary>
    /// 显示错误：the message to show the user.
    /// </summary>
    public class ShowErrorMessageCommand : AIOCommand<string>
    {
        public ShowErrorMessageCommand(Action<string> action) : base(action)
        {
        }

        public ShowErrorMessageCommand(string content) : base(content)
        {
        }
    }
}
