namespace IUpdateLib
{
    /// <summary>
    /// 升级操作权限
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// 型号一致才能升级
        /// </summary>
        Normal,
        /// <summary>
        /// 型号不同但硬件编号一致也能升级
        /// </summary>
        Hardware,
        /// <summary>
        /// 不检查型号，直接升级
        /// </summary>
        Direct,
        eUnknown,
        Advanced = Hardware,
        Super = Direct,
    }
}
