/*
 * Load source kind held in GTResourceManager's public Type field.
 */
namespace MMO.Framework.Resource
{
    public enum ResourceType
    {
        TYPE_ASSETDATABASE
    }
}
