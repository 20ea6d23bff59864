/*
 * Integration tests sharing one seeded site per class: each fetches pages from the fixture and
 * checks the rendered HTML as plain text, mostly for which tags appear and in what order.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace DormeTix.Tests;

/// <summary>
/// One test per component, through the example site's page template.
/// </summary>
public class SiteTests(SiteFixture site) : IClassFixture<SiteFixture>
{
    /// <summary>
    /// Each part is searched from where the previous one was found, so for parts A then B in
    /// "xAyB", A is found at 1 and B, searched from 1 on, at 3; a part placed before its
    /// predecessor fails.
    /// </summary>
    private static void InOrder(string html, params string[] parts)
    {
        var at = 0;
        foreach (var part in parts)
        {
            at = html.IndexOf(part, at, StringComparison.Ordinal);
            Assert.True(at >= 0, $"'{part}' missing or out of order");
        }
    }

    [Fact]
    public async Task MetaDataRendersThePageTagsAndFallsBackToTheName()
    {
        var html = await site.Get("/");
        InOrder(html, "<title>Home Title</title>", "<meta name=\"description\" content=\"Home description\" />",
            "<meta name=\"keywords\" content=\"home, keys\" />", "<link rel=\"canonical\" href=\"http://localhost/\" />",
            "<meta name=\"robots\" content=\"noindex\" />");
        // Second Child has no metaTitle, so the title falls back to the page name.
        Assert.Contains("<title>Second Child</title>", await site.Get("/second-child/"));
    }

    [Fact]
    public async Task OpenGraphTitleFallsBackToMetaTitleThenName()
    {
        var html = await site.Get("/");
        // The image URL is the media path plus the crop's 1200 by 630 size, with the ampersand
        // HTML-encoded.
        InOrder(html, "og:title\" content=\"Home OG\"", "og:url\" content=\"http://localhost/\"", "og:type\" content=\"website\"",
            "og:image\" content=\"http://localhost/media/og/og.jpg?width=1200&amp;height=630", "og:locale\" content=\"en-US\"");
        Assert.Contains("og:title\" content=\"First Meta\"", await site.Get("/first-child/"));
        Assert.Contains("og:title\" content=\"Second Child\"", await site.Get("/second-child/"));
    }

    [Fact]
    public async Task HtmlInjectorPutsSiteSnippetsBeforePageSnippetsWithOneNoncePerRequest()
    {
        var html = await site.Get("/");
        InOrder(html, "site-head", "page-head", "</head>", "site-start", "page-start", "block one", "site-end", "page-end");

        // Distinct nonce values of a page: exactly one per response, and a second request gets a
        // different one.
        static string[] Nonces(string page) => Regex.Matches(page, "nonce=\"([^\"]+)\"").Select(x => x.Groups[1].Value).Distinct().ToArray();
        var nonce = Assert.Single(Nonces(html));
        Assert.NotEqual(nonce, Assert.Single(Nonces(await site.Get("/"))));
    }

    [Fact]
    public async Task BlockListRendersTheBlocksInOrder()
        => InOrder(await site.Get("/"), "<p>block one</p>", "<p>block two</p>");

    [Fact]
    public async Task RepeatableContentRendersTheChildPagesInOrder()
        => InOrder(await site.Get("/"), "<a href=\"/first-child/\">First Child</a>", "<a href=\"/second-child/\">Second Child</a>");

    [Fact]
    public async Task HierarchicalPartialRendersTheFallbackFooter()
        => Assert.Contains("<footer>Home</footer>", await site.Get("/"));

    [Fact]
    public async Task ASiteWithoutSettingsGetsNoRobotsTagAndNoSiteSnippets()
    {
        // Other has no settings child, so neither the robots tag, despite its own noindex value,
        // nor site snippets render, while its page snippet does.
        var html = await site.Get("/other/");
        Assert.Contains("other-head", html);
        Assert.DoesNotContain("name=\"robots\"", html);
        Assert.DoesNotContain("site-head", html);
    }
}
