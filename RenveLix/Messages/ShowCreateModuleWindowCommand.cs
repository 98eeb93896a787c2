/*
 * Message command that asks for the create-module dialog, carrying either its view model or the
 * handler that receives one.
 */
using System;

namespace RenveLix.Messages
{
    /// <summary>显示模块管理对话框</summary>
    public class ShowCreateModuleWindowCommand : AIOCommand<RenveLix.View.Dialog.CreateModuleViewModel>
    {
        public ShowCreateModuleWindowCommand(Action<RenveLix.View.Dialog.CreateModuleViewModel> action) : base(action)
        {
        }

        public ShowCreateModuleWindowCommand(RenveLix.View.Dialog.CreateModuleViewModel content) : base(content)
        {
        }
    }
}
