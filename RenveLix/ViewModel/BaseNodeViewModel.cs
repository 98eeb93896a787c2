/*
 * Base view model for a tree node: it holds the display text, font, icons, selection and expansion
 * flags, a list of child nodes and a list of context menu items. Only FontStyle and NodeName raise
 * change notifications; the other flags and texts are plain properties. The menu helpers build a
 * MenuItemBase from a header, icon and action, then either append it or insert it at an index, and
 * return it so callers can adjust it further.
 */
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using System.Windows;

namespace RenveLix.ViewModel
{
    /// <summary>
    /// The self-referencing constraint makes Children hold the concrete derived node type, so a
    /// SearchModuleTreeBaseNodeViewModel's children are SearchModuleTreeBaseNodeViewModel too.
    /// </summary>
    public class BaseNodeViewModel<T> : ViewModelBase, IAioTreeNode<T> where T : BaseNodeViewModel<T>
    {
        public const int DefaultFontSize = 14;
        private string _nodeName;
        private ObservableCollection<T> _childrenNodes;

        /// <summary>
        /// Both collections are created here, so Children and MenuItems are non-null from
        /// construction and the menu helpers can add without null checks.
        /// </summary>
        public BaseNodeViewModel()
        {
            _nodeName = "Tree Node";
            FontSize = DefaultFontSize;
            _childrenNodes = new ObservableCollection<T>();
            MenuItems = new ObservableCollection<MenuItemBase>();
            FontStyle = FontStyles.Normal;
        }

        private FontStyle _fontStyle;
        public FontStyle FontStyle
        {
            get
            {
                return _fontStyle;
            }
            set
            {
                _fontStyle = value;
                RaisePropertyChanged("FontStyle");
            }
        }

        public int FontSize { get; set; }

        public virtual string NodeName
        {
            get { return _nodeName; }
            set
            {
                _nodeName = value;
                RaisePropertyChanged(() => NodeName);
            }
        }

        public bool IsSelected { get; set; }
        public bool IsExpanded { get; set; }

        public string ToolTip { get; set; }

        public string Icon { get; set; }

        public string SelectIcon { get; set; }

        public virtual ObservableCollection<T> Children
        {
            get { return _childrenNodes; }
            set { _childrenNodes = value; }
        }

        public ObservableCollection<MenuItemBase> MenuItems { get; set; }

        public void AddMenuItem(MenuItemBase item)
        {
            MenuItems.Add(item);
        }

        public MenuItemBase AddMenuItem(string header, string icon, System.Action action)
        {
            var menuItem = new MenuItemBase(header, action) { Icon = icon };
            MenuItems.Add(menuItem);
            return menuItem;
        }

        public MenuItemBase AddMenuItem(string header, System.Action action)
        {
            return AddMenuItem(header, "", action);
        }

        /// <summary>
        /// The index goes straight to ObservableCollection.Insert, which throws when it is negative
        /// or greater than the current count; an index equal to the count appends.
        /// </summary>
        public MenuItemBase InsertMenuItem(int index, string header, string icon, System.Action action)
        {
            var menuItem = new MenuItemBase(header, action) { Icon = icon };
            MenuItems.Insert(index, menuItem);
            return menuItem;
        }

        public MenuItemBase InsertMenuItem(int index, string header, System.Action action)
        {
            return InsertMenuItem(index, header, null, action);
        }

        public void InsertMenuItem(int index, MenuItemBase menuItem)
        {
            MenuItems.Insert(index, menuItem);
        }       
    }
}
