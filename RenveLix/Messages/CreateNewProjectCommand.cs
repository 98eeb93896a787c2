using System;

namespace RenveLix.Messages
{
    /// <summary>The name of the project to create.</summary>
    public class CreateNewProjectCommand : AIOCommand<string>
    {
        public CreateNewProjectCommand(Action<string> action) : base(action)
        {
        }

        public CreateNewProjectCommand(string content) : base(content)
        {
        }
    }
}
