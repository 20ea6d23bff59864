namespace DormeTix.ContentSecurityPolicy.Services;

/// <summary>
///     Gives the Content Security Policy nonce of the current request.
/// </summary>
public interface INonceService
{
    /// <summary>
    /// The same value for every call within one request, a new one for each request.
    /// </summary>
    string CspNonce();
}
