/*
 * Hosts the example Program on a test server with a SQLite database in a fresh temporary folder,
 * and seeds it once per test class before any test runs. InitializeAsync first creates the client,
 * which starts the host, then takes Umbraco's services from it; local helpers create data types,
 * content types and published pages in an order where every type or key a step needs already
 * exists. Tests read results only through Client and Get.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Umbraco.Cms.Core;
using Umbraco.Cms.Core.Models;
using Umbraco.Cms.Core.PropertyEditors;
using Umbraco.Cms.Core.Serialization;
using Umbraco.Cms.Core.Services;
using Umbraco.Cms.Core.Strings;
using Xunit;

namespace DormeTix.Tests;

/// <summary>
/// Boots the example site once on a fresh SQLite database, then builds the content model and page tree
/// that the example README documents, through Umbraco's own services.
/// </summary>
public class SiteFixture : WebApplicationFactory<Program>, IAsyncLifetime
{
    private readonly string _data = Directory.CreateTempSubdirectory("dormetix").FullName;

    public HttpClient Client { get; private set; } = null!;

    /// <summary>
    /// Overrides the example's Umbraco connection string so its database is a file in that folder.
    /// </summary>
    protected override void ConfigureWebHost(IWebHostBuilder builder) => builder.UseSetting(
        "ConnectionStrings:umbracoDbDSN",
        $"Data Source={_data}/Umbraco.sqlite.db;Cache=Shared;Foreign Keys=True;Pooling=True");

    public async Task InitializeAsync()
    {
        // Creating the client starts the test server and boots Umbraco, which the Services calls
        // below rely on.
        Client = CreateClient();
        var user = Constants.Security.SuperUserKey;
        var strings = Services.GetRequiredService<IShortStringHelper>();
        var dataTypes = Services.GetRequiredService<IDataTypeService>();
        var contentTypes = Services.GetRequiredService<IContentTypeService>();
        var content = Services.GetRequiredService<IContentService>();
        var media = Services.GetRequiredService<IMediaService>();

        // Umbraco takes the content of the example's own Views/page.cshtml and writes it back unchanged
        // (that file keeps the byte order mark Umbraco writes, so git sees no change).
        var template = (await Services.GetRequiredService<ITemplateService>().CreateAsync("page", "page", null, user)).Result;

        // Round-trips the anonymous config through JSON into the dictionary shape
        // ConfigurationData takes; the GUID suffix keeps each name distinct.
        async Task<IDataType> DataType(string editor, object config)
        {
            var configuration = JsonSerializer.Deserialize<Dictionary<string, object>>(JsonSerializer.Serialize(config))!;
            var dataType = new DataType(Services.GetRequiredService<PropertyEditorCollection>()[editor]!, Services.GetRequiredService<IConfigurationEditorJsonSerializer>())
            {
                Name = editor + Guid.NewGuid(),
                ConfigurationData = configuration
            };
            return (await dataTypes.CreateAsync(dataType, user)).Result;
        }

        // Creates a root-level type (parent -1) named after its alias, one property per pair; set
        // runs before CreateAsync so its flags are saved with the type.
        async Task<ContentType> Type(string alias, Action<ContentType> set, params (string Alias, IDataType DataType)[] properties)
        {
            var type = new ContentType(strings, -1) { Alias = alias, Name = alias };
            foreach (var property in properties)
            {
                type.AddPropertyType(new PropertyType(strings, property.DataType, property.Alias) { Name = property.Alias });
            }

            set(type);
            await contentTypes.CreateAsync(type, user);
            return type;
        }

        var textstring = (await dataTypes.GetAsync(Constants.DataTypes.Guids.TextstringGuid))!;
        var textarea = (await dataTypes.GetAsync(Constants.DataTypes.Guids.TextareaGuid))!;
        var checkbox = (await dataTypes.GetAsync(Constants.DataTypes.Guids.CheckboxGuid))!;
        var snippet = await Type("snippet", x => x.IsElement = true, ("code", textarea));
        var snippets = await DataType("Umbraco.BlockList", new { blocks = new[] { new { contentElementTypeKey = snippet.Key } } });
        // Single image with an openGraphImage crop of 1200 by 630, which the tests expect as
        // width=1200 and height=630 in the og:image URL.
        var image = await DataType("Umbraco.MediaPicker3", new { multiple = false, crops = new[] { new { alias = "openGraphImage", width = 1200, height = 630 } } });
        // The same three aliases go on htmlInjection and page, so site-level and page-level
        // snippets share property names.
        var injection = new[] { ("headHtml", snippets), ("bodyStartHtml", snippets), ("bodyEndHtml", snippets) };
        var htmlInjection = await Type("htmlInjection", _ => { }, injection);
        var robotsSettings = await Type("robotsSettings", _ => { }, ("status", checkbox));
        var siteSettings = await Type("siteSettings", x => x.AllowedContentTypes = [new(htmlInjection.Key, 0, "htmlInjection"), new(robotsSettings.Key, 1, "robotsSettings")]);
        var page = await Type(
            "page",
            x =>
            {
                x.AllowedAsRoot = true;
                x.AllowedTemplates = [template];
                x.SetDefaultTemplate(template);
            },
            [("metaTitle", textstring), ("metaKeywords", textstring), ("robots", textstring), ("openGraphTitle", textstring), ("openGraphType", textstring),
             ("metaDescription", textarea), ("openGraphImage", image), ("blocks", snippets), .. injection]);
        // The allowed children include page itself, so they are set once the type exists and saved
        // with UpdateAsync.
        page.AllowedContentTypes = [new(page.Key, 0, "page"), new(siteSettings.Key, 1, "siteSettings")];
        await contentTypes.UpdateAsync(page, user);

        // Builds block-list JSON with one fresh key per code: Blocks("a", "b") puts keys k0 and k1
        // in that order into layout and expose, and contentData holds snippet elements with code a
        // and b, so rendering keeps argument order.
        string Blocks(params string[] codes)
        {
            var keys = codes.Select(_ => Guid.NewGuid()).ToArray();
            return JsonSerializer.Serialize(new
            {
                layout = new Dictionary<string, object> { [Constants.PropertyEditors.Aliases.BlockList] = keys.Select(key => new { contentKey = key }) },
                contentData = codes.Select((code, i) => new { contentTypeKey = snippet.Key, key = keys[i], values = new[] { new { alias = "code", value = code } } }),
                settingsData = Array.Empty<object>(),
                expose = keys.Select(key => new { contentKey = key })
            });
        }

        // Creates at the root when parent is null, sets each value, saves, then publishes every
        // culture; siblings follow call order.
        IContent Publish(string name, IContent? parent, string type, params (string Alias, object Value)[] values)
        {
            var node = parent is null ? content.Create(name, -1, type) : content.Create(name, parent, type);
            foreach (var (alias, value) in values)
            {
                node.SetValue(alias, value);
            }

            content.Save(node);
            content.Publish(node, ["*"]);
            return node;
        }

        // A root media item whose file value names /media/og/og.jpg; its URL feeds the og:image
        // tag.
        var ogImage = media.CreateMedia("og", -1, Constants.Conventions.MediaTypes.Image);
        ogImage.SetValue(Constants.Conventions.Media.File, "{\"src\":\"/media/og/og.jpg\"}");
        media.Save(ogImage);

        var home = Publish(
            "Home", null, "page",
            ("metaTitle", "Home Title"), ("metaDescription", "Home description"), ("metaKeywords", "home, keys"), ("robots", "noindex"),
            ("openGraphTitle", "Home OG"), ("openGraphImage", JsonSerializer.Serialize(new[] { new { key = Guid.NewGuid(), mediaKey = ogImage.Key } })),
            ("blocks", Blocks("<p>block one</p>", "<p>block two</p>")),
            ("headHtml", Blocks("/*page-head*/")), ("bodyStartHtml", Blocks("/*page-start*/")), ("bodyEndHtml", Blocks("/*page-end*/")));
        // First Child sets only metaTitle and Second Child nothing, so og:title and title fall
        // back to metaTitle and to the name.
        Publish("First Child", home, "page", ("metaTitle", "First Meta"));
        Publish("Second Child", home, "page");
        // The siteSettings alias contains settings, so this node is what GetSettings finds for the
        // Home site.
        var settings = Publish("Settings", home, "siteSettings");
        Publish("Injection", settings, "htmlInjection", ("headHtml", Blocks("/*site-head*/")), ("bodyStartHtml", Blocks("/*site-start*/")), ("bodyEndHtml", Blocks("/*site-end*/")));
        Publish("Robots", settings, "robotsSettings", ("status", true));
        // A second root with no settings child, used to check that site snippets and the robots
        // tag are absent.
        Publish("Other", null, "page", ("robots", "noindex"), ("headHtml", Blocks("/*other-head*/")));
    }

    /// <summary>
    /// GetStringAsync throws on a non-success status, so a missing page fails the test.
    /// </summary>
    public Task<string> Get(string path) => Client.GetStringAsync(path);

    /// <summary>
    /// Explicit because the factory's own DisposeAsync returns ValueTask; nothing is cleaned up
    /// here.
    /// </summary>
    Task IAsyncLifetime.DisposeAsync() => Task.CompletedTask;
}
