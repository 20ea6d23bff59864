/*
 * Carries the meta tag values to the MetaData view; a model created for a missing page leaves
 * strings null and GlobalRobotsEnabled false.
 */
namespace DormeTix.ViewComponents.MetaData;

/// <summary>
///     View Model of the ~/Views/Components/MetaData.cshtml
/// </summary>
public class MetaDataViewModel
{
    public string PageTitle { get; set; }

    public string PageUrl { get; set; }

    public string PageKeywords { get; set; }

    public string PageDescription { get; set; }

    public bool GlobalRobotsEnabled { get; set; }

    public string Robots { get; set; }
}
