// Exports a template through the service at joinmeopenapi__Host: excel|pdf|word <template file> <data json file> <output file> [sheet name]
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Moonlit;
using Sysato.ApiClient;

var builder = Host.CreateApplicationBuilder(args);
builder.Services.AddHttpClient();
builder.Services.AddSingleton<IJsonSerializer, SystemTextJsonSerializer>();
// Environment variable joinmeopenapi__Host fills this section's Host key, the double underscore
// standing for the section separator.
builder.Services.Configure<SysatoOpenApiOptions>(builder.Configuration.GetSection("joinmeopenapi"));
builder.Services.AddScoped<SysatoApiClient>();
// The client is registered as scoped, so it comes from a scope that is kept until the program
// ends.
using var scope = builder.Build().Services.CreateScope();
var client = scope.ServiceProvider.GetRequiredService<SysatoApiClient>();

var template = File.ReadAllBytes(args[1]);
var data = JsonSerializer.Deserialize<JsonElement>(File.ReadAllText(args[2]));
// Only the excel case reads args[4], so pdf and word need no sheet name; an unknown format throws
// before any output file is written.
var bytes = args[0] switch
{
    "excel" => await client.ExportExcelV1(template, args[4], data),
    "pdf" => await client.ExportPdfV1(template, data),
    "word" => await client.ExportWordV1(template, data),
    _ => throw new ArgumentException("Expected excel, pdf or word", nameof(args)),
};
File.WriteAllBytes(args[3], bytes);
