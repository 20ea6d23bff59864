/*
 * Finds the site root of the page the current Umbraco request serves, or that root's settings
 * child, and returns it as the caller's type.
 */
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.Web;
using Umbraco.Extensions;

namespace DormeTix.Core.Services;

/// <summary>
///     Default <see cref="IDormeTixContentService"/>, reading the current request from the Umbraco context.
/// </summary>
public class DormeTixContentService : IDormeTixContentService
{
    private readonly IUmbracoContextAccessor _umbracoContextAccessor;

    public DormeTixContentService(IUmbracoContextAccessor umbracoContextAccessor) => _umbracoContextAccessor = umbracoContextAccessor;

    private IPublishedContent? Site()
    {
        _umbracoContextAccessor.TryGetUmbracoContext(out var context);
        // Null without an Umbraco context or a routed page; the as T casts below also give null
        // when the node is not of that type.
        return context?.PublishedRequest?.PublishedContent?.Root();
    }

    public T? GetSite<T>() where T : class => Site() as T;

    public T? GetSettings<T>() where T : class
        => Site()?.FirstChild(x => x.ContentType.Alias.InvariantContains("settings")) as T;
}
