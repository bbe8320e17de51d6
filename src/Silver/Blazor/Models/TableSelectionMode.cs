namespace Silver.Blazor.Models
{
    public enum TableSelectionMode
    {
        /// <summary>
        /// The page's own mode: a row opens its entity
        /// </summary>
        Normal,
        NotSelectable = Normal,
        Double = Normal,
        Single,
        MultiSelect,
        Multiple = MultiSelect,
        None
    }
}
