/*
 * Entry for any non-zero slot; it adds nothing to AioModuleInfo.
 */
namespace IUpdateLib
{
    public class IOBoardInformation : AioModuleInfo
    {
    }
}
