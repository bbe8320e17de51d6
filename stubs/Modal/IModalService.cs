// Stand-in for Blazored.Modal's IModalService (not served here): injected, no member called
namespace Blazored.Modal.Services
{
    public interface IModalService
    {
    }
}
