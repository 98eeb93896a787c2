using System;
using GalaSoft.MvvmLight.Messaging;
using RenveLix.Model;

namespace RenveLix.Messages
{
    /// <summary>
    /// 添加通讯板：a new board for one project. The project subscribes with Subscribe(this); the
    /// new-box dialog sends the board with that project as Target, so no other project receives
    /// it.
    /// </summary>
    public class AddNewCommboard : AIOCommand<CommBoardModel>
    {
        /// <summary>
        /// For the receiving project: action adds the board.
        /// </summary>
        public AddNewCommboard(Action<CommBoardModel> action) : base(action)
        {
        }

        /// <summary>
        /// For the sender: board goes to the receiver that subscribed as target.
        /// </summary>
        public AddNewCommboard(CommBoardModel board, object target) : base(board)
        {
            Target = target;
        }

        public object Target { get; }

        /// <summary>
        /// Receives the boards sent with recipient as their Target.
        /// </summary>
        public void Subscribe(object recipient)
        {
            // keepTargetAlive, as in AIOMessage.Subscribe.
            Messenger.Default.Register<AddNewCommboard>(recipient, recipient, m => Action(m.Content), true);
        }
    }
}
