using System.Security.Cryptography;

namespace DormeTix.ContentSecurityPolicy.Services;

/// <summary>
///     Request-scoped <see cref="INonceService"/>: 16 random bytes from a cryptographic generator, base64.
/// </summary>
public class NonceService : INonceService
{
    private string? _nonce;

    public string CspNonce() => _nonce ??= Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
}
