using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The items of one result category.
    /// </summary>
    public class CategoryCollection : DataCollectionBase
    {
    }

    /// <summary>
    /// One CategoryCollection for each category of the DomainCollection, by its index.
    /// </summary>
    public class CategoryCollections
    {
        private readonly CategoryCollection[] collections;

        public CategoryCollections(DomainCollection domainCollection)
        {
            collections = new CategoryCollection[domainCollection.DomainSize()];
            for (int i = 0; i < collections.Length; i++)
            {
                collections[i] = new CategoryCollection();
            }
        }

        public CategoryCollection[] getCollectionArray() => collections;

        public void ClearAll()
        {
            foreach (CategoryCollection collection in collections)
            {
                collection.DataList.Clear();
            }
        }
    }
}
