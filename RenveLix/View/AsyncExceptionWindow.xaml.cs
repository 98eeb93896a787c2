using System;
using System.Windows;

namespace RenveLix.View
{
    /// <summary>
    /// One window lists the exceptions the program caught; once it is closed the next GetInstance
    /// builds a new, empty one.
    /// </summary>
    public partial class AsyncExceptionWindow : Window
    {
        private static AsyncExceptionWindow _instance;

        public AsyncExceptionWindow()
        {
            InitializeComponent();
            Closed += (s, e) =>
            {
                if (_instance == this)
                    _instance = null;
            };
        }

        /// <summary>
        /// Built and looked up on the application's UI thread, whichever thread asks.
        /// </summary>
        public static AsyncExceptionWindow GetInstance()
        {
            var dispatcher = Application.Current.Dispatcher;
            if (!dispatcher.CheckAccess())
                return dispatcher.Invoke(() => GetInstance());

            if (_instance == null)
                _instance = new AsyncExceptionWindow();
            return _instance;
        }

        /// <summary>
        /// May be called from any thread; the text is added on the window's own thread.
        /// </summary>
        public void AddException(Exception exception)
        {
            if (exception == null)
                return;
            var time = DateTime.Now;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                TboxExceptions.AppendText(string.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}] {1}{2}{3}{2}{2}",
                    time, exception.Message, Environment.NewLine, exception));
                TboxExceptions.ScrollToEnd();
            }));
        }
    }
}
