/*
 * Checks the Security helpers: DES round trips with the default and an explicit key, outputs that
 * must equal values computed independently with openssl, and a failure when decrypting under
 * another key.
 */
using System;
using Xunit;

namespace LoginServiceLib.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void DesRoundTripsWithDefaultAndGivenKey()
        {
            // The plain text follows the uid/pwd/ip/code layout, here with an empty last field.
            Assert.Equal("admin/123456/127.0.0.1/", Security.DESDecrypt(Security.DESEncrypt("admin/123456/127.0.0.1/")));
            // Non-ASCII text checks that multi-byte characters survive the round trip.
            Assert.Equal("测试", Security.DESDecrypt(Security.DESEncrypt("测试", "testkey"), "testkey"));
        }

        [Fact]
        public void DesAndHmacMatchValuesComputedWithOpenssl()
        {
            // openssl enc -des-cbc，密钥与 IV 均为 "testkey" 的大写 MD5 前 8 位 "221B368D"
            Assert.Equal("9D018F4FBDEEB70653D3A876A8718E96", Security.DESEncrypt("admin/123456", "testkey"));
            // openssl dgst -sha1 -hmac testkey -binary | base64
            Assert.Equal("M/mpjAzTOrtQPQrXpxE+Fvd37xE=", Security.HmacSha1EnCryp("tzl", "testkey"));
        }

        [Fact]
        public void DesDecryptWithWrongKeyFails()
        {
            string text = Security.DESEncrypt("admin/123456", "testkey");
            Assert.ThrowsAny<Exception>(() => Security.DESDecrypt(text, "otherkey"));
        }
    }
}
