namespace BeastBreaker.Resources
{
    /// <summary>
    /// Object that can be held by a ResourceCollection, told when it joins or leaves one.
    /// </summary>
    public interface IResourceObject<T> where T : IResourceObject<T>
    {
        void OnAddedToCollection(ResourceCollection<T> collection);

        void OnRemovedFromCollection(ResourceCollection<T> collection);
    }
}
