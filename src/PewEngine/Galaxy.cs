using Microsoft.Xna.Framework;

namespace PewEngine
{
    /// <summary>
    /// The universe's settings and the level being played. GalaxyMap holds the number of star
    /// systems of each sector in a square of sectors whose top left sector is MapOrigin, row by
    /// row; a sector outside it is empty.
    /// </summary>
    public static class Galaxy
    {
        public static readonly Point MapOrigin = new Point(1950, 2080);

        public static Level Level { get; set; }
        public static int[] GalaxyMap { get; set; }
        public static string[] NameParts { get; set; }
        public static int SectorWidthPixels { get; set; }
        public static Point[] HomeSectors { get; set; }
        public static bool IsInitialized { get; set; }
    }
}
