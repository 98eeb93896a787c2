/*
 * Describes the result of checking a received frame as a category plus a note on what differed.
 * UploadDataPacket builds these, and all successful checks share one instance.
 */
namespace AIOUpdate.DataPacket
{
    /// <summary>
    /// 报文校验结果的类别
    /// </summary>
    public enum DataErrorBasicType
    {
        DataRight,
        LenghtError,
        CRCError,
        /// <summary>
        /// 命令码或数据内容与期望的不一致
        /// </summary>
        DataContentError,
    }

    /// <summary>
    /// 报文校验结果：类别和说明哪里不一致的错误码
    /// </summary>
    public class DataErrorType
    {
        public DataErrorType(DataErrorBasicType basic, string errorCode = "")
        {
            Basic = basic;
            ErrorCode = errorCode;
        }

        public DataErrorBasicType Basic { get; }

        /// <summary>
        /// Empty for DataRight; otherwise a parenthesised note such as the received and expected
        /// byte counts.
        /// </summary>
        public string ErrorCode { get; }
    }
}
