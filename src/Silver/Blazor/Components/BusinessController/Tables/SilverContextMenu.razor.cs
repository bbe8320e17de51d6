/*
 * Shows a right-click menu for one row's business entity. On initialization it asks the method
 * evaluator whether the row may be updated or deleted and adds an Edit and/or Delete item. It then
 * targets the menu at an element id built from the row's key. Edit hands the key to
 * OnItemSelection. Delete runs the controller service and, if it reports no errors, asks the
 * cascaded parent edit state to refresh.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.BusinessEntities;
using Silver.Core;
using Silver.Blazor.ExtendedServices;
using Silver.BusinessControllers;
using Silver.Services;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;

namespace Silver.Blazor.Components.BusinessController.Tables
{
    public class SilverContextMenu : DraroMexComponentBase, IDisposable
    {
        [Parameter] public SilverBusinessEntity Sbe { get; set; }
        [Parameter] public Action<string> OnItemSelection { get; set; }

        [CascadingParameter(Name = "SilverBC")] public SilverBusinessController SilverBC { get; set; }
        [CascadingParameter(Name = "ParentSbeEditState")] public SbeEditState ParentSbeEditState { get; set; }

        [Inject] private IMethodEvaluator methodEvaluator { get; set; }
        [Inject] private IControllerService controllerService { get; set; }

        /// <summary>
        /// Starts empty so that the first render, which happens before the evaluator calls finish,
        /// shows a menu with no items.
        /// </summary>
        public List<MenuItem> MenuItems { get; set; } = new List<MenuItem>();
        private SfContextMenu<MenuItem> rowContextMenuObj;

        /// <summary>
        /// Selector for the element the menu attaches to; it stays null until initialization sets
        /// it.
        /// </summary>
        private string id;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfContextMenu<MenuItem>>(0);
            builder.AddAttribute(1, "Target", id);
            builder.AddAttribute(2, "Items", MenuItems);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(menuBuilder =>
            {
                menuBuilder.OpenComponent<MenuEvents<MenuItem>>(4);
                menuBuilder.AddAttribute(5, "ItemSelected", EventCallback.Factory.Create<MenuEventArgs<MenuItem>>(this, HandleMenuItemSelection));
                menuBuilder.CloseComponent();
            }));
            // Keying on id makes Blazor recreate the menu once id changes from null to the
            // selector, so the new menu attaches to the real target.
            builder.SetKey(id);
            builder.AddComponentReferenceCapture(6, value => rowContextMenuObj = (SfContextMenu<MenuItem>)value);
            builder.CloseComponent();
        }

        protected async override Task OnInitializedAsync()
        {
            MenuItems = new List<MenuItem>();
            // The check order fixes the item order: Edit comes before Delete. If neither check
            // passes, the menu has no items.
            if (await methodEvaluator.EvaluateUpdate(SilverBC, Sbe.Data))
            {
                MenuItems.Add(new MenuItem { Id = "Edit", Text = "Edit", IconCss = "fas fa-pen" });
            }
            if (await methodEvaluator.EvaluateDelete(SilverBC, Sbe.Data))
            {
                MenuItems.Add(new MenuItem { Id = "Delete", Text = "Delete", IconCss = "fas fa-trash" });
            }

            // A key of 42 gives "#42", which matches the element whose id is "42".
            this.id = $"#{Sbe.Data.KeyProperty.ValueToString}";
            // Re-renders with the filled item list and the final target.
            await InvokeAsync(StateHasChanged);
        }

        public async Task HandleMenuItemSelection(MenuEventArgs<MenuItem> args)
        {
            // These ids are the ones assigned when the items were created.
            string id = args.Item.Id;
            if (id == "Edit")
            {
                // Edit only reports the key upward; editing is left to the parent.
                OnItemSelection?.Invoke(Sbe.Data.KeyProperty.ValueToString);
            }
            else if (id == "Delete")
            {
                await controllerService?.DeleteSbeAsync(Sbe.Data, SilverBC, false, false);
                // A refresh is requested only when the delete produced no errors and a parent edit
                // state was cascaded.
                if (controllerService.Errors.Count == 0)
                {
                    if (ParentSbeEditState != null)
                    {
                        ParentSbeEditState.RequestRefresh();
                    }
                }
            }
            else
            {
                var extendedMethod = SilverBC.ExtendedMethods.Where(x => x.Name == id).FirstOrDefault();
            }
        }

        void IDisposable.Dispose()
        {
            // Disposes the menu captured during render. The null check covers disposal before any
            // reference was captured.
            rowContextMenuObj?.Dispose();
        }
    }
}
