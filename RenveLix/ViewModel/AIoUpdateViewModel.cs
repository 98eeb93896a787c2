/*
 * Drives a device firmware-update screen through one IUpdate instance that is created in the
 * constructor. The user loads an update file by dialog or by drag-and-drop, reads the connected
 * box and its slot modules into a tree, and then runs the update. Each device call first passes
 * the serial or network settings to SetInterface. Long operations report back through Progress<T>
 * objects that write the status text, the progress bar and the current device object. They share
 * one CancellationTokenSource field, which StopCommand cancels, and changing the operation type
 * requires admin mode, entered by password.
 */
using RenveLix;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace RenveLix.ViewModel
{
    public class AIoUpdateViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared by the LoadFile, GetDeviceParam and Update calls below, and disposed in Cleanup.
        /// </summary>
        private IUpdateLib.IUpdate _update;
        #region Parameters
        /// <summary>
        /// PortType is compared with AIOStringInfo.SerialPort before each device call; any other
        /// value sends false as SetInterface's serial flag. DeviceIP is passed either way.
        /// </summary>
        public string PortType { get; set; } = AIOStringInfo.SerialPort;
        public string PortName { get; set; } = "COM1";
        public string DeviceIP { get; set; } = "192.168.1.100";
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public AIoUpdateViewModel()
        {
            // The three entries pair a display string with each operation type and feed the
            // OperationType choice; the list is not changed after construction.
            ListOperation = new List<OperationT>();
            ListOperation.Add(new OperationT() { EnumValueName = AIOStringInfo.ModuleUpdateOperationNormal, OperationType = IUpdateLib.OperationType.Normal });
            ListOperation.Add(new OperationT() { EnumValueName = AIOStringInfo.ModuleUpdateOperationHardware, OperationType = IUpdateLib.OperationType.Hardware });
            ListOperation.Add(new OperationT() { EnumValueName = AIOStringInfo.ModuleUpdateOperationDirect, OperationType = IUpdateLib.OperationType.Direct });
            // Must exist before any command runs, because the handlers below write Progress
            // members without a null check.
            Progress = new ProgressObject();
            ReadBoxIoCommand = new RelayCommand(OnReadBoxIoClick);
            UpdateCommand = new RelayCommand(OnUpdateClick);
            SelectFileCommand = new RelayCommand(OnSelectFileClick);
            DropCommand = new RelayCommand<DragEventArgs>(OnDrop);
            TreeNodes = new ObservableCollection<UpdateTreeNode>();
            _update = new AIOUpdate.AioUpdate();
        }

        private void OnSelectFileClick()
        {
            var odlg = new Microsoft.Win32.OpenFileDialog();
            odlg.Title = "Select Updated File";
            odlg.Filter = "norverioData(*.norverioData)|*.norverioData|All(*.*)|*.*";
            // ShowDialog returns bool?, so cancelling or closing the dialog gives false or null
            // and nothing is loaded.
            if (odlg.ShowDialog() == true)
            {
                LoadFile(odlg.FileName);
            }
        }

       
        private bool _isAdmin;

        public bool IsAdmin
        {
            get { return _isAdmin; }
            // Only SetAdmin sets this, and only to true, so the status reads "Admin login"
            // whenever it changes.
            private set
            {
                _isAdmin = value;
                StatuMessage = "Admin login";
                RaisePropertyChanged(() => IsAdmin);
            }
        }

        private string _password;

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }
        /// <summary>
        /// Uses the bound Password property; like the overload below, it throws on a wrong
        /// password.
        /// </summary>
        public void SetAdmin()
        {
            SetAdmin(Password);
        }
        /// <summary>
        /// The password is checked against the hash in GloableConfig.xml. A wrong password throws to
        /// the caller rather than setting a status message. Admin mode, once set, is never cleared
        /// by this class.
        /// </summary>
        public void SetAdmin(string password)
        {
            if (GloableConfigManager.IsPassword(password, GloableConfigManager.Instance.AdminPasswordHash))
            {
                IsAdmin = true;
                return;
            }
            throw new Exception("Password error!");
        }

        IUpdateLib.OperationType _operationType;
        private ProgressObject _progress;

        /// <summary>
        /// Declared async void so command and drop handlers can start it. Nothing awaits it, so
        /// every load exception is caught here and shown as the status. Filepath is set before
        /// loading, so after a failure FileName names the new file while UpdateFileObject keeps its
        /// previous value.
        /// </summary>
        private async void LoadFile(string filepath)
        {
            Filepath = filepath;
            // Progress<T> captures the synchronization context when it is constructed, so when
            // created here on the UI thread its handler updates StatuMessage on that thread.
            var progress = new Progress<string>();
            progress.ProgressChanged += (s, n) =>
            {
                StatuMessage = n;
            };

            try
            {
                UpdateFileObject = await _update.LoadFile(progress, Filepath);
                StatuMessage = "load:" + FileName;
            }
            catch (Exception ex)
            {
                StatuMessage = ex.Message;
            };
        }

        private void OnDrop(DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                return;
            }
            string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Exactly one file is accepted; dropping two or more files is ignored without a
            // message.
            if (paths == null || paths.Length != 1)
            {
                return;
            }
            string path = paths[0];
            // The check is case-sensitive, as AioUpdate.LoadFile's is. A path with no extension
            // gives "" and is rejected.
            string extension = Path.GetExtension(path);
            if (extension != ".norverioData")
            {
                StatuMessage = string.Format(AIOStringInfo.ErrUpdateFile, path, ".norverioData");
                return;
            }
            LoadFile(path);
        }
        private async void OnReadBoxIoClick()
        {
            IsBusy = true;
            var updateProgress = new Progress<string>();
            // Overwrites the shared token source so that StopCommand cancels this read rather than
            // an earlier operation.
            _cts = new CancellationTokenSource();
            var cancellationToken = _cts.Token;
            try
            {
                Progress.ProcessVisiable = true;
                Progress.Current = 0;
                // The bar has one step: 0 before the read and 1 once modules come back.
                Progress.MaxValue = 1;
                updateProgress.ProgressChanged += (s, n) =>
                {
                    StatuMessage = n;
                };
                // Returning here still runs the finally block, which clears IsBusy and hides the
                // bar.
                if (string.IsNullOrEmpty(PortName))
                {
                    MessageBox.Show(AIOStringInfo.ErrSelectCom);
                    return;
                }
                // Cleared before the read, so a failed or stopped read leaves the tree empty.
                TreeNodes.Clear();
                _update.SetInterface(PortName, DeviceIP, PortType == AIOStringInfo.SerialPort);
                var modules = await _update.GetDeviceParam(updateProgress, cancellationToken);
                // A null result is reported as a stop, not as an error.
                if (modules != null)
                {
                    Progress.Current = 1;
                    // The slot-0 module becomes the root and every other module becomes its child;
                    // for example, slots 0, 2 and 5 give one root with two children. With several
                    // slot-0 modules only the first is shown. With none, no node is added, yet the
                    // success message is still set.
                    var boxes = from m in modules where m.SlotNumber == 0 select m;
                    if (boxes.Any())
                    {
                        var node = new UpdateTreeNode(boxes.FirstOrDefault()) { IsExpanded = true };
                        var cards = from m in modules where m.SlotNumber != 0 select m;
                        foreach (var m in cards)
                        {
                            node.Children.Add(new UpdateTreeNode(m));
                        }
                        TreeNodes.Add(node);

                    }
                    StatuMessage = AIOStringInfo.MsgReadInfoSuccess;
                }
                else { StatuMessage = AIOStringInfo.HaveStop; }
            }
            catch (Exception ex)
            {
                StatuMessage = ex.Message;
                Progress.ProcessVisiable = false;
                return;
            }
            finally
            {
                IsBusy = false;
                Progress.ProcessVisiable = false;
            }

        }
        public ObservableCollection<UpdateTreeNode> TreeNodes
        {
            get;
        }
        /// <summary>
        /// Unlike the read, this does not set IsBusy.
        /// </summary>
        private async void OnUpdateClick()
        {
            var updateProgress = new Progress<object>();
            var progressNumber = new Progress<IUpdateLib.ProgressState>();
            var progressString = new Progress<string>();
            _cts = new CancellationTokenSource();
            var cancellationToken = _cts.Token;
            try
            {
                Progress.ProcessVisiable = true;
                Progress.Current = 0;
                updateProgress.ProgressChanged += (s, n) =>
                {
                    // Receives the device currently being processed as an untyped object for
                    // binding.
                    UpdateDeviceObject = n;
                };
                progressNumber.ProgressChanged += (s, n) =>
                {
                    // MaxValue is set before Current, so the new total is in place before the
                    // position within it.
                    Progress.MaxValue = n.Total;
                    Progress.Current = n.Current;
                };
                progressString.ProgressChanged += (s, statuMessage) =>
                {
                    StatuMessage = statuMessage;
                };
                try
                {
                    // Only checks that a load succeeded. The file object is not passed to Update,
                    // which runs on the same _update instance that loaded it.
                    if (UpdateFileObject == null)
                    {
                        MessageBox.Show(AIOStringInfo.MsgSelectUpdateFile);
                        return;
                    }
                    _update.SetInterface(PortName, DeviceIP, PortType == AIOStringInfo.SerialPort);
                    await _update.Update(updateProgress, progressNumber, progressString, OperationType, _cts.Token);

                    // Update may return normally after Stop, so the token is checked to tell a
                    // finished update from a stopped one. If Update throws instead, the inner
                    // catch shows the exception's message.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        StatuMessage = AIOStringInfo.MsgUpdateSuccess;
                    }
                    else
                    {
                        StatuMessage = AIOStringInfo.HaveStop;
                    }
                }
                catch (Exception ex)
                {
                    StatuMessage = ex.Message;
                }
                finally
                {
                    Progress.ProcessVisiable = false;
                }

            }
            catch (Exception ex)
            {
                // Reached only by exceptions raised outside the inner try, such as during the
                // progress setup above; these show the full exception text in a box and reset the
                // bar.
                MessageBox.Show(ex.ToString());
                Progress.Current = 0;
                Progress.ProcessVisiable = false;
                return;
            }

        }
        public List<OperationT> ListOperation { get; }
        public IUpdateLib.OperationType OperationType
        {
            get
            {
                return _operationType;
            }
            set
            {
                // Refusing still raises PropertyChanged, so a bound selector rereads the unchanged
                // value and drops the user's choice.
                if (!IsAdmin)
                {
                    StatuMessage = "Admin operation need password!";
                    RaisePropertyChanged(() => OperationType);
                    return;
                }
                _operationType = value;
                StatuMessage = "Operation type Changed";
                RaisePropertyChanged(() => OperationType);
            }
        }

        /// <summary>
        /// update command
        /// </summary>
        public RelayCommand UpdateCommand { get; set; }
        public RelayCommand ReadBoxIoCommand { get; set; }
        public RelayCommand SelectFileCommand { get; set; }
        /// <summary>
        /// A new command object is built on each get. It cancels whichever source the last read or
        /// update created, does nothing before the first operation, and skips a source that is
        /// already cancelled.
        /// </summary>
        public RelayCommand StopCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (_cts is null)
                    {
                        return;
                    }
                    if (_cts.Token.IsCancellationRequested == false)
                        _cts.Cancel();
                });
            }
        }

        public RelayCommand<DragEventArgs> DropCommand { get; set; }
        private CancellationTokenSource _cts;
        public ProgressObject Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                RaisePropertyChanged("Progress");
            }
        }

        private string _filepath = "";

        public string Filepath
        {
            get { return _filepath; }
            set
            {
                _filepath = value;
                RaisePropertyChanged("Filepath");
                // FileName is derived from Filepath, so its change is raised as well.
                RaisePropertyChanged("FileName");
            }
        }
        /// <summary>
        /// Derived from Filepath, e.g. "D:\\fw\\box.norverioData" gives "box.norverioData". Empty or null
        /// gives "".
        /// </summary>
        public string FileName
        {
            get
            {
                if (string.IsNullOrEmpty(Filepath))
                {
                    return "";
                }
                else
                {
                    return Path.GetFileName(Filepath);
                }
            }
        }
        object _updateFileObject;

        /// <summary>
        /// Holds whatever _update.LoadFile returned; it stays null until a load succeeds, and while
        /// null OnUpdateClick refuses to run.
        /// </summary>
        public object UpdateFileObject
        {
            get { return _updateFileObject; }
            set
            {
                _updateFileObject = value;
                RaisePropertyChanged("UpdateFileObject");
            }

        }
        private string _statuMessage;

        public string StatuMessage
        {
            get { return _statuMessage; }
            set
            {
                _statuMessage = value;
                RaisePropertyChanged(() => StatuMessage);
            }
        }
        private object _updateDeviceObject;

        public object UpdateDeviceObject
        {
            get { return _updateDeviceObject; }
            set
            {
                _updateDeviceObject = value;
                RaisePropertyChanged("UpdateDeviceObject");
            }

        }
        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }
        public override void Cleanup()
        {
            // Disposes the shared updater before the base cleanup runs.
            _update?.Dispose();
            base.Cleanup();
        }
    }
}
