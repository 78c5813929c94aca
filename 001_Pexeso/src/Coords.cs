namespace Pexeso
{
    /// <summary>
    /// A grid position or size in cells: X counts columns, Y counts rows.
    /// </summary>
    public class Coords
    {
        public int X { get; set; }

        public int Y { get; set; }

        public Coords()
        {
        }

        public Coords(int x, int y)
        {
            X = x;
            Y = y;
        }

        public override string ToString()
        {
            return $"{X}x{Y}";
        }
    }
}
