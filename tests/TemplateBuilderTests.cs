/*
 * Tests that each AddTemplates overload passes its settings to TemplateBuilder, and covers
 * rendering, missing templates, request-derived base URLs and folder listings. The constructor
 * gives each test a fresh temporary content root holding tpl/welcome.html and tpl/mail/bye.html,
 * and Dispose deletes it with its contents. Resolve builds a real web host over that root and
 * returns the service and the HTTP context accessor, so tests can attach a request afterwards.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Quasar.Common.Templates.Tests;

public class TemplateBuilderTests : IDisposable
{
    private readonly string root = Directory.CreateTempSubdirectory().FullName;

    public TemplateBuilderTests()
    {
        Directory.CreateDirectory(Path.Combine(root, "tpl", "mail"));
        File.WriteAllText(Path.Combine(root, "tpl", "welcome.html"), "Hello [Name] at [BaseUrl]");
        File.WriteAllText(Path.Combine(root, "tpl", "mail", "bye.html"), "Bye [Name]");
    }

    public void Dispose() => Directory.Delete(root, true);

    // Registers the service as an app does and resolves TemplateBuilder from a request scope.
    private (TemplateBuilder, IHttpContextAccessor) Resolve(string overload, string baseUrl = "")
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = root });
        // Only the default overload reads the Templates section. The others are pointed at a
        // Custom section, so an overload that ignored its argument would find no TemplatesPath.
        var section = overload == "default" ? "Templates" : "Custom";
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string?>
        {
            [$"{section}:TemplatesPath"] = "tpl",
            [$"{section}:BaseUrl"] = baseUrl,
        });
        _ = overload switch
        {
            "default" => builder.Services.AddTemplates(builder.Configuration),
            "named" => builder.Services.AddTemplates(builder.Configuration, section),
            "section" => builder.Services.AddTemplates(builder.Configuration.GetSection(section)),
            _ => builder.Services.AddTemplates(s => { s.TemplatesPath = "tpl"; s.BaseUrl = baseUrl; }),
        };
        // Resolving from a scope mirrors how an endpoint receives TemplateBuilder.
        var services = builder.Build().Services.CreateScope().ServiceProvider;
        return (services.GetRequiredService<TemplateBuilder>(), services.GetRequiredService<IHttpContextAccessor>());
    }

    [Theory]
    [InlineData("default")]
    [InlineData("named")]
    [InlineData("section")]
    [InlineData("delegate")]
    public async Task EachOverloadHandsItsSettingsToTemplateBuilder(string overload)
    {
        var (templates, _) = Resolve(overload, "http://site.test");

        Assert.Equal("Hello Ann at http://site.test", await templates.Build("welcome", new { Name = "Ann" }));
    }

    [Fact]
    public async Task BuildFillsATemplateOfASubfolderAndGivesEmptyForAMissingOne()
    {
        var (templates, _) = Resolve("default");

        Assert.Equal("Bye Ann", await templates.Build("mail/bye", new { Name = "Ann" }));
        // A template with no matching file yields an empty string rather than an exception.
        Assert.Equal("", await templates.Build("missing", new { Name = "Ann" }));
    }

    [Fact]
    public void BuildFromTextTakesBaseUrlFromTheRequestWhenSettingsHaveNone()
    {
        var (templates, accessor) = Resolve("default");

        // With no base URL at all, a data property named BaseUrl fills it.
        Assert.Equal("b", templates.BuildFromText("[BaseUrl]", new { BaseUrl = "b" }));

        var context = new DefaultHttpContext();
        context.Request.Scheme = "https";
        context.Request.Host = new HostString("app.test:8443");
        context.Request.Path = "/page";
        accessor.HttpContext = context;

        Assert.Equal("https://app.test:8443/", templates.BuildFromText("[BaseUrl]/[Name]", new { Name = (string?)null }));
    }

    [Fact]
    public void GetTemplatesListsBareNamesOfAFolder()
    {
        var (templates, _) = Resolve("default");

        // Names come back without their .html extension, from the given folder only and not its
        // subfolders. A folder that does not exist gives an empty list.
        Assert.Equal(["welcome"], templates.GetTemplates(""));
        Assert.Equal(["bye"], templates.GetTemplates("mail"));
        Assert.Empty(templates.GetTemplates("none"));
    }
}
