using Umbraco.Cms.Core.Models.Blocks;

namespace DormeTix.ViewComponents.BlockList;

/// <summary>
///     View Model for the ~/Views/Components/BlockList.cshtml
/// </summary>
public class BlockListViewModel
{
    /// <summary>
    /// Items appear in the same order as the blocks.
    /// </summary>
    public List<BlockListItemModel> Items { get; set; }
}
