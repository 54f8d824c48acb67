using Ralvero.Common;
using PewEngine.Ships;

namespace PewEngine.Scenery
{
    /// <summary>
    /// The scene a level is played in.
    /// </summary>
    public interface ISpaceScene : IContextUpdatable, IContextDrawable
    {
        ParallaxLayer PlanetLayer { get; }
        void ReloadInitialize(SystemLocation system);
    }
}
