using System.Reflection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Options;
using Quasar.Common;

namespace Quasar.Common.Templates;

/// <summary>
/// Builds HTML templates from a templates folder
/// </summary>
public class TemplateBuilder
{
    private IHttpContextAccessor? _httpContextAccessor;
    private readonly string templatesPath;
    private readonly string baseUrl;

    public TemplateBuilder(IOptionsSnapshot<Settings> settings, IHttpContextAccessor? httpContextAccessor, IWebHostEnvironment host)
    {
        _httpContextAccessor = httpContextAccessor; 
        templatesPath = Path.Combine(host.ContentRootPath, settings.Value.TemplatesPath);
        baseUrl = settings.Value.BaseUrl;
    }

    public async Task<string> Build(string name, object? data)
    {
        var path = Path.Combine(templatesPath, name + ".html");
        
        // A missing template yields an empty string, not an exception.
        if(!File.Exists(path))
            return "";
        
        var template = await File.ReadAllTextAsync(path);
        return BuildFromText(template, data);
    }
    
    public string BuildFromText(string text, object? data)
    {
        var result = text;
        
        // Only public properties are used. Null values become "", so their placeholders are
        // blanked.
        var parameters = data != null
            ? data.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(data)?.ToString() ?? "")
            : new Dictionary<string, string>();
        
        var baseUrl = GetBaseUrl();
        
        // [BaseUrl] is replaced before the data, so a data property named BaseUrl only takes
        // effect when no base URL is found.
        if(!baseUrl.IsBlank())
            result = result.Replace("[BaseUrl]", baseUrl);
        
        foreach (var entry in parameters)
        {
            // Replacements run in sequence, so a value containing another "[Name]" may be replaced
            // by a later entry.
            result = result.Replace($"[{entry.Key}]", entry.Value);
        }
        
        return result;
    }
    
    public IList<string> GetTemplates(string folder)
    {
        var folderPath = folder.IsBlank() ? templatesPath : Path.Combine(templatesPath, folder);
        
        if (!Directory.Exists(folderPath))
            return new List<string>();
        
        // Top-level files only. Every ".html" in a name is removed, not just the extension.
        return Directory.GetFiles(folderPath)
            .Select(x => x.Replace(folderPath, "").Replace(".html", ""))
            .Select(x => x.StartsWith(Path.DirectorySeparatorChar) ? x.Substring(1) : x)
            .ToList();
    }

    private string GetBaseUrl()
    {
        if (!baseUrl.IsBlank())
            return baseUrl;

        var currentUrl = _httpContextAccessor?.HttpContext?.Request?.GetEncodedUrl();
        
        if (currentUrl.IsBlank())
            return "";

        return new Uri(currentUrl!).GetLeftPart(UriPartial.Authority);
    }
}
