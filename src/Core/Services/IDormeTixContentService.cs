namespace DormeTix.Core.Services;

/// <summary>
///     Finds the site nodes of the page of the current Umbraco request.
/// </summary>
public interface IDormeTixContentService
{
    /// <summary>
    /// The site root (level-1 ancestor-or-self) of the current page; null when there is no current page.
    /// </summary>
    T? GetSite<T>() where T : class;

    /// <summary>
    /// The first child of the site root whose content type alias contains "settings", compared
    /// case-insensitively; null when there is none.
    /// </summary>
    T? GetSettings<T>() where T : class;
}
