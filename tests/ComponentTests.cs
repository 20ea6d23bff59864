/*
 * Unit tests of two view components, run without a web host: a mocked view engine reports only the
 * given paths as existing, so the view lookup order and the fallback can be checked directly.
 */
using DormeTix.ViewComponents.HierarchicalPartial;
using DormeTix.ViewComponents.NestedContent;
using Microsoft.AspNetCore.Mvc.ViewComponents;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Moq;
using Xunit;

namespace DormeTix.Tests;

/// <summary>
/// Empty model type, so the expected partial name comes from its type name: HeroViewModel becomes
/// _Hero.cshtml.
/// </summary>
public class HeroViewModel;

public class ComponentTests
{
    private const string SiteView = "~/Views/Partials/site/_Footer.cshtml";
    private const string FallbackView = "~/Views/Partials/_Footer.cshtml";

    /// <summary>
    /// Invokes the component for _Footer.cshtml under ~/Views/Partials/ with the subfolder site;
    /// any path not passed in is reported as not found.
    /// </summary>
    private static ViewViewComponentResult FindFooter(params string[] existing)
    {
        var engine = new Mock<ICompositeViewEngine>();
        engine.Setup(x => x.GetView(string.Empty, It.IsAny<string>(), false)).Returns((string _, string path, bool _) =>
            existing.Contains(path) ? ViewEngineResult.Found(path, Mock.Of<IView>()) : ViewEngineResult.NotFound(path, []));
        return (ViewViewComponentResult)new HierarchicalPartialViewComponent(engine.Object).Invoke("_Footer.cshtml", "~/Views/Partials/", "model", "site");
    }

    [Fact]
    public void HierarchicalPartialPrefersTheSiteViewThenTheFallback()
    {
        Assert.Equal(SiteView, FindFooter(SiteView, FallbackView).ViewName);
        Assert.Equal(FallbackView, FindFooter(FallbackView).ViewName);
    }

    [Fact]
    public void HierarchicalPartialListsBothTriedPathsWhenNeitherExists()
    {
        var result = FindFooter();
        Assert.Equal("~/Views/Components/HierarchicalPartial.cshtml", result.ViewName);
        // With neither view found, the component renders its own view, whose model lists the tried
        // paths with the site path first.
        Assert.Equal([SiteView, FallbackView], ((HierarchicalPartialViewModel)result.ViewData!.Model!).Paths);
    }

    [Fact]
    public void RepeatableContentNamesThePartialAfterTheTypeWithoutViewModel()
    {
        var result = (ViewViewComponentResult)new RepeatableContentViewComponent().Invoke([new HeroViewModel()], "~/Views/Heroes/");
        var item = Assert.Single(((NestedContentViewModel)result.ViewData!.Model!).Items);
        Assert.Equal(("~/Views/Heroes/", "_Hero.cshtml"), (item.ViewPath, item.ViewName));
    }
}
