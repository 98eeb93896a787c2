/*
 * A single-octet text box for IP entry that accepts only ASCII digits, clamps values above 255,
 * drops a leading zero and hands focus to its right neighbour after three digits or a dot.
 * Neighbours set through SetNeighbour let Backspace and the arrow keys cross between boxes at the
 * caret's edges. OldText keeps the last dot-free text so a typed dot can be undone, and OldTextM
 * records the text seen before the latest keystroke.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RenveLix.Model;
using System.Text.RegularExpressions;

namespace RenveLix.Controls
{
    /// <summary>
    /// IpTextBox.xaml 的交互逻辑
    /// </summary>
    public class IPTextBox : TextBox
    {
        /// <summary>
        /// 设置控件前后邻居
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public void SetNeighbour(IPTextBox left, IPTextBox right)
        {
            // Either neighbour may be null; each move checks for it, so an end box stops
            // navigation on that side.
            lTextBox = left;
            rTextBox = right;
        }

       

        private IPTextBox lTextBox;
        private IPTextBox rTextBox;

        /// <summary>
        /// 按键盘
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            // Only with the caret at the start and nothing selected does Backspace jump left;
            // marking it handled keeps it from deleting in either box.
            if (e.Key == Key.Back && this.CaretIndex == 0 && lTextBox != null && this.SelectionLength == 0)
            {
                lTextBox.Focus();
                lTextBox.CaretIndex = lTextBox.Text.Length;
                e.Handled = true;

            }

            if (e.Key == Key.Left && this.CaretIndex == 0 && lTextBox != null)
            {
                lTextBox.Focus();
                lTextBox.CaretIndex = lTextBox.Text.Length;
                e.Handled = true;

            }

            if (e.Key == Key.Right && this.CaretIndex == this.Text.Length && rTextBox != null)
            {
                rTextBox.Focus();
                rTextBox.CaretIndex = 0;
                e.Handled = true;
            }
        }

        /// <summary>
        /// 鼠标单击
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // Selecting a lone 0 lets the next digit replace it instead of being appended after
            // it.
            if (this.Text == "0")
            {
                this.SelectAll();
            }
        }

       
        /// <summary>
        /// 添加、删除文本时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            // The single & evaluates both sides; the check keeps OldText free of either dot form
            // so OnPreviewTextInput can restore it.
            if (!this.Text.Contains(".") & !this.Text.Contains("。"))
            {
                OldText = this.Text;
            }

            if (OldTextM == null)
            {
                OldTextM = this.Text;
            }

            //个性化，不可删除下面代码
            if (this.Text == "0")
            {
                OldTextM = this.Text;
            }
            e.Handled = true;
        }

       

        /// <summary>
        /// 输入字符时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {           
            if(e.Text != "." && e.Text != "。")
            {
                // Digits pass on unhandled to OnTextInput, which clamps and trims the result. Only
                // ASCII ones: its parse cannot read the full-width digits an IME may type.
                if (Regex.IsMatch(e.Text, @"^[0-9]+$"))
                {
                    OldTextM = this.Text;
                    return;
                }

                //删除0键
                if (OldTextM == "0" && this.Text != "00" && this.Text != "0" && this.SelectionStart == 0)
                {
                    this.Text = this.Text.Replace("0", string.Empty);
                    this.SelectionStart = this.Text.Length;
                }

                base.OnPreviewTextInput(e);
                e.Handled = true;
                OldTextM = this.Text;
            }
            else
            {
                // A dot, ASCII or full-width, is never inserted: the box goes back to its last
                // dot-free text and, if that is not empty and a right neighbour exists, focus
                // moves there with its text selected so typing overwrites it.
                this.Text = OldText;
                e.Handled = true;

                if (rTextBox == null)
                {
                    e.Handled = true;
                    return;
                }

                if(rTextBox != null && this.Text.Length > 0)
                {
                    rTextBox.Focus();
                    rTextBox.SelectAll();
                    e.Handled = true;
                    return;
                }
            }            
                  
            OldText = this.Text;
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {           
            base.OnTextInput(e);

            // Only digit input left unhandled by OnPreviewTextInput reaches here. Example: 25 plus
            // a typed 9 gives 259, which is clamped to 255, and its length of 3 then moves focus
            // right.
            int ip = Int16.Parse(this.Text);

            if (ip > 255)
                this.Text = "255";

            // Example: a box showing 0 that receives 7 reads 07 and is trimmed to 7.
            if(Regex.IsMatch(this.Text, @"^0\d+$"))
            {              
                    this.Text = this.Text.Substring(1, this.Text.Length - 1); 
                    // Setting Text puts the caret at the start; the next digit belongs after these.
                    this.CaretIndex = this.Text.Length;
            }            

            // A box without a right neighbour keeps focus after its third digit.
            if(this.Text.Length == 3 && rTextBox != null)
            {
                rTextBox.Focus();
                rTextBox.SelectAll();
                e.Handled = true;
            }  
            
        }

        private string OldText = null;
        private string OldTextM = null;
    }
}
