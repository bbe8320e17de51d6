/*
 * Shows the entities of the cascaded business controller as a Syncfusion Kanban board, and lets
 * users move cards between columns or edit an entity in a dialog. On initialization LoadData
 * fetches the lookup entries for the configured column-source property, then the entities that
 * match SearchFields, and wraps each entity in a KanbanTaskModel whose Status text decides its
 * column. BuildRenderTree lays out the board from the controller's Kanban configuration, using
 * GetKeyFields to turn stored lookup values into the display texts the columns match on. An
 * updateCard action maps the new column text back to a stored value, saves the entity and reloads.
 * A double-click sets SbeEditState, which adds a modal edit dialog, and closing that dialog clears
 * the state and reloads.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.BusinessEntities;
using Silver.BusinessControllers;
using Silver.Models;
using Silver.Models.EditModel.Controller;
using Silver.Models.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.Blazor.Kanban;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.ExtendedServices;
using Silver.Blazor.Components.BusinessEntity.BeViewComponents;
using Syncfusion.Blazor.Popups;
using System;
using Silver.Services;
using Silver.Models.Template;

namespace Silver.Blazor.Components.BusinessController.Kanban
{
    public class SilverKanbanComponent : SilverSolutionComponentBase
    {
        #region parameters
        [Inject] private IInteractiveAuthorizationOperations AuthorizationOperations { get; set; }
        [Inject] private IServiceProvider serviceProvider { get; set; }
        [Inject] private IControllerService controllerService { get; set; }

        [CascadingParameter(Name = "SbeEditState")] public SbeEditState SbeEditState { get; set; }
        [CascadingParameter(Name = "SilverBc")] public SilverBusinessController SilverBc { get; set; }
        [CascadingParameter(Name = "SearchFields")] public List<SearchFieldModel> SearchFields { get; set; }
        /// <summary>
        /// Cards bound to the board; rebuilt from scratch on every LoadData, and set to an empty
        /// list when either fetch fails.
        /// </summary>
        public List<KanbanTaskModel> Tasks { get; set; }


        /// <summary>
        /// Lookup entries for the column-source property, pairing a stored StringValue with its
        /// display Text; GetKeyFields and ActionBeginHandler use it to translate in both
        /// directions.
        /// </summary>
        public List<SilverComboBoxModel> statusFields;

        /// <summary>
        /// Entity list from the last successful load; card ids are matched against each entity's
        /// key property string to find the entity behind a card.
        /// </summary>
        public SilverBusinessEntityList Sbel;
    #endregion

        #region layout
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing renders until the lookup entries are loaded, because the column key fields
            // are built from them through GetKeyFields.
            if (statusFields == null)
            {
                return;
            }

            // Prints the current card count followed by a semicolon above the board.
            builder.OpenElement(0, "div");
            builder.AddContent(1, Tasks?.Count);
            builder.AddMarkupContent(2, ";");
            builder.CloseElement();

            builder.OpenComponent<SfKanban<KanbanTaskModel>>(4);
            builder.AddAttribute(5, "EnableTooltip", SilverBc.Configuration.Kanban.EnableTooltip);
            // Cards are grouped by the Status property, which holds the lookup display text, not
            // the stored value, so column key fields must also be display texts.
            builder.AddAttribute(6, "KeyField", "Status");
            builder.AddAttribute(7, "DataSource", Tasks);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(kanbanBuilder =>
            {
                // Swimlane settings are added only when a swimlane property name is configured;
                // KanbanTaskModel fills Swimlane under the same check.
                if (SilverBc.Configuration.Kanban.Swimlane != null && SilverBc.Configuration.Kanban.Swimlane.Length > 0)
                {
                    kanbanBuilder.OpenComponent<KanbanSwimlaneSettings>(9);
                    kanbanBuilder.AddAttribute(10, "KeyField", "Swimlane");
                    kanbanBuilder.CloseComponent();
                }

                kanbanBuilder.OpenComponent<Syncfusion.Blazor.Kanban.KanbanColumns>(11);
                kanbanBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    foreach (var item in SilverBc.Configuration.Kanban.KanbanColumns.Columns)
                    {
                        columnsBuilder.OpenComponent<Syncfusion.Blazor.Kanban.KanbanColumn>(13);
                        // The header text stays empty because the Template below draws the header
                        // from the configured icon class and title.
                        columnsBuilder.AddAttribute(14, "HeaderText", "");
                        columnsBuilder.AddAttribute(15, "AllowAdding", item.AllowAdd);
                        columnsBuilder.AddAttribute(16, "AllowToggle", item.AllowToggle);
                        columnsBuilder.AddAttribute(17, "IsExpanded", item.IsExpanded);
                        // Each column accepts the display texts of its configured SelectedValues,
                        // and allows drops from the columns named by the display texts of its
                        // TransitionValues.
                        columnsBuilder.AddAttribute(18, "KeyField", GetKeyFields(item.SelectedValues));
                        columnsBuilder.AddAttribute(19, "TransitionColumns", GetKeyFields(item.TransitionValues));
                        columnsBuilder.AddAttribute(20, "Template", (RenderFragment<Syncfusion.Blazor.Kanban.KanbanColumn>)(context => headerBuilder =>
                        {
                            headerBuilder.OpenElement(21, "div");
                            headerBuilder.AddAttribute(22, "class", "header-template-wrap");
                            headerBuilder.OpenElement(23, "div");
                            headerBuilder.OpenElement(24, "i");
                            headerBuilder.AddAttribute(25, "class", item.Icon);
                            headerBuilder.CloseElement();
                            headerBuilder.CloseElement();
                            headerBuilder.OpenElement(27, "div");
                            headerBuilder.AddAttribute(28, "class", "header-text");
                            headerBuilder.AddContent(29, item.Title);
                            headerBuilder.CloseElement();
                            headerBuilder.CloseElement();
                        }));
                        columnsBuilder.CloseComponent();
                    }
                }));
                kanbanBuilder.CloseComponent();

                kanbanBuilder.OpenComponent<KanbanCardSettings>(31);
                kanbanBuilder.AddAttribute(32, "ShowHeader", SilverBc.Configuration.Kanban.ShowHeader);
                kanbanBuilder.AddAttribute(33, "HeaderField", "Id");
                kanbanBuilder.AddAttribute(34, "ContentField", "Summary");
                kanbanBuilder.AddAttribute(35, "Template", (RenderFragment<object>)(cardContext => cardBuilder =>
                {
                    // The built-in card markup shows the id and summary only when no card template
                    // is configured; when one is set, this fragment renders nothing.
                    if (SilverBc.Configuration.Kanban.CardTemplate == null)
                    {
                        KanbanTaskModel card = (KanbanTaskModel)cardContext;
                        cardBuilder.OpenElement(36, "div");
                        cardBuilder.AddAttribute(37, "class", "p-2");
                        cardBuilder.AddAttribute(38, "id", card.Id);
                        cardBuilder.AddContent(39, card.Summary);
                        cardBuilder.CloseElement();
                    }
                }));
                kanbanBuilder.CloseComponent();

                kanbanBuilder.OpenComponent<KanbanEvents<KanbanTaskModel>>(41);
                kanbanBuilder.AddAttribute(42, "ActionBegin", EventCallback.Factory.Create<ActionEventArgs<KanbanTaskModel>>(this, ActionBeginHandler));
                kanbanBuilder.AddAttribute(43, "CardDoubleClick", EventCallback.Factory.Create<CardClickEventArgs<KanbanTaskModel>>(this, OnCardDoubleClick));
                kanbanBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // The edit dialog exists only while SbeEditState is set by a double-click; the
            // controller and edit state are cascaded again under the same names so the BEView
            // inside the dialog receives them.
            if (SbeEditState != null)
            {
                builder.OpenComponent<CascadingValue<SilverBusinessController>>(44);
                builder.AddAttribute(45, "Name", "SilverBc");
                builder.AddAttribute(46, "Value", SilverBc);
                builder.AddAttribute(47, "ChildContent", (RenderFragment)(bcBuilder =>
                {
                    bcBuilder.OpenComponent<CascadingValue<SbeEditState>>(48);
                    bcBuilder.AddAttribute(49, "Name", "SbeEditState");
                    bcBuilder.AddAttribute(50, "Value", SbeEditState);
                    bcBuilder.AddAttribute(51, "ChildContent", (RenderFragment)(stateBuilder =>
                    {
                        stateBuilder.OpenComponent<SfDialog>(52);
                        stateBuilder.AddAttribute(53, "IsModal", true);
                        stateBuilder.AddAttribute(54, "ShowCloseIcon", true);
                        stateBuilder.AddAttribute(55, "CloseOnEscape", true);
                        stateBuilder.AddAttribute(56, "Width", "70%");
                        stateBuilder.AddAttribute(57, "ChildContent", (RenderFragment)(dialogBuilder =>
                        {
                            dialogBuilder.OpenComponent<DialogEvents>(58);
                            // Clicking the overlay, closing the dialog and BEView's completion
                            // callback all route to CloseUpsertSbePopup, which clears the state
                            // and refreshes the board.
                            dialogBuilder.AddAttribute(59, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, CloseUpsertSbePopup));
                            dialogBuilder.AddAttribute(60, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, CloseUpsertSbePopup));
                            dialogBuilder.CloseComponent();
                            dialogBuilder.OpenComponent<BEView>(62);
                            dialogBuilder.AddAttribute(63, "OnCompelete", EventCallback.Factory.Create<string>(this, CloseUpsertSbePopup));
                            dialogBuilder.CloseComponent();
                        }));
                        stateBuilder.CloseComponent();
                    }));
                    bcBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }
        #endregion

        protected override async Task OnInitializedAsync()
        {

            await LoadData();
        }
        /// <summary>
        /// Loads lookups and entities and rebuilds the cards; both fetches run through
        /// AuthorizationOperations.RunAsync, and any failure leaves an empty card list instead of
        /// throwing.
        /// </summary>
        public async Task LoadData()
        {
            // The lookup behind the column-source property supplies the column values; when the
            // entity has no such property, statusFields is not assigned here and the board does
            // not render.
            BusinessEntityProperty beProperty = SilverBc.MainBusinessEntity.Data.Property(SilverBc.Configuration.Kanban.ColumnsSource);
            if (beProperty is not null)
            {
                var lookupName = beProperty.Base.InputLookUp.Configuration.Name;
                var result = await AuthorizationOperations.RunAsync(() =>
                {
                    return controllerService.GetLookupComboBox(Solution, lookupName);
                });
                if (!result.Succeeded)
                {
                    Tasks = new List<KanbanTaskModel>();
                    return;
                }
                statusFields = result.Value;

            }

            var sbelResult = await AuthorizationOperations.RunAsync(() =>
            {
                // Requests entities for this controller's configuration filtered by the cascaded
                // SearchFields, passing 0 and 1000 as numeric arguments.
                return controllerService.GetSbelAsync(SilverBc.Configuration.Name, SearchFields, null, null, 0, 1000, null);
            });
            if (!sbelResult.Succeeded)
            {
                Tasks = new List<KanbanTaskModel>();

                return;
            }
            Sbel = sbelResult.Value;
            Tasks = new List<KanbanTaskModel>();

            foreach (SilverBusinessEntity sbe in Sbel)
            {
                Tasks.Add(new KanbanTaskModel(sbe, SilverBc.Configuration.Kanban));
            }
            // Waits 100 ms, then requests a re-render through InvokeAsync so it runs on the
            // renderer's context even when LoadData is called from an event handler.
            await Task.Delay(100);
            await InvokeAsync(StateHasChanged);

        }

        #region model
        /// <summary>
        /// Flat card shape for the Kanban component, holding display texts copied out of one entity
        /// according to the Kanban configuration.
        /// </summary>
        public class KanbanTaskModel
        {
            public string Id { get; set; }
            public string Status { get; set; }
            public string StatusId { get; set; }
            public string Summary { get; set; }
            public string HeaderField { get; set; } = "";

            public string Swimlane { get; set; }
            public KanbanTaskModel()
            {

            }
            /// <summary>
            /// Copies the card fields out of the entity at construction through UpdateData.
            /// </summary>
            public KanbanTaskModel(SilverBusinessEntity sbe, KanbanModel kanBan)
            {
                UpdateData(sbe, kanBan);
            }

            /// <summary>
            /// For each configured property the lookup display text is preferred and the raw value
            /// string is the fallback, except Status, which takes the lookup text only, and
            /// StatusId, which keeps the raw value.
            /// </summary>
            public void UpdateData(SilverBusinessEntity sbe, KanbanModel kanBan)
            {
                Status = sbe.Data.Property(kanBan.ColumnsSource).LookUpValue?.ToString();
                StatusId = sbe.Data.Property(kanBan.ColumnsSource).ValueToString;
                if (sbe.Data.Property(kanBan.ContentField).LookUpValue != null)
                {
                    Summary = sbe.Data.Property(kanBan.ContentField).LookUpValue.ToString();
                }
                else
                {
                    Summary = sbe.Data.Property(kanBan.ContentField).ValueToString;

                }
                // HeaderField is filled only when headers are shown and otherwise keeps its empty
                // default.
                if (kanBan.ShowHeader)
                {
                    if (sbe.Data.Property(kanBan.HeaderField).LookUpValue != null)
                    {
                        HeaderField = sbe.Data.Property(kanBan.HeaderField).LookUpValue.ToString();
                    }
                    else
                    {
                        HeaderField = sbe.Data.Property(kanBan.HeaderField).ValueToString;

                    }
                }


                // Id is the entity's key value as a string, which is how cards are matched back to
                // entities in Sbel.
                Id = sbe.Data.KeyProperty.ValueToString;
                if (kanBan.Swimlane != null && kanBan.Swimlane.Length > 0)
                {
                    BusinessEntityProperty prop = sbe.Data.Property(kanBan.Swimlane);
                    if (prop.LookUpValue != null)
                    {
                        Swimlane = prop.LookUpValue.ToString();
                    }
                    else
                    {
                        Swimlane = prop.ValueToString;
                    }

                }
            }
        }
        #endregion



        #region events
        /// <summary>
        /// Maps stored values to display texts in order; for example, values ["2"] with a lookup
        /// entry having StringValue "2" and Text "Done" give ["Done"], and a value with no matching
        /// entry adds null.
        /// </summary>
        public List<string> GetKeyFields(List<string> values)
        {
            List<string> columns = new List<string>();
            foreach (string value in values.ToList())
            {
                columns.Add(statusFields.FirstOrDefault(x => x.StringValue == value)?.Text);
            }
            return columns;
        }

        /// <summary>
        /// Handles only the updateCard request type; every other board action passes through
        /// untouched.
        /// </summary>
        public async Task ActionBeginHandler(ActionEventArgs<KanbanTaskModel> args)
        {
            switch (args.RequestType)
            {

                case "updateCard":
                    foreach (var changedRecord in args.ChangedRecords)
                    {
                        KanbanTaskModel taskModel = Tasks.FirstOrDefault(x => x.Id == changedRecord.Id);
                        SilverBusinessEntity sbe = Sbel.FirstOrDefault(x => x.Data.KeyProperty.ValueToString == changedRecord.Id);
                        // The card's new Status is a display text, so it is mapped back to the
                        // stored lookup value before being written to the column-source property.
                        string newStatusID = statusFields.FirstOrDefault(x => x.Text == changedRecord.Status).StringValue;
                        sbe.Data.Property(SilverBc.Configuration.Kanban.ColumnsSource).Value = newStatusID;
                        // Saves the entity, then reloads everything, so the board and Sbel come
                        // from stored data after each changed record.
                        await controllerService.UpdateSbeAsync(sbe.Data, true, true);
                        // The reload replaces Sbel, so any later changed record in the same action
                        // is looked up in the refreshed list.
                        await LoadData();
                    }
                    break;
            }
        }

        public async Task OnCardDoubleClick(CardClickEventArgs<KanbanTaskModel> args)
        {
            // Cancels the component's default double-click handling so only the custom edit dialog
            // opens.
            args.Cancel = true;
            SilverBusinessEntity sbe = Sbel.FirstOrDefault(x => x.Data.KeyProperty.ValueToString == args.Data.Id);
            // Setting a new edit state for the clicked entity makes the next render add the modal
            // dialog.
            SbeEditState = new SbeEditState(Solution, SilverBc, sbe, null, serviceProvider);
            await InvokeAsync(StateHasChanged);

        }

        public async Task OnDragStop(DragEventArgs<KanbanTaskModel> args)
        {
        }

        /// <summary>
        /// Clearing SbeEditState takes the dialog out of the render tree, and the reload brings any
        /// edits made in the dialog onto the board.
        /// </summary>
        private async Task CloseUpsertSbePopup()
        {
            SbeEditState = null;
            await LoadData();
        }
        #endregion
    }
}
