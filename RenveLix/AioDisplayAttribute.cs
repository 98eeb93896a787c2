using System.ComponentModel;

namespace RenveLix
{
    /// <summary>A DisplayName looked up by key in the current language, e.g. [AioDisplay("AIOBoxBase_Name")].</summary>
    public class AioDisplayAttribute : DisplayNameAttribute
    {
        public AioDisplayAttribute(string key) : base(key)
        {
            Key = key;
        }

        public string Key { get; }

        public override string DisplayName => AIOStringInfo.GetStaticSource(Key);
    }
}
