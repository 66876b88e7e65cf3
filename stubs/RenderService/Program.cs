// Stand-in for the rendering service; renders nothing: answers the template, then each field as name=value.
var app = WebApplication.Create(args);

async Task<IResult> Export(HttpRequest request)
{
    var form = await request.ReadFormAsync();
    var template = form.Files["template"];
    if (template == null || template.Length == 0)
    {
        return Results.BadRequest();
    }
    var output = new MemoryStream();
    await template.CopyToAsync(output);
    foreach (var field in form)
    {
        output.Write(System.Text.Encoding.UTF8.GetBytes($"{field.Key}={field.Value}\n"));
    }
    return Results.Bytes(output.ToArray());
}

app.MapPost("/excel/v1/export", Export);
app.MapPost("/word/v1/export", Export);
app.Run();
