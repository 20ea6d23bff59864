using DormeTix.ContentSecurityPolicy.Services;
using DormeTix.Core.Services;
using Microsoft.Extensions.DependencyInjection;
using Umbraco.Cms.Core.Composing;
using Umbraco.Cms.Core.DependencyInjection;

namespace DormeTix.ViewComponents;

/// <summary>
///     Registers the services the view components need, for any site that calls AddComposers().
/// </summary>
public class DormeTixComposer : IComposer
{
    public void Compose(IUmbracoBuilder builder)
    {
        builder.Services.AddSingleton<IDormeTixContentService, DormeTixContentService>();
        builder.Services.AddScoped<INonceService, NonceService>();
    }
}
