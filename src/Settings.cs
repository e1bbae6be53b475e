namespace Quasar.Common.Templates;

/// <summary>
/// Settings for the templates service
/// </summary>
public class Settings
{
    /// <summary>
    /// Folder where templates files are placed
    /// </summary>
    public string TemplatesPath { get; set; } = "";

    /// <summary>
    /// Base URL to be used for templates, this will replace [BaseUrl]
    /// </summary>
    public string BaseUrl { get; set; } = "";
}
