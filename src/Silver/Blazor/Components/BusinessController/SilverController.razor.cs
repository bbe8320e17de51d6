/*
 * Lists a business controller's entities, rebuilds the search criteria from the page's query
 * string and writes them back to the URL when the user changes them. Each time parameters are set,
 * the controller is resolved by name and optional listname. Matching query keys become
 * SearchFieldModel entries, each with optional "operator" and "endvalue" companion keys. An
 * SbeEditState is then built, and its refresh event reloads the list. Searching and removing chips
 * rewrite the query string through the JS handler, then reload the kanban board or the table,
 * depending on configuration and selection mode.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Silver.Blazor.Components.BusinessController.Search;
using Silver.BusinessEntities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;
using Microsoft.JSInterop;
using Silver.Blazor.Models;
using Silver.BusinessControllers;
using Silver.Configuration;
using Silver.Core;
using Silver.Models;
using Silver.Services;
using Silver.Blazor.ExtendedServices;
using Silver.Blazor.Components.BusinessController.Kanban;
using Silver.Blazor.Components.BusinessController.Tables;
using Silver.Blazor.Components.User;
using IControllerService = Silver.Services.IControllerService;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;
using IActionService = Silver.Services.IActionService;
using System;
using Silver.Models.Actions;
using Silver.Models.Template;

namespace Silver.Blazor.Components.BusinessController
{
    [Authorize]
    public partial class SilverController
    {
        /// <summary>
        /// The cascaded value is overwritten in OnParametersSetAsync when a user is logged in, so
        /// the controller found by ControllerName and listname wins over what the parent supplied.
        /// </summary>
        [CascadingParameter(Name = "SilverBc")]
        public SilverBusinessController SilverBc { get; set; }

        [Parameter]
        public EventCallback<SilverBusinessEntity> OnBusinessEntitySelection { get; set; }

        /// <summary>
        /// Any mode other than Normal makes RefreshList use the table even when kanban is enabled.
        /// </summary>
        [Parameter]
        public TableSelectionMode IsSelectionMode { get; set; } = TableSelectionMode.Normal;

        [Parameter]
        public string ControllerName { get; set; }

        [Inject]
        private IServiceProvider serviceProvider { get; set; }

        [Inject]
        private IMethodEvaluator methodEvaluator { get; set; }

        [Inject]
        private ISolutionService solutionService { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private IActionQueueService actionQueueService { get; set; }

        [Inject]
        private IAppState appState { get; set; }

        /// <summary>
        /// Rebuilt on every parameter set; its OnRefresh event is wired to RefreshList.
        /// </summary>
        private SbeEditState SbeEditState { get; set; }

        /// <summary>
        /// Component reference filled in by rendering; Search hides its field panel and the search
        /// hotkey shows it.
        /// </summary>
        private SBCSearchButton searchBtn;

        [Inject]
        private ISearchService searchService { get; set; }

        [Inject]
        private IControllerService controllerService { get; set; }

        [Inject]
        private ISilverJsHandler silverJsHandler { get; set; }

        [Inject]
        private IUserService userService { get; set; }

        [Inject]
        private SfDialogService dialogService { get; set; }

        [Inject]
        private IActionService actionService { get; set; }

        /// <summary>
        /// RefreshList calls this table or the kanban below, so whichever it picks must have been
        /// rendered and bound.
        /// </summary>
        private SbelTable sbelTable { get; set; }

        private SilverKanbanComponent kanban;

        public List<SearchFieldModel> SearchFields { get; set; }

        private BulkActionDialog BulkActionDialog;

        /// <summary>
        /// Null when the edit state has no user actions; otherwise only actions that allow bulk
        /// runs and have a run type other than None.
        /// </summary>
        private List<UserAction> BulkActionList;

        private Errors errors = new();

        /// <summary>
        /// Keys and values parsed from the current URI's query; the same key can carry several
        /// values.
        /// </summary>
        private Dictionary<string, StringValues> queryValues;

        private bool allowCreate = false;

        private string selectedMethod;

        private string listName;

        protected override async Task OnParametersSetAsync()
        {
            // Per-render state is reset so nothing from a previous controller or query carries
            // over.
            selectedMethod = null;
            listName = null;
            errors = new Errors();
            var uri = new Uri(navigationManager.Uri).Query;
            queryValues = QueryHelpers.ParseQuery(uri);
            var user = userService.GetLoggedInUser();
            if (user != null)
            {
                SearchFields = new List<SearchFieldModel>();

                if (queryValues.ContainsKey("listname"))
                {
                    listName = queryValues["listname"];
                }

                SilverBc = controllerService.GetController(ControllerName, listName);
                // An unknown controller sends the user to the internal start page with
                // invalidpage=true, records an error and stops before the edit state is built.
                if (SilverBc == null)
                    navigationManager.NavigateTo(Solution.BuildingConfiguration.Reception.InternalStartpage + "?invalidpage=true", false);
                if (SilverBc == null)
                {
                    errors.Add(new Error("Invalid Controller Name"));
                    return;
                }
                else
                {
                    if (queryValues != null && queryValues.Count > 0)
                    {
                        // Query keys are split case-insensitively into range upper bounds
                        // ("...endvalue"), operators ("operator...") and plain values. For
                        // example, ?amount=10&operatoramount=between&amountEndValue=50 puts one
                        // key in each group.
                        var endValueKeys = queryValues.Where(x => x.Key.ToLower().EndsWith("endvalue")).AsQueryable();
                        var operatorKeys = queryValues.Where(x => x.Key.ToLower().StartsWith("operator")).AsQueryable();
                        var searchParameters = queryValues.Where(x => !x.Key.ToLower().StartsWith("operator") && !x.Key.ToLower().EndsWith("endvalue")).AsQueryable();

                        // Only the main entity's declared search fields are read, matched
                        // case-insensitively on MappingPropertyName, so unknown query keys are
                        // ignored.
                        foreach (var legalSearchField in SilverBc.MainBusinessEntity.Data.SearchFields)
                        {
                            var newSearchField = legalSearchField.Base.GetSearchFieldModel();
                            var legalParam = searchParameters.Where(x => x.Key.ToLower() == legalSearchField.MappingPropertyName.ToLower()).FirstOrDefault();

                            // FirstOrDefault on a KeyValuePair sequence returns a default pair
                            // whose Key is null when nothing matched.
                            if (legalParam.Key != null)
                            {
                                var operatorExists = operatorKeys.Where(x => x.Key.ToLower() == string.Format("operator{0}", legalParam.Key.ToLower())).FirstOrDefault();
                                // With in or notin, repeated values stay a list:
                                // ?status=Open&status=Closed&operatorstatus=in gives
                                // ["Open","Closed"]. Otherwise StringValues.ToString joins repeats
                                // with commas.
                                if (operatorExists.Key != null && (operatorExists.Value.ToString().ToLower() == "in" || operatorExists.Value.ToString().ToLower() == "notin"))
                                {
                                    newSearchField.Value = legalParam.Value.ToList();
                                }
                                else
                                {
                                    newSearchField.Value = legalParam.Value.ToString();
                                }

                                // Replacing any earlier entry with the same property name keeps
                                // one search field per property.
                                var sf = SearchFields.Where(x => x.PropertyName == newSearchField.PropertyName).FirstOrDefault();
                                if (sf != null)
                                {
                                    SearchFields.Remove(sf);
                                }


                                if (operatorExists.Key != null)
                                {
                                    newSearchField.Operator = operatorExists.Value.ToString();
                                    // Range operators look up "<key>endvalue". In the amount
                                    // example above, Value is "10" and ValueEnd is "50".
                                    if (operatorExists.Value.ToString().ToLower() == "between" || operatorExists.Value.ToString().ToLower() == "notbetween")
                                    {
                                        var legalEndValueParam = endValueKeys.Where(x => x.Key.ToLower() == string.Format("{0}endvalue", legalParam.Key.ToLower())).FirstOrDefault();
                                        if ((legalEndValueParam.Key != null))
                                        {
                                            newSearchField.ValueEnd = legalEndValueParam.Value.ToString();
                                        }
                                    }

                                }



                                SearchFields.Add(newSearchField);


                            }


                        }

                        // Defaults apply only when a non-empty query matched no legal field; a URL
                        // with no query leaves the list empty.
                        if (SearchFields.Count == 0)
                        {
                            SearchFields = searchService.GetControllerDefaultSearchFields(SilverBc);
                        }


                    }

                }
            }

            SbeEditState = new SbeEditState(Solution, SilverBc, SilverBc.MainBusinessEntity, null, serviceProvider);
            // InvokeAsync runs the reload on the component's synchronization context, whatever
            // thread raises the event.
            SbeEditState.OnRefresh += () => InvokeAsync(RefreshList);
            var userActions = SbeEditState.UserActions;
            BulkActionList = null;

            if (userActions.Count > 0)
            {
                BulkActionList = userActions.Where(a => a.AllowBulk && a.ActionRunType != ActionRunType.None).ToList();
            }
            // Controls whether creating a new entity is offered, evaluated against the current
            // edit state's data.
            allowCreate = await methodEvaluator.EvaluateCreate(SilverBc, SbeEditState.Sbe.Data);
        }

        /// <summary>
        /// Sets the method without re-rendering, unlike MethodSelection, which forces
        /// StateHasChanged.
        /// </summary>
        private void RunMethod(string methodName)
        {
            selectedMethod = methodName;
        }
        private void MethodSelection(string methodName)
        {
            selectedMethod = methodName;
            StateHasChanged();
        }

        /// <summary>
        /// Builds one chip per search field, keyed by PropertyName so RemoveSearchField can find it
        /// again. For example, "Amount between 10 and 50", or "Status Is any of Open ,Closed" when
        /// an in value is a list.
        /// </summary>
        private List<ChipItem> GetSearchFieldChips()
        {
            var result = new List<ChipItem>();

            foreach (var searchFieldModel in SearchFields)
            {
                if (searchFieldModel.Operator.ToLower() == "between" || searchFieldModel.Operator.ToLower() == "notbetween")
                    result.Add(new ChipItem()
                    {
                        Value = searchFieldModel.PropertyName,
                        Text = $"{searchFieldModel.PropertyName} {searchFieldModel.Operator} {searchFieldModel.Value} and {searchFieldModel.ValueEnd}"
                    });
                else if (searchFieldModel.Operator.ToLower() == "in" || searchFieldModel.Operator.ToLower() == "notin")
                {

                    if (searchFieldModel.Value is List<string> valueList)
                    {
                        var inText = string.Join(" ,", valueList);

                        result.Add(new ChipItem()
                        {
                            Value = searchFieldModel.PropertyName,
                            Text = $"{searchFieldModel.PropertyName} {(searchFieldModel.Operator.ToLower() == "in" ? "Is any of" : "Is none of")} {inText}"
                        });
                    }
                    else
                    {
                        // An in or notin field whose value is not a List<string> falls back to the
                        // plain operator-and-value text.
                        result.Add(new ChipItem()
                        {
                            Value = searchFieldModel.PropertyName,
                            Text = $"{searchFieldModel.PropertyName} {searchFieldModel.Operator} {searchFieldModel.Value}"
                        });
                    }




                }
                else
                {
                    result.Add(new ChipItem()
                    {
                        Value = searchFieldModel.PropertyName,
                        Text = $"{searchFieldModel.PropertyName} {searchFieldModel.Operator} {searchFieldModel.Value}"
                    });
                }

            }
            return result;
        }

        private async Task CloseBulkAction()
        {
            await Task.Run(() =>
            {
                BulkActionDialog.CleanParameters();
            });
        }

        private async Task UpdateUrl(string url)
        {
            await silverJsHandler.UpdateUrl(url, true);
        }

        /// <summary>
        /// The shared list is filled in place rather than replaced. The URL is rewritten before the
        /// list reloads, so the address bar matches the new results.
        /// </summary>
        private async Task Search(List<SearchFieldModel> searchFields)
        {
            SearchFields.Clear();
            SearchFields.AddRange(searchFields);
            searchBtn.ShowSearchFields = false;
            await UpdateSearchFieldQueries();
            await RefreshList();

            StateHasChanged();
        }

        private async Task RemoveSearchField(ChipEventArgs arg)
        {
            if (arg.Value != null && arg.Value != "")
            {

                // Removing the last chip reloads the controller page with forceLoad, which drops
                // the whole query string.
                if (SearchFields.Count == 1)
                {
                    navigationManager.NavigateTo(SilverBc.GetSilverControllerPageUrl(), true);
                }
                else
                {
                    // arg.Value is the PropertyName given as the chip value in
                    // GetSearchFieldChips.
                    var deletedSearchField = SearchFields.Where(x => x.PropertyName == arg.Value).FirstOrDefault();
                    SearchFields.Remove(deletedSearchField);
                    await UpdateSearchFieldQueries();
                }

                await RefreshList();

                StateHasChanged();
            }


        }

        /// <summary>
        /// Mirrors the parsing in OnParametersSetAsync. For example, Amount between 10 and 50
        /// becomes operatorAmount=between&amp;Amount=10&amp;AmountEndValue=50. Each item of an in
        /// or notin list becomes its own repeated key.
        /// </summary>
        private async Task UpdateSearchFieldQueries()
        {
            var queryParts = new List<string>();
            foreach (var item in SearchFields)
            {
                queryParts.Add("operator" + item.PropertyName + "=" + item.Operator.ToString());
                if (item.Operator.ToLower() == "in" || item.Operator.ToLower() == "notin")
                {
                    if (item.Value is List<string> itemList)
                    {
                        foreach (var listItem in itemList)
                        {
                            queryParts.Add(item.PropertyName + "=" + Uri.EscapeDataString(listItem));
                        }

                    }
                    
                }
                else
                {
                    queryParts.Add($"{item.PropertyName}={Uri.EscapeDataString(item.Value?.ToString() ?? "")}");
                    // An end value is written only for a non-default operator that has a ValueEnd
                    // set.
                    if (item.DefaultOperator == false)
                    {
                        if (item.ValueEnd != null)
                        {
                            queryParts.Add(item.PropertyName + "EndValue=" + Uri.EscapeDataString(item.ValueEnd));
                        }
                    }
                }

            }
            // The rebuilt URL holds only the controller name and the search query parts.
            await UpdateUrl("/" + this.ControllerName + "?" + string.Join('&', queryParts));
        }

        private void AddNewSbe()
        {
            // Relative path, so it resolves against the app's base URI.
            navigationManager.NavigateTo($"{ControllerName}/New", false);
        }

        private void OnSearchHotKey()
        {
            searchBtn.ShowSearchFields = true;
            StateHasChanged();
        }

        private async Task OnRefreshHotKey()
        {
            await RefreshList();
        }

        private Task RefreshList()
        {
            // The kanban is reloaded only when the configuration enables it and the component is
            // in Normal mode; otherwise the table refreshes.
            return SilverBc.Configuration.Kanban != null && SilverBc.Configuration.Kanban.Enable && IsSelectionMode == TableSelectionMode.Normal ? kanban.LoadData() : sbelTable.CallRefresh();
        }
    }
}
