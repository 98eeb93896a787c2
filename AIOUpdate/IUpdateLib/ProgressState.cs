/*
 * Both values are packet numbers, so a run of N packets has Total = N - 1.
 */
namespace IUpdateLib
{
    /// <summary>
    /// 升级进度：Current为当前包号，Total为最后一包的包号
    /// </summary>
    public class ProgressState
    {
        public int Total { get; set; }
        public int Current { get; set; }
    }
}
