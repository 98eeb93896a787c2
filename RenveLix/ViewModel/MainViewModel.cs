/*
 * Builds the main window's view model: the menu tree, the list of open projects and the selected
 * node, and it loads the device description profile that every project shares. The constructor
 * first builds the menus and then decrypts the description file block by block into an
 * ISO15745Profile. Each new, opened or dropped project is built as a ProjectsManager with that
 * profile. Saving walks projects, comm boards and submodules into an AioBoxProfile and writes it
 * as compressed XML. Loading closes every open project, then rebuilds them from such a file.
 * projectFilepath ties Save to the file last saved or loaded.
 */
using RenveLix.GSDModel;
using RenveLix.Messages;
using RenveLix.Model;
using RenveLix.Tools;
using RenveLix.View;
using RenveLix.ViewModel.DockingManagerVMModules;
using CnifLibX.Tools;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RenveLix.ViewModel
{
    /// <summary>
    /// Holds state for one main window. Menu commands, drag-drop, the messenger subscription and
    /// the project list all act on the same ProjectList and projectFilepath.
    /// </summary>
    [LoggerSource(ClassName = "Main")]
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays null when the description file is missing or fails to load, so projects created
        /// afterwards get a null Profile.
        /// </summary>
        private ISO15745Profile profile;
        /// <summary>
        /// Empty until a save or load succeeds. While it is empty, Save falls back to the Save As
        /// dialog.
        /// </summary>
        private string projectFilepath = string.Empty;

        /// <summary>
        /// The steps run in this order: collections and menus, then the profile, then commands,
        /// then the messenger subscription. CreateProject can therefore never run before Profile is
        /// set.
        /// </summary>
        public MainViewModel()
        {
            LogMessagesViewModel = new LogMessagesViewModel();
            MainMenuItems = new ObservableCollection<MenuItemBase>();
            ProjectList = new ObservableCollection<AioNodeViewModel>();
            InitMenuItem();

            LoadConfigsFiles();
            Logger.Info(string.Format(AIOStringInfo.MsgAioStart, TextInfoResource.CnifResource.SoftwareName, FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion));
            SelectChangedCommand = new RelayCommand<RoutedPropertyChangedEventArgs<object>>(this.SelectChanged);
            SaveProjectCommand = new RelayCommand(SaveProject);
            RegMessages();
        }

        private void SelectChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // Selections that are not AioNodeViewModel nodes are ignored, so CurrentSelected keeps
            // the previous node.
            if (e.NewValue is AioNodeViewModel model)
            {
                this.CurrentSelected = model;
            }
        }

        /// <summary>
        /// Reads the whole file and decrypts it in 1024-byte blocks, changing the key for every
        /// block after the first. It then trims the plaintext to the length stored in its last four
        /// bytes, decodes it as GB2312 and deserializes it.
        /// </summary>
        private void LoadConfigsFiles()
        {
            string path = GloableConfigManager.Instance.GsdDir + GloableConfigManager.Instance.GsdFileName;
            Logger.Info("Load:" + path);
            // A missing file is logged and leaves profile null; no exception is raised.
            if (!File.Exists(path))
            {
                Logger.FatalError(string.Format(AIOStringInfo.ErrCanNotLoadGsdFile, path), null);
                return;
            }
            try
            {
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                byte[] bytes = new byte[fs.Length];
                byte[] sourceData = new byte[0];
                byte[] iv = new byte[]{
                    17,17,17,17,17,17,17,17,
                    17,17,17,17,17,17,17,17,
                };
                byte[] key = new byte[32]; // KEY_PLACEHOLDER
                int[] keyint = new int[0];

                fs.Read(bytes, 0, bytes.Length);
                fs.Close();

                // Rounds up to whole 1024-byte blocks. For example, 2500 bytes give 2 full blocks
                // plus a partial one, so blockCount is 3.
                int blockCount = bytes.Length % 1024 == 0 ? bytes.Length / 1024 : bytes.Length / 1024 + 1;
                byte[] commonData = new byte[0];
                for (int i = 1; i <= blockCount; i++)
                {
                    sourceData = bytes.MyByteTakeSpecial((i - 1) * 1024, 1024);
                    // The first block uses the starting key. Its bit array then seeds the rotation
                    // for block 2.
                    if (i == 1)
                    {
                        commonData = commonData.MyContat(DisEncrypt(sourceData, key, iv));
                        keyint = BinToInt(key);
                    }
                    else
                    {
                        // sigma is the triangular number of the block index, and the key is
                        // rotated from the previous block's key, not from the first one. Block 2
                        // rotates by 3 bits and block 3 by 6 more. Block 23 gives sigma 276, which
                        // wraps to a 20-bit rotation.
                        int sigma = i * (i + 1) / 2;
                        int changenum = sigma % 256;
                        key = ReturnChangeKey(keyint, changenum);
                        keyint = BinToInt(key);
                        commonData = commonData.MyContat(DisEncrypt(sourceData, key, iv));
                    }
                }
                // The last four bytes of the decrypted data, read with BitConverter, give the real
                // payload length. Everything past that length is cut off before decoding.
                var lastlenght = BitConverter.ToInt32(commonData.MyByteTakeSpecial(commonData.Length - 4, 4), 0);
                commonData = commonData.MyByteTakeSpecial(0, lastlenght);
                string str = System.Text.Encoding.GetEncoding("gb2312").GetString(commonData);
                profile = XmlSerializeHelper.Deserialize<ISO15745Profile>(str);
                profile.Language = GloableConfigManager.Instance.CurrentLanguage;
            }
            catch (Exception ex)
            {
                // Any decrypt, decode or XML failure leaves profile null, the same as a missing
                // file.
                path = null;
                profile = null;
                Logger.FatalError(AIOStringInfo.ErrLoadGsdFileError, ex);
            }
        }

        private void RegMessages()
        {
            // Projects named in the new-project dialog arrive through this subscription, not
            // through a direct call.
            AIOMessage.Subscribe<string>(new CreateNewProjectCommand(CreateProject), this);
        }

        private void CreateProject(string projectName)
        {
            // Gives the new project the profile reference held at this moment.
            ProjectList.Add(new ProjectsManager(this) { ProjectName = projectName, Profile = this.Profile });
        }

        /// <summary>
        /// Builds the top menu bar and the tree's context menu. The Project submenu is one instance
        /// shared by both: it sits under File and is also the only root in TreeMenuItems.
        /// </summary>
        private void InitMenuItem()
        {
            MenuItemBase m_File = new MenuItemBase(TextInfoResource.MainText.MainMenuFile);
            MenuItemBase m_Project = m_File.AddChildMenuItem(TextInfoResource.MainText.MainMenu_Project);
            m_Project.AddChildMenuItem(TextInfoResource.MainText.MainMenu_NewProject, () =>
            {
                AIOMessage.Send(new ShowDialogWindowCommand(new CreateNewProjectWindow()
                {
                    DataContext = new CreateNewProjectVm() { MainViewModel = this }
                }));
            });
            m_Project.AddChildMenuItem(TextInfoResource.MainText.MainMenu_OpenProject, OpenProject);
            m_Project.AddChildMenuItem(TextInfoResource.MainText.MainMenuSaveProject, SaveProject);
            m_Project.AddChildMenuItem(TextInfoResource.MainText.MainMenuSaveAsProject, SaveAsProject);
            m_File.AddChildMenuItem(TextInfoResource.MainText.MainMenuExit, () => { Application.Current.MainWindow.Close(); });

            MenuItemBase m_Edit = new MenuItemBase(TextInfoResource.MainText.MainMenuEdit);
            // The Edit menu is built but hidden, and its Add Module item does nothing.
            m_Edit.Visiable = false;
            MenuItemBase m_editadd = m_Edit.AddChildMenuItem(TextInfoResource.MainText.MainMenu_EditAdd, null);
            m_editadd.AddChildMenuItem(TextInfoResource.MainText.MainMenu_EditAddModule, () => { });

            MenuItemBase m_Tools = new MenuItemBase(TextInfoResource.MainText.MainMenuTool);
            m_Tools.AddChildMenuItem(TextInfoResource.MainText.MainMenuOnlineUpdate, () =>
            {
                AioUpdateWindow window = new AioUpdateWindow();
                AIOMessage.Send(new ShowDialogWindowCommand(window));
            });

            MenuItemBase m_Option = new MenuItemBase(TextInfoResource.MainText.MainMenuOption);
            m_Option.AddChildMenuItem(TextInfoResource.MainText.MainMenuConfig, () =>
            {
                ConfigWindow window = new ConfigWindow();
                AIOMessage.Send(new ShowDialogWindowCommand(window));
            });

            MenuItemBase m_Help = new MenuItemBase(TextInfoResource.MainText.MainMenuHelp);
            m_Help.AddChildMenuItem(TextInfoResource.MainText.About, () =>
            {
                AboutWindow aboutWindow = new AboutWindow();
                // Opens directly as a modal dialog, unlike the other windows, which go through a
                // ShowDialogWindowCommand message.
                aboutWindow.ShowDialog();
            });

            m_Help.AddChildMenuItem(TextInfoResource.MainText.MainMenuHelpQuestion, () =>
            {
                RenveLix.View.AsyncExceptionWindow window = RenveLix.View.AsyncExceptionWindow.GetInstance();
                window.Show();
            });

            this.MainMenuItems.Add(m_File);
            this.MainMenuItems.Add(m_Edit);
            this.MainMenuItems.Add(m_Tools);
            this.MainMenuItems.Add(m_Option);
            this.MainMenuItems.Add(m_Help);
            TreeMenuItems = new ObservableCollection<MenuItemBase>();
            this.TreeMenuItems.Add(m_Project);
        }

        public ObservableCollection<MenuItemBase> MainMenuItems { get; private set; }

        public void OpenProject()
        {
            var dlg = new OpenFileDialog();
            dlg.Title = "Select project file";
            dlg.Filter = "apj(*.apj)|*.apj|All(*.*)|*.*";
            // Returns without changes if the dialog is cancelled.
            if (dlg.ShowDialog() == true)
            {
                LoadProject(dlg.FileName);
            }
        }

        public void SaveProject()
        {
            // With no projects there is nothing to write, so neither save path opens a dialog.
            if (ProjectList.Count == 0)
            {
                return;
            }

            if (string.IsNullOrEmpty(this.projectFilepath))
            {
                SaveAsProject();
                return;
            }
            this.SaveProject(this.projectFilepath);
        }

        public void SaveAsProject()
        {
            if (ProjectList.Count == 0)
            {
                return;
            }
            var dlg = new SaveFileDialog();
            dlg.Title = "Select project file";
            dlg.Filter = "apj(*.apj)|*.apj|All(*.*)|*.*";
            dlg.FileName = "NewProject";
            if (dlg.ShowDialog() == true)
            {
                this.SaveProject(dlg.FileName);
            }
        }


        private AioNodeViewModel currentSelected;
        /// <summary>
        /// Setting this raises PropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public AioNodeViewModel CurrentSelected { get { return currentSelected; } set { currentSelected = value; RaisePropertyChanged(() => CurrentSelected); } }
        public ObservableCollection<AioNodeViewModel> ProjectList { get; set; }
        public ObservableCollection<MenuItemBase> TreeMenuItems { get; private set; }

        public LogMessagesViewModel LogMessagesViewModel { get; set; }
        public ILog Logger
        {
            get
            {
                // Asks the factory for a logger on every access instead of caching one.
                return LoggerFactory.GetLogger();
            }
        }

        public ISO15745Profile Profile
        {
            get
            {
                return this.profile;
            }
        }

        public RelayCommand<RoutedPropertyChangedEventArgs<object>> SelectChangedCommand { get; set; }
        public RelayCommand SaveProjectCommand { get; set; }
        public RelayCommand<DragEventArgs> DropCommand
        {
            get
            {
                // Returns a new command object on every get. Only a drop of exactly one file with
                // an .apj extension loads anything. The extension check ignores case, so
                // "Plant.APJ" is accepted.
                return new RelayCommand<DragEventArgs>((e) =>
                {
                    if (e.Data.GetDataPresent(DataFormats.FileDrop))
                    {
                        string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);

                        if (paths == null)
                        {
                            return;
                        }

                        if (paths.Length != 1)
                        {
                            return;
                        }

                        string file = paths[0];
                        string extension = System.IO.Path.GetExtension(file)?.ToLower();
                        if (extension != ".apj")
                        {
                            return;
                        }
                        this.LoadProject(file);
                    }
                }, false);
            }
        }
        /// <summary>
        /// Maps the view-model tree to AioBoxProfile: projects to commboards to submodules. Config
        /// bytes are stored as hex strings. Module IDs are stored as "0x" plus eight upper-case hex
        /// digits, so 0x1A2B becomes "0x00001A2B". The XML is passed through Compress, which
        /// LoadProject reverses with Decompress.
        /// </summary>
        private void SaveProject(string filepath, string proName = "AIOBox-Config")
        {
            try
            {
                AioBoxProfile aio = new AioBoxProfile();
                aio.Name = proName;
                aio.Ver = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;

                // Every project must be a ProjectsManager and every child a CommBoardViewModel. A
                // failed cast lands in the catch, so nothing is written and projectFilepath stays
                // unchanged.
                foreach (var item in ProjectList.Select(m => (ProjectsManager)m))
                {
                    AioBoxProfileProject aioproject = new AioBoxProfileProject() { Name = item.ProjectName };
                    foreach (var commboard in item.Children.Select(m => (CommBoardViewModel)m))
                    {
                        AioBoxProfileProjectCommboard boardmodel = new AioBoxProfileProjectCommboard()
                        {
                            Name = commboard.CommBoard.DisplayName,
                            ModuleId = "0x" + commboard.CommBoard.ModuleID.ToString("X8"),
                            PortName = commboard.CommBoard.PortName,
                            IPAddress = commboard.CommBoard.IPAddress,
                            InterfaceType = commboard.CommBoard.SelectInterface.ToString(),
                            Configs = ByteToolsHelper.ByteArrayToHexString(commboard.CommBoard.VirtualSubmoduleItem.ConfigDatas)
                        };
                        foreach (SubmoduleModel submodel in commboard.CommBoard.Submodules)
                        {
                            boardmodel.SubModule.Add(new AioBoxProfileProjectCommboardSubModule() { Configs = ByteToolsHelper.ByteArrayToHexString(submodel.VirtualSubmoduleItem.ConfigDatas), ModuleId = "0x" + submodel.ModuleID.ToString("X8"), Name = submodel.DisplayName });
                        }

                        aioproject.Commboard.Add(boardmodel);
                    }
                    aio.Project.Add(aioproject);
                }
                string s = XmlSerializeHelper.Serializer(typeof(AioBoxProfile), aio);
                File.WriteAllText(filepath, s.Compress());
                // Updated only after the write succeeds, so a failed Save As leaves Save pointed
                // at the previous file.
                this.projectFilepath = filepath;
                Logger.Info(string.Format(AIOStringInfo.MsgProjectSave, filepath));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Replaces every open project with those in the file. For each stored board it recreates
        /// the module from its ID, interface, port and address, then restores the config bytes of
        /// the board and its submodules.
        /// </summary>
        private void LoadProject(string filePath)
        {
            try
            {
                // Always closes the item at index 0, so the loop ends only if CloseProject removes
                // that project from ProjectList.
                while (ProjectList.Count > 0)
                {
                    ((ProjectsManager)ProjectList[0]).CloseProject();
                }

                string s = File.ReadAllText(filePath);
                s = s.Decompress();
                AioBoxProfile aio = XmlSerializeHelper.Deserialize<AioBoxProfile>(s);
                foreach (var project in aio.Project)
                {
                    ProjectsManager manager = new ProjectsManager(this) { ProjectName = project.Name, Profile = this.Profile };
                    foreach (var board in project.Commboard)
                    {
                        // Boards for which CreateModule returns null are skipped together with
                        // their submodules. The project itself is still added.
                        CommBoardModel model = manager.CreateModule(board.ModuleId, board.InterfaceType, board.PortName, board.IPAddress, board.Name);
                        if (model != null)
                        {
                            model.VirtualSubmoduleItem.ConfigDatas = ByteToolsHelper.HexStringToByteArray(board.Configs);
                            foreach (var submodule in board.SubModule)
                            {
                                SubmoduleModel submodel = model.AddModule(submodule.ModuleId);
                                submodel.DisplayName = submodule.Name;
                                submodel.VirtualSubmoduleItem.ConfigDatas = ByteToolsHelper.HexStringToByteArray(submodule.Configs);
                            }
                        }
                    }
                    ProjectList.Add(manager);
                    // Set inside the loop, so a file with no projects leaves the earlier path in
                    // place.
                    this.projectFilepath = filePath;
                }
                Logger.Info(string.Format(AIOStringInfo.MsgProjectLoad, System.IO.Path.GetFileName(filePath)));
            }
            catch (Exception ex)
            {
                // What did load stays open, but Save must not write it over the file it came from.
                this.projectFilepath = string.Empty;
                Logger.Error(ex.Message, ex);
            }
        }
        /// <summary>
        /// 字节数组转成位数组
        /// </summary>
        /// <param name="Bin">字节数组</param>
        /// <returns>返回int[]数组</returns>
        private int[] BinToInt(byte[] Bin)
        {
            // Expands 32 bytes into 256 single-bit values, most significant bit first. For
            // example, i = 9 reads byte 1 with mask 64 (bit 6). The input must hold at least 32
            // bytes.
            int[] int_array = new int[256];
            for (int i = 0; i < 256; i++)
            {
                int_array[i] = (Bin[i / 8] & (int)Math.Pow(2, 7 - i % 8)) >> (7 - i % 8);
            }
            return int_array;
        }
        /// <summary>
        /// 装换key的方法
        /// </summary>
        /// <param name="oldkey">原始key</param>
        /// <param name="BitNum">偏移位数</param>
        private byte[] ReturnChangeKey(int[] oldkey, int BitNum)
        {
            int[] tempkey = new int[256];
            byte[] byte_keys = new byte[32];
            for (int i = 0; i < 256; i++)
            {
                // Moves bit i to position i + BitNum, wrapping at 256. This rotates the whole
                // 256-bit key right across byte boundaries; with BitNum 3, bit 0 lands at index 3.
                tempkey[(i + BitNum) % 256] = oldkey[i];
            }
            for (int i = 0; i < 32; i++)
            {
                // Packs eight bits back into each byte with the same most-significant-first order
                // that BinToInt uses, so the two functions are exact inverses when BitNum is zero.
                byte_keys[i] = (byte)((tempkey[i * 8 + 0] << 7) + (tempkey[i * 8 + 1] << 6) + (tempkey[i * 8 + 2] << 5) + (tempkey[i * 8 + 3] << 4) + (tempkey[i * 8 + 4] << 3) + (tempkey[i * 8 + 5] << 2) + (tempkey[i * 8 + 6] << 1) + (tempkey[i * 8 + 7] << 0));
            }
            return byte_keys;
        }
        /// <summary>
        /// 解密数组
        /// </summary>
        /// <param name="diss_crypto">解密数组</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">密钥偏移量</param>
        private byte[] DisEncrypt(byte[] diss_crypto, byte[] key, byte[] iv)
        {
            // Rijndael with a 128-bit block and a 256-bit key in ECB mode without padding decrypts
            // each 16-byte block independently. The input length must therefore be a multiple of
            // 16.
            SymmetricAlgorithm mobjCryptoService = Rijndael.Create();
            mobjCryptoService.Mode = CipherMode.ECB;
            mobjCryptoService.BlockSize = 128;
            mobjCryptoService.KeySize = 256;
            mobjCryptoService.FeedbackSize = 128;
            mobjCryptoService.Padding = PaddingMode.None;
            mobjCryptoService.Key = key;
            mobjCryptoService.IV = iv;

            byte[] tempBytes = new byte[diss_crypto.Length];
            using (var stream = new MemoryStream(diss_crypto))
            {
                using (var decryptor = new CryptoStream(stream, mobjCryptoService.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    // Decrypts into a buffer the size of the input, since without padding the
                    // plaintext is as long as the ciphertext.
                    decryptor.Read(tempBytes, 0, tempBytes.Length);
                    decryptor.Close();
                    stream.Close();
                    mobjCryptoService.Clear();
                    return tempBytes;
                }
            }
        }
    }
}
