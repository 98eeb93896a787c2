using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using GalaSoft.MvvmLight;

namespace RenveLix.ViewModel
{
    /// <summary>
    /// Every instance receives all log entries written after it was built. Entries are
    /// added on the SynchronizationContext the instance was built on (the UI thread for the main
    /// window), or at once on the logging thread when there was none.
    /// </summary>
    public class LogMessagesViewModel : ViewModelBase
    {
        private static readonly List<WeakReference<LogMessagesViewModel>> _instances = new List<WeakReference<LogMessagesViewModel>>();
        private readonly SynchronizationContext _context;

        public LogMessagesViewModel()
        {
            Messages = new ObservableCollection<LogMessage>();
            _context = SynchronizationContext.Current;
            lock (_instances)
            {
                _instances.Add(new WeakReference<LogMessagesViewModel>(this));
            }
        }

        public ObservableCollection<LogMessage> Messages { get; }

        internal static void Publish(LogMessage message)
        {
            var targets = new List<LogMessagesViewModel>();
            lock (_instances)
            {
                _instances.RemoveAll(r => !r.TryGetTarget(out _));
                foreach (var reference in _instances)
                {
                    if (reference.TryGetTarget(out var target))
                    {
                        targets.Add(target);
                    }
                }
            }
            foreach (var target in targets)
            {
                target.Add(message);
            }
        }

        private void Add(LogMessage message)
        {
            if (_context == null)
            {
                lock (Messages)
                {
                    Messages.Add(message);
                }
                return;
            }
            _context.Post(_ => Messages.Add(message), null);
        }
    }
}
