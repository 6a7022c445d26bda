/*
 * Stand-in for the DRM vendor's native DsFileCipherX library, which can't be had. It holds only
 * the entry point the helper EVTEZO.Client.Service.Ex calls, DsDecryptFileInPlace, and works on
 * its own plain format: a protected file begins with a "<DOCUMENT SAFER ...>" tag that ends
 * within its first 50 bytes (what MarkanyDRM.IsDrmFile recognises). Decrypting in place removes
 * the tag and writes the rest of the file back. Built into bin/libDsFileCipherX.so.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>

/* Codes from the helper's DsResult. */
#define DS_RESULT_SUCCESS 0
#define DS_ERROR_FILE_ENCRYPT 70002
#define DS_NOT_ENCRYPTED_FILE 70006
#define DS_ERROR_FILE_NOTFOUND 70021

#define TAG "<DOCUMENT SAFER"
#define TAG_AREA 50

/* The path arrives as UTF-16 (CharSet.Unicode); the file system takes UTF-8. */
static char *utf16_to_utf8(const uint16_t *s)
{
    size_t n = 0;
    while (s[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

int DsDecryptFileInPlace(const uint16_t *lpSrcFileName)
{
    char *path = utf16_to_utf8(lpSrcFileName);
    FILE *f = fopen(path, "rb");
    if (!f) { free(path); return DS_ERROR_FILE_NOTFOUND; }

    size_t size = 0, cap = 4096, got;
    char *data = malloc(cap);
    while ((got = fread(data + size, 1, cap - size, f)) > 0) {
        size += got;
        if (size == cap) data = realloc(data, cap *= 2);
    }
    fclose(f);

    int result = DS_NOT_ENCRYPTED_FILE;
    size_t area = size < TAG_AREA ? size : TAG_AREA;
    char *end = size >= strlen(TAG) && memcmp(data, TAG, strlen(TAG)) == 0 ? memchr(data, '>', area) : NULL;
    if (end) {
        size_t tag = (size_t)(end - data) + 1;
        f = fopen(path, "wb");
        result = f && fwrite(data + tag, 1, size - tag, f) == size - tag ? DS_RESULT_SUCCESS : DS_ERROR_FILE_ENCRYPT;
        if (f) fclose(f);
    }
    free(data);
    free(path);
    return result;
}
