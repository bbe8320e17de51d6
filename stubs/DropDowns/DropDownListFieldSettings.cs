// Stand-in for Syncfusion Blazor's DropDownListFieldSettings (not served here)
namespace Syncfusion.Blazor.DropDowns
{
    public class DropDownListFieldSettings : DropDownFieldSettings
    {
    }
}
