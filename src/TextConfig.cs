public class TextConfig
{
    public class TextIndex
    {
        /// <summary>
        /// Text id of the VIP price line; its "&" is replaced by the price.
        /// </summary>
        public const int VIP_499 = 30;
    }
}
