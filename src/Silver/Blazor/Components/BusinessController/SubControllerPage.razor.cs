/*
 * Shows, inside an entity being edited or created, the list of related entities that a configured
 * sub controller returns, together with a search toolbar, bulk actions and a popup editor for one
 * row. On initialization it first checks the parent's edit mode and the sub controller's
 * visibility rule. It then resolves the sub controller and calls LoadSbel, which every later
 * search, chip removal, refresh, bulk action, closed editor and parent refresh also goes through.
 * LoadSbel queries controllerService with the sub controller, the parent entity's data and the
 * current SearchFields, and re-renders. The component subscribes to the parent
 * SbeEditState.OnRefresh event and must unsubscribe in Dispose.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Silver.Blazor.Components.BusinessController.Search;
using Silver.Blazor.Components.BusinessController.Tables;
using Silver.Blazor.Components.General;
using Silver.Blazor.ExtendedServices;
using Silver.Blazor.Models;
using Silver.BusinessControllers;
using Silver.BusinessEntities;
using Silver.Core;
using Silver.Models;
using Silver.Models.Template;
using Silver.Services;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Microsoft.AspNetCore.Components.Web;
using Silver.Configuration;
using Microsoft.AspNetCore.Components.Forms;
using Silver.Blazor.Components.BusinessEntity.BeViewComponents;
using System.CodeDom.Compiler;
using Microsoft.AspNetCore.Components.Authorization;
using Syncfusion.Blazor.Buttons;

namespace Silver.Blazor.Components.BusinessController;

[Authorize]
public class SubControllerPage : SilverSolutionComponentBase, IDisposable
{
    /// <summary>
    /// Captured from the rendered search button so that Search can hide its field panel after a
    /// query; it stays null while ShowSearchBtn is false.
    /// </summary>
    private Search.SBCSearchButton searchBtn;
    /// <summary>
    /// Captured only while the bulk action dialog is rendered, so CloseBulkAction can rely on it
    /// only when showBulkActionDialog has opened the dialog.
    /// </summary>
    private BulkActionDialog BulkActionDialog;
    private string selectedMethod;
    /// <summary>
    /// The rows currently shown by the table; while it is null the table area renders "No data"
    /// instead of the SbelTable.
    /// </summary>
    SilverBusinessEntityList Sbel;
    /// <summary>
    /// Rendered above everything else whenever the component is visible; OnInitializedAsync
    /// replaces it with a new list before adding errors such as a missing controller.
    /// </summary>
    Silver.Core.Errors errors = new();
    /// <summary>
    /// Drives the bulk action dialog; it is set true by the toolbar button or the hotkey and reset
    /// by the dialog's close, overlay and VisibleChanged callbacks.
    /// </summary>
    private bool showBulkActionDialog = false;

    [Inject] private IServiceProvider serviceProvider { get; set; }
    [Inject] IValueEvaluatorService valueEvaluatorService { get; set; }
    [Inject] IMethodEvaluator methodEvaluator { get; set; }
    [Inject] ISilverJsHandler silverJsHandler { get; set; }
    [Inject] IControllerService controllerService { get; set; }
    [Inject] IUserService userService { get; set; }

    /// <summary>
    ///     Shows Search Button
    /// </summary>
    [Parameter]
    public bool ShowSearchBtn { get; set; }


    /// <summary>
    ///     Displays the title of the business Controller
    /// </summary>
    [Parameter]
    public bool ShowTitle { get; set; }

    /// <summary>
    /// Shown as the heading text and also used to build the edit button's tooltip, so a null title
    /// gives "Edit  BusinessEntity".
    /// </summary>
    [Parameter] public string Title { get; set; }

    /// <summary>
    ///     The initial number of rows when this business controller is initially called
    ///     In the case of BeSearchButton its the number of rows initially.
    /// </summary>
    [Parameter]
    public int InitialPageSize { get; set; } = 15;

    /// <summary>
    /// The cascaded parent controller; the code below renders with SubSilverBc instead and does not
    /// read this value.
    /// </summary>
    [CascadingParameter(Name = "SilverBc")] public SilverBusinessController SilverBc { get; set; }

    /// <summary>
    /// The parent entity's edit state; its Sbe.Data is the parent row that the sub controller query
    /// is filtered by, and its OnRefresh event triggers a reload.
    /// </summary>
    [CascadingParameter(Name = "SbeEditState")]
    public SbeEditState SbeEditState { get; set; }

    /// <summary>
    ///      Gets or sets the extended display mode. Defaults to true.
    /// </summary>
    [CascadingParameter(Name = "Extended")]
    public bool Extended { get; set; } = true;

    /// <summary>
    ///     The sub controller that lists the entities related to the given SBE
    /// </summary>
    public SilverBusinessController SubSilverBc { get; set; }

    /// <summary>
    /// Configuration naming the sub controller and entity list to resolve, plus the visibility flag
    /// and optional visibility method that decide whether anything renders.
    /// </summary>
    [Parameter]
    public BusinessSubController BusinessSubController { get; set; }

    /// <summary>
    ///    All the SBE selected grabbed from the Table events
    /// </summary>
    SilverBusinessEntityList BulkActionSbel { get; set; }

    /// <summary>
    /// The edit state of the row picked in the table; while it is non-null the edit popup is
    /// rendered, and CloseUpsertSbePopup sets it back to null.
    /// </summary>
    SbeEditState EditSubSbe { get; set; }

    SbelTable sbelTable { get; set; }

    /// <summary>
    /// Active search filters, cascaded to the search button and the table; it stays null until
    /// OnInitializedAsync finds a logged-in user, and Search later replaces the whole list.
    /// </summary>
    public List<SearchFieldModel> SearchFields { get; set; }

    /// <summary>
    /// False by default, so the component renders nothing until OnInitializedAsync has passed the
    /// edit mode and visibility checks.
    /// </summary>
    bool isVisible { get; set; }

    /// <summary>
    /// The sequence numbers passed to the builder are what Blazor uses to match old and new frames
    /// when diffing, so each must stay a fixed literal tied to its call and not be computed or
    /// reused.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!isVisible)
        {
            return;
        }

        // An exception thrown while building is written to the console, and no frames after the
        // point of failure are added.
        try
        {
            builder.OpenComponent<ErrorsComponent>(0);
            builder.AddComponentParameter(1, "Errors", errors);
            builder.CloseComponent();

            // With no resolved sub controller, for example when the user session was null or the
            // controller lookup failed, only the errors are shown.
            if (SubSilverBc == null)
            {
                return;
            }

            // The sub controller and the parent edit state are cascaded under the names "SilverBC"
            // and "ParentSbeEditState" so that nested components such as the table and the search
            // button can read them.
            builder.OpenComponent<CascadingValue<SilverBusinessController>>(2);
            builder.AddComponentParameter(3, "Name", "SilverBC");
            builder.AddComponentParameter(4, "Value", SubSilverBc);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<CascadingValue<SbeEditState>>(6);
                builder2.AddComponentParameter(7, "Value", SbeEditState);
                builder2.AddComponentParameter(8, "Name", "ParentSbeEditState");
                builder2.AddComponentParameter(9, "ChildContent", (RenderFragment)(builder3 =>
                {
                    builder3.OpenElement(10, "div");
                    builder3.AddAttribute(11, "class", "business-controller");

                    // The toolbar is rendered only if the search button or the title is wanted,
                    // and the search chips and the bulk action button sit inside it, so with both
                    // flags false they do not appear.
                    if (ShowSearchBtn || ShowTitle)
                    {
                        builder3.OpenElement(12, "div");
                        builder3.AddAttribute(13, "class", "actionToolbar");

                        if (ShowSearchBtn)
                        {
                            builder3.OpenElement(14, "div");
                            builder3.AddAttribute(15, "class", "search-container mr-1");
                            builder3.OpenComponent<CascadingValue<List<SearchFieldModel>>>(16);
                            builder3.AddComponentParameter(17, "Name", "SearchFields");
                            builder3.AddComponentParameter(18, "Value", SearchFields);
                            builder3.AddComponentParameter(19, "ChildContent", (RenderFragment)(builder4 =>
                            {
                                builder4.OpenComponent<SBCSearchButton>(20);
                                // The search button reports the filters it collected through
                                // OnSearch, which runs Search and replaces SearchFields.
                                builder4.AddComponentParameter(21, "OnSearch", EventCallback.Factory.Create<List<SearchFieldModel>>(this, new Func<List<SearchFieldModel>, Task>(Search)));
                                builder4.AddComponentReferenceCapture(22, value => searchBtn = (SBCSearchButton)value);
                                builder4.CloseComponent();
                            }));
                            builder3.CloseComponent();
                            builder3.CloseElement();

                            builder3.OpenElement(24, "div");
                            builder3.AddAttribute(25, "class", "search-container mr-5");
                            builder3.OpenElement(26, "button");
                            // Reloads the rows with the current SearchFields, so active filters
                            // still apply after a refresh.
                            builder3.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadSbel));
                            builder3.AddAttribute(28, "class", "btn btn-primary mr-2");
                            builder3.AddAttribute(29, "type", "button");
                            builder3.AddAttribute(30, "id", "refreshBtn");
                            builder3.AddAttribute(31, "title", "Refresh");
                            builder3.AddMarkupContent(32, "<i class=\"fas fa-sync-alt\"></i>");
                            builder3.CloseElement();
                            builder3.CloseElement();
                        }

                        if (ShowTitle)
                        {
                            builder3.OpenElement(33, "div");
                            builder3.AddAttribute(34, "class", "title-container");
                            builder3.OpenElement(35, "a");
                            builder3.AddAttribute(36, "class", "control-title");
                            // The link target is the sub controller's configuration name, and an
                            // empty string is used when that name is null.
                            builder3.AddAttribute(37, "href", SubSilverBc.Configuration.Name ?? "");
                            if (SubSilverBc.Configuration.Icon != null)
                            {
                                builder3.OpenElement(38, "i");
                                builder3.AddAttribute(39, "class", SubSilverBc.Configuration.Icon + " control-icon");
                                builder3.CloseElement();
                            }
                            builder3.OpenElement(40, "h5");
                            builder3.AddContent(41, Title);
                            builder3.CloseElement();
                            builder3.CloseElement();

                            builder3.OpenComponent<EditButton>(43);
                            builder3.AddComponentParameter(44, "Title", "Edit " + Title + " BusinessEntity");
                            // For a solution with ID 7 and a main entity named Order, the link
                            // becomes "/Editor/7/BusinessEntities/Order".
                            builder3.AddComponentParameter(45, "Link", "/Editor/" + Solution.Configuration.ID + "/BusinessEntities/" + SubSilverBc.MainBusinessEntity.Configuration.Name);
                            builder3.CloseComponent();
                            builder3.CloseElement();
                        }

                        // One deletable chip is rendered per active filter, and the chip value is
                        // the property name that RemoveSearchField uses to find the filter to
                        // drop.
                        if (SearchFields != null && SearchFields.Count > 0)
                        {
                            builder3.OpenComponent<SfChip>(46);
                            builder3.AddComponentParameter(47, "EnableDelete", true);
                            builder3.AddComponentParameter(48, "ChildContent", (RenderFragment)(builder4 =>
                            {
                                builder4.OpenComponent<ChipEvents>(49);
                                builder4.AddComponentParameter(50, "OnDelete", EventCallback.Factory.Create<ChipEventArgs>(this, new Func<ChipEventArgs, Task>(RemoveSearchField)));
                                builder4.CloseComponent();

                                builder4.OpenComponent<ChipItems>(52);
                                builder4.AddComponentParameter(53, "ChildContent", (RenderFragment)(builder5 =>
                                {
                                    foreach (var searchField in SearchFields)
                                    {
                                        // Range operators, compared without regard to case, show
                                        // both bounds, for example "Price between 10 and 20";
                                        // every other operator shows the single value in quotes,
                                        // for example "Name contains \"abc\"".
                                        if (searchField.Operator.ToLower() == "between" || searchField.Operator.ToLower() == "notbetween")
                                        {
                                            builder5.OpenComponent<ChipItem>(54);
                                            builder5.AddComponentParameter(55, "Value", searchField.PropertyName);
                                            builder5.AddComponentParameter(56, "Text", $"{searchField.PropertyName} {searchField.Operator} {searchField.Value} and {searchField.ValueEnd}");
                                            builder5.CloseComponent();
                                        }
                                        else
                                        {
                                            builder5.OpenComponent<ChipItem>(57);
                                            builder5.AddComponentParameter(58, "Value", searchField.PropertyName);
                                            builder5.AddComponentParameter(59, "Text", $"{searchField.PropertyName} {searchField.Operator} \"{searchField.Value}\"");
                                            builder5.CloseComponent();
                                        }
                                    }
                                }));
                                builder4.CloseComponent();
                            }));
                            builder3.CloseComponent();
                        }

                        builder3.AddMarkupContent(60, "<div class=\"flex-grow-1\"></div>");

                        // Shows the bulk action button only when the last loaded list has at least
                        // one entity, the same condition OnBulkActionHotKey checks.
                        if (BulkActionSbel != null && BulkActionSbel.Count > 0)
                        {
                            builder3.OpenElement(61, "button");
                            builder3.AddAttribute(62, "id", "bulkActionBtn");
                            builder3.AddAttribute(63, "class", "btn btn-primary m-1");
                            builder3.AddAttribute(64, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showBulkActionDialog = true));
                            builder3.AddMarkupContent(65, "<i class=\"fab fa-artstation\"></i>Bulk Actions");
                            builder3.CloseElement();
                        }

                        builder3.CloseElement();
                    }

                    builder3.OpenComponent<CascadingValue<List<SearchFieldModel>>>(66);
                    builder3.AddComponentParameter(67, "Name", "SearchFields");
                    builder3.AddComponentParameter(68, "Value", SearchFields);
                    builder3.AddComponentParameter(69, "ChildContent", (RenderFragment)(builder4 =>
                    {
                        builder4.OpenComponent<CascadingValue<bool>>(70);
                        // Cascades true so that components below can tell they are rendered as a
                        // sub controller.
                        builder4.AddComponentParameter(71, "Name", "IsSubController");
                        builder4.AddComponentParameter(72, "Value", true);
                        builder4.AddComponentParameter(73, "ChildContent", (RenderFragment)(builder5 =>
                        {
                            if (Sbel != null)
                            {
                                builder5.OpenComponent<SbelTable>(74);
                                // In action forms the table allows no selection; elsewhere it
                                // allows several rows to be selected.
                                builder5.AddComponentParameter(75, "TableSelectionMode", GetTableSelectionMode());
                                builder5.AddComponentParameter(76, "PageSize", InitialPageSize);
                                // Picking a row only creates its edit state; the popup opens on
                                // the next render because EditSubSbe is then non-null.
                                builder5.AddComponentParameter(77, "OnItemSelection", EventCallback.Factory.Create<SilverBusinessEntity>(this, new Func<SilverBusinessEntity, Task>(s => StartSubSbeEdit(s))));
                                // The table is given the already loaded list through the Sbel
                                // parameter, and OnSbelLoaded lets it hand a list back to
                                // OnSbelLoad, which feeds the bulk action list.
                                builder5.AddComponentParameter(78, "SbelIsGiven", true);
                                builder5.AddComponentParameter(79, "Sbel", Sbel);
                                builder5.AddComponentParameter(80, "OnSbelLoaded", new Action<SilverBusinessEntityList>(OnSbelLoad));
                                builder5.AddComponentReferenceCapture(81, value => sbelTable = (SbelTable)value);
                                builder5.CloseComponent();
                            }
                            else
                            {
                                builder5.AddMarkupContent(82, "<div>No data</div>");
                            }
                        }));
                        builder4.CloseComponent();
                    }));
                    builder3.CloseComponent();

                    if (showBulkActionDialog)
                    {
                        builder3.OpenComponent<SfDialog>(83);
                        builder3.AddComponentParameter(84, "IsModal", true);
                        builder3.AddComponentParameter(85, "AllowDragging", true);
                        builder3.AddComponentParameter(86, "ShowCloseIcon", true);
                        builder3.AddComponentParameter(87, "CloseOnEscape", true);
                        builder3.AddComponentParameter(88, "Width", "60%");
                        builder3.AddComponentParameter(89, "Visible", showBulkActionDialog);
                        // Keeps showBulkActionDialog in step when the dialog changes its own
                        // visibility, so that it does not reopen on the next render.
                        builder3.AddComponentParameter(90, "VisibleChanged", EventCallback.Factory.Create<bool>(this, new Action<bool>(value => showBulkActionDialog = value)));
                        builder3.AddComponentParameter(91, "ChildContent", (RenderFragment)(builder4 =>
                        {
                            builder4.OpenComponent<DialogEvents>(92);
                            builder4.AddComponentParameter(93, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => showBulkActionDialog = false));
                            // On close the dialog's parameters are cleaned through the captured
                            // reference before the flag is reset.
                            builder4.AddComponentParameter(94, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, CloseBulkAction));
                            builder4.CloseComponent();

                            builder4.OpenComponent<BulkActionDialog>(96);
                            builder4.AddComponentParameter(97, "Sbel", BulkActionSbel);
                            builder4.AddComponentParameter(98, "SilverBC", SubSilverBc);
                            // After a bulk method runs, BulkActionMethodExecuted clears the list
                            // and reloads the rows.
                            builder4.AddComponentParameter(99, "MethodExecuted", EventCallback.Factory.Create(this, BulkActionMethodExecuted));
                            builder4.AddComponentReferenceCapture(100, value => BulkActionDialog = (BulkActionDialog)value);
                            builder4.CloseComponent();
                        }));
                        builder3.CloseComponent();
                    }

                    // The popup re-cascades the sub controller as "SilverBc" and the row's state
                    // as "SbeEditState", which are the names BEView sees, so it edits the chosen
                    // row of the sub controller and not the parent entity.
                    if (EditSubSbe != null)
                    {
                        builder3.OpenComponent<CascadingValue<SilverBusinessController>>(101);
                        builder3.AddComponentParameter(102, "Name", "SilverBc");
                        builder3.AddComponentParameter(103, "Value", SubSilverBc);
                        builder3.AddComponentParameter(104, "ChildContent", (RenderFragment)(builder4 =>
                        {
                            builder4.OpenComponent<CascadingValue<SbeEditState>>(105);
                            builder4.AddComponentParameter(106, "Name", "SbeEditState");
                            builder4.AddComponentParameter(107, "Value", EditSubSbe);
                            builder4.AddComponentParameter(108, "ChildContent", (RenderFragment)(builder5 =>
                            {
                                builder5.OpenComponent<SfDialog>(109);
                                builder5.AddComponentParameter(110, "IsModal", true);
                                builder5.AddComponentParameter(111, "ShowCloseIcon", true);
                                builder5.AddComponentParameter(112, "CloseOnEscape", true);
                                builder5.AddComponentParameter(113, "Width", "70%");
                                builder5.AddComponentParameter(114, "ChildContent", (RenderFragment)(builder6 =>
                                {
                                    builder6.OpenComponent<DialogEvents>(115);
                                    // Closing through the overlay, the close icon or BEView's
                                    // completion callback all run CloseUpsertSbePopup, which
                                    // clears EditSubSbe and reloads the rows so that any saved
                                    // change shows in the table.
                                    builder6.AddComponentParameter(116, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, CloseUpsertSbePopup));
                                    builder6.AddComponentParameter(117, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, CloseUpsertSbePopup));
                                    builder6.CloseComponent();

                                    builder6.OpenComponent<BEView>(119);
                                    builder6.AddComponentParameter(120, "OnCompelete", EventCallback.Factory.Create<string>(this, CloseUpsertSbePopup));
                                    builder6.CloseComponent();
                                }));
                                builder5.CloseComponent();
                            }));
                            builder4.CloseComponent();
                        }));
                        builder3.CloseComponent();
                    }

                    builder3.CloseElement();
                }));
                builder2.CloseComponent();
            }));
            builder.CloseComponent();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // The sub controller is shown only while the parent entity is in Edit or New mode;
        // otherwise isVisible stays false and nothing renders.
        if (SbeEditState.Sbe.Data.EditMode != EditModes.Edit && SbeEditState.Sbe.Data.EditMode != EditModes.New)
        {
            return;
        }

        isVisible = true;

        // A cleared Visibility flag hides the component outright; otherwise an active visibility
        // method decides, run against the parent entity's data and expected to return a bool.
        if (!BusinessSubController.Visibility)
        {
            isVisible = false;
        }
        else if (BusinessSubController.VisibilityMethodAction != null && BusinessSubController.VisibilityMethodAction.IsActive)
        {
            //First evaluate if controller can view sub controller
            isVisible = await methodEvaluator.RunMethodCaller<bool>(new BusinessEntityMethodEvaluatorContext(SbeEditState.Sbe.Data), BusinessSubController.VisibilityMethodAction, "SubController Visibility");
        }

        if (!isVisible)
        {
            return;
        }

        // The component subscribes only once it is visible; removing the handler in Dispose
        // without a prior subscription does nothing in C#.
        SbeEditState.OnRefresh += OnSbeRefresh;
        selectedMethod = null;
        errors = new();
        SilverUserSession userSession = userService.GetLoggedInUser();

        // Without a logged-in user the sub controller is not resolved and no rows are loaded, so
        // only the errors component renders.
        if (userSession != null)
        {
            SearchFields = new();
         

            // When the lookup returns null an error is recorded, but LoadSbel still runs with the
            // null controller.
            SubSilverBc = controllerService.GetController(BusinessSubController.BusinessController, BusinessSubController.BusinessEntityListName);
            if (SubSilverBc == null)
            {
                errors.Add(new Error(BusinessSubController.BusinessController + " doesnt exist anymore!"));
            }
            await LoadSbel();
        }
    }
    


    /// <summary>
    /// Runs when the parent edit state raises OnRefresh. The controller is resolved again before
    /// reloading, and the reload is handed to InvokeAsync without awaiting it, so the event handler
    /// returns at once.
    /// </summary>
    private void OnSbeRefresh()
    {
        SubSilverBc = controllerService.GetController(BusinessSubController.BusinessController, BusinessSubController.BusinessEntityListName);
        InvokeAsync(LoadSbel);
    }
    private TableSelectionMode GetTableSelectionMode()
    {
        if (SbeEditState.ShowAsActionForm)
        {
            return TableSelectionMode.None;
        }
        else
        {
            return TableSelectionMode.Multiple;
        }
    }

    /// <summary>
    /// Fetches the rows related to the parent entity under the current filters, passes them to
    /// OnSbelLoad so the bulk action list matches, marks the component visible and re-renders
    /// through InvokeAsync, so it also works when started from the parent's refresh event.
    /// </summary>
    private async Task LoadSbel()
    {
        Sbel = await controllerService.GetSubController(SubSilverBc, SbeEditState.Sbe.Data, BusinessSubController, SearchFields);
        OnSbelLoad(Sbel);
        isVisible = true;
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Stores the chosen method without re-rendering, while MethodSelection below does the same and
    /// also asks for a render.
    /// </summary>
    void RunMethod(string methodName)
    {
        selectedMethod = methodName;
    }
    void MethodSelection(string methodName)
    {
        selectedMethod = methodName;
        StateHasChanged();
    }
    async Task StartSubSbeEdit(SilverBusinessEntity sbe)
    {
        // A fresh edit state is built for every selection and given null for its fourth argument;
        // it replaces any earlier one and is shown on the next render.
        EditSubSbe = new SbeEditState(Solution, SubSilverBc, sbe, null, serviceProvider);
    }
    async Task CloseUpsertSbePopup()
    {
        EditSubSbe = null;
        await LoadSbel();
    }
    /// <summary>
    /// Close Bulk action when closed from the dialog
    /// </summary>
    /// <returns></returns>
    private async Task CloseBulkAction()
    {
        // The cleanup and the flag change run on a thread-pool task, and CleanParameters assumes
        // the dialog reference was captured, which is the case while the dialog is open.
        await Task.Run(() =>
        {
            BulkActionDialog.CleanParameters();
            showBulkActionDialog = false;
        });
    }
    private async Task UpdateUrl(string url)
    {
        await silverJsHandler.UpdateUrl(url, true);
    }

    //Search Methods
    private async Task Search(List<SearchFieldModel> searchFields)
    {
        // The button's list replaces the current filters rather than being merged with them, and
        // the button's field panel is hidden before reloading.
        SearchFields = searchFields;
        searchBtn.ShowSearchFields = false;
        await LoadSbel();
        StateHasChanged();
    }

    private async Task RemoveSearchField(ChipEventArgs arg)
    {
        // A chip with a null or empty value leaves the filters unchanged and does not trigger a
        // reload.
        if (arg.Value != null && arg.Value != "")
        {
            // With exactly one filter the list is cleared whatever its property name. Otherwise
            // the first filter with a matching property name is removed, so of two filters on the
            // same property only one goes per deletion. When nothing matches, FirstOrDefault gives
            // null, List.Remove then returns false and the list is unchanged.
            if (SearchFields.Count == 1)
            {
                SearchFields.Clear();
            }
            else
            {
                var deletedSearchField = SearchFields.Where(x => x.PropertyName == arg.Value).FirstOrDefault();
                SearchFields.Remove(deletedSearchField);
            }

            await LoadSbel();
            StateHasChanged();
        }

    }
    /// <summary>
    /// Also passed to the table as its OnSbelLoaded callback. Every list it receives becomes the
    /// bulk action list, and the render is scheduled through InvokeAsync so it can be called from
    /// outside the renderer's context.
    /// </summary>
    private void OnSbelLoad(SilverBusinessEntityList sbel)
    {
        BulkActionSbel = sbel;
        InvokeAsync(StateHasChanged);
    }
    /// <summary>
    /// After bulk method is executed. Need to clear the bulk Sbel
    /// </summary>
    /// <returns></returns>
    async Task BulkActionMethodExecuted()
    {
        // The list is cleared before reloading, but LoadSbel then passes the newly fetched list to
        // OnSbelLoad, so the bulk button comes back if rows remain.
        BulkActionSbel = null;
        await LoadSbel();
    }

    private void AddNewSbe()
    {
    }

    //Hotkeys
    void OnBulkActionHotKey()
    {
        // Opens the bulk dialog only when there is something to act on, mirroring the toolbar
        // button's condition.
        if (BulkActionSbel != null && BulkActionSbel.Count > 0)
        {
            showBulkActionDialog = true;
            StateHasChanged();
        }
    }
    async Task OnRefreshHotKey()
    {
        // Same reload as the refresh button: the current filters are kept.
        await LoadSbel();
    }

    void IDisposable.Dispose()
    {
        // Removes the handler so that the parent edit state, which can outlive this component, no
        // longer calls OnSbeRefresh after disposal.
        SbeEditState.OnRefresh -= OnSbeRefresh;
    }
}
