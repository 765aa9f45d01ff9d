/* Helpers shared by the stand-ins in this folder (not a stand-in itself). */
#ifndef STUBS_COMMON_H
#define STUBS_COMMON_H

#include <locale.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

/* The C locale for numbers, whatever the process uses: for uselocale() around number text. */
static inline locale_t c_numbers(void)
{
    static locale_t c;
    if (!c)
        c = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0);
    return c;
}

/* Moves the time on by that many milliseconds. */
static inline void add_milliseconds(struct timespec *t, unsigned long milliseconds)
{
    t->tv_sec += (time_t)(milliseconds / 1000);
    t->tv_nsec += (long)(milliseconds % 1000) * 1000000L;
    if (t->tv_nsec >= 1000000000L) {
        t->tv_sec++;
        t->tv_nsec -= 1000000000L;
    }
}

/* A copy of a Windows path with '\' turned into '/'; free() it. */
static inline char *unix_path(const char *path)
{
    char *copy = strdup(path ? path : "");
    for (char *c = copy; *c; c++)
        if (*c == '\\')
            *c = '/';
    return copy;
}

/* A UTF-8 copy of a UTF-16 string (as CharSet.Unicode passes it); free() it. */
static inline char *utf8_from_utf16(const uint16_t *text)
{
    size_t n = 0;
    while (text && text[n])
        n++;
    char *out = malloc(3 * n + 1), *o = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = text[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && text[i + 1] >= 0xDC00 && text[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
        if (c < 0x80) {
            *o++ = (char)c;
        } else if (c < 0x800) {
            *o++ = (char)(0xC0 | c >> 6);
            *o++ = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            *o++ = (char)(0xE0 | c >> 12);
            *o++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *o++ = (char)(0x80 | (c & 0x3F));
        } else {
            *o++ = (char)(0xF0 | c >> 18);
            *o++ = (char)(0x80 | ((c >> 12) & 0x3F));
            *o++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *o++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *o = 0;
    return out;
}

/* Copies text into a buffer of size bytes, cut to fit and always terminated. */
static inline void copy_text(char *buffer, size_t size, const char *text)
{
    if (!buffer || size == 0)
        return;
    size_t n = strlen(text);
    if (n >= size)
        n = size - 1;
    memcpy(buffer, text, n);
    buffer[n] = 0;
}

#endif
