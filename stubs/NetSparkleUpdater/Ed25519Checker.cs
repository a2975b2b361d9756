// Stand-in for NetSparkleUpdater's Ed25519Checker: verifies a file's Ed25519 signature with BouncyCastle.
using System;
using System.IO;
using NetSparkleUpdater.Enums;
using NetSparkleUpdater.Interfaces;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;

namespace NetSparkleUpdater.SignatureVerifiers
{
    public class Ed25519Checker : ISignatureVerifier
    {
        private readonly Ed25519PublicKeyParameters publicKey;

        /// <summary>
        /// The key is the base64 publicKey, or else the text of publicKeyFile beside the program.
        /// Without a usable key every file is invalid.
        /// </summary>
        public Ed25519Checker(SecurityMode mode, string publicKey = null, string publicKeyFile = null)
        {
            // The mode argument is ignored here. The real checker uses its security mode to decide
            // whether a missing key or signature fails validation.
            var key = publicKey;
            if (string.IsNullOrWhiteSpace(key) && !string.IsNullOrEmpty(publicKeyFile))
            {
                var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, publicKeyFile);
                key = File.Exists(file) ? File.ReadAllText(file) : null;
            }

            var bytes = FromBase64(key);
            if (bytes?.Length == Ed25519PublicKeyParameters.KeySize)
            {
                this.publicKey = new Ed25519PublicKeyParameters(bytes, 0);
            }
        }

        public ValidationResult VerifySignatureOfFile(string signature, string binaryPath)
        {
            var signatureBytes = FromBase64(signature);
            if (publicKey == null || signatureBytes == null)
            {
                return ValidationResult.Invalid;
            }

            var signer = new Ed25519Signer();
            signer.Init(false, publicKey);
            using (var stream = File.OpenRead(binaryPath))
            {
                var buffer = new byte[81920];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    signer.BlockUpdate(buffer, 0, read);
                }
            }

            return signer.VerifySignature(signatureBytes) ? ValidationResult.Valid : ValidationResult.Invalid;
        }

        private static byte[] FromBase64(string text)
        {
            try
            {
                return string.IsNullOrWhiteSpace(text) ? null : Convert.FromBase64String(text.Trim());
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
