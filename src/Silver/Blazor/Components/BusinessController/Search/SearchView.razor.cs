/*
 * Gathers search criteria from input components and hands the non-empty ones to the parent
 * component. Inputs are appended through the write-only AddLookupInput and AddSearchInput setters
 * into lists created in OnInitializedAsync. Search asks each one for its SearchFieldModel and
 * raises OnSearch with those that have a value, and CancelSearch raises OnCancel.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using System;
using Silver.Blazor.Components.BusinessEntity.Property;
using Silver.Models;
using Silver.Services;
using System.Linq;
using Silver.Blazor.ExtendedServices;
using Silver.BusinessControllers;
using System.Collections.Generic;
using Silver.BusinessEntities;
using Silver.Blazor.Components.General;

namespace Silver.Blazor.Components.BusinessController.Search
{
    public partial class SearchView : DraroMexComponentBase
    {
        [CascadingParameter(Name = "SearchFields")]
        public List<SearchFieldModel> SearchFields { get; set; }

        [CascadingParameter(Name = "SilverBC")]
        public SilverBusinessController SilverBC { get; set; }

        [Parameter]
        public EventCallback OnCancel { get; set; }

        [Parameter]
        public EventCallback<List<SearchFieldModel>> OnSearch { get; set; }

        [Inject]
        private IServiceProvider ServiceProvider { get; set; }
        [Inject]
        private IAppState appState { get; set; }
        [Inject]
        private Silver.Services.IControllerService controllerService { get; set; }
        protected override async Task OnInitializedAsync()
        {
            // The lists must exist before any Add setter runs, because those setters append
            // without a null check.
            SearchInputs = new List<SearchFieldInput>();
            LookupInputs = new List<LookupInput>();
        }

        protected override async Task OnParametersSetAsync()
        {
        }

        private async Task Search()
        {
            List<SearchFieldModel> searchFields = new List<SearchFieldModel>();
            // Lookup criteria go in before plain search fields, so the list passed to OnSearch
            // keeps that order.
            foreach (LookupInput lookupInput in LookupInputs)
            {
                SearchFieldModel sfi = lookupInput.GetSearchField();
                // A criterion whose Value is null or "" is dropped; if every input is blank,
                // OnSearch still fires with an empty list.
                if (sfi.Value != null && sfi.Value != "")
                {
                    searchFields.Add(sfi);
                }
            }
            foreach (SearchFieldInput searchfield in SearchInputs)
            {
                SearchFieldModel sfi = searchfield.GetSearchField();
                if (sfi.Value != null && sfi.Value != "")
                {
                    searchFields.Add(sfi);
                }
            }
            await OnSearch.InvokeAsync(searchFields);
        }

        /// <summary>
        /// Returns the first model whose PropertyName matches exactly, or null when none matches or
        /// SearchFields was not cascaded.
        /// </summary>
        private SearchFieldModel GetSearchField(string propertyName)
        {
            if (SearchFields != null)
                return SearchFields.Where(x => x.PropertyName == propertyName).FirstOrDefault();
            else
                return null;
        }

        public List<LookupInput> LookupInputs { get; set; }
        public LookupInput AddLookupInput
        {
            // Assigning the same instance twice adds it twice.
            set { LookupInputs.Add(value); }
        }

        public List<SearchFieldInput> SearchInputs { get; set; }
        public SearchFieldInput AddSearchInput
        {
            set { SearchInputs.Add(value); }
        }

        private async Task CancelSearch()
        {
            // A non-generic EventCallback takes any object argument, so true is passed through as
            // is.
            await OnCancel.InvokeAsync(true);
        }
    }
}
