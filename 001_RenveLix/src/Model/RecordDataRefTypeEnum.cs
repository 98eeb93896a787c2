namespace RenveLix.Model
{
    /// <summary>
    /// 参数字段的数据类型，即描述文件 Ref 的 DataType。BitArea is BitLength bits from BitOffset; the
    /// others are whole values of their size from ByteOffset.
    /// </summary>
    public enum RecordDataRefTypeEnum
    {
        BitArea,
        Integer8,
        Integer16,
        Integer32,
        Integer64,
        Unsigned8,
        Unsigned16,
        Unsigned32,
        Unsigned64,
        Float32,
        Float64
    }
}
