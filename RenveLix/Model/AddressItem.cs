namespace RenveLix.Model
{
    /// <summary>
    /// Where one module's input and output bytes lie in the board's process image. Starts are byte
    /// offsets, counted over the board and the modules in slot order.
    /// </summary>
    public class AddressItem
    {
        public string ModuleName { get; set; }

        public byte SlotNum { get; set; }

        public int InputStart { get; set; }

        public int InputLength { get; set; }

        public int OutputStart { get; set; }

        public int OutputLength { get; set; }
    }
}
