namespace ZendaRo.Util
{
    /// <summary>
    /// Rectangle definition between client coordinates and screen coordinates
    /// </summary>
    public struct Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        /// <summary>
        /// Copies each field; as a struct, plain assignment already copies the value.
        /// </summary>
        public Rect(Rect r)
        {
            Left = r.Left;
            Top = r.Top;
            Right = r.Right;
            Bottom = r.Bottom;
        }
    }
}
