/*
 * Builds the Open Graph tag values for the current page and renders the OpenGraph view, or an
 * empty model when there is no page. The title prefers openGraphTitle, then metaTitle, then the
 * node name. The type defaults to "website". The URL is absolute and uses the current variation
 * culture only for content types that vary by culture. The image is the "openGraphImage" crop of
 * the picked media, or an empty string.
 */
using Microsoft.AspNetCore.Mvc;

using Umbraco.Cms.Core.Models;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.Web;
using Umbraco.Cms.Infrastructure.Scoping;
using Umbraco.Extensions;

namespace DormeTix.ViewComponents.OpenGraph;

/// <summary>
///     OpenGraph ViewComponent
/// </summary>
[ViewComponent(Name = "DormetixOpenGraph")]
public class OpenGraphViewComponent : ViewComponent
{
    private readonly IUmbracoContextFactory _umbracoContextFactory;
    private readonly IScopeProvider _scopeProvider;
    private readonly IVariationContextAccessor _variationContextAccessor;

    /// <summary>
    ///     Initializes a new instance of the class.
    /// </summary>
    public OpenGraphViewComponent(
        IUmbracoContextFactory umbracoContextFactory,
        IScopeProvider scopeProvider,
        IVariationContextAccessor variationContextAccessor)
    {
        _umbracoContextFactory = umbracoContextFactory;
        _scopeProvider = scopeProvider;
        _variationContextAccessor = variationContextAccessor;
    }

    /// <summary>
    /// An empty culture is returned both for invariant content types and when no variation context
    /// culture is available.
    /// </summary>
    private string GetPageCulture(IPublishedContent page)
    {
        if (page.ContentType.VariesByCulture())
        {
            return _variationContextAccessor?.VariationContext?.Culture ?? string.Empty;
        }

        return string.Empty;
    }

    private T GetValueIfExists<T>(IPublishedContent node, string alias) where T : class
    {
        return node.HasValue(alias) ? node.Value<T>(alias) : null;
    }

    /// <summary>
    /// Invokes the OpenGraph ViewComponent.
    /// </summary>
    public IViewComponentResult Invoke()
    {
        using IScope scope = _scopeProvider.CreateScope(autoComplete: true);
        using var cref = _umbracoContextFactory.EnsureUmbracoContext();
        var request = cref.UmbracoContext.PublishedRequest;

        var page = request?.PublishedContent;
        if (page is null)
        {
            return this.View("~/Views/Components/OpenGraph.cshtml", new OpenGraphViewModel());
        }

        var pagename = page.Name;

        // Open Graph Title, fallback to metaTitle or pageTitle
        var metaTitle = this.GetValueIfExists<string>(page, "metaTitle");
        // Read separately from metaTitle because it overrides the title only when filled in, as
        // compiled further down.
        string? opengraphTitle = this.GetValueIfExists<string>(page, "openGraphTitle");

        // Open Graph Description, taken from metaDescription
        string? metaDescription = this.GetValueIfExists<string>(page, "metaDescription");

        // Open Graph Type, fallback to website
        string? openGraphType = this.GetValueIfExists<string>(page, "openGraphType");
        // Whitespace-only values count as empty, so "  " becomes "website".
        if (openGraphType.IsNullOrWhiteSpace())
        {
            openGraphType = "website";
        }

        // page language
        var locale = page.GetCultureFromDomains();

        // page url
        var pageUrl = page.Url(GetPageCulture(page), UrlMode.Absolute);

        // open graph image
        string? imageUrl = string.Empty;
        // Null when no media is picked, which leaves imageUrl as an empty string.
        MediaWithCrops? ogimage = this.GetValueIfExists<MediaWithCrops>(page, "openGraphImage");
        if (ogimage != null)
        {
            // Uses the crop aliased "openGraphImage" on the picked media, as an absolute URL.
            imageUrl = ogimage.GetCropUrl("openGraphImage", UrlMode.Absolute);
        }

        // compile open graph title
        string? ogtitle = !metaTitle.IsNullOrWhiteSpace() ? metaTitle : pagename;
        // With metaTitle "About" and an empty openGraphTitle the title is "About"; with
        // openGraphTitle "Meet us" set, it becomes "Meet us".
        ogtitle = !opengraphTitle.IsNullOrWhiteSpace() ? opengraphTitle : ogtitle;

        var vm = new OpenGraphViewModel
        {
            OpenGraphTitle = ogtitle,
            OpenGraphDescription = metaDescription,
            OpenGraphType = openGraphType,
            OpenGraphUrl = pageUrl,
            OpenGraphImage = imageUrl,
            OpenGraphLocale = locale
        };

        return this.View("~/Views/Components/OpenGraph.cshtml", vm);
    }
}
