/*
 * Builds the page meta tag values from the current published request and renders the MetaData
 * view. With no current page, the view gets an empty model. The title falls back from metaTitle to
 * the node name. Description, keywords and robots stay null when unset. The global robots flag
 * comes from the status property of a robotsSettings child of the settings node.
 */
using Microsoft.AspNetCore.Mvc;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.Web;
using Umbraco.Cms.Infrastructure.Scoping;
using Umbraco.Extensions;
using DormeTix.Core.Services;

namespace DormeTix.ViewComponents.MetaData;

/// <summary>
///     MetaData ViewComponent
/// </summary>
[ViewComponent(Name = "DormetixMetaData")]
public class MetaDataViewComponent : ViewComponent
{
    private readonly IUmbracoContextFactory _umbracoContextFactory;
    private readonly IScopeProvider _scopeProvider;
    private readonly IDormeTixContentService _contentService;

    /// <summary>
    ///     Initializes a new instance of the class.
    /// </summary>
    public MetaDataViewComponent(
        IUmbracoContextFactory umbracoContextFactory,
        IScopeProvider scopeProvider,
        IDormeTixContentService contentService)
    {
        _umbracoContextFactory = umbracoContextFactory;
        _scopeProvider = scopeProvider;
        _contentService = contentService;
    }

    /// <summary>
    /// Returns null for an unset property instead of a converted default, so callers can tell "not
    /// set" apart and apply their own fallback.
    /// </summary>
    private T GetValueIfExists<T>(IPublishedContent node, string alias) where T : class
    {
        return node.HasValue(alias) ? node.Value<T>(alias) : null;
    }

    /// <summary>
    /// Invokes the MetaData ViewComponent.
    /// </summary>
    public IViewComponentResult Invoke()
    {
        using IScope scope = _scopeProvider.CreateScope(autoComplete: true);
        using var cref = _umbracoContextFactory.EnsureUmbracoContext();
        var request = cref.UmbracoContext.PublishedRequest;

        // get the page
        var page = request?.PublishedContent;
        // Without a routed page there is nothing to describe, so every string in the model stays
        // null and GlobalRobotsEnabled stays false.
        if (page is null)
        {
            return this.View("~/Views/Components/MetaData.cshtml", new MetaDataViewModel());
        }

        // Current page Name
        var pagename = page.Name;

        // Current pageUrl
        var pageUrl = page.Url(mode: UrlMode.Absolute);

        // Page Title, fallback to Name
        string? metaTitle = this.GetValueIfExists<string>(page, "metaTitle");

        // Page Description
        var metaDescription = this.GetValueIfExists<string>(page, "metaDescription");

        // Page Meta Keywords
        var metaKeywords = this.GetValueIfExists<string>(page, "metaKeywords");

        // robots meta tag
        var robots = this.GetValueIfExists<string>(page, "robots");

        // global robots enabled
        var globalrobotsenabled = false;
        IPublishedContent? SEOsettings = _contentService.GetSettings<IPublishedContent>();
        // Matches the alias exactly and takes the first such child; when the settings node is
        // missing or has no match, the flag stays false.
        var globalrobots = SEOsettings?.Children()?.FirstOrDefault(item => item.ContentType.Alias == "robotsSettings");
        if (globalrobots != null)
        {
            // The HasValue check makes an unset status read as disabled rather than relying on the
            // bool default.
            globalrobotsenabled = globalrobots.HasValue("status") && globalrobots.Value<bool>("status");
        }

        // A metaTitle of "   " counts as empty, so a page named "Contact" gets PageTitle
        // "Contact".
        var vm = new MetaDataViewModel
        {
            PageTitle = !metaTitle.IsNullOrWhiteSpace() ? metaTitle : pagename,
            PageUrl = pageUrl,
            PageDescription = metaDescription,
            PageKeywords = metaKeywords,
            GlobalRobotsEnabled = globalrobotsenabled,
            Robots = robots
        };

        return this.View("~/Views/Components/MetaData.cshtml", vm);
    }
}
