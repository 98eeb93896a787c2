/*
 * Message command that carries an error text to show, or the handler that shows one.
 */
using System;

namespace RenveLix.Messages
{
    /// <summary>显示错误信息</summary>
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
