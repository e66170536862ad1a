/// <summary>
/// Says whether a resource loads locally, from a local asset bundle, or from a server bundle.
/// </summary>
public enum LoadResourceType
{
    LocalRes,
    AssetBundleLocalRes,
    AssetBundleServerRes,
}
