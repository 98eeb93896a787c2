/*
 * Whenever the item collection changes, selects the item at the change's new starting index and
 * scrolls it into view before base handling runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenveLix.Controls
{
    public class AIoListView : ListView
    {
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.SelectedIndex = e.NewStartingIndex;
            this.ScrollIntoView(this.SelectedItem);
            base.OnItemsChanged(e);
        }
    }
}
