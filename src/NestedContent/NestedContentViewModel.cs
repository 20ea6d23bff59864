namespace DormeTix.ViewComponents.NestedContent;

/// <summary>
///     View Model for the ~/Views/Components/RepeatableContent.cshtml
/// </summary>
public class NestedContentViewModel
{
    /// <summary>
    /// Items appear in the same order as the input sequence.
    /// </summary>
    public List<NestedContentItemModel> Items { get; set; }
}
