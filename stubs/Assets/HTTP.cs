// Stands in for the HTTP client library whose namespace (HTTP) the game imports but never uses.
namespace HTTP
{
    internal static class Request { }
}
