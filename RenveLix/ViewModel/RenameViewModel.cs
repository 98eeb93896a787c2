/*
 * Backs a rename dialog for any IRenameable object. InitRenameObject must run first: it stores the
 * target and seeds CurrentName and NewName from its current name. The NewName setter checks the
 * target at once, so a binding that sets it needs the target already set. OKClick commits the name
 * through SetNewName and then sets DialogResult, which the view can watch to close.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using CnifLibX;
using RenveLix.Messages;

namespace RenveLix.ViewModel
{
    public class RenameViewModel : ViewModelBase
    {
        private IRenameable renameObj;
        private string currentName;
        private string newName;
        private bool? _dialogResult;

        public RenameViewModel()
        {
            OKClickCommand = new RelayCommand(OKClick, false);
        }

        public void InitRenameObject(IRenameable renameObj)
        {
            this.renameObj = renameObj;
            CurrentName = renameObj.GetCurrentName();
            // Goes through the NewName setter, so the target's IsNameValid runs on its own current
            // name.
            NewName = renameObj.GetCurrentName();
        }

        public string CurrentName
        {
            get { return currentName; }
            set
            {
                currentName = value;
                RaisePropertyChanged(() => CurrentName);
            }
        }

        public string NewName
        {
            get
            {
                return newName;
            }
            set
            {
                // Dereferences renameObj, so setting NewName before InitRenameObject throws a
                // NullReferenceException.
                if (renameObj.IsNameValid(value))
                {
                    newName = value;
                    RaisePropertyChanged(() => NewName);
                }
                else
                {
                    // The message text comes from ProjectBill.GetCharInfo under the key
                    // "Err_ErrorName". The field keeps its old value.
                    throw new Exception(ProjectBill.GetCharInfo("Err_ErrorName", "名称不合法"));
                }      
            }
        }

        public void SetNewName(string newname)
        {
            if (renameObj == null) return;
            // Nothing is written back when the name is unchanged.
            if (newName.Equals(CurrentName)) return;

            if (renameObj.IsNameValid(newname))
            {
                renameObj.SetCurrentName(newName);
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

        private void OKClick()
        {
            // DialogResult becomes true only after the rename step returns. An exception is shown
            // and leaves it as it was.
            try
            {
                SetNewName(NewName);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // The exception's message is sent as a ShowErrorMessageCommand.
                AIOMessage.Send(new ShowErrorMessageCommand(ex.Message));
            }
        }

        public RelayCommand OKClickCommand { get; set; }
    }
}
