/*
 * Backs a settings dialog. When constructed it loads the accent, language and GSD file choices
 * from GloableConfigManager.Instance, and it writes changed values back only when OK runs.
 * Choosing an accent applies it at once through the menu item's command, so Cancel re-applies the
 * accent captured at construction. OK compares each choice with the stored one, saves if any
 * differ, and offers a restart when the language or GSD file changed. Files dropped onto the view
 * are copied into the GSD directory on a worker thread while IsBusy is true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using RenveLix.View;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MahApps.Metro;

namespace RenveLix.ViewModel
{
    [AioDisplay("Config")]
    public class GloableConfigViewModel : ViewModelBase
    {
        private ProgressObject _progress;
        /// <summary>
        /// Accent in effect when the dialog opened. Cancel restores it, and OK compares against it
        /// to decide whether the accent changed.
        /// </summary>
        private AccentColorMenuData _currentColorTemp;
        private AccentColorMenuData _currentColor;

        private bool? _dialogResult;
        private bool _isBusy;

        public GloableConfigViewModel()
        {
            // Builds one menu entry per accent known to the theme manager and takes its brush from
            // the accent's resources; a resource that is not a Brush gives a null ColorBrush.
            AccentColors = ThemeManager.Accents
            .Select(a => new AccentColorMenuData() { Name = a.Name, ColorBrush = a.Resources["AccentColorBrush"] as Brush })
            .ToList();

            CurrentColor = AccentColors.FirstOrDefault(a => a.Name == GloableConfigManager.Instance.Accent);
            _currentColorTemp = CurrentColor;

            Progress = new ProgressObject();
            CnifFilePath = GloableConfigManager.Instance.CnifPath;
            GsdFilePath = GloableConfigManager.Instance.GsdFileName;

            // These are the manager's own list instances, not copies, so adding to GsdFiles in
            // OnDrop also changes the manager's list.
            Languages = GloableConfigManager.Instance.Languages;
            CurrentLanguage = Languages.FirstOrDefault(l => l.Language == GloableConfigManager.Instance.CurrentLanguage);
            GsdFiles = GloableConfigManager.Instance.GsdFiles;

            DropCommand=new RelayCommand<DragEventArgs>(OnDrop);
            PreviewDropCommand=new RelayCommand<DragEventArgs>(OnPreviewDrop);
        }

        private void OnPreviewDrop(DragEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Copies each dropped file whose bare name is not yet in GsdFiles. For example, dropping
        /// a\x.gsd and b\x.gsd copies only the first, because the first is added to the list before
        /// the second is checked.
        /// </summary>
        private async void OnDrop(DragEventArgs e)
        {
            //Handle file drop
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Note that you can have more than one file.
                var filesPaths = (string[]) e.Data.GetData(DataFormats.FileDrop);
                if (filesPaths != null)
                {
                    // IsBusy stays true for the whole batch and is cleared after the await, once
                    // every file has been tried.
                    IsBusy = true;

                    // Copying runs on a pool thread so the dialog stays responsive during large
                    // copies.
                    await Task.Factory.StartNew(() =>
                    {
                        foreach (var file in filesPaths)
                        {
                            var fileName = Path.GetFileName(file);

                            if (!GsdFiles.Contains(fileName))
                            {
                                // A file that cannot be copied, such as a folder or a name already in
                                // the directory, is logged, and the others are still copied.
                                try
                                {
                                    File.Copy(file, GloableConfigManager.Instance.GsdDir + fileName);
                                    // The view shows the list, so it changes on the UI thread.
                                    Application.Current.Dispatcher.Invoke(() => GsdFiles.Add(fileName));
                                }
                                catch (Exception ex)
                                {
                                    LoggerFactory.GetLogger().Error(ex.Message, ex);
                                }
                            }
                        }
                    });
                    IsBusy = false;
                }
            }
        }

        public List<AccentColorMenuData> AccentColors { get; set; }

        public ProgressObject Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                RaisePropertyChanged("Progress");
            }
        }

        public AccentColorMenuData CurrentColor
        {
            get { return _currentColor; }
            set
            {
                // The new item's accent command runs before the field is stored, so picking a
                // colour previews it immediately; OK or Cancel later decides whether it is kept.
                value.ChangeAccentCommand.Execute(null);
                _currentColor = value;
                RaisePropertyChanged(() => CurrentColor);
            }
        }

        public string GsdFilePath { get; set; }

        public string CnifFilePath
        {
            get;
            set;
        }

        public AioLanguage CurrentLanguage
        {
            get;
            set;
        }

        public List<AioLanguage> Languages
        {
            get;
            set;
        }

        public List<string> GsdFiles
        {
            get;
            set;
        }

        public RelayCommand CancelCommand
        {
            get
            {
                // Each get returns a fresh command. Cancel re-runs the original accent's command
                // to undo any preview, then sets DialogResult to false without writing anything to
                // the manager.
                return new RelayCommand(() =>
                {
                    _currentColorTemp.ChangeAccentCommand.Execute(null);
                    DialogResult = false;
                });
            }
        }

        public RelayCommand OkCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // save records that any setting changed, and reboot records a change that the
                    // logged messages say needs a restart. For example, changing only the accent
                    // sets save but not reboot, so the config is saved and no restart prompt
                    // appears; changing the language sets both.
                    var save = false;
                    var reboot = false;
                    if (!CurrentLanguage.Language.Equals(GloableConfigManager.Instance.CurrentLanguage))
                    {
                        GloableConfigManager.Instance.CurrentLanguage = CurrentLanguage.Language;
                        LoggerFactory.GetLogger().Info(string.Format(AIOStringInfo.MsgConfigCurrentLanguage, CurrentLanguage.LanguageName));
                        LoggerFactory.GetLogger().Info(AIOStringInfo.MsgConfigNeedStart);
                        save = true;
                        reboot = true;
                    }

                    if (CurrentColor.Name != _currentColorTemp.Name)
                    {
                        GloableConfigManager.Instance.Accent = CurrentColor.Name;
                        save = true;
                    }

                    if (GloableConfigManager.Instance.GsdFileName!=GsdFilePath)
                    {
                        LoggerFactory.GetLogger().Info(string.Format(AIOStringInfo.MsgConfigGsdCurrent, GsdFilePath));
                        LoggerFactory.GetLogger().Info(AIOStringInfo.MsgConfigGsdNeedStart);
                        // A differing GSD file name is written to the manager and, like a language
                        // change, calls for a restart.
                        GloableConfigManager.Instance.GsdFileName = GsdFilePath;

                        save = true;
                        reboot = true;
                    }

                    // A failure while saving or starting the process is only logged, and the
                    // dialog still closes with DialogResult true below.
                    try
                    {
                        if (save)
                        {
                            GloableConfigManager.SaveConfig();
                        }

                        if (reboot &&
                            MessageBox.Show(Application.Current.MainWindow, AIOStringInfo.MsgConfigNeedReStartTip,
                                "Tip",
                                MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            // The restart launches the executable in the application's base
                            // directory directly, not through the shell, and then shuts this
                            // application down. It happens only if the user answers Yes.
                            var process = new Process();
                            process.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory +
                                                         @"AIOBox Config.exe";
                            process.StartInfo.UseShellExecute = false;
                            process.Start();
                            Application.Current.Shutdown();
                        }
                    }
                    catch (Exception e)
                    {
                        LoggerFactory.GetLogger().Error(e.Message, e);
                    }

                    DialogResult = true;
                });
            }
        }

        /// <summary>
        /// Set to true by OK and false by Cancel. The change notification lets a bound view react
        /// to it.
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        /// <summary>
        /// Both drop commands are created once in the constructor and route the view's drag events
        /// to OnPreviewDrop and OnDrop.
        /// </summary>
        public RelayCommand<DragEventArgs> PreviewDropCommand { get; set; }

        public RelayCommand<DragEventArgs> DropCommand { get; set; }
    }
}
