/*
 * The input control type of a property, CSSilverTextBox unless configured otherwise.
 */
namespace Silver.Configuration
{
    public class PropertyInputMapping
    {
        public string ControlType { get; set; } = "CSSilverTextBox";
    }
}
