/*
 * Renders a toggle button and a modal dialog that share one ShowSearchFields flag. The button
 * click flips the flag. The dialog's close icon, Escape, overlay click, close event and the search
 * view's cancel each set it to false. The next render pushes the flag into both the button icon
 * and the dialog's Visible. The search view exists only while the flag is true, and the field list
 * it produces is passed on to the parent through OnSearch.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Components.General;
using Silver.Models;
using Silver.BusinessControllers;
using Syncfusion.Blazor.Popups;

namespace Silver.Blazor.Components.BusinessController.Search
{
    public class SBCSearchButton : DraroMexComponentBase
    {
        [CascadingParameter(Name = "SearchFields")] public List<SearchFieldModel> SearchFields { get; set; }
        [CascadingParameter(Name = "SilverBC")] public SilverBusinessController SilverBC { get; set; }

        [Parameter] public EventCallback<List<SearchFieldModel>> OnSearch { get; set; }

        /// <summary>
        /// Drives both the icon class and the dialog's Visible, so the button and dialog cannot
        /// disagree after a render.
        /// </summary>
        public bool ShowSearchFields = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            // The callback is created with this component as receiver, so the component re-renders
            // after the toggle and the icon and dialog update together.
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowSearchFields = !ShowSearchFields));
            builder.AddAttribute(2, "class", "btn btn-primary mr-2 search-btn");
            builder.OpenElement(3, "i");
            // Closed shows "fas fa-search"; open shows "fas fa-times".
            builder.AddAttribute(4, "class", "fas " + (!ShowSearchFields ? "fa-search" : "fa-times"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(5, "\n\n");
            builder.OpenComponent<SfDialog>(6);
            builder.AddAttribute(7, "IsModal", true);
            builder.AddAttribute(8, "ShowCloseIcon", true);
            builder.AddAttribute(9, "AllowDragging", true);
            builder.AddAttribute(10, "Width", "auto");
            builder.AddAttribute(11, "CloseOnEscape", true);
            builder.AddAttribute(12, "Visible", ShowSearchFields);
            // Together with Visible this is a two-way binding, so when the dialog hides itself
            // (close icon or Escape) the flag is written back as false.
            builder.AddAttribute(13, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowSearchFields = value));
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogEvents>(15);
                // Clicking outside the modal closes it by clearing the flag.
                dialogBuilder.AddAttribute(16, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => ShowSearchFields = false));
                dialogBuilder.AddAttribute(17, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, () => ShowSearchFields = false));
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(18, "\n    ");
                dialogBuilder.OpenComponent<DialogTemplates>(19);
                dialogBuilder.AddAttribute(20, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(21, "label");
                    headerBuilder.AddMarkupContent(22, "\n                Search ");
                    headerBuilder.OpenComponent<EditButton>(23);
                    // The header reads SilverBC.Configuration and SilverBC.MainBusinessEntity, so
                    // the cascaded SilverBC and both of these must be non-null whenever the header
                    // renders.
                    headerBuilder.AddAttribute(24, "Title", "Edit " + SilverBC.Configuration.Name + " Search");
                    // For an entity named Order the link ends in
                    // /BusinessEntities/Order/QuickEditor/Search.
                    headerBuilder.AddAttribute(25, "Link", $"/Editor/{Solution.Configuration.ID}/BusinessEntities/{SilverBC.MainBusinessEntity.Name}/QuickEditor/Search");
                    headerBuilder.CloseComponent();
                    headerBuilder.CloseElement();
                }));
                dialogBuilder.AddAttribute(26, "Content", (RenderFragment)(contentBuilder =>
                {
                    // Building SearchView only while open removes it on close, so each opening
                    // starts with a new SearchView instance.
                    if (ShowSearchFields)
                    {
                        contentBuilder.OpenElement(27, "div");
                        contentBuilder.AddAttribute(28, "class", "container px-3");
                        contentBuilder.OpenComponent<SearchView>(29);
                        // Forwards the field list to the parent without changing the flag, so the
                        // dialog stays open after a search.
                        contentBuilder.AddAttribute(30, "OnSearch", EventCallback.Factory.Create<List<SearchFieldModel>>(this, x => OnSearch.InvokeAsync(x)));
                        // Cancel closes the dialog the same way the other close paths do.
                        contentBuilder.AddAttribute(31, "OnCancel", EventCallback.Factory.Create(this, () => ShowSearchFields = false));
                        contentBuilder.CloseComponent();
                        contentBuilder.CloseElement();
                    }
                }));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
