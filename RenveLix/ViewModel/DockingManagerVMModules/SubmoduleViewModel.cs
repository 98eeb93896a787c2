/*
 * Represents one submodule of a board in the tree, showing its slot and display name and carrying
 * the parameter, process image and address map views built from the submodule model. It listens to
 * the submodule for DisplayName changes and to its board node for IsOnline changes, disabling its
 * upload and download menu entries while the board is online. The upload and download entries move
 * this one submodule's parameters through the board's port.
 */
using System;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using System.Windows;
using System.Windows.Controls;
using RenveLix.ViewModel;
using RenveLix.Model;
using RenveLix.Common;
using RenveLix.Messages;

namespace RenveLix.ViewModel.DockingManagerVMModules
{
    public class SubmoduleViewModel : AioNodeViewModel
    {
        public CommBoardViewModel CommBoardNode { get; private set; }

        private readonly SubmoduleModel _submodule;
        public SubmoduleViewModel(CommBoardViewModel commBoardNode,SubmoduleModel submodule)
        {
            _submodule = submodule;
            // Weak handlers here and on the board node: the board builds new nodes on every read of
            // its Children, and the old ones must not be kept alive by the models they watch.
            PropertyChangedEventManager.AddHandler(_submodule, Submodule_PropertyChanged, string.Empty);
            CommBoardNode = commBoardNode;
            ToolTip = submodule.ModuleInfo.ModuleType;
            // This needs CommBoardNode already set; the node's font is one size below its board's,
            // so a board at 12 gives 11.
            FontSize = commBoardNode.FontSize - 1;
            Image = new ImageViewModel();
            Icon = "/Images/Module.png";
            // InitContextMenu must run before any IsOnline notification can arrive, since
            // OnlineStateChanged writes to the menu fields it creates; that is why the board
            // handler is added only at the end of the constructor.
            InitContextMenu();
            Image.AIoInfo.ModuleName = submodule.DisplayName;
            Image.AIoInfo.ModuleType = submodule.ModuleInfo.ModuleType;
            Image.AIoInfo.Description = submodule.ModuleInfo.Description;
            Image.AIoInfo.HardwareRelease = submodule.ModuleInfo.HardwareRelease;
            Image.AIoInfo.SoftwareRelease = submodule.ModuleInfo.SoftwareRelease;
            Image.AIoInfo.VendorName = submodule.ModuleInfo.VendorName;
            Parameter = new ParameterViewModel(submodule.VirtualSubmoduleItem);
            ProcessImage = new ProcessImageViewModel(submodule.VirtualSubmoduleItem);
            AddressMap = new AddressMapViewModel(submodule);
            // The board's current online state is not applied here, so the menus and the font
            // style follow the board only from its next IsOnline notification.
            PropertyChangedEventManager.AddHandler(CommBoardNode, CommBoardNode_PropertyChanged, string.Empty);
        }

        private void CommBoardNode_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName.Equals("IsOnline"))
            {
                // The new state is read back from the board node rather than taken from the event.
                OnlineStateChanged(CommBoardNode.IsOnline);
            }
        }

        private void OnlineStateChanged(bool online)
        {
            // While online, both transfer entries are disabled and the node is shown in italics,
            // and going offline restores both.
            _downloadMenu.Enable = !online;
            _uploadMenu.Enable = !online;
            if (online)
                FontStyle = FontStyles.Italic;
            else
                FontStyle = FontStyles.Normal;
        }

        private void Submodule_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName.Equals("DisplayName"))
            {
                // NodeName is built from the slot and DisplayName, so a rename of the model must
                // raise NodeName for the tree to redraw; a slot change raises nothing here.
                RaisePropertyChanged(() => NodeName);
            }
        }

        private MenuItemBase _uploadMenu;
        private MenuItemBase _downloadMenu;
        private void InitContextMenu()
        {
            _uploadMenu = AddMenuItem(AIOStringInfo.ModuleUploadConfig, () =>
            {
                try
                {
                    // A port that is already open is used and left open. Otherwise the port is
                    // opened for this one transfer and then closed, also when it fails.
                    if (CommBoardNode.CommBoard.IsOpened)
                    {
                        SubModuleItem.UploadParams();
                    }
                    else
                    {
                        CommBoardNode.CommBoard.OpenPort();
                        try
                        {
                            SubModuleItem.UploadParams();
                        }
                        finally
                        {
                            CommBoardNode.CommBoard.ClosePort();
                        }
                    }
                    // Success is logged only when no exception occurs, and any exception,
                    // including one from OpenPort, is caught below and logged as an error.
                    LoggerFactory.GetLogger().Info(NodeName, string.Format(AIOStringInfo.MsgUploadModuleConfigSuccess, NodeName));
                }
                catch (Exception exp)
                {
                    LoggerFactory.GetLogger().Error(exp.Message);
                }
            });

            _downloadMenu = AddMenuItem(AIOStringInfo.ModuleDownloadConfig, () =>
            {
                try
                {
                    bool accepted;
                    if (CommBoardNode.CommBoard.IsOpened)
                    {
                        // accepted is set on every path that reaches the check below; if OpenPort
                        // or DownloadParams throws, the check is skipped and the exception is
                        // logged.
                        accepted = SubModuleItem.DownloadParams();
                    }
                    else
                    {
                        CommBoardNode.CommBoard.OpenPort();
                        try
                        {
                            accepted = SubModuleItem.DownloadParams();
                        }
                        finally
                        {
                            CommBoardNode.CommBoard.ClosePort();
                        }
                    }
                    // A set the box refuses is a failure, as for the whole board.
                    if (!accepted)
                        throw new Exception(string.Format("[{0}]参数下载失败！", SubModuleItem.DisplayName));
                    LoggerFactory.GetLogger().Info(NodeName, string.Format(AIOStringInfo.MsgDownloadModuleConfigSuccess, NodeName));
                }
                catch (Exception exp)
                {
                    LoggerFactory.GetLogger().Error(exp.Message);
                }
            });

            AddMenuItem(AIOStringInfo.Rename, () =>
            {
                // Rename and Properties are sent with the submodule model rather than this view
                // model; if the model then raises DisplayName, the handler above refreshes
                // NodeName.
                AIOMessage.Send(new RenameCommand(_submodule));
            });

            AddMenuItem(AIOStringInfo.Properties, () =>
            {
                AIOMessage.Send(new ShowPropertiesCommand(_submodule));
            });
        }

        public uint ModuleId
        {
            get { return _submodule.ModuleID; }
        }

        public override string NodeName
        {
            get
            {
                // For example, slot 2 with DisplayName "DI8" gives "2:DI8".
                return string.Format("{0}:{1}", SubModuleItem.SlotNum, SubModuleItem.DisplayName);
            }
        }

        public SubmoduleModel SubModuleItem
        {
            get
            {
                return _submodule;
            }
        }
    }
}
