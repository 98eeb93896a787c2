using GalaSoft.MvvmLight.Messaging;

namespace RenveLix.Messages
{
    /// <summary>Over MVVM Light's Messenger.Default: messages are delivered at once on the sender's thread.</summary>
    public static class AIOMessage
    {
        /// <summary>An AddNewCommboard goes only to the receiver that subscribed with its Target.</summary>
        public static void Send<T>(T message)
        {
            if (message is AddNewCommboard newBoard)
            {
                Messenger.Default.Send(newBoard, newBoard.Target);
                return;
            }
            Messenger.Default.Send(message);
        }

        /// <summary>Only the command's own type reaches it, not other AIOCommand&lt;T&gt; types of the same T.</summary>
        public static void Subscribe<T>(AIOCommand<T> command, object recipient)
        {
            var messageType = command.GetType();
            // keepTargetAlive: the handler is a closure that nothing else holds; without it the
            // Messenger's weak reference would let the subscription be collected.
            Messenger.Default.Register<AIOCommand<T>>(recipient, true, m =>
            {
                if (m.GetType() == messageType)
                {
                    command.Action(m.Content);
                }
            }, true);
        }
    }
}
