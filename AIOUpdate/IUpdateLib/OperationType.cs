namespace IUpdateLib
{
    /// <summary>
    /// 升级前的型号检查：Normal 要求型号一致；Hardware 允许型号不同而硬件编号一致；Direct 不检查。
    /// </summary>
    public enum OperationType
    {
        Normal,
        Hardware,
        Direct,
        eUnknown,
        Advanced = Hardware,
        Super = Direct,
    }
}
