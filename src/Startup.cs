using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Quasar.Common.Templates;

public static class Startup
{
    /// <summary>
    /// Add templates service
    /// </summary>
    /// <param name="configuration">Configuration containing "Templates" tag</param>
    public static IServiceCollection AddTemplates(this IServiceCollection services, IConfiguration configuration)
    {
        // Binds settings from the fixed section name "Templates".
        return AddTemplates(services, configuration.GetSection("Templates"));
    }
    
    /// <summary>
    /// Add templates service
    /// </summary>
    /// <param name="configuration">Configuration containing the section name provided</param>
    /// <param name="sectionName">Section name of the configuration containing the settings</param>
    public static IServiceCollection AddTemplates(this IServiceCollection services, IConfiguration configuration, string sectionName)
    {
        return AddTemplates(services, configuration.GetSection(sectionName));
    }
    
    /// <summary>
    /// Add templates service
    /// </summary>
    /// <param name="configurationSection">Configuration containing the settings</param>
    public static IServiceCollection AddTemplates(this IServiceCollection services, IConfigurationSection configurationSection)
    {
        // Needed so TemplateBuilder can fall back to the current request's address when BaseUrl is
        // blank.
        services.AddHttpContextAccessor();
        // Transient rather than singleton: the constructor takes IOptionsSnapshot, which is
        // scoped, so each scope sees freshly bound settings.
        services.AddTransient<TemplateBuilder>();
        services.Configure<Settings>(configurationSection);
        
        return services;
    }
    
    /// <summary>
    /// Add templates service
    /// </summary>
    /// <param name="configureOptions">Configure settings action</param>
    public static IServiceCollection AddTemplates(this IServiceCollection services, Action<Settings> configureOptions)
    {
        services.AddHttpContextAccessor();
        services.AddTransient<TemplateBuilder>();
        // Same registrations as the section overload, with settings from the delegate instead of
        // configuration.
        services.Configure(configureOptions);
        
        return services;
    }
}
