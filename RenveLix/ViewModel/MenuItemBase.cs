/*
 * Models one menu entry as a bindable node: a header, visibility and enabled flags, an optional
 * command and an observable list of child entries. AddChildMenuItem creates a child, appends it
 * and returns it, so nested menus are built by chaining calls on the returned item.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;

namespace RenveLix.ViewModel
{
    public class MenuItemBase : ViewModelBase
    {
        private string header;
        private bool visiable = true;
        private bool enable = true;
        public MenuItemBase(string header, Action action)
        {
            this.Header = header;
            // A null action leaves MenuCommand null. This is the case for parent entries that only
            // open a submenu.
            if (action != null)
            {
                this.MenuCommand = new RelayCommand(action);
            }
            // Always created, so leaf items expose an empty list rather than null.
            this.ChildMenuItems = new ObservableCollection<MenuItemBase>();
        }

        public MenuItemBase(string header)
            : this(header, null)
        { }

        /// <summary>
        /// Public setter lets callers attach or replace the command after construction, without
        /// change notification.
        /// </summary>
        public RelayCommand MenuCommand { get; set; }

        /// <summary>
        /// Plain auto-property, so a binding does not see changes made after the view reads it.
        /// </summary>
        public string Icon { get; set; }
        public string Header
        {
            get
            {
                return this.header;
            }
            set
            {
                this.header = value;
                this.RaisePropertyChanged(() => Header);
            }
        }

        /// <summary>
        /// Starts true, and setting it notifies bindings. MainViewModel uses it to hide the whole
        /// Edit menu.
        /// </summary>
        public bool Visiable
        {
            get
            {
                return this.visiable;
            }
            set
            {
                this.visiable = value;
                this.RaisePropertyChanged(() => Visiable);
            }
        }
        /// <summary>
        /// Starts true. Unlike a missing command, setting it false keeps the entry shown but
        /// disabled.
        /// </summary>
        public bool Enable
        {
            get
            {
                return this.enable;
            }
            set
            {
                this.enable = value;
                this.RaisePropertyChanged(() => Enable);
            }
        }
        public ObservableCollection<MenuItemBase> ChildMenuItems { get; private set; }

        /// <summary>
        /// Returns the new child, not this item, so the result is the parent for any deeper
        /// entries.
        /// </summary>
        public MenuItemBase AddChildMenuItem(string name, Action action)
        {
            var m = new MenuItemBase(name, action);
            this.ChildMenuItems.Add(m);
            return m;
        }

        public MenuItemBase AddChildMenuItem(string name)
        {
            return AddChildMenuItem(name, null);
        }
    }
}
