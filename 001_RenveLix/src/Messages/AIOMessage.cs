using GalaSoft.MvvmLight.Messaging;

namespace RenveLix.Messages
{
    /// <summary>
    /// 消息收发，over MVVM Light's Messenger.Default. Messages are delivered at once on the
    /// sender's thread.
    /// </summary>
    public static class AIOMessage
    {
        /// <summary>
        /// Delivers message to the receivers subscribed for its type. An AddNewCommboard goes only
        /// to the receiver that subscribed with its Target.
        /// </summary>
        public static void Send<T>(T message)
        {
            if (message is AddNewCommboard newBoard)
            {
                Messenger.Default.Send(newBoard, newBoard.Target);
                return;
            }
            Messenger.Default.Send(message);
        }

        /// <summary>
        /// Runs command.Action for every message of the command's own type (e.g. every
        /// ShowDialogWindowCommand, not other AIOCommand&lt;Window&gt; types) while recipient lives.
        /// </summary>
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
