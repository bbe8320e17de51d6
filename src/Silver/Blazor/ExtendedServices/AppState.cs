/*
 * Translates text through the solution's translation dictionary, so null text and text without an
 * entry come back unchanged.
 */
using Silver.Core;

namespace Silver.Blazor.ExtendedServices
{
    public class AppState : IAppState
    {
        private readonly SilverSolution solution;

        public AppState(SilverSolution solution)
        {
            this.solution = solution;
        }

        public string Translate(string text)
        {
            // The null check comes first because Dictionary.TryGetValue throws on a null key.
            return text != null && solution.Configuration.Translations.TryGetValue(text, out var translation) ? translation : text;
        }
    }
}
