namespace VRMLImporter.Core
{
    /// <summary>
    /// The child of an import's Root that Manager.AddObjectToRoot puts an object under.
    /// </summary>
    public enum RootChildType
    {
        Lights,
        Transforms
    }
}
