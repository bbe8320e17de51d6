// Stand-in for Syncfusion Blazor's grid Action (not served here)
namespace Syncfusion.Blazor.Grids
{
    /// <summary>
    /// Only Sorting exists here. Syncfusion's Action enum has many more values.
    /// </summary>
    public enum Action
    {
        Sorting
    }
}
