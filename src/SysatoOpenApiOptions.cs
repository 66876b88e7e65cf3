/*
 * Holds the export service's base host, bound from configuration.
 */
using Moonlit.Configuration;

namespace Sysato.ApiClient
{
    [ConfigurationProperties("joinmeopenapi")]
    public class SysatoOpenApiOptions
    {
        public string Host { get; set; }
    }
}
