namespace RenveLix.Model
{
    /// <summary>
    /// The DataType of a Ref in the description. BitArea is BitLength bits from BitOffset; the others
    /// are whole values of their size from ByteOffset.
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
