namespace IUpdateLib
{
    /// <summary>
    /// 升级库交给界面属性表显示的对象的基类
    /// </summary>
    public abstract class ParamObject
    {
    }
}
