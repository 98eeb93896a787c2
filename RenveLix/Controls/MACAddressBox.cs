/*
 * A MAC address entry control over six neighbour-linked boxes, whose colon-separated Text
 * dependency property binds two-way by default and starts as all zeros. Setting Text from outside
 * splits it into the boxes through OnMacTextChanged. Whenever focus leaves any box, the boxes are
 * joined back into Text, with the _isInerSet flag stopping that write from looping back into them.
 * Paste is intercepted for the whole control and never inserted.
 */
using System.Windows;
using System.Windows.Input;
using RenveLix.Model;
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenveLix.Controls
{
    /// <summary>
    /// MACAddressBox.xaml 的交互逻辑
    /// </summary>
    public partial class MACAddressBox : UserControl 
    {
        public MACAddressBox()
        {
            this.InitializeComponent();
            // Pushes the default all-zero address into the boxes at start-up, since a dependency
            // property's default value raises no change callback.
            OnMacTextChanged("", this.Text);

            DataObject.AddCopyingHandler(this, this.MacTextBox_Copy);
            DataObject.AddPastingHandler(this, this.macTextBox_Paste);

            mac1.SetNeighbour(null, mac2);
            mac2.SetNeighbour(mac1, mac3);
            mac3.SetNeighbour(mac2, mac4);
            mac4.SetNeighbour(mac3, mac5);
            mac5.SetNeighbour(mac4, mac6);
            // mac6's right neighbour is mac1, closing the six boxes into a ring rather than a
            // chain with two ends.
            mac6.SetNeighbour(mac5, mac1);

            // Got and lost focus bubble up from the inner boxes, so both handlers also run each
            // time focus moves from one box to another.
            this.AddHandler(FocusManager.GotFocusEvent, new RoutedEventHandler(GotFocustEventHandler));
            this.AddHandler(FocusManager.LostFocusEvent, new RoutedEventHandler(LostFocustEventHandler));

        }

        private void LostFocustEventHandler(object sender, RoutedEventArgs e)
        {
            this.BoderMacControl.BorderThickness = new Thickness(0);
            this.BoderMacControl.BorderBrush = new SolidColorBrush(Colors.Gray);
            // The flag is raised only around the write, because TextChangedCallback runs
            // synchronously inside it; OnMacTextChanged then returns early and the boxes keep what
            // the user typed. Example: only mac1 holding AB gives AB:00:00:00:00:00, while boxes
            // two to six stay empty.
            _isInerSet = true;
            this.Text = string.Format("{0}:{1}:{2}:{3}:{4}:{5}", string.IsNullOrEmpty(mac1.Text) ? "00" : mac1.Text,
                string.IsNullOrEmpty(mac2.Text) ? "00" : mac2.Text, string.IsNullOrEmpty(mac3.Text) ? "00" : mac3.Text,
                string.IsNullOrEmpty(mac4.Text) ? "00" : mac4.Text, string.IsNullOrEmpty(mac5.Text) ? "00" : mac5.Text,
                string.IsNullOrEmpty(mac6.Text) ? "00" : mac6.Text);
            _isInerSet = false;
        }

        private void GotFocustEventHandler(object sender, RoutedEventArgs e)
        {
            this.BoderMacControl.BorderThickness = new Thickness(1);
            this.BoderMacControl.BorderBrush = new SolidColorBrush(Colors.Black);
        }

        #region 拖放以及复制

        private void macTextBox_Paste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = e.DataObject.GetData(typeof(string)).ToString();
                // The pasted string is only shown in a message box; cancelling then keeps it out
                // of every box.
                MessageBox.Show(text);
            }

            e.CancelCommand();
        }

        private void MacTextBox_Copy(object sender, DataObjectCopyingEventArgs e)
        {
            
        }

        #endregion
        
        public string  Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }



        public const string MacRegex = @"^([0-9a-fA-F]{2})(([/\s:-][0-9a-fA-F]{2}){5})$";
        public const string EmptyMacAddress = "00:00:00:00:00:00";
        private bool _isInerSet = false;
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(MACAddressBox),
            new FrameworkPropertyMetadata(EmptyMacAddress, TextChangedCallback)
            { BindsTwoWayByDefault = true }, null);
        static bool TextValidateValueCallback(object value)
        {
            string str = (string)value;

            Regex regex = new Regex(MacRegex, RegexOptions.IgnoreCase);
            Match m = regex.Match(str);
            if (m.Success)
            {
                return true;
            }
            return false;
        }
        static void TextChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            MACAddressBox macBox = sender as MACAddressBox;

            if (macBox != null)
                macBox.OnMacTextChanged((string)e.OldValue, (string)e.NewValue);
        }
        protected void OnMacTextChanged(string oldValue, string newValue)
        {
            if (_isInerSet) return;
            // newValue must split into at least six parts at the separators MacRegex allows, and
            // any extra parts are ignored; anything shorter, null included, leaves the boxes as they
            // are. Each part is padded to two digits, so "0" gives "00", and an empty part leaves
            // its box empty.
            var arrs = Regex.Split(newValue ?? string.Empty, @"[/\s:-]");
            if (arrs.Length < 6) return;
            // Example: 1-2-3-4-5-6 becomes 01 to 06 across the boxes; parts are not checked as hex
            // or for length, so abc stays abc.
            mac1.Text = string.IsNullOrEmpty(arrs[0]) ? "" : arrs[0].PadLeft(2, '0');
            mac2.Text = string.IsNullOrEmpty(arrs[1]) ? "" : arrs[1].PadLeft(2, '0');
            mac3.Text = string.IsNullOrEmpty(arrs[2]) ? "" : arrs[2].PadLeft(2, '0');
            mac4.Text = string.IsNullOrEmpty(arrs[3]) ? "" : arrs[3].PadLeft(2, '0');
            mac5.Text = string.IsNullOrEmpty(arrs[4]) ? "" : arrs[4].PadLeft(2, '0');
            mac6.Text = string.IsNullOrEmpty(arrs[5]) ? "" : arrs[5].PadLeft(2, '0');
        }
    }
}
