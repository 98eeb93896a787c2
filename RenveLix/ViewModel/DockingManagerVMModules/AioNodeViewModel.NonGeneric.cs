namespace RenveLix.ViewModel.DockingManagerVMModules
{
    /// <summary>Project tree node: projects hold boards, boards hold submodules.</summary>
    public class AioNodeViewModel : AioNodeViewModel<AioNodeViewModel>
    {
    }
}
