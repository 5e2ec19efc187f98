// The framework's business-layer service base types: the per-request context and the value wrapper.
namespace BLServicesBaseInterfaces
{
    /// <summary>
    /// Per-request context; AuthenticationContext holds the company database the request works on.
    /// </summary>
    public class BLRequestContext
    {
        public string AuthenticationContext { get; set; }
    }

    /// <summary>
    /// Wraps a single value so that a plain value is sent as a JSON object: {"Value": ...}.
    /// </summary>
    public class Variant<T>
    {
        public T Value { get; set; }

        public Variant(T value)
        {
            Value = value;
        }
    }
}
