/*
 * Message command that carries any object for the properties window, or its handler.
 */
using System;

namespace RenveLix.Messages
{
    /// <summary>显示属性</summary>
    public class ShowPropertiesCommand : AIOCommand<object>
    {
        public ShowPropertiesCommand(Action<object> action) : base(action)
        {
        }

        public ShowPropertiesCommand(object content) : base(content)
        {
        }
    }
}
