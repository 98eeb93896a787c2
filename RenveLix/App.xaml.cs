/*
 * Starts the WPF application. It hooks the background exception events, calls ProjectBill.Load
 * with the configured CnifPath, copies the language table into the resources and applies the
 * configured accent. Only then does it show the main window bound to a MainViewModel. All
 * exception handlers funnel into ShowException.
 */
using CnifLibX;
using MahApps.Metro;
using RenveLix.View;
using RenveLix.ViewModel;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace RenveLix
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            ProjectBill.Load(GloableConfigManager.Instance.CnifPath);
            // AIoPropertyGird looks display names up by key with FindResource.
            foreach (var text in AIOStringInfo.Table)
            {
                // Copied before MainWindow is built, so lookups made while it loads succeed.
                Resources[text.Key] = text.Value;
            }
            // An accent name the theme manager does not know leaves the default colours.
            Accent accent = ThemeManager.GetAccent(GloableConfigManager.Instance.Accent);
            if (accent != null)
            {
                ThemeManager.ChangeAppStyle(this, accent);
            }

            MainWindow = new MainWindow { DataContext = new MainViewModel() };
            MainWindow.Show();
        }

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking it handled keeps the application running after an exception on the UI
            // thread.
            e.Handled = true;
            ShowException(e.Exception);
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // SetObserved keeps the runtime from escalating the task's exception.
            e.SetObserved();
            ShowException(e.Exception);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ShowException(e.ExceptionObject as Exception);
        }

        private void ShowException(Exception exception)
        {
            // Invoke blocks until the window is shown; these events arrive on worker or finalizer
            // threads, which cannot touch WPF objects.
            Dispatcher.Invoke(() =>
            {
                AsyncExceptionWindow window = AsyncExceptionWindow.GetInstance();
                window.AddException(exception);
                window.Show();
            });
        }
    }
}
