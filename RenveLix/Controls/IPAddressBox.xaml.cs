/*
 * An IPv4 entry control built from four IPTextBox parts chained as neighbours, whose dotted-quad
 * Text property is kept in step with them both ways. Typing in any part recomposes Text, filling
 * empty parts with 0. Setting Text by binding, code or paste runs OnTextUpdate, which pushes a
 * valid address back into the parts and raises the bubbling TextUpdate event. Focus changes only
 * toggle the border's look.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace RenveLix.Controls
{
    /// <summary>
    /// IPAddressBox.xaml 的交互逻辑
    /// </summary>
    public partial class IPAddressBox : UserControl
    {
        public IPAddressBox()
        {
            this.InitializeComponent();

            // Registered on the whole control, so a paste into any part is routed here instead of
            // into that part.
            DataObject.AddPastingHandler(this, this.ipTextBox_Paste);

            // Links the parts so arrow keys, Backspace and a completed octet can move focus
            // between them; the ends get null so the chain stops at ip1 and ip4.
            this.ip1.SetNeighbour(null, this.ip2);
            this.ip2.SetNeighbour(this.ip1, this.ip3);
            this.ip3.SetNeighbour(this.ip2, this.ip4);
            this.ip4.SetNeighbour(this.ip3, null);        
        }
        //拖放以及复制进入IP地址框后能正常显示
        #region 拖放以及复制

        private void ipTextBox_Paste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = e.DataObject.GetData(typeof(string)).ToString();
                this.Text = text;
            }

            // Cancelling stops the pasted data from also being inserted into the focused part,
            // whether or not it held a string.
            e.CancelCommand();
        }       

        #endregion


        [Description("IP地址"), Category("Common Properties")]
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(IPAddressBox), new PropertyMetadata(string.Empty, TextPropertyChangedCallback));
        /// <summary>
        /// Dependency property semantics call this synchronously on each real change of Text;
        /// assigning the value Text already holds does not reach it.
        /// </summary>
        static void TextPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            IPAddressBox ipAddressBox = sender as IPAddressBox;

            if (ipAddressBox != null)
                ipAddressBox.OnTextUpdate((string)e.OldValue, (string)e.NewValue);
        }

        [Description("IP地址改变后发生")]
        public static readonly RoutedEvent TextUpdateEvent = EventManager.RegisterRoutedEvent(
            "TextUpdate", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(IPAddressBox));
        public event RoutedPropertyChangedEventHandler<string> TextUpdate
        {
            add { AddHandler(TextUpdateEvent, value); }
            remove { RemoveHandler(TextUpdateEvent, value); }
        }
        protected virtual void OnTextUpdate(string oldValue, string newValue)
        {
            //initiate an event argument and supply the original extra information passed to this method
            RoutedPropertyChangedEventArgs<string> args = new RoutedPropertyChangedEventArgs<string>(oldValue, newValue,
                TextUpdateEvent);

            try
            {
                // Only a valid address is pushed into the boxes, whose digit typing parses each
                // part. Anything else, including an empty string or pasted words, leaves them
                // unchanged, but TextUpdate is still raised.
                string[] arr = newValue.Split('.');

                if (arr.Length == 4 && ValidateIPAddress())
                {
                    // Writing a part the value it already holds raises no text change, so the
                    // round trip started by ip_TextChanged settles after one pass.
                    this.ip1.Text = arr[0];
                    this.ip2.Text = arr[1];
                    this.ip3.Text = arr[2];
                    this.ip4.Text = arr[3];
                }

                //raise the event
                RaiseEvent(args);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Regex for validate IPAddress
        /// </summary>
        /// <returns></returns>
        public bool ValidateIPAddress()
        {
            var regex = new Regex(@"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$");
            if (Text != "" && regex.IsMatch(Text))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// IPAddressBox改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ip_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text becomes empty only when every part is blank; otherwise each empty part
            // contributes 0.
            if((!string.IsNullOrWhiteSpace(ip1.Text))
                   || (!string.IsNullOrWhiteSpace(ip2.Text))
                   || (!string.IsNullOrWhiteSpace(ip3.Text))
                   || (!string.IsNullOrWhiteSpace(ip4.Text)))
            {
                Text = string.Format("{0}.{1}.{2}.{3}", string.IsNullOrEmpty(ip1.Text) ? "0" : ip1.Text,
                    string.IsNullOrEmpty(ip2.Text) ? "0" : ip2.Text,
                    string.IsNullOrEmpty(ip3.Text) ? "0" : ip3.Text,
                    string.IsNullOrEmpty(ip4.Text) ? "0" : ip4.Text);                
            }
            else
            {
                Text = string.Empty;
            }
        }

        /// <summary>
        /// 框的边框改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IPTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The focus pair gives the control a 1-pixel black border and removes it again by
            // setting zero thickness, so the gray brush then draws nothing.
            this.BorderControl.BorderThickness = new Thickness(1);
            this.BorderControl.BorderBrush = new SolidColorBrush(Colors.Black);
        }

       

        /// <summary>
        /// 框的边框改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IPTextBox_LostFocus(object sender, RoutedEventArgs e)
        {      
            this.BorderControl.BorderThickness = new Thickness(0);
            this.BorderControl.BorderBrush = new SolidColorBrush(Colors.Gray);
        }
    }
}
