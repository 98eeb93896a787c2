using System;

namespace RenveLix.Messages
{
    /// <summary>
    /// A sender builds it with the content, a receiver with the action it subscribes through AIOMessage.Subscribe.
    /// </summary>
    public class AIOCommand<T>
    {
        public AIOCommand(Action<T> action)
        {
            Action = action;
        }

        public AIOCommand(T content)
        {
            Content = content;
        }

        public T Content { get; }

        public Action<T> Action { get; }
    }
}
