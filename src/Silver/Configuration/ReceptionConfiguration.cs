/*
 * Reception settings, holding the internal start page setting.
 */
namespace Silver.Configuration
{
    public class ReceptionConfiguration
    {
        public string InternalStartpage { get; set; }
    }
}
