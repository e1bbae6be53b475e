/*
 * Registers template services from configuration, then serves folder listings and rendered
 * templates over HTTP.
 */
using Quasar.Common.Templates;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddTemplates(builder.Configuration);

var app = builder.Build();

app.MapGet("/templates", (string? folder, TemplateBuilder templates) => templates.GetTemplates(folder ?? ""));
// The catch-all segment lets template names contain slashes, such as mail/bye.
app.MapGet("/templates/{**template}", async (string template, string? name, TemplateBuilder templates) =>
    Results.Content(await templates.Build(template, new { Name = name }), "text/html"));

app.Run();
