/*
 * Client connection stages in order from uninitialized to logged in, valued 0 to 5.
 */
namespace com.pelroFen.chaosSphere.client
{
    public enum ConnectionState
    {
        UN_INITIALIZE = 0,
        DISCONNECTED = 1,
        CONNECTING = 2,
        CONNECTED = 3,
        LOGGING_IN = 4,
        LOGGED_IN = 5
    }
}
