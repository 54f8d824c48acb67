/*
 * Three backdrop star size categories, stored as the ints 0, 1 and 2.
 */
namespace PewEngine.Scenery
{
    public enum BackdropStarSize : int
    {
        Small,
        Medium,
        Large
    }
}
