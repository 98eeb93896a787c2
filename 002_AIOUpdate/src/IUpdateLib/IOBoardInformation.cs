namespace IUpdateLib
{
    /// <summary>
    /// 插槽1-4中模块的信息
    /// </summary>
    public class IOBoardInformation : AioModuleInfo
    {
    }
}
