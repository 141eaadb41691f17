/*
 * Data contract naming constants for shareable data: one shared namespace URI and names for
 * settings, share results and catalog items.
 */
namespace Sytaro.Core.ShareableData
{
    public static class ShareableDataDataContractConstants
    {
        public const string Namespace = "http://accesscontrol.example/shareabledata";
        public const string SettingsName = "ShareableDataSettings";
        public const string ShareResultName = "ShareableDataShareResult";
        public const string CatalogItemName = "ShareableDataCatalogItem";
    }
}
