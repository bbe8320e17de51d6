/*
 * A Blazor popup for choosing a business entity: selecting one stores it, closes the dialog and
 * reports it to the parent through OnSbeSelection.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Silver.BusinessEntities;

namespace Silver.Blazor.Components.BusinessController;


public partial class SilverBusinessEntitySelectorPopup : SilverSolutionComponentBase
{

    [Parameter] public string ControllerName { get; set; }
    [Parameter] public SilverBusinessEntity SelectedSbe { get; set; }
    [Parameter] public EventCallback<SilverBusinessEntity> OnSbeSelection { get; set; }

    private bool showDialog;

    private async Task OnSelection(SilverBusinessEntity sbe)
    {
        SelectedSbe = sbe;
        // The dialog closes before the parent is notified, so it is already hidden while the
        // callback runs.
        showDialog = false;
        await OnSbeSelection.InvokeAsync(sbe);
    }
}
