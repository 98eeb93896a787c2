namespace RenveLix
{
    /// <summary>
    /// 可重命名对象，used by the rename dialog.
    /// </summary>
    public interface IRenameable
    {
        string GetCurrentName();

        void SetCurrentName(string newname);

        /// <summary>
        /// True when name may be used. Implementations may instead throw an exception whose message
        /// tells the user why not.
        /// </summary>
        bool IsNameValid(string name);
    }
}
