/*
 * Named integer status codes for server responses: 200, 204, 300 and 418.
 */
using UnityEngine;

public static class ServerStatusCode
{
    public const int CODE_OK = 200;
    public const int CODE_NO_CONTENT = 204;
    public const int CODE_RANGE_OK = 300;
    public const int CODE_CLIENT_VERSION_OLD = 418;
}
