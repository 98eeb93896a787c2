namespace RenveLix
{
    public interface IRenameable
    {
        string GetCurrentName();

        void SetCurrentName(string newname);

        /// <summary>True when name may be used; may instead throw an exception that tells the user why not.</summary>
        bool IsNameValid(string name);
    }
}
