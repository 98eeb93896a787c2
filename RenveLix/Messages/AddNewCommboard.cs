using System;
using GalaSoft.MvvmLight.Messaging;
using RenveLix.Model;

namespace RenveLix.Messages
{
    /// <summary>
    /// A new board for one project only: the one that subscribed with Subscribe(this) and is named as Target.
    /// </summary>
    public class AddNewCommboard : AIOCommand<CommBoardModel>
    {
        public AddNewCommboard(Action<CommBoardModel> action) : base(action)
        {
        }

        public AddNewCommboard(CommBoardModel board, object target) : base(board)
        {
            Target = target;
        }

        public object Target { get; }

        public void Subscribe(object recipient)
        {
            // keepTargetAlive, as in AIOMessage.Subscribe.
            Messenger.Default.Register<AddNewCommboard>(recipient, recipient, m => Action(m.Content), true);
        }
    }
}
