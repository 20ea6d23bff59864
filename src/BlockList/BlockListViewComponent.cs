using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Umbraco.Cms.Core.Models.Blocks;
using Umbraco.Extensions;

namespace DormeTix.ViewComponents.BlockList;

/// <summary>
/// One entry per block, carrying the block and the partial view chosen for it.
/// </summary>
public class BlockListItemModel
{
    public BlockListItem? Model { get; set; }

    public string ViewPath { get; set; }

    public string ViewName { get; set; }
}

/// <summary>
///     Block List ViewComponent
/// </summary>
[ViewComponent(Name = "DormetixBlocks")]
public class BlockListViewComponent : ViewComponent
{
    private readonly ICompositeViewEngine _viewEngine;

    /// <summary>
    ///     Initializes a new instance of the class.
    /// </summary>
    public BlockListViewComponent(ICompositeViewEngine viewEngine) => _viewEngine = viewEngine;

    /// <summary>
    /// Invoke the Block List ViewComponent
    /// </summary>
    /// <param name="items">An enumeration of Block List items</param>
    /// <param name="viewPath">The path of the view to render</param>
    public IViewComponentResult Invoke(BlockListModel items, string viewPath = "~/Views/Shared/BlockList/")
    {
        var _items = new List<BlockListItemModel>();

        // A null model throws here; an empty one renders with no items.
        if (items.Any())
        {
            foreach (BlockListItem? item in items)
            {
                _items.Add(new BlockListItemModel
                {
                    Model = item,
                    ViewName = "_" + item.Content.ContentType.Alias.ToFirstUpperInvariant() + ".cshtml",
                    ViewPath = viewPath
                });
            }
        }

        var vm = new BlockListViewModel
        {
            Items = _items
        };

        return View("~/Views/Components/BlockList.cshtml", vm);
    }
}
