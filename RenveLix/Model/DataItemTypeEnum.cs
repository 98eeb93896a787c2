/*
 * Lists the process data item types and maps each one to its size in bytes.
 */
using System;

namespace RenveLix.Model
{
    /// <summary>
    /// 过程数据项的数据类型，即描述文件 DataItem 的 DataType。
    /// </summary>
    public enum DataItemTypeEnum
    {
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

    public static class EnumTypeHelper
    {
        /// <summary>
        /// Signed and unsigned types of one width share a size, and Float32 and Float64 take 4 and
        /// 8 bytes. A value outside the enum, such as (DataItemTypeEnum)99, reaches the default
        /// branch and throws.
        /// </summary>
        public static int GetLength(DataItemTypeEnum dataType)
        {
            switch (dataType)
            {
                case DataItemTypeEnum.Integer8:
                case DataItemTypeEnum.Unsigned8:
                    return 1;
                case DataItemTypeEnum.Integer16:
                case DataItemTypeEnum.Unsigned16:
                    return 2;
                case DataItemTypeEnum.Integer32:
                case DataItemTypeEnum.Unsigned32:
                case DataItemTypeEnum.Float32:
                    return 4;
                case DataItemTypeEnum.Integer64:
                case DataItemTypeEnum.Unsigned64:
                case DataItemTypeEnum.Float64:
                    return 8;
                default:
                    throw new Exception("Error data type!");
            }
        }
    }
}
