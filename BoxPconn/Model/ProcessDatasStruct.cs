namespace BoxPconn.Model
{
    /// <summary>
    /// One slot's process data. A direction the module does not have is null.
    /// </summary>
    public class ProcessDatasStruct
    {
        public byte[] InputDatas { get; set; }

        public byte[] OutputDatas { get; set; }
    }
}
