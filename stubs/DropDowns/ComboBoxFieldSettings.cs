// Stand-in for Syncfusion Blazor's ComboBoxFieldSettings (not served here)
namespace Syncfusion.Blazor.DropDowns
{
    public class ComboBoxFieldSettings : DropDownFieldSettings
    {
    }
}
