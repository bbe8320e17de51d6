// Stand-in for Syncfusion Blazor's ChipEventArgs (not served here)
namespace Syncfusion.Blazor.Buttons
{
    public class ChipEventArgs
    {
        public string Value { get; set; }

        public string Text { get; set; }
    }
}
