/*
 * Collects block list elements to inject at one page location and renders them through the
 * HtmlInjector view together with a CSP nonce. The location picks the property alias; the site's
 * HTML injection settings node is read first, then the current page, and both sets of elements go
 * into one list in that order. A scope and an Umbraco context stay open for the whole call.
 */
using Microsoft.AspNetCore.Mvc;
using Umbraco.Cms.Core.Models.Blocks;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.Web;
using Umbraco.Cms.Infrastructure.Scoping;
using Umbraco.Extensions;
using DormeTix.ContentSecurityPolicy.Services;
using DormeTix.Core.Services;

namespace DormeTix.ViewComponents.HtmlInjector;

/// <summary>
///     HtmlInjector ViewComponent
/// </summary>
[ViewComponent(Name = "DormetixHtmlInjector")]
public class HtmlInjectorViewComponent : ViewComponent
{
    private const string Header = "header";
    private const string BodyStart = "body-start";
    private const string BodyEnd = "body-end";

    private readonly IDormeTixContentService _contentService;
    private readonly IUmbracoContextFactory _umbracoContextFactory;
    private readonly INonceService _nonceService;
    private readonly IScopeProvider _scopeProvider;

    /// <summary>
    ///     Initializes a new instance of the class.
    /// </summary>
    public HtmlInjectorViewComponent(
        IDormeTixContentService contentService,
        IUmbracoContextFactory umbracoContextFactory,
        INonceService nonceService,
        IScopeProvider scopeProvider)
    {
        _contentService = contentService;
        _umbracoContextFactory = umbracoContextFactory;
        _scopeProvider = scopeProvider;
        _nonceService = nonceService;
    }

    /// <summary>
    /// Invokes the HtmlInjector ViewComponent.
    /// </summary>
    public IViewComponentResult Invoke(string location)
    {
        using IScope scope = _scopeProvider.CreateScope(autoComplete: true);
        // The context reference is disposed when Invoke returns, so the published request and the
        // content read from it are only used inside this method.
        using var cref = _umbracoContextFactory.EnsureUmbracoContext();
        var request = cref.UmbracoContext.PublishedRequest;

        var page = request?.PublishedContent;
        var site = _contentService.GetSite<IPublishedContent>();
        // Takes the first child of the site root whose alias contains "settings" in any casing, so
        // a child aliased siteSettings or SEOSettings would also match.
        var settings = site?.FirstChild(x => x.ContentType.Alias.ToLowerInvariant().Contains("settings"));
        var htmlInjectorSettings = settings?.FirstChild(x => x.IsDocumentType("htmlInjection"));

        // Any location other than body-start or body-end uses headHtml, so "header", an empty
        // string or a misspelt value all read the head property.
        var propertyAlias = "headHtml"; // default to `headHtml`

        var elements = new List<IPublishedElement>();

        if (location == BodyStart)
        {
            propertyAlias = "bodyStartHtml";
        }
        else if (location == BodyEnd)
        {
            propertyAlias = "bodyEndHtml";
        }

        // With no settings node, no injection node or no value, nothing is added from the site,
        // and only page elements remain.
        if (htmlInjectorSettings != null)
        {
            if (htmlInjectorSettings.HasValue(propertyAlias))
            {
                var items = htmlInjectorSettings.Value<BlockListModel>(propertyAlias);
                // The null-conditional comparison to true treats a null model and an empty list
                // alike.
                if (items?.Any() == true)
                {
                    var settingsElements = items.Select(x => x.Content);
                    elements.AddRange(settingsElements);
                }
            }
        }

        // Page elements are appended after the site-wide ones, so the view receives global
        // injections first.
        if (page != null)
        {
            if (page.HasValue(propertyAlias))
            {
                var items = page.Value<BlockListModel>(propertyAlias);
                if (items?.Any() == true)
                {
                    var pageElements = items.Select(x => x.Content);
                    elements.AddRange(pageElements);
                }
            }
        }

        // The nonce is requested on every call, and Elements may be an empty list but is never
        // null here.
        var vm = new HtmlInjectorViewModel
        {
            Nonce = _nonceService.CspNonce(),
            Elements = elements
        };

        return this.View("~/Views/Components/HtmlInjector.cshtml", vm);
    }
}
