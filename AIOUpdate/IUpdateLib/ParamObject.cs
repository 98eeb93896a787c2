/*
 * Empty base that lets IUpdate return either FieldModuleInformation or UploadInfo.
 */
namespace IUpdateLib
{
    public abstract class ParamObject
    {
    }
}
