/*
 * Checks the requests SysatoApiClient builds by making the test class its own HTTP handler: the
 * constructor plugs the instance in as the primary handler, so SendAsync records the request URL
 * and each multipart field by name and answers with a fixed two-byte body and the status held in
 * _status. Each fact calls an export method, then asserts on the recorded URL, fields and returned
 * bytes. xUnit builds a new instance for each fact, so recorded state starts empty each time.
 */
using System.Net;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Moonlit;
using Xunit;

namespace Sysato.ApiClient.Tests
{
    public class SysatoApiClientTests : HttpMessageHandler
    {
        /// <summary>
        /// Keyed by the part name without its quotes; a later request overwrites fields of the same
        /// name, which the second fact relies on when it checks the word call's output.
        /// </summary>
        private readonly Dictionary<string, string> _fields = new();
        private string _url;
        private HttpStatusCode _status = HttpStatusCode.OK;
        private readonly SysatoApiClient _client;
        private readonly byte[] _template = "tpl"u8.ToArray();

        public SysatoApiClientTests()
        {
            var configuration = new ConfigurationManager { ["joinmeopenapi:Host"] = "http://render" };
            var services = new ServiceCollection();
            // The empty name is the factory's default client name.
            services.AddHttpClient("").ConfigurePrimaryHttpMessageHandler(() => this);
            services.AddSingleton<IJsonSerializer, SystemTextJsonSerializer>();
            services.Configure<SysatoOpenApiOptions>(configuration.GetSection("joinmeopenapi"));
            services.AddScoped<SysatoApiClient>();
            _client = services.BuildServiceProvider().CreateScope().ServiceProvider.GetRequiredService<SysatoApiClient>();
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            _url = request.RequestUri.ToString();
            foreach (var part in (MultipartFormDataContent)request.Content)
            {
                _fields[part.Headers.ContentDisposition.Name.Trim('"')] = await part.ReadAsStringAsync();
            }
            return new HttpResponseMessage(_status) { Content = new ByteArrayContent([7, 8]) };
        }

        [Fact]
        public async Task ExportExcelV1PostsTemplateAndWrappedData()
        {
            var bytes = await _client.ExportExcelV1(_template, "Sheet1", new { a = 1 });

            Assert.Equal("http://render/excel/v1/export", _url);
            Assert.Equal("tpl", _fields["template"]);
            // The excel call wraps the data and sheet name in a one-element array, unlike the
            // plain data checked in the next fact.
            Assert.Equal("[{\"data\":{\"a\":1},\"sheetName\":\"Sheet1\"}]", _fields["data"]);
            Assert.Equal([7, 8], bytes);
        }

        [Fact]
        public async Task ExportPdfAndWordV1PostPlainDataWithOutput()
        {
            Assert.Equal([7, 8], await _client.ExportPdfV1(_template, new { a = 1 }));
            Assert.Equal("pdf", _fields["output"]);
            Assert.Equal([7, 8], await _client.ExportWordV1(_template, new { a = 1 }));
            Assert.Equal("word", _fields["output"]);
            Assert.Equal("http://render/word/v1/export", _url);
            Assert.Equal("tpl", _fields["template"]);
            Assert.Equal("{\"a\":1}", _fields["data"]);
        }

        [Fact]
        public async Task NonSuccessStatusThrows()
        {
            // SendAsync reads this when building each response, so it must be set before the call.
            _status = HttpStatusCode.BadRequest;

            await Assert.ThrowsAsync<HttpRequestException>(() => _client.ExportPdfV1([1], new { }));
        }
    }
}
