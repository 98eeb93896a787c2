using System;

namespace RenveLix.Messages
{
    /// <summary>
    /// 消息基类。A sender builds it with the content; a receiver builds it with the action that
    /// handles the content and subscribes it through AIOMessage.Subscribe.
    /// </summary>
    public class AIOCommand<T>
    {
        /// <summary>
        /// For receivers: action runs with the content of each message of this type.
        /// </summary>
        public AIOCommand(Action<T> action)
        {
            Action = action;
        }

        /// <summary>
        /// For senders: the content handed to the receivers.
        /// </summary>
        public AIOCommand(T content)
        {
            Content = content;
        }

        public T Content { get; }

        public Action<T> Action { get; }
    }
}
