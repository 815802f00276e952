/*
 * Wraps the WebCryptography helpers: encodes an id and email pair with a key, or decodes a hash
 * with a key.
 */
using System.Threading.Tasks;
using Services.Utility;

namespace Services._Shared
{
    public class WebCryptographyServices
    {
        public async Task<string> EncHash(Entities._Shared.Cryptography cryptography)
        {
            // The plaintext is Id and Email joined by a pipe, e.g. Id 7 and "x@y" give "7|x@y".
            return WebCryptography.EncHash(string.Format("{0}|{1}", cryptography.Id, cryptography.Email), cryptography.Key);
        }

        public async Task<string> DecHash(Entities._Shared.Cryptography cryptography)
        {
            // Only Hash and Key are read; Id and Email are ignored here.
            return WebCryptography.DecHash(cryptography.Hash, cryptography.Key);
        }
    }
}
