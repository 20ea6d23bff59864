using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewEngines;

namespace DormeTix.ViewComponents.HierarchicalPartial;

/// <summary>
///     Find partial components in a hierarchical order.
/// </summary>
[ViewComponent(Name = "DormetixHierarchicalPartial")]
public class HierarchicalPartialViewComponent : ViewComponent
{
    private readonly ICompositeViewEngine _viewEngine;

    /// <summary>
    ///     Initializes a new instance of the class.
    /// </summary>
    public HierarchicalPartialViewComponent(ICompositeViewEngine viewEngine) => _viewEngine = viewEngine;

    /// <summary>
    ///     Invokes the HierarchicalPartialView ViewComponent.
    /// </summary>
    public IViewComponentResult Invoke(string name, string path, object model, string site = "")
    {
        // The paths that were tried are passed to the diagnostic view when lookup fails.
        var paths = new List<string>(); // store all paths checked for debugging purposes

        // check within site specific folder
        var viewname = Path.Combine(path, site, name);
        paths.Add(viewname); // add viewname to paths list
        // With isMainPage false, the view is looked up as a partial.
        var viewResult = _viewEngine.GetView(string.Empty, viewname, false);
        if (viewResult.Success)
        {
            return View(viewname, model);
        }

        // check within fallback folder
        viewname = Path.Combine(path, name);
        paths.Add(viewname); // add viewname to paths list
        viewResult = _viewEngine.GetView(string.Empty, viewname, false);
        if (viewResult.Success)
        {
            return View(viewname, model);
        }

        // not found
        var vm = new HierarchicalPartialViewModel
        {
            Status = false,
            Site = site,
            ViewPath = path,
            ViewName = name,
            Paths = paths
        };

        // If neither path resolves, a diagnostic view listing the attempted paths is rendered
        // instead of an exception being thrown.
        return View("~/Views/Components/HierarchicalPartial.cshtml", vm);
    }
}
