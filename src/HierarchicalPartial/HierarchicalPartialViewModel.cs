/*
 * Carries the result of a failed hierarchical partial lookup: the site, folder and view name
 * requested, plus every path tried.
 */
namespace DormeTix.ViewComponents.HierarchicalPartial;

/// <summary>
///     View Model for the `~/Views/Components/HierarchicalPartial.cshtml`.
/// </summary>
public class HierarchicalPartialViewModel
{
    public bool Status { get; set; }

    public string ViewPath { get; set; }

    public string ViewName { get; set; }

    public string Site { get; set; }

    public List<string> Paths { get; set; }
}
