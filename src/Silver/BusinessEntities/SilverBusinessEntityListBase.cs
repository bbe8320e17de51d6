namespace Silver.BusinessEntities
{
    public class SilverBusinessEntityListBase
    {
        /// <summary>
        /// The number of all entities that match the search, not only those of the loaded page
        /// </summary>
        public int SelectCount { get; set; }
    }
}
