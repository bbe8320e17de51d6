// Stand-in script for Syncfusion Blazor's context menu (not served here): opens the menu registered for the right-clicked element
window.sfStubs = {
    menus: {},
    openMenu: null,
    registerContextMenu: function (target, menu) {
        this.menus[target] = menu;
    }
};

document.addEventListener('contextmenu', function (e) {
    for (var element = e.target; element && element !== document; element = element.parentElement) {
        var menu = element.id && window.sfStubs.menus['#' + element.id];
        if (menu) {
            e.preventDefault();
            window.sfStubs.openMenu = menu;
            menu.invokeMethodAsync('Open', e.clientX, e.clientY).catch(function () { });
            return;
        }
    }
});

document.addEventListener('mousedown', function (e) {
    var menu = window.sfStubs.openMenu;
    if (menu && !e.target.closest('.sf-contextmenu')) {
        window.sfStubs.openMenu = null;
        menu.invokeMethodAsync('Close').catch(function () { });
    }
});
