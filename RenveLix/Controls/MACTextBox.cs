using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace RenveLix.Controls
{
    /// <summary>
    /// MAC地址框中的一段：两位十六进制数，按键和输入在前后邻居之间移动，与IPTextBox相同
    /// </summary>
    public class MACTextBox : TextBox
    {
        private MACTextBox lTextBox;
        private MACTextBox rTextBox;

        public MACTextBox()
        {
            // Two hex digits per part, shown in upper case as in "00:1B:44:11:3A:B7".
            MaxLength = 2;
            CharacterCasing = CharacterCasing.Upper;
        }

        public void SetNeighbour(MACTextBox left, MACTextBox right)
        {
            lTextBox = left;
            rTextBox = right;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            // Backspace or Left at the start moves to the end of the left box.
            if (((e.Key == Key.Back && this.SelectionLength == 0) || e.Key == Key.Left) && this.CaretIndex == 0 && lTextBox != null)
            {
                lTextBox.Focus();
                lTextBox.CaretIndex = lTextBox.Text.Length;
                e.Handled = true;
            }

            // Right at the end of the text moves to the start of the right box.
            if (e.Key == Key.Right && this.CaretIndex == this.Text.Length && rTextBox != null)
            {
                rTextBox.Focus();
                rTextBox.CaretIndex = 0;
                e.Handled = true;
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // Clicking "00" selects it, so the next digits replace it.
            if (this.Text == "00")
            {
                this.SelectAll();
            }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // A separator is never kept; when this box is not empty it moves to the right box with
            // its contents selected.
            if (e.Text == ":" || e.Text == "：" || e.Text == "-")
            {
                if (rTextBox != null && this.Text.Length > 0)
                {
                    rTextBox.Focus();
                    rTextBox.SelectAll();
                }
                e.Handled = true;
                return;
            }

            // Only hex digits pass on to OnTextInput.
            if (!Regex.IsMatch(e.Text, @"^[0-9a-fA-F]+$"))
            {
                e.Handled = true;
                return;
            }
            base.OnPreviewTextInput(e);
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);

            // The second digit typed at the end moves on to the right box and selects it.
            if (this.Text.Length == 2 && this.CaretIndex == 2 && rTextBox != null)
            {
                rTextBox.Focus();
                rTextBox.SelectAll();
                e.Handled = true;
            }
        }
    }
}
