// Stand-in for the MahApps.Metro library: ControlsHelper.ContentCharacterCasing, an attached
// property recording the casing of a control's header content. The stand-in only stores it;
// no stand-in style reads it, so headers show as written.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public static class ControlsHelper
    {
        public static readonly DependencyProperty ContentCharacterCasingProperty = DependencyProperty.RegisterAttached(
            "ContentCharacterCasing", typeof(CharacterCasing), typeof(ControlsHelper),
            new PropertyMetadata(CharacterCasing.Normal));

        public static CharacterCasing GetContentCharacterCasing(UIElement element)
        {
            return (CharacterCasing)element.GetValue(ContentCharacterCasingProperty);
        }

        public static void SetContentCharacterCasing(UIElement element, CharacterCasing value)
        {
            element.SetValue(ContentCharacterCasingProperty, value);
        }
    }
}
