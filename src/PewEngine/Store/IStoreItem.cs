using Ralvero.Common;

namespace PewEngine.Store
{
    /// <summary>
    /// What a starport sells.
    /// </summary>
    public interface IStoreItem
    {
        string Name { get; }
        int Price { get; }
        int TechLevel { get; }
        IDeepCloneable Sprite { get; }
    }
}
