/*
 * Backs the new-project dialog. ProjectName is checked on every assignment, and the OK command
 * checks it again before it sends CreateNewProjectCommand and closes the dialog with DialogResult
 * true. Cancel only sets DialogResult to false. Validation failures are thrown as exceptions, and
 * the OK command shows them in a message box.
 */
using RenveLix.Messages;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;

namespace RenveLix.ViewModel.DockingManagerVMModules
{

    public class CreateNewProjectVm : ViewModelBase
    {
        private bool? _dialogResult = null;
        private string _projectName = "NewProject";
        public CreateNewProjectVm()
        {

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

        public MainViewModel MainViewModel { get; set; }
        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                VaildName(value);
                _projectName = value;
                RaisePropertyChanged(() => ProjectName);
            }
        }
        /// <summary>
        /// Checks run in order: the name is not null or empty, has at most 30 characters, and does
        /// not start with an ASCII digit (codes 48 to 57, so "3Axis" with '3' = 51 fails), and no
        /// existing project has a NodeName exactly equal to it. If MainViewModel is null, the
        /// comparison yields null, which is not greater than 0, so the duplicate check is skipped.
        /// </summary>
        private void VaildName(string name)
        {
            if (String.IsNullOrEmpty(name))
                throw new Exception("工程名称不能为空！");
            if(name.Length>30)
                throw new Exception("工程名长度不超过30");
            int a = (int)name[0];
            if (a >= 48 && a <= 57)
                throw new Exception("工程名称不能以数字开头！");
            if (MainViewModel?.ProjectList.Count(m => m.NodeName.Equals(name)) > 0)
                throw new Exception("工程名称不能相同");

        }

        public RelayCommand OkClickCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        // Checked again because the default "NewProject" never passed through the
                        // setter, and the project list may have changed since the name was typed.
                        VaildName(ProjectName);
                        AIOMessage.Send(new CreateNewProjectCommand(ProjectName));
                        this.DialogResult = true;

                    }
                    catch (Exception ex)
                    {

                        System.Windows.MessageBox.Show(ex.Message);
                    }
                });
            }
        }

        public RelayCommand CancelClickCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    this.DialogResult = false;
                });

            }
        }


    }
}
