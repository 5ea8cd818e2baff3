/*
 * Direction choices for a client; Both is one of the options.
 */
namespace FenteFen
{
    public enum ClientDirection
    {
        In,
        Out,
        Left,
        Right,
        Both
    }
}
