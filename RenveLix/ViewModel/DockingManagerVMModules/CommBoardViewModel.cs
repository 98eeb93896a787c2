/*
 * Presents one communication board as a node in the project tree, with a context menu and a
 * timer-driven online session. Online opens the port, checks the device against the configured
 * modules and starts a 200 ms timer. Each tick uploads process parameters from the board and then
 * from each submodule, and any failure calls Offline, which stops the timer and closes the port.
 * The IsOnline setter keeps menu state, the image view model and the tree label in step with the
 * connection. Changes on the model are forwarded as Children and NodeName notifications.
 */
using RenveLix.Messages;
using RenveLix.Model;
using RenveLix.View.Dialog;
using BoxPconn;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace RenveLix.ViewModel.DockingManagerVMModules
{
    [LoggerSource(ClassName = "Commboard")]
    public class CommBoardViewModel : AioNodeViewModel
    {
        #region Field

        private readonly ProjectsManager _projectsViewModel;
        /// <summary>
        /// Created in the constructor but started only by Online; its Elapsed event runs on thread
        /// pool threads, not on the UI thread.
        /// </summary>
        private System.Timers.Timer _onlineTimer;
        /// <summary>
        /// Reentrancy flag for the timer callback: 1 while a tick is running and 0 otherwise. A
        /// tick that finds 1 returns at once, so slow uploads drop ticks instead of overlapping.
        /// Every exit path of a running tick sets it back to 0.
        /// </summary>
        private int _inTimer = 0;
        /// <summary>
        /// Set after the first fully successful tick of a session, so the online message is logged
        /// once per connection. It is cleared on every failure and by Online.
        /// </summary>
        private bool _showedOnline = false;

        private MenuItemBase _addmoduleMenu;
        private MenuItemBase _onlineMenu;
        private MenuItemBase _offlineMenu;
        private MenuItemBase _upLoadParamMenu;
        private MenuItemBase _downLoadParamMenu;
        private MenuItemBase _deleteMenu;
        /// <summary>
        /// Backing field of IsOnline; write it only through the setter, which also updates the
        /// menus and the label.
        /// </summary>
        private bool _isOnline;
        #endregion

        #region Property

        public CommBoardModel CommBoard { get; private set; }

        public ILog Logger => LoggerFactory.GetLogger();

        #endregion


        #region Construct
        /// <summary>
        /// Order matters here: InitMenuItems and the Image assignment must run before anything sets
        /// IsOnline, because its setter dereferences the menu fields and Image. The timer gets a
        /// 200 ms interval here but is not started.
        /// </summary>
        public CommBoardViewModel(ProjectsManager projectsViewModel, CommBoardModel commBoardModel)
        {
            _projectsViewModel = projectsViewModel;
            CommBoard = commBoardModel;
            CommBoard.PropertyChanged += CommBoard_PropertyChanged;
            IsExpanded = true;
            this.ToolTip = CommBoard.ModuleInfo.Description;
            this.Icon = "/Images/AIOBox.png";
            

            InitMenuItems();

            Parameter = new ParameterViewModel(CommBoard.VirtualSubmoduleItem);
            ProcessImage = new ProcessImageViewModel(CommBoard.VirtualSubmoduleItem);
            AddressMap = new AddressMapViewModel(CommBoard);
            Image = new ImageViewModel();
            // Setting CommBoardViewModel makes the image view model subscribe to this node's
            // PropertyChanged.
            Image.CommBoardViewModel = this;
            Image.AIoInfo.ModuleName = CommBoard.DisplayName;
            Image.AIoInfo.ModuleType = CommBoard.ModuleInfo.ModuleType;
            Image.AIoInfo.Description = CommBoard.ModuleInfo.Description;
            Image.AIoInfo.HardwareRelease=  CommBoard.ModuleInfo.HardwareRelease;
            Image.AIoInfo.SoftwareRelease = CommBoard.ModuleInfo.SoftwareRelease;
            Image.AIoInfo.VendorName = CommBoard.ModuleInfo.VendorName;
            _onlineTimer = new System.Timers.Timer();
            _onlineTimer.Interval = 200;
            _onlineTimer.Elapsed += OnlineTimer_Elapsed;
        }



        #endregion

        #region Event
        /// <summary>
        /// Polling tick. The board's own process parameters are uploaded first, then each
        /// submodule's in Submodules order. The first exception ends the pass and takes the node
        /// offline. The online message is logged only after a pass in which every upload succeeded.
        /// </summary>
        private void OnlineTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Exchange sets the flag to 1 and returns the old value, so only a caller that saw 0
            // runs the body; ticks that arrive meanwhile are skipped, not queued.
            if (Interlocked.Exchange(ref _inTimer, 1) == 0)
            {
                try
                {
                    // If the port has been closed elsewhere, the session ends: the else branch
                    // logs an error and goes offline.
                    if (CommBoard.IsOpened)
                    {

                        try
                        {
                            CommBoard.UploadProcessParams();
                        }
                        catch (PconnIoException ex)
                        {
                            // DeviceRestarted is logged as a device restart and Timeout as a timeout,
                            // and any other code is logged as an error. Every case goes offline.
                            if (ex.ExceptionCode == PconnExceptionCode.DeviceRestarted)
                            {
                                Logger.Warning(CommBoard.DisplayName, AIOStringInfo.MsgDeviceRestartOffline);
                                Offline();
                                // Releasing the flag before returning lets a later session poll
                                // again; Online also resets it before starting the timer.
                                Interlocked.Exchange(ref _inTimer, 0);
                                _showedOnline = false;
                                return;
                            }
                            switch (ex.ExceptionCode)
                            {
                                case PconnExceptionCode.Timeout:
                                    Logger.Warning(CommBoard.DisplayName, AIOStringInfo.MsgDeviceTimeout);
                                    Offline();
                                    Interlocked.Exchange(ref _inTimer, 0);
                                    _showedOnline = false;
                                    return;
                                default:
                                    Logger.Error(CommBoard.DisplayName, ex.ExceptionCode.ToString());
                                    Offline();
                                    Interlocked.Exchange(ref _inTimer, 0);
                                    _showedOnline = false;
                                    return;
                            }
                        }
                        catch (PconnException ex)
                        {
                            Logger.Warning(CommBoard.DisplayName, ex.ExceptionCode.ToString());
                            Offline();
                            Interlocked.Exchange(ref _inTimer, 0);
                            _showedOnline = false;
                            return;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(CommBoard.DisplayName, ex.Message);
                            Offline();
                            Interlocked.Exchange(ref _inTimer, 0);
                            _showedOnline = false;
                            return;
                        }

                        // Submodules get the same handling as the board above, but are logged
                        // under the submodule's DisplayName. A failing submodule stops the loop,
                        // so later ones are not polled on this tick.
                        foreach (var c in CommBoard.Submodules)
                        {
                            try
                            {
                                c.UploadProcessParams();
                            }
                            catch (PconnIoException ex)
                            {
                                if (ex.ExceptionCode == PconnExceptionCode.DeviceRestarted)
                                {
                                    Logger.Warning(c.DisplayName, AIOStringInfo.MsgDeviceRestartOffline);
                                    Offline();
                                    Interlocked.Exchange(ref _inTimer, 0);
                                    _showedOnline = false;
                                    return;
                                }
                                switch (ex.ExceptionCode)
                                {
                                    case PconnExceptionCode.Timeout:
                                        Logger.Warning(c.DisplayName, AIOStringInfo.MsgDeviceTimeout);
                                        Offline();
                                        Interlocked.Exchange(ref _inTimer, 0);
                                        _showedOnline = false;
                                        return;
                                    default:
                                        Logger.Error(c.DisplayName, ex.ExceptionCode.ToString());
                                        Offline();
                                        Interlocked.Exchange(ref _inTimer, 0);
                                        _showedOnline = false;
                                        return;
                                }
                            }
                            catch (PconnException ex)
                            {
                                Logger.Warning(c.DisplayName, ex.ExceptionCode.ToString());
                                Offline();
                                Interlocked.Exchange(ref _inTimer, 0);
                                _showedOnline = false;
                                return;
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(c.DisplayName, ex.Message);
                                Offline();
                                Interlocked.Exchange(ref _inTimer, 0);
                                _showedOnline = false;
                                return;
                            }


                        }


                        // Logs only on the first successful tick after a connect or a failure;
                        // later ticks just keep the flag true.
                        if (_showedOnline == false)
                        {
                            Logger.Info(NodeName, AIOStringInfo.MsgDeviceOnline);
                        }

                        _showedOnline = true;

                    }
                    else
                    {
                        Logger.Error(AIOStringInfo.ErrDeviceIsNotOpen);
                        Offline();
                        Interlocked.Exchange(ref _inTimer, 0);
                        _showedOnline = false;
                        return;

                    }
                }
                catch (Exception ex)
                {
                    CommBoard.Dispose();
                    Logger.Warning(NodeName, ex.ToString());
                    Offline();
                    Interlocked.Exchange(ref _inTimer, 0);
                    _showedOnline = false;
                    return;
                }

                // Normal exit of a tick: release the flag so the next Elapsed event runs the body.
                Interlocked.Exchange(ref _inTimer, 0);

            }
        }

        /// <summary>
        /// Unlike the timer, only DeviceRestarted and Timeout go offline here. Other codes and
        /// exceptions are logged, and the node stays online.
        /// </summary>
        private void ProcessAction(Action action)
        {
            try
            {
                action();
            }
            catch (PconnIoException ex)
            {

                if (ex.ExceptionCode == PconnExceptionCode.DeviceRestarted)
                {
                    Logger.Warning(NodeName, AIOStringInfo.MsgDeviceRestartOffline);
                    Offline();
                    Interlocked.Exchange(ref _inTimer, 0);
                    return;
                }
                switch (ex.ExceptionCode)
                {

                    case PconnExceptionCode.Timeout:
                        Logger.Warning(NodeName, AIOStringInfo.MsgDeviceTimeout);
                        Offline();
                        Interlocked.Exchange(ref _inTimer, 0);
                        return;
                    default:
                        Logger.Error(NodeName, ex.ExceptionCode.ToString());
                        return;
                }


            }
            catch (PconnException ex)
            {
                Logger.Warning(NodeName, ex.ExceptionCode.ToString());
                return;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, ex.Message);
                return;
            }
        }

        /// <summary>
        /// Maps model changes to the view properties built from them. Submodules feed Children, and
        /// interface, port, IP address and display name all feed NodeName. Any other property
        /// raises nothing.
        /// </summary>
        private void CommBoard_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(CommBoard.Submodules):
                    RaisePropertyChanged(() => Children);
                    break;
                case nameof(CommBoard.PortName):
                case nameof(CommBoard.SelectInterface):
                case nameof(CommBoard.IPAddress):
                case nameof(CommBoard.DisplayName):
                    RaisePropertyChanged(() => NodeName);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Override

        /// <summary>
        /// Builds a fresh collection on every read and wraps each submodule in a new
        /// SubmoduleViewModel with this node as parent. An empty Submodules list gives an empty
        /// collection. Views refresh it through the Children notification raised when Submodules
        /// changes.
        /// </summary>
        public override ObservableCollection<AioNodeViewModel> Children
        {
            get
            {
                var childrens = new ObservableCollection<AioNodeViewModel>();
                foreach (var sub in CommBoard.Submodules)
                {
                    childrens.Add(new SubmoduleViewModel(this, sub));
                }
                return childrens;
            }
        }

        public override string NodeName
        {
            get
            {
                // The label is an optional online tag in 【】 brackets, then DisplayName with
                // PortName in parentheses when the serial interface is selected, else with
                // IPAddress. Example: offline, serial, DisplayName "Box1", PortName "COM3" gives
                // "Box1(COM3)"; online adds the tag in front.
                return (IsOnline ? "【" + AIOStringInfo.Online + "】" : "") + (CommBoard.SelectInterface == AIOStringInfo.SerialPort ? $"{CommBoard.DisplayName}({CommBoard.PortName})" : $"{CommBoard.DisplayName}({CommBoard.IPAddress})");
            }
        }

        #endregion

        /// <summary>
        /// Builds the context menu. Actions that change the configuration or the device (add
        /// module, upload, download, delete) return at once while online, and the IsOnline setter
        /// also disables them then.
        /// </summary>
        private void InitMenuItems()
        {
            _addmoduleMenu = AddMenuItem(AIOStringInfo.CommBoardCMD_AddModule, () =>
                 {
                     if (IsOnline)
                         return;
                     var createModuleViewModel = new CreateModuleViewModel();
                     createModuleViewModel.InitModuleViewModel(CommBoard);
                     AIOMessage.Send(new ShowCreateModuleWindowCommand(createModuleViewModel));
                     Logger.Info(NodeName, AIOStringInfo.MsgModuleManage);
                 });

            // Online throws when opening or matching fails. Those exceptions are logged as
            // warnings here, so the menu action does not fault.
            _onlineMenu = AddMenuItem(AIOStringInfo.CommboardConnect, async () =>
            {
                try
                {
                    await Online();
                }
                catch (Exception ex)
                {
                    Logger.Warning(NodeName, ex.Message);
                }
            });

            _offlineMenu = AddMenuItem(AIOStringInfo.CommboardDisConnect, () =>
            {

                try
                {
                    Offline();
                }
                catch (Exception ex)
                {
                    Logger.Warning(AIOStringInfo.Commboard + ":" + CommBoard.DisplayName, ex.Message);
                }


            });
            // The node starts offline, so only the connect item is visible until IsOnline switches
            // them.
            _offlineMenu.Visiable = false;
            _upLoadParamMenu = AddMenuItem(AIOStringInfo.CommboardUploadConfig, async () =>
            {
                try
                {
                    if (IsOnline)
                        return;
                    // Exceptions from the transfer are logged as warnings, and the success message
                    // is logged only when it completes.
                    await CommBoard.UploadAllParamsAsync();
                    Logger.Info(NodeName, AIOStringInfo.MsgUploadConfigSuccess);

                }
                catch (Exception ex)
                {
                    Logger.Warning(NodeName, ex.Message);


                }
            });

            _downLoadParamMenu = AddMenuItem(AIOStringInfo.CommboardDownloadConfig, async () =>
             {
                 try
                 {
                     if (IsOnline)
                         return;
                     await CommBoard.DownloadAllParamsAsync();
                     Logger.Info(NodeName, AIOStringInfo.MsgDownloadConfigSuccess);
                 }
                 catch (Exception ex)
                 {
                     Logger.Warning(NodeName, ex.Message);
                 }
             });

            _deleteMenu = AddMenuItem(AIOStringInfo.CommboardDelete, () =>
            {
                if (IsOnline)
                    return;

                // Removing this node from the project manager's children takes it out of the tree.
                // This is blocked while online.
                _projectsViewModel.Children.Remove(this);
                Logger.Info(NodeName, AIOStringInfo.CommboardDelete);
            });

            AddMenuItem(AIOStringInfo.Rename, () =>
              {
                  AIOMessage.Send(new RenameCommand(CommBoard));
                  Logger.Info(NodeName, AIOStringInfo.Rename);
              });
            AddMenuItem(AIOStringInfo.Properties, () =>
            {
                AIOMessage.Send(new ShowPropertiesCommand(CommBoard));
            });
        }


        private void ShowErrMessage(string message)
        {
            AIOMessage.Send(new ShowErrorMessageCommand(message));
        }


        #region 公共接口

        /// <summary>
        /// The setter keeps everything tied to the connection in step. Connect is visible only when
        /// offline and disconnect only when online, the configuration items are disabled while
        /// online, the image view mirrors the state and the label turns italic. NodeName is raised
        /// because its online tag depends on this value.
        /// </summary>
        public bool IsOnline
        {
            get { return _isOnline; }
            private set
            {
                _isOnline = value;
                _onlineMenu.Visiable = !value;
                _offlineMenu.Visiable = value;
                _addmoduleMenu.Enable = !value;
                _upLoadParamMenu.Enable = !value;
                _downLoadParamMenu.Enable = !value;
                _deleteMenu.Enable = !value;
                Image.IsOnline = value;
                if (value)
                {
                    FontStyle = System.Windows.FontStyles.Italic;
                }
                else
                    FontStyle = System.Windows.FontStyles.Normal;
                RaisePropertyChanged(() => NodeName);
                RaisePropertyChanged(() => IsOnline);
            }
        }

        /// <summary>
        /// Polling period of the timer in milliseconds. Values outside 50 to 20000 throw and leave
        /// the interval unchanged: 30 is rejected, while 50 and 20000 are accepted.
        /// </summary>
        public double Interval
        {
            get { return this._onlineTimer.Interval; }
            set
            {
                if (value < 50)
                    throw new Exception("轮询时间最小50ms");
                if (value > 20000)
                    throw new Exception("轮询时间最大20000ms");
                this._onlineTimer.Interval = value;
            }
        }
        /// <summary>
        /// This opens the port and checks that the device matches the configured module structure,
        /// then starts polling. On a mismatch it closes the port and throws ErrModuleStruct.
        /// Exceptions from opening or matching also close the port and reach the caller.
        /// </summary>
        public async Task Online()
        {
            try
            {
                // A serial port is opened only if it is not already open; for other interfaces
                // OpenPort is called on every connect.
                if (this.CommBoard.SelectInterface == AIOStringInfo.SerialPort)
                {
                    if (this.CommBoard.IsOpened == false)
                        this.CommBoard.OpenPort();
                }
                else
                {
                    this.CommBoard.OpenPort();
                }

                var ret = await this.CommBoard.IsDeviceMatchAsync();
                if (ret)
                {
                    this.Image.AIoInfo.ModuleName = this.CommBoard.DisplayName;
                    // Snapshot of the structure the device reports, for the image view; Offline
                    // sets it back to null.
                    this.Image.OnlineModuleInfo = new OnlineModuleInfo(this.CommBoard.BoxIoInfoStruct);
                    // Both flags are reset before the timer starts, so the first tick is not
                    // skipped and the online message is logged again for this session.
                    this._inTimer = 0;
                    this._showedOnline = false;
                    this._onlineTimer.Enabled = true;
                    this._onlineTimer.Start();
                    // IsOnline is set last, so the menus switch only after the device has matched
                    // and polling has begun.
                    this.IsOnline = true;

                }
                else
                {
                    this.CommBoard.ClosePort();
                    this.IsOnline = false;
                    throw new Exception(AIOStringInfo.ErrModuleStruct);
                }



            }
            catch (Exception)
            {
                // The node stays offline, so the port opened above must not stay open.
                this.CommBoard.ClosePort();
                throw;
            }

        }

        /// <summary>
        /// Tears down a session: it clears the online image data, stops polling, closes the port
        /// and resets the menus through IsOnline. It is called from the menu and, on failure, from
        /// the timer thread. It logs errors instead of rethrowing, so callers are not interrupted
        /// by errors during teardown.
        /// </summary>
        public void Offline()
        {
            try
            {
                this.Image.OnlineModuleInfo = null;
                this.RaisePropertyChanged("Image");
                // Stopping the timer does not abort a tick that is already running. That tick
                // still releases the flag on its way out.
                _onlineTimer.Stop();
                _onlineTimer.Enabled = false;
                this.CommBoard.ClosePort();
                this.IsOnline = false;
                Logger.Info(NodeName, AIOStringInfo.MsgDeviceOffOnline);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);

            }
        }
        #endregion



    }




}
