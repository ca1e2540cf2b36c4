namespace Telrolin.Plugins.IAP
{
    /// <summary>
    /// A store product as the tabs see it: the store's id, the alias the tabs look it up by and its
    /// price text in the store's currency.
    /// </summary>
    public class ProductInfo
    {
        public string Id { get; set; }
        public string Alias { get; set; }
        public string LocalizedPrice { get; set; }
    }
}
