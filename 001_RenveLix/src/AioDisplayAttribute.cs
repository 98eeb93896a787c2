using System.ComponentModel;

namespace RenveLix
{
    /// <summary>
    /// 显示名称：a DisplayName given by key and looked up in the current language through
    /// AIOStringInfo, e.g. [AioDisplay("AIOBoxBase_Name")].
    /// </summary>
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
