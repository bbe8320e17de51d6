// Stand-in for Blazored.Modal's ModalService (not served here)
namespace Blazored.Modal.Services
{
    public class ModalService : IModalService
    {
    }
}
