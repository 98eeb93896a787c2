/*
 * Exposes a box's address list to the view and forwards the box's AddressItems change
 * notification, so bindings re-read the collection when the box replaces it.
 */
using RenveLix.Model;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RenveLix.ViewModel.DockingManagerVMModules
{
    public class AddressMapViewModel : ViewModelBase
    {
        private readonly AioBoxbase _aioBoxbase;

        public AddressMapViewModel(AioBoxbase aioBoxbase)
        {
            _aioBoxbase = aioBoxbase;
            // A weak handler: the box outlives the tree nodes built for it, and must not keep them.
            PropertyChangedEventManager.AddHandler(_aioBoxbase, _aioBoxbase_PropertyChanged, string.Empty);
        }

        /// <summary>
        /// The empty name passed to AddHandler subscribes to every property of the box, so this
        /// filter lets only AddressItems through.
        /// </summary>
        private void _aioBoxbase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AddressItems))
            {
                RaisePropertyChanged(() => AddressItems);
            }
        }
        public ObservableCollection<AddressItem> AddressItems => _aioBoxbase.AddressItems;
    }
}
