/*
 * Pins TLS server certificates through a validation callback. The callback accepts a connection
 * only when the platform reported no policy errors, the chain holds a self-signed element whose
 * Verify() succeeds, and the base64 public key of the chain's last element is one of the strings
 * given at construction.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace DataLayer
{
    public class CheckCertificate
    {
        /// <summary>
        /// Base64 encodings of raw public key bytes. Array.IndexOf compares them with ordinary
        /// string equality, so each entry must match exactly.
        /// </summary>
        private readonly String[] _publicKeys;

        public CheckCertificate(String[] publicKeys)
        {
            this._publicKeys = publicKeys;
        }
        /// <summary>
        /// Its signature matches RemoteCertificateValidationCallback, so Validate can be installed
        /// as a process-wide callback; returning false rejects the server.
        /// </summary>
        public bool Validate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            X509Certificate2 certificate2 = (X509Certificate2)certificate;

            X509Chain chain2 = new X509Chain();
            chain2.ChainPolicy.ExtraStore.Clear();
            chain2.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chain2.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
            chain2.Build(certificate2);

            // Any policy error, such as a name mismatch or chain error, rejects the server before
            // the key list is consulted.
            if (errors != SslPolicyErrors.None) return false;

            X509Certificate2 signedCertificate = GetSignedCertificate(chain);

            X509Certificate2 rootCertificate = GetRootCertificate(chain);

            string rootPublicKey = Convert.ToBase64String(rootCertificate.PublicKey.EncodedKeyValue.RawData);


            bool ok = signedCertificate.Verify() && Array.IndexOf(_publicKeys, rootPublicKey) >= 0;


            return ok;
        }

        /// <summary>
        /// Returns the first element whose subject and issuer names are equal, meaning it is
        /// self-signed. Throws when there is none.
        /// </summary>
        private X509Certificate2 GetSignedCertificate(X509Chain chain)
        {
            foreach (var chain_element in chain.ChainElements)
            {
                if (chain_element.Certificate.SubjectName.Name != chain_element.Certificate.IssuerName.Name) continue;

                return chain_element.Certificate;
            }

            throw new Exception("Self-signed certificate not found.");
        }

        /// <summary>
        /// Takes the last chain element, which in an X509Chain is the end nearest the root. Throws
        /// on an empty chain.
        /// </summary>
        private X509Certificate2 GetRootCertificate(X509Chain chain)
        {
            if (chain.ChainElements.Count == 0) throw new Exception("No chain elements found.");

            X509Certificate2 certificate = chain.ChainElements[chain.ChainElements.Count - 1].Certificate;

            return certificate;
        }
    }


}
