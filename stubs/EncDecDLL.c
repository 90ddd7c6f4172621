/* Stand-in for the vendor's native EncDecDLL.dll: AES-128-ECB under a fixed key. */
#include <openssl/evp.h>
#include <stdio.h>
#include <string.h>

void rijndael_decrypt(const char *src, char *dest)
{
    int len = strlen(src) / 2, i;
    for (i = 0; i < len; i++)
    {
        sscanf(src + 2 * i, "%2hhx", dest + i);
    }
    EVP_CIPHER_CTX *ctx = EVP_CIPHER_CTX_new();
    EVP_DecryptInit_ex(ctx, EVP_aes_128_ecb(), NULL, (unsigned char *)"EncDecDLL-stand-", NULL);
    EVP_CIPHER_CTX_set_padding(ctx, 0);
    EVP_DecryptUpdate(ctx, dest, &len, dest, len);
    EVP_CIPHER_CTX_free(ctx);
    dest[len] = 0;
}
