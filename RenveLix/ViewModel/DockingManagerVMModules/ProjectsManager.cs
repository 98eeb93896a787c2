/*
 * Acts as the tree node for one project: it holds the project's name and GSD profile, and it
 * builds child board nodes either from a device access point ID found in that profile or from a
 * ready CommBoardModel. Its context menu offers adding a box, removing the project, searching
 * modules and renaming. It uses MainViewModel's ProjectList both to remove itself and to check
 * that a new name is unique, and Profile must be set before the ID-based CreateModule can produce
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using RenveLix.GSDModel;
using RenveLix.ViewModel.DockingManagerVMModules;
using RenveLix.Model;
using RenveLix.View;
using RenveLix.Messages;
using System.Windows;


namespace RenveLix.ViewModel.DockingManagerVMModules
{
    public class ProjectsManager : AioNodeViewModel, IRenameable
    {
        public ILog Logger = LoggerFactory.GetLogger();

        private readonly MainViewModel _mainViewModel;
        public ProjectsManager(MainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
            Icon = "/Images/projects.png";
            // Hands the ID-based CreateModule overload to an AddNewCommboard and subscribes it
            // with this node; the AddNewCommboard instance is not kept in any field.
            new AddNewCommboard(CreateModule).Subscribe(this);
            IsExpanded = true;
            InitMenu();
        }
        private ISO15745Profile _gsdProfile;
        public ISO15745Profile Profile
        {
            get { return _gsdProfile; }
            set { _gsdProfile = value; }
        }

        private string _projectName;
        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                _projectName = value;
                RaisePropertyChanged(() => ProjectName);
                // NodeName only forwards to ProjectName, so both notifications are raised for
                // bindings to either one.
                RaisePropertyChanged(() => NodeName);
            }
        }

        public override string NodeName
        {
            get { return ProjectName; }
            set { ProjectName = value; }
        }

        private void InitMenu()
        {
            AddMenuItem(AIOStringInfo.NewBoxIo, () =>
            {
                try
                {
                    var viewModel = new CreateNewBoxIOWinVM();
                    // The dialog's view model is handed this project, and any exception while
                    // building or showing the dialog is only logged.
                    viewModel.InitDataItem(this);
                    AIOMessage.Send(new ShowDialogWindowCommand(new CreateNewBoxIOWindow
                    {
                        DataContext = viewModel
                    }));
                }
                catch (Exception exp)
                {
                    Logger.Error(exp.Message);
                }
            });

            AddMenuItem(RenveLix.TextInfoResource.MainText.MainMenu_CloseProject, () => 
            {
                CloseProject();
            });

            AddMenuItem(RenveLix.TextInfoResource.MainText.MainMenu_UploadInfo, () =>
            {
                AIOMessage.Send(new ShowDialogWindowCommand(new ModuleSearchWindow(this)));
            });

            AddMenuItem(AIOStringInfo.Rename, () =>
            {
                AIOMessage.Send(new RenameCommand(this));
            });
        }

        /// <summary>
        /// Returns null when no profile is set or when the profile has no device access point for
        /// the ID; only the second case is logged.
        /// </summary>
        public CommBoardModel CreateModule(string id, string InterfaceType, string com, string ip,string displayName)
        {
            string pID = id;
            string sCom = com;

            if (_gsdProfile != null)
            {
                // The id is read as hexadecimal, so "1A" gives 26; text that is not hex or exceeds
                // 32 bits makes Convert.ToUInt32 throw, and that exception leaves this method.
                DeviceAccessPointItem device = Profile.FindDeviceAccessPointItem(Convert.ToUInt32(pID, 16));

                if (device != null)
                {
                    var aCommBoard = new CommBoardModel(Profile, device)
                    {
                        SelectInterface = InterfaceType,
                        PortName = sCom,
                        IPAddress = ip
                    };

                    var boardNode = new CommBoardViewModel(this, aCommBoard);
                    aCommBoard.DisplayName = displayName;
                    Children.Add(boardNode);

                    Logger.Info(NodeName, string.Format(AIOStringInfo.MsgCreateModule, aCommBoard.DisplayName));

                    return aCommBoard;
                }
                else
                {
                    Logger.Error(NodeName, string.Format(AIOStringInfo.ErrModuleNotFound, pID));
                }
            }
          
            return null;
        }

        /// <summary>
        /// As async void, callers cannot await this or catch its errors; the node is added only
        /// after the parameter upload ends, and a failed upload is logged while the node is still
        /// added.
        /// </summary>
        public async void CreateModule(CommBoardModel commBoard)
        {
            var boardNode = new CommBoardViewModel(this, commBoard);
            try
            {
                await commBoard.UploadAllParamsAsync();
            }
            catch (Exception exp)
            {
                Logger.Error(exp.Message, exp);
            }

            try
            {
                // This runs after the await, and any exception from adding the node is logged as a
                // warning instead of being thrown.
                Children.Add(boardNode);
                Logger.Info(NodeName, string.Format(AIOStringInfo.MsgCreateModule, commBoard.DisplayName));
            }
            catch (Exception exp)
            {
                Logger.Warning(NodeName, exp.Message);
            }
        }

        public string GetCurrentName()
        {
            return ProjectName;
        }

        public void SetCurrentName(string newname)
        {
            ProjectName = newname;
        }

        public void CloseProject()
        {
            // The loop casts every child to CommBoardViewModel; any other kind of child makes the
            // cast throw, and then the project stays in the list. All boards go offline before the
            // project is removed.
            foreach(CommBoardViewModel mod in this.Children.Select(m=>(CommBoardViewModel)m))
            {
                mod.Offline();
            }
            _mainViewModel.ProjectList.Remove(this);
            Logger.Info(ProjectName, string.Format(AIOStringInfo.MsgDeleteProject, ProjectName));
        }
        /// <summary>
        /// Returns true or throws with a message, checking in order: null or empty, more than 30
        /// characters, a digit as first character, then the same NodeName on another project;
        /// "1Box" fails the digit rule and "Box1" passes it.
        /// </summary>
        public bool IsNameValid(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new Exception(AIOStringInfo.ErrEmptyOrNullName);
            }
            if (name.Length > 30)
            {
                throw new Exception(string.Format(AIOStringInfo.ErrOutofRangeName, 30));
            }
            char n1 = name[0];
            if (n1 >= '0' && n1 <= '9')
            {
                throw new Exception(AIOStringInfo.ErrDigtStartName);
            }
            // Projects are told apart by NodeGuid so that this project's own current name does not
            // count as a clash; string.Equals is case-sensitive, so "Box" and "box" do not clash.
            if (_mainViewModel.ProjectList.Where(m=>!m.NodeGuid.Equals(NodeGuid)).Where(m => m.NodeName.Equals(name)).Count() > 0)
            {
                throw new Exception(AIOStringInfo.ErrSameProjectName);
            }
            return true;
        }
    }
}
