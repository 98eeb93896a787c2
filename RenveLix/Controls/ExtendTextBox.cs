/*
 * A text box carrying a DataRefType dependency property that names a record data type, from bit
 * area through signed and unsigned integers to floats. Text input goes through base handling first
 * and then branches on that type.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenveLix.Controls
{
    public class ExtendTextBox : TextBox
    {
        /// <summary>
        /// Defaults to the enum's zero-valued member; its change callback has an empty body, so
        /// changing the type triggers nothing on its own.
        /// </summary>
        public static readonly DependencyProperty DataRefTypeProperty = DependencyProperty.Register("DataRefType", typeof (Model.RecordDataRefTypeEnum), typeof (ExtendTextBox), new PropertyMetadata(default(Model.RecordDataRefTypeEnum),DataTypeCallback));

        protected override void OnPreviewTextInput(System.Windows.Input.TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            // Every case breaks without acting and no other value is matched, so input is neither
            // filtered nor marked handled here, whatever the type.
            switch (DataRefType)
            {
                case Model.RecordDataRefTypeEnum.BitArea:
                    break;
                case Model.RecordDataRefTypeEnum.Integer8:
                    break;
                case Model.RecordDataRefTypeEnum.Integer16:
                    break;
                case Model.RecordDataRefTypeEnum.Integer32:
                    break;
                case Model.RecordDataRefTypeEnum.Integer64:
                    break;
                case Model.RecordDataRefTypeEnum.Unsigned8:
                    break;
                case Model.RecordDataRefTypeEnum.Unsigned16:
                    break;
                case Model.RecordDataRefTypeEnum.Unsigned32:
                    break;
                case Model.RecordDataRefTypeEnum.Unsigned64:
                    break;
                case Model.RecordDataRefTypeEnum.Float32:
                    break;
                case Model.RecordDataRefTypeEnum.Float64:
                    break;
            }
        }

        public Model.RecordDataRefTypeEnum DataRefType
        {
            get
            {
                return (Model.RecordDataRefTypeEnum) GetValue(DataRefTypeProperty);
            }
            set
            {
                SetValue(DataRefTypeProperty, value);
            }
        }

        private static void DataTypeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
