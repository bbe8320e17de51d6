/*
 * Renders a bulk-action button and a modal dialog, built in code, where the user picks one of
 * BulkActionList's actions and sees the entities that action may run on. Picking an action calls
 * UpdateBulkSbel, which searches the controller with the cascaded SearchFields and keeps only
 * entities the action service reports as visible and enabled. For queue-type actions it also drops
 * entities already queued for that action. Run Action opens a second dialog that runs the action
 * on the selected rows either concurrently or one by one, and each failure is shown as a line of
 * text. The private flag fields decide what renders, and isExecuting locks the dialog while a run
 * is in progress.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Components.BusinessController.Tables;
using Silver.Blazor.Components.General;
using Silver.Blazor.Components.User;
using Silver.Blazor.ExtendedServices;
using Silver.BusinessEntities;
using Silver.Models;
using Silver.Models.Actions;
using Silver.Services;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;
using System.Linq.Expressions;
using System.Web;

namespace Silver.Blazor.Components.BusinessController
{
    /// <summary>
    /// Solution, used in the visibility, enable and run calls, comes from the
    /// SilverSolutionComponentBase base class.
    /// </summary>
    public class BusinessEntityBulkActionListComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Wraps the search so the result comes back as an InteractiveOperationResult whose
        /// Succeeded flag is checked before Value is read.
        /// </summary>
        [Inject]
        private IInteractiveAuthorizationOperations AuthorizationOperations { get; set; }

        /// <summary>
        /// Read for InQueueActions while filtering, and passed to ActionHandlerScopeRegistry for
        /// every entity run.
        /// </summary>
        [Inject]
        private IActionQueueService actionQueueService { get; set; }

        [Inject]
        private IActionService actionService { get; set; }

        [Inject]
        private IControllerService controllerService { get; set; }

        /// <summary>
        /// Dropdown data source; each item shows its Name and is bound by its ActionId.
        /// </summary>
        [Parameter]
        public List<UserAction> BulkActionList { get; set; }

        /// <summary>
        /// Passed unchanged to GetSbelAsync, so the candidate entities come from these cascaded
        /// search fields.
        /// </summary>
        [CascadingParameter(Name = "SearchFields")]
        public List<SearchFieldModel> SearchFields { get; set; }

        [Parameter]
        public string ControllerName { get; set; }

        /// <summary>
        /// Supplies Sbe.Configuration.Name and StateId to every entity run, so it must be cascaded
        /// before Run Action is used.
        /// </summary>
        [CascadingParameter(Name = "SbeEditState")]
        public SbeEditState SbeEditState { get; set; }

        /// <summary>
        /// Raised from ClosePopup only, and only when no run is in progress.
        /// </summary>
        [Parameter]
        public EventCallback OnBulkActionClose { get; set; }

        /// <summary>
        /// Replaced by a fresh list from GetNewSbel whenever an action is picked; the IsSelected
        /// flags on its rows feed the header count and decide which entities a run covers.
        /// </summary>
        public SilverBusinessEntityList FilteredBulkSbel { get; set; } = new SilverBusinessEntityList();

        /// <summary>
        /// Null until the dropdown selects an action, and reset to null after a run or on close,
        /// which hides the table and the confirmation forms.
        /// </summary>
        private UserAction SelectedAction;

        private bool showPopup = false;
        private bool showRunConfirmation = false;
        /// <summary>
        /// True from the start of RunBulkAction until every entity run has finished; it hides the
        /// dialog buttons, removes escape and the close icon, and makes ClosePopup keep the dialog
        /// open.
        /// </summary>
        private bool isExecuting = false;
        /// <summary>
        /// Bound to the dropdown value and cleared together with SelectedAction, so the dropdown
        /// shows no choice after a run or close.
        /// </summary>
        private string actionId;
        /// <summary>
        /// True while UpdateBulkSbel is building the list, which keeps the table from rendering a
        /// partly filled list.
        /// </summary>
        private bool IsFiltering = false;
        /// <summary>
        /// Count taken in ShowRunConfirmation and shown in both the confirmation text and the
        /// running banner.
        /// </summary>
        private int selectedEntityCount = 0;
        /// <summary>
        /// Replaced with a new list when each run starts, so errors from an earlier run disappear.
        /// </summary>
        private List<string> bulkExecutionErrors = new List<string>();

        /// <summary>
        /// Sequence numbers are written by hand and must stay unique and constant for each position
        /// so Blazor can diff renders. Both dialogs render every time; only their Visible flags
        /// change.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "btn btn-success");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showPopup = true));
            builder.AddAttribute(3, "title", "Bulk Actions");
            builder.AddMarkupContent(4, "<i class=\"fab fa-stack-overflow\"></i>");
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(6);
            builder.AddComponentParameter(7, "AllowDragging", false);
            builder.AddComponentParameter(8, "IsModal", true);
            builder.AddComponentParameter(9, "Height", "70vh");
            // Tied to isExecuting so the dialog cannot be dismissed by escape or the close icon
            // while entities are running.
            builder.AddComponentParameter(10, "CloseOnEscape", !isExecuting);
            builder.AddComponentParameter(11, "ShowCloseIcon", !isExecuting);
            builder.AddComponentParameter(12, "Visible", showPopup);
            // Writes the dialog's own visibility back into showPopup so closing from the dialog
            // keeps the flag in step.
            builder.AddComponentParameter(13, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => showPopup = value));
            builder.AddAttribute(14, "ChildContent", (RenderFragment)RenderBulkDialog);
            builder.CloseComponent();

            // Separate modal confirmation dialog, opened only by ShowRunConfirmation once at least
            // one row is selected.
            builder.OpenComponent<SfDialog>(85);
            builder.AddComponentParameter(86, "AllowDragging", false);
            builder.AddComponentParameter(87, "IsModal", true);
            builder.AddComponentParameter(88, "Width", "500px");
            builder.AddComponentParameter(89, "CloseOnEscape", true);
            builder.AddComponentParameter(90, "ShowCloseIcon", true);
            builder.AddComponentParameter(91, "Visible", showRunConfirmation);
            builder.AddComponentParameter(92, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => showRunConfirmation = value));
            builder.AddAttribute(93, "ChildContent", (RenderFragment)RenderRunConfirmationDialog);
            builder.CloseComponent();
        }

        /// <summary>
        /// The DialogEvents OnClose handler routes every close of the main dialog through
        /// ClosePopup, which reopens it if a run is in progress.
        /// </summary>
        private void RenderBulkDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DialogTemplates>(15);
            builder.AddAttribute(16, "Header", (RenderFragment)RenderBulkDialogHeader);
            builder.AddAttribute(24, "Content", (RenderFragment)RenderBulkDialogContent);
            builder.CloseComponent();

            builder.OpenComponent<DialogButtons>(69);
            builder.AddAttribute(70, "ChildContent", (RenderFragment)RenderBulkDialogButtons);
            builder.CloseComponent();

            builder.OpenComponent<DialogEvents>(82);
            builder.AddComponentParameter(83, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, ClosePopup));
            builder.CloseComponent();
        }

        private void RenderBulkDialogHeader(RenderTreeBuilder builder)
        {
            builder.AddContent(17, "Bulk Action Selection ");
            // Recounted on each render; the refresh button only calls StateHasChanged, so it
            // re-runs this count after rows are selected in the table.
            builder.AddContent(18, FilteredBulkSbel.Count(x => x.IsSelected));
            builder.AddContent(19, "; ");
            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "class", "btn");
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, StateHasChanged));
            builder.AddContent(23, "refresh");
            builder.CloseElement();
        }

        private void RenderBulkDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDropDownList<string, UserAction>>(25);
            builder.AddComponentParameter(26, "DataSource", BulkActionList);
            builder.AddComponentParameter(27, "Value", actionId);
            builder.AddComponentParameter(28, "ValueChanged", EventCallback.Factory.Create<string>(this, value => actionId = value));
            // Blazor's two-way binding pattern needs Value, ValueChanged and ValueExpression
            // together; this pair keeps actionId in step with the dropdown.
            builder.AddComponentParameter(29, "ValueExpression", (Expression<Func<string>>)(() => actionId));
            builder.AddAttribute(30, "ChildContent", (RenderFragment)(dropDownBuilder =>
            {
                dropDownBuilder.OpenComponent<DropDownListFieldSettings>(31);
                dropDownBuilder.AddComponentParameter(32, "Text", "Name");
                dropDownBuilder.AddComponentParameter(33, "Value", "ActionId");
                dropDownBuilder.CloseComponent();

                dropDownBuilder.OpenComponent<DropDownListEvents<string, UserAction>>(35);
                // OnValueSelect delivers the whole UserAction, which ActionSelected needs for
                // filtering; actionId alone only tracks the dropdown value.
                dropDownBuilder.AddComponentParameter(36, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<UserAction>>(this, ActionSelected));
                dropDownBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Table and forms appear only after an action is picked and filtering has finished, so
            // a list still being filled is never shown.
            if (SelectedAction != null && FilteredBulkSbel != null && !IsFiltering)
            {
                builder.OpenComponent<ErrorBoundary>(37);
                builder.AddAttribute(38, "ChildContent", (RenderFragment)(tableBuilder =>
                {
                    tableBuilder.OpenComponent<BaseTable>(39);
                    tableBuilder.AddComponentParameter(40, "SelectionMode", Silver.Blazor.Models.TableSelectionMode.Multiple);
                    tableBuilder.AddComponentParameter(41, "Sbel", FilteredBulkSbel);
                    tableBuilder.CloseComponent();
                }));
                // If the table throws while rendering, only the exception message replaces it and
                // the rest of the dialog keeps rendering.
                builder.AddAttribute(42, "ErrorContent", (RenderFragment<Exception>)(context => errorBuilder =>
                {
                    errorBuilder.OpenElement(43, "div");
                    if (context != null)
                    {
                        errorBuilder.AddContent(44, context.Message);
                    }
                    errorBuilder.CloseElement();
                }));
                builder.CloseComponent();

                // Both forms are keyed only by the selected action's ActionId.
                builder.OpenComponent<InputActionConfirmForm>(45);
                builder.AddComponentParameter(46, "UserActionId", SelectedAction.ActionId);
                builder.CloseComponent();

                builder.OpenComponent<OnSbeFormSubmitPopup>(48);
                builder.AddComponentParameter(49, "UserActionId", SelectedAction.ActionId);
                builder.CloseComponent();
            }

            if (isExecuting)
            {
                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "alert alert-info mt-3");
                builder.AddAttribute(52, "role", "status");
                builder.AddContent(53, "Running ");
                builder.AddContent(54, selectedEntityCount);
                builder.AddContent(55, " selected entities...");
                builder.CloseElement();
            }

            if (bulkExecutionErrors.Count > 0)
            {
                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "class", "alert alert-danger mt-3");
                builder.AddAttribute(58, "role", "alert");
                builder.OpenElement(59, "div");
                builder.OpenElement(60, "strong");
                builder.AddContent(61, bulkExecutionErrors.Count);
                builder.AddContent(62, " action runs failed.");
                builder.CloseElement();
                builder.CloseElement();

                foreach (var executionError in bulkExecutionErrors)
                {
                    builder.OpenElement(63, "div");
                    builder.AddContent(64, executionError);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            // Rendered whatever the selection state, showing the action queue at controller access
            // level for this controller.
            builder.OpenComponent<UserActionQueueTable>(65);
            builder.AddComponentParameter(66, "AccessType", UserActionQueueList.ActionHandlerAccessLevel.Controller);
            builder.AddComponentParameter(67, "ControllerName", ControllerName);
            builder.CloseComponent();
        }

        private void RenderBulkDialogButtons(RenderTreeBuilder builder)
        {
            // With no buttons during a run, Run Action cannot start a second run and Cancel cannot
            // close the dialog.
            if (isExecuting)
            {
                return;
            }

            builder.OpenComponent<DialogButton>(71);
            builder.AddComponentParameter(72, "IsPrimary", true);
            builder.AddComponentParameter(73, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowRunConfirmation));
            builder.AddAttribute(74, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(75, "Run Action")));
            builder.CloseComponent();

            builder.OpenComponent<DialogButton>(77);
            builder.AddComponentParameter(78, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClosePopup));
            builder.AddAttribute(79, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(80, "Cancel")));
            builder.CloseComponent();
        }

        private void RenderRunConfirmationDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DialogTemplates>(94);
            builder.AddAttribute(95, "Header", (RenderFragment)(headerBuilder => headerBuilder.AddContent(96, "Run Action Confirmation")));
            builder.AddAttribute(97, "Content", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(98, "Run ");
                contentBuilder.AddContent(99, selectedEntityCount);
                contentBuilder.AddContent(100, " selected entities concurrently or one by one?");
            }));
            builder.CloseComponent();

            builder.OpenComponent<DialogButtons>(102);
            builder.AddAttribute(103, "ChildContent", (RenderFragment)(buttonsBuilder =>
            {
                buttonsBuilder.OpenComponent<DialogButton>(104);
                buttonsBuilder.AddComponentParameter(105, "IsPrimary", true);
                // Both run buttons call RunBulkAction directly, which hides this dialog before any
                // entity runs.
                buttonsBuilder.AddComponentParameter(106, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RunBulkAction(BulkExecutionMode.Concurrent)));
                buttonsBuilder.AddAttribute(107, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(108, "Run concurrently")));
                buttonsBuilder.CloseComponent();

                buttonsBuilder.OpenComponent<DialogButton>(110);
                buttonsBuilder.AddComponentParameter(111, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RunBulkAction(BulkExecutionMode.Sequential)));
                buttonsBuilder.AddAttribute(112, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(113, "Run one by one")));
                buttonsBuilder.CloseComponent();

                buttonsBuilder.OpenComponent<DialogButton>(115);
                buttonsBuilder.AddComponentParameter(116, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseRunConfirmation));
                buttonsBuilder.AddAttribute(117, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(118, "Cancel")));
                buttonsBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<DialogEvents>(120);
            // Keeps showRunConfirmation false however this dialog is closed, so it does not reopen
            // on the next render.
            builder.AddComponentParameter(121, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, CloseRunConfirmation));
            builder.CloseComponent();
        }

        /// <summary>
        /// SelectedAction is set first because UpdateBulkSbel reads it; the rerender afterwards
        /// shows the filtered table.
        /// </summary>
        private async void ActionSelected(SelectEventArgs<UserAction> args)
        {
            SelectedAction = args.ItemData;

            await UpdateBulkSbel();

            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Example: the search returns A, B and C for a queue-type action; B is already queued for
        /// the same ActionId with the same key, A is visible and enabled, and C is visible but not
        /// enabled, so the list ends with only A.
        /// </summary>
        private async Task UpdateBulkSbel()
        {
            UserAction action = SelectedAction;
            // The same new list is stored in the field and kept locally, so the final step can
            // tell whether a later pick has replaced it; the entities are added to it as they pass
            // the checks.
            SilverBusinessEntityList filteredSbel = FilteredBulkSbel = controllerService.GetNewSbel(ControllerName);

            IsFiltering = true;

            InteractiveOperationResult<SilverBusinessEntityList> search = await AuthorizationOperations.RunAsync(() =>
            controllerService.GetSbelAsync(ControllerName, SearchFields, null, null, 0, 1000));

            // On a failed search the list stays empty and IsFiltering is cleared, so the table
            // renders with no rows.
            if (!search.Succeeded)
            {
                IsFiltering = false;
                return;
            }

            SilverBusinessEntityList searchedSbel = search.Value;

            foreach (var sbe in searchedSbel)
            {
                // Queue-type actions also skip entities that any queue already holds for this
                // action.
                if (action.ActionRunType == ActionRunType.Queue)
                {
                    bool notInQueue = true;

                    foreach (var queueUser in actionQueueService.InQueueActions.Values)
                    {
                        // Queue entries and search results are matched by ActionId and by the
                        // string form of the entity key.
                        if (queueUser.Any(q => q.UserAction.ActionId == action.ActionId && q.BusinessEntity.KeyProperty.ValueToString == sbe.Data.KeyProperty.ValueToString))
                        {
                            notInQueue = false;
                            break;
                        }
                    }

                    // Enable is evaluated only for entities that are visible, and in the queue
                    // case only for those not already queued.
                    bool isVisible = await actionService.EvaluateUserActionVisibility(Solution, action, sbe.Data);

                    if (notInQueue && isVisible)
                    {
                        bool isEnable = await actionService.EvaluateUserActionEnable(Solution, action, sbe.Data);

                        if (isEnable)
                        {
                            filteredSbel.Add(sbe);
                        }
                    }
                }
                else
                {
                    bool isVisible = await actionService.EvaluateUserActionVisibility(Solution, action, sbe.Data);

                    if (isVisible)
                    {
                        bool isEnable = await actionService.EvaluateUserActionEnable(Solution, action, sbe.Data);

                        if (isEnable)
                        {
                            filteredSbel.Add(sbe);
                        }
                    }
                }
            }

            // Clears the flag only if FilteredBulkSbel is still this call's list. If action Y is
            // picked while X is still filtering, X finds Y's list here and leaves the flag set
            // until Y's call finishes.
            IsFiltering = FilteredBulkSbel != filteredSbel;
        }

        /// <summary>
        /// Does nothing without a chosen action or with no selected rows, so the confirmation
        /// dialog never offers a run over zero entities.
        /// </summary>
        private void ShowRunConfirmation()
        {
            if (SelectedAction is null)
            {
                return;
            }

            selectedEntityCount = FilteredBulkSbel.Count(sbe => sbe.IsSelected);

            if (selectedEntityCount == 0)
            {
                return;
            }

            showRunConfirmation = true;
        }

        private async Task RunBulkAction(BulkExecutionMode executionMode)
        {
            // The selection is copied before the run starts, so rows ticked or unticked during the
            // run do not change which entities are processed.
            var selectedEntities = FilteredBulkSbel.Where(sbe => sbe.IsSelected).ToList();

            showRunConfirmation = false;
            isExecuting = true;
            bulkExecutionErrors = new List<string>();

            if (executionMode == BulkExecutionMode.Concurrent)
            {
                // Concurrent mode starts every entity task at once; WhenAll returns the results in
                // input order, and successes return null, so they are filtered out.
                var runTasks = selectedEntities.Select(RunEntityAction).ToList();
                var executionResults = await Task.WhenAll(runTasks);

                bulkExecutionErrors = executionResults.Where(result => !string.IsNullOrWhiteSpace(result)).ToList();
            }
            else
            {
                // Sequential mode awaits each entity before starting the next, adding errors in
                // the order the entities appear.
                foreach (var sbe in selectedEntities)
                {
                    var executionError = await RunEntityAction(sbe);

                    if (!string.IsNullOrWhiteSpace(executionError))
                    {
                        bulkExecutionErrors.Add(executionError);
                    }
                }
            }

            // SelectedAction is cleared only after every entity run has finished, because
            // RunEntityAction reads it for each entity. Clearing it hides the table until another
            // action is picked.
            isExecuting = false;

            actionId = "";
            SelectedAction = null;

            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Returns null on success or "key: message" when the run throws, so one failing entity
        /// never stops the others. For example, key 42 throwing "Denied" gives "42: Denied".
        /// </summary>
        private async Task<string> RunEntityAction(SilverBusinessEntity sbe)
        {
            try
            {
                // The registry receives the queue service, action, entity data, solution ID
                // string, controller name and configuration name, plus a delegate that performs
                // the actual run through actionService with the edit state's StateId.
                await ActionHandlerScopeRegistry.RunUserAction(
                    actionQueueService,
                    SelectedAction,
                    sbe.Data,
                    Solution.Configuration.ID.ToString(),
                    ControllerName,
                    SbeEditState.Sbe.Configuration.Name,
                    () => actionService.RunUserAction(Solution, SelectedAction, sbe.Data, SbeEditState.StateId));

                return null;
            }
            catch (Exception ex)
            {
                return $"{sbe.Data.KeyProperty.ValueToString}: {ex.Message}";
            }
        }

        private void CloseRunConfirmation()
        {
            showRunConfirmation = false;
        }

        /// <summary>
        /// During a run the close is undone by setting showPopup back to true. Otherwise the
        /// selection and confirmation state are reset before the parent is notified; that
        /// notification is not awaited.
        /// </summary>
        private void ClosePopup()
        {
            if (isExecuting)
            {
                showPopup = true;
                return;
            }

            actionId = "";
            SelectedAction = null;
            showRunConfirmation = false;
            showPopup = false;

            OnBulkActionClose.InvokeAsync();
        }

        private enum BulkExecutionMode
        {
            Concurrent,
            Sequential
        }
    }
}
