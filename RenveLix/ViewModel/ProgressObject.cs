/*
 * Holds bindable progress state for a view: a visibility flag, lower and upper bounds, a current
 * value, a message text, and a formatted percentage derived from the numbers. Each setter stores
 * its value and raises PropertyChanged through MvvmLight's ViewModelBase, even when the value is
 * unchanged. Nothing checks Current against the bounds, so a value outside them gives a percentage
 * below 0 or above 100.
 */
namespace RenveLix.ViewModel
{
    public class ProgressObject: GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Starts false, so the progress display is hidden until a caller sets it.
        /// </summary>
        private bool _processVisiable = false;
        public bool ProcessVisiable
        {
            get { return _processVisiable; }
            set
            {
                _processVisiable = value;
                RaisePropertyChanged("ProcessVisiable");
            }
        }
        /// <summary>
        /// With _minValue defaulting to 0, the initial range is 0 to 100, so Current reads directly
        /// as a percentage until the bounds change.
        /// </summary>
        private float _maxValue = 100;
        public float MaxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                RaisePropertyChanged("MaxValue");
                // PersentMessage has no setter or field, so this extra notification is how bound
                // views learn its text changed; Current and MinValue do the same.
                RaisePropertyChanged("PersentMessage");
            }
        }

        private float _minValue;
        public float MinValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                RaisePropertyChanged("MinValue");
                RaisePropertyChanged("PersentMessage");
            }
        }
        private float _current;
        public float Current
        {
            get { return _current; }
            set
            {
                _current = value;
                RaisePropertyChanged("Current");
                RaisePropertyChanged("PersentMessage");
            }
        }

        private string _message;
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }
        public string PersentMessage
        {
            get
            {
                // Current's distance from MinValue over the range width: Min 0, Max 200, Current 50
                // gives "25.0%". Equal bounds make the float division yield infinity or NaN, not an
                // exception.
                return ((Current - MinValue) / (MaxValue - MinValue) * 100).ToString("#0.0") + "%";
            }
        }
    }
}
