// Stand-in for Syncfusion Blazor's MenuEventArgs (not served here)
namespace Syncfusion.Blazor.Navigations
{
    public class MenuEventArgs<TValue>
    {
        public TValue Item { get; set; }
    }
}
