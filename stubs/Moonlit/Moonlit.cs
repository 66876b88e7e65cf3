// Stand-in for the Moonlit framework, which no registry serves: only what Sysato.ApiClient uses.
namespace Moonlit
{
    public interface IJsonSerializer
    {
        string Serialize(object value);
    }

    public class SystemTextJsonSerializer : IJsonSerializer
    {
        public string Serialize(object value)
        {
            return System.Text.Json.JsonSerializer.Serialize(value);
        }
    }
}

namespace Moonlit.Configuration
{
    public class ConfigurationPropertiesAttribute(string section) : Attribute
    {
        public string Section { get; } = section;
    }
}

namespace Moonlit.DependencyInjection
{
    public interface IScopedDependency
    {
    }
}
