namespace BoxPconn.Model
{
    /// <summary>
    /// 一个槽位的过程数据。A direction the module does not have is null.
    /// </summary>
    public class ProcessDatasStruct
    {
        /// <summary>
        /// 输入数据
        /// </summary>
        public byte[] InputDatas { get; set; }

        /// <summary>
        /// 输出数据
        /// </summary>
        public byte[] OutputDatas { get; set; }
    }
}
