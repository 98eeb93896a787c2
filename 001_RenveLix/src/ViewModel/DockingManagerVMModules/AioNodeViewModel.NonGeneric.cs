namespace RenveLix.ViewModel.DockingManagerVMModules
{
    /// <summary>
    /// Project tree node whose children are any AioNodeViewModel: projects hold boards, boards hold
    /// submodules.
    /// </summary>
    public class AioNodeViewModel : AioNodeViewModel<AioNodeViewModel>
    {
    }
}
