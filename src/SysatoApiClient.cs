/*
 * Sends document templates and data to a remote export service over HTTP and returns the generated
 * file as bytes. Each call builds a multipart form with the template bytes under "template" and
 * serialized data under "data", then posts it to a path under the configured host. PDF and Word
 * share one helper that adds an "output" field naming the format. The host is read from the
 * options monitor on every call, so configuration changes apply to the next request.
 */
using Microsoft.Extensions.Options;
using Moonlit;
using System.Text.Json;

namespace Sysato.ApiClient
{
    public class SysatoApiClient(
        Microsoft.Extensions.Logging.ILogger<SysatoApiClient> logger,
        IJsonSerializer jsonSerializer,
        IOptionsMonitor<SysatoOpenApiOptions> options,
        IHttpClientFactory httpClientFactory) : Moonlit.DependencyInjection.IScopedDependency
    {
        private readonly Microsoft.Extensions.Logging.ILogger<SysatoApiClient> _logger = logger;
        private readonly IJsonSerializer _jsonSerializer = jsonSerializer;
        private readonly IOptionsMonitor<SysatoOpenApiOptions> _options = options;
        private readonly IHttpClientFactory _httpClientFactory = httpClientFactory;

        public async Task<byte[]> ExportExcelV1(byte[] templateFileBytes, string sheetName, object data)
        {
            var form = new MultipartFormDataContent();
            form.Add(new StreamContent(new MemoryStream(templateFileBytes)), "template", "file.xlsx");
            // The payload is a one-element array of { data, sheetName }, serialized with the
            // injected serializer.
            var jsonData = _jsonSerializer.Serialize(new[] { new { data, sheetName } });
            form.Add(new StringContent(jsonData), "data");
            using (var client = _httpClientFactory.CreateClient())
            {

                // Host is joined to the path as-is, with no separator handling.
                using var res = await client.PostAsync(_options.CurrentValue.Host + "/excel/v1/export", form);

                // Throws HttpRequestException on a non-success status, so an error body is never
                // returned as file bytes.
                res.EnsureSuccessStatusCode();

                return await res.Content.ReadAsByteArrayAsync();
            }
        }

        public async Task<byte[]> ExportPdfV1(byte[] templateFileBytes, object data)
        {
            return await ExportPdfOrWordV1(templateFileBytes, data, "pdf");
        }

        public async Task<byte[]> ExportWordV1(byte[] templateFileBytes, object data)
        {
            return await ExportPdfOrWordV1(templateFileBytes, data, "word");
        }

        private async Task<byte[]> ExportPdfOrWordV1(byte[] templateFileBytes, object data,string exportType)
        {
            var form = new MultipartFormDataContent();
            form.Add(new StreamContent(new MemoryStream(templateFileBytes)), "template", "file.xlsx");
            // Unlike the Excel path, data is serialized directly with System.Text.Json and is not
            // wrapped with a sheet name.
            var jsonData = JsonSerializer.Serialize(data);
            form.Add(new StringContent(jsonData), "data");
            // Both formats post to the same endpoint, so this field alone selects "pdf" or "word".
            form.Add(new StringContent(exportType), "output");
            using (var client = _httpClientFactory.CreateClient())
            {

                using var res = await client.PostAsync(_options.CurrentValue.Host + "/word/v1/export", form);

                res.EnsureSuccessStatusCode();

                return await res.Content.ReadAsByteArrayAsync();
            }
        }


    }
}
