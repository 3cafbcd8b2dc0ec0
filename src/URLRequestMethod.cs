/*
 * String constants for the HTTP GET and POST request method names.
 */
using System;

public static class URLRequestMethod
{
    [NonSerialized]
    public const string GET = "GET";
    [NonSerialized]
    public const string POST = "POST";
}
