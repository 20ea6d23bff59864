/*
 * Holds the CSP nonce and the block elements the HtmlInjector view renders, plus a separate item
 * model that pairs a model with a view name.
 */
using Umbraco.Cms.Core.Models.PublishedContent;

namespace DormeTix.ViewComponents.HtmlInjector;

/// <summary>
///     View Model of the ~/Views/Components/HtmlInjector.cshtml
/// </summary>
public class HtmlInjectorViewModel
{
    public string Nonce { get; set; } = string.Empty;
    public IEnumerable<IPublishedElement>? Elements { get; set; }
}

public class HtmlInjectorItemModel
{
    public object? Model { get; set; }

    public string ViewName { get; set; } = string.Empty;
}
