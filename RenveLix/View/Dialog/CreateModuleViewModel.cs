/*
 * Runs the dialog that edits which modules sit on a communication board. InitModuleViewModel must
 * run first: it builds the catalogue from the board's description and copies the board's current
 * modules into Modules, each with its slot number. Add and Remove then edit Modules, renumbering
 * slots after each change and refreshing the commands' enabled state. OK hands the list to the
 * board and sets DialogResult to true only if the board accepts it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RenveLix.GSDModel;
using RenveLix.Model;
using RenveLix.ViewModel;

namespace RenveLix.View.Dialog
{
    /// <summary>
    /// View model of the create-module dialog. It lists the description's modules and the board's
    /// modules (slots 1-4); OK writes the edited module list back to the board.
    /// </summary>
    public class CreateModuleViewModel : ViewModelBase
    {
        /// <summary>
        /// A board carries at most four I/O modules, in slots 1 to 4.
        /// </summary>
        public const int MaxModuleCount = 4;

        private CommBoardModel _commBoard;
        private ModuleInfoTemp _selectedCatalogModule;
        private ModuleInfoTemp _selectedModule;
        private bool? _dialogResult;

        public CreateModuleViewModel()
        {
            CatalogModules = new List<ModuleInfoTemp>();
            Modules = new ObservableCollection<ModuleInfoTemp>();
            // Add is enabled only when a catalogue entry is chosen and the board has fewer than
            // MaxModuleCount modules.
            AddCommand = new RelayCommand(OnAdd, () => SelectedCatalogModule != null && Modules.Count < MaxModuleCount);
            RemoveCommand = new RelayCommand(OnRemove, () => SelectedModule != null);
            OKCommand = new RelayCommand(OnOK);
            // Cancel only sets DialogResult to false; the board is left untouched.
            CancelCommand = new RelayCommand(() => DialogResult = false);
        }

        /// <summary>
        /// Reads the catalogue from the board's description and copies the board's modules in slot
        /// order. An existing module keeps its Guid so the board can keep its parameters.
        /// </summary>
        public void InitModuleViewModel(CommBoardModel commBoard)
        {
            _commBoard = commBoard;
            var profile = commBoard.Profile;

            CatalogModules = profile.ProfileBody.ApplicationProcess.ModuleList
                .Select(m =>
                {
                    var name = profile.GetTextByTextID(m.ModuleInfo.Name.TextId);
                    // ModuleIdentNumber is parsed as hexadecimal, with an optional 0x prefix; for
                    // example "0x00020001" gives 131073. A non-hex value or one over 32 bits
                    // throws here.
                    return new ModuleInfoTemp(name, Convert.ToUInt32(m.ModuleIdentNumber, 16))
                    {
                        ModuleType = name,
                        // InfoText is optional in a description.
                        Description = m.ModuleInfo.InfoText == null ? null : profile.GetTextByTextID(m.ModuleInfo.InfoText.TextId)
                    };
                })
                .ToList();
            // CatalogModules is a plain List replaced as a whole, so the view is told about the
            // new list here.
            RaisePropertyChanged(() => CatalogModules);

            Modules.Clear();
            foreach (var sub in commBoard.Submodules)
            {
                // The dialog edits copies, not the board's submodules, so changes reach the board
                // only through OK.
                Modules.Add(new ModuleInfoTemp(sub.DisplayName, sub.ModuleID)
                {
                    ModuleType = sub.ModuleInfo.ModuleType,
                    Description = sub.ModuleInfo.Description,
                    Guid = sub.Guid,
                    IsAdded = true
                });
            }
            UpdateIndexes();
        }

        /// <summary>
        /// 描述文件中的模块
        /// </summary>
        public List<ModuleInfoTemp> CatalogModules { get; private set; }

        public ModuleInfoTemp SelectedCatalogModule
        {
            get { return _selectedCatalogModule; }
            set
            {
                _selectedCatalogModule = value;
                RaisePropertyChanged(() => SelectedCatalogModule);
                AddCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 通讯板上的模块，Index 为槽位号
        /// </summary>
        public ObservableCollection<ModuleInfoTemp> Modules { get; private set; }

        public ModuleInfoTemp SelectedModule
        {
            get { return _selectedModule; }
            set
            {
                _selectedModule = value;
                RaisePropertyChanged(() => SelectedModule);
                RemoveCommand.RaiseCanExecuteChanged();
            }
        }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                RaisePropertyChanged(() => DialogResult);
            }
        }

        public RelayCommand AddCommand { get; private set; }

        public RelayCommand RemoveCommand { get; private set; }

        public RelayCommand OKCommand { get; private set; }

        public RelayCommand CancelCommand { get; private set; }

        private void OnAdd()
        {
            // Checks the same rules as the command's CanExecute, since Execute can be called
            // without asking first.
            if (SelectedCatalogModule == null || Modules.Count >= MaxModuleCount)
                return;
            var catalog = SelectedCatalogModule;
            // Each add makes a new copy, so the same catalogue module can fill several slots. The
            // copy gets no Guid, unlike the copies made from the board.
            var module = new ModuleInfoTemp(catalog.DisplayName, catalog.ModuleID)
            {
                ModuleType = catalog.ModuleType,
                Description = catalog.Description
            };
            Modules.Add(module);
            UpdateIndexes();
            SelectedModule = module;
            // The module count changed, so Add is rechecked; after the fourth module it turns off.
            AddCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Removes the chosen module; the modules after it move up one slot.
        /// </summary>
        private void OnRemove()
        {
            if (SelectedModule == null)
                return;
            Modules.Remove(SelectedModule);
            UpdateIndexes();
            SelectedModule = null;
            // After a removal the count is below MaxModuleCount, so Add can be enabled again.
            AddCommand.RaiseCanExecuteChanged();
        }

        private void OnOK()
        {
            try
            {
                // If the board rejects the list, its message is shown and DialogResult stays
                // unset, so the dialog stays open for further edits.
                _commBoard.UpdateModules(Modules.ToList());
                DialogResult = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void UpdateIndexes()
        {
            for (int i = 0; i < Modules.Count; i++)
            {
                // Slots are numbered from 1, so the first module in the list is in slot 1.
                Modules[i].Index = i + 1;
            }
        }
    }
}
