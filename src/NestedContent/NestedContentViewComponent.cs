/*
 * Pairs each object in a sequence with a partial view name derived from its runtime type and a
 * shared view folder, then renders the RepeatableContent view with that list.
 */
using Microsoft.AspNetCore.Mvc;

namespace DormeTix.ViewComponents.NestedContent;

public class NestedContentItemModel
{
    public object Model { get; set; }

    public string ViewPath { get; set; }

    public string ViewName { get; set; }
}

/// <summary>
///     Nested Content ViewComponent
/// </summary>
[ViewComponent(Name = "DormetixRepeatableContent")]
public class RepeatableContentViewComponent : ViewComponent
{
    /// <summary>
    /// Invoke the Nested Content ViewComponent
    /// </summary>
    /// <param name="items">An enumeration of Nested Content items</param>
    /// <param name="viewPath">The path of the view to render</param>
    public IViewComponentResult Invoke(IEnumerable<object> items, string viewPath = "~/Views/Shared/RepeatableContent/")
    {
        // Materialising once lets the sequence be checked and iterated without enumerating it
        // twice.
        var nestedContentItems = items.ToList();
        var _items = new List<NestedContentItemModel>();

        if (nestedContentItems.Any())
        {
            foreach (var item in nestedContentItems)
            {
                // Each item must be non-null, because its runtime type names the partial.
                var itemType = item.GetType();

                // A type named HeroBannerViewModel gives "_HeroBanner.cshtml"; Replace removes
                // every occurrence of "ViewModel", not only a trailing one.
                var viewName = "_" + itemType.Name.Replace("ViewModel", string.Empty) + ".cshtml";

                _items.Add(new NestedContentItemModel
                {
                    Model = item,
                    ViewName = viewName,
                    ViewPath = viewPath
                });
            }
        }

        var vm = new NestedContentViewModel
        {
            Items = _items
        };

        return View("~/Views/Components/RepeatableContent.cshtml", vm);
    }
}
