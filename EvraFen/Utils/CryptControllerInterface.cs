/*
 * Contract pairing string encrypt and decrypt under a passphrase.
 */
namespace EvraFen.Utils
{
    interface CryptControllerInterface
    {
        string encrypt(string plainText, string passPhrase);

        string decrypt(string cipherText, string passPhrase);
    }
}
