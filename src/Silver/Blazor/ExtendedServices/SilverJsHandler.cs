/*
 * Changes the browser address through JS interop by calling history.replaceState or
 * history.pushState with null state and an empty title.
 */
using Microsoft.JSInterop;

namespace Silver.Blazor.ExtendedServices
{
    public class SilverJsHandler : ISilverJsHandler
    {
        private readonly IJSRuntime jsRuntime;

        public SilverJsHandler(IJSRuntime jsRuntime)
        {
            this.jsRuntime = jsRuntime;
        }

        public async Task UpdateUrl(string url, bool replace)
        {
            // When replace is true the current history entry is overwritten, so Back skips it;
            // when it is false a new entry is added.
            await jsRuntime.InvokeVoidAsync(replace ? "history.replaceState" : "history.pushState", null, "", url);
        }
    }
}
