/*
 * Carries Open Graph tag values to the OpenGraph view; every property starts as an empty string,
 * so the model used when no page exists holds only blanks.
 */
namespace DormeTix.ViewComponents.OpenGraph;

/// <summary>
///     View Model for the ~/Views/Components/OpenGraph.cshtml
/// </summary>
public class OpenGraphViewModel
{
    public string OpenGraphTitle { get; set; } = string.Empty;

    public string OpenGraphDescription { get; set; } = string.Empty;

    public string OpenGraphUrl { get; set; } = string.Empty;

    public string OpenGraphType { get; set; } = string.Empty;

    public string OpenGraphImage { get; set; } = string.Empty;

    public string OpenGraphLocale { get; set; } = string.Empty;
}
