/*
 * Stand-in for OnlineDatabaseWin32.dll on Linux, mapped in by ClassLib.dll.config. Caller:
 * OnlineDatabaseWin32, a store of the online server's lines, devices and items and of their values
 * over time. The store is a text file, one record a line, each added record appended at once:
 *   L;ident;port;baudrate;parity;databits;stopbits;retries;timeout;name
 *   D;ident;line;device;name
 *   I;ident;line;device;modbus;type;offset;factor;name
 *   V;item;time in .NET ticks;value
 */
#define _GNU_SOURCE
#include <stdarg.h>
#include <stdio.h>
#include <time.h>
#include "common.h"

typedef struct {
    int ident;
    char *name;
} item_t;

typedef struct {
    char *path;
    item_t *items;
    int item_count;
    int values;
    long long min, max;
} store_t;

static char *default_path; /* the store last created or opened in this process */

static int find_item(const store_t *s, int ident)
{
    for (int i = 0; i < s->item_count; i++)
        if (s->items[i].ident == ident)
            return i;
    return -1;
}

static void add_item(store_t *s, int ident, const char *name)
{
    s->items = realloc(s->items, (size_t)(s->item_count + 1) * sizeof(item_t));
    s->items[s->item_count].ident = ident;
    s->items[s->item_count++].name = strdup(name);
}

static void add_value(store_t *s, long long ticks)
{
    if (s->values == 0 || ticks < s->min)
        s->min = ticks;
    if (s->values == 0 || ticks > s->max)
        s->max = ticks;
    s->values++;
}

/* The text after the n-th ';' (n counted from 1), or "". */
static const char *field(const char *line, int n)
{
    while (n-- > 0 && line)
        if ((line = strchr(line, ';')))
            line++;
    return line ? line : "";
}

/* Takes one record of the store file into s: an item's name, or a value's time. */
static void read_record(store_t *s, char *line)
{
    line[strcspn(line, "\r\n")] = 0;
    if (line[0] == 'I')
        add_item(s, atoi(field(line, 1)), field(line, 8));
    else if (line[0] == 'V')
        add_value(s, strtoll(field(line, 2), NULL, 10));
}

/* Reads the store file at path (UTF-8, '/' separators); NULL when there is none. */
static store_t *load(const char *path)
{
    FILE *f = fopen(path, "r");
    if (!f)
        return NULL;
    store_t *s = calloc(1, sizeof *s);
    s->path = strdup(path);
    char *line = NULL;
    size_t size = 0;
    locale_t old = uselocale(c_numbers());
    while (getline(&line, &size, f) >= 0)
        read_record(s, line);
    uselocale(old);
    free(line);
    fclose(f);
    free(default_path);
    default_path = strdup(path);
    return s;
}

/* Appends one record to the store's file. */
static int append(store_t *s, const char *format, ...)
{
    FILE *f = fopen(s->path, "a");
    if (!f)
        return 0;
    va_list args;
    va_start(args, format);
    locale_t old = uselocale(c_numbers());
    vfprintf(f, format, args);
    uselocale(old);
    va_end(args);
    return fclose(f) == 0;
}

/* A name as one field: line breaks become blanks. */
static char *one_line(const uint16_t *name)
{
    char *text = utf8_from_utf16(name);
    for (char *c = text; *c; c++)
        if (*c == '\r' || *c == '\n')
            *c = ' ';
    return text;
}

static char *store_path(const uint16_t *name)
{
    char *text = utf8_from_utf16(name);
    char *path = unix_path(text);
    free(text);
    return path;
}

store_t *OnlineDatabaseCreate(const uint16_t *name)
{
    char *path = store_path(name);
    FILE *f = fopen(path, "w");
    store_t *s = NULL;
    if (f) {
        fclose(f);
        s = load(path);
    }
    free(path);
    return s;
}

store_t *OnlineDatabaseOpenFile(const uint16_t *name)
{
    char *path = store_path(name);
    store_t *s = load(path);
    free(path);
    return s;
}

store_t *OnlineDatabaseOpen(void)
{
    return default_path ? load(default_path) : NULL;
}

void OnlineDatabaseClose(store_t *s)
{
    if (!s)
        return;
    for (int i = 0; i < s->item_count; i++)
        free(s->items[i].name);
    free(s->items);
    free(s->path);
    free(s);
}

/* The smallest and largest time of the stored values; 0 and 1 when there are none. */
void OnlineDatabaseGetTimeRange(store_t *s, long long *min, long long *max)
{
    *min = s && s->values ? s->min : 0;
    *max = s && s->values ? s->max : 1;
}

/* The name of the item at index into name (UTF-8, at most 1024 bytes). */
int OnlineDatabaseGetItem(store_t *s, int index, char *name)
{
    if (!s || index < 0 || index >= s->item_count || !name)
        return 0;
    copy_text(name, 1024, s->items[index].name);
    return 1;
}

int OnlineDatabaseAddLine(store_t *s, int ident, int port, int baudrate, int parity, int databits, int stopbits,
                          int retries, int timeout, const uint16_t *name)
{
    if (!s)
        return 0;
    char *text = one_line(name);
    int ok = append(s, "L;%d;%d;%d;%d;%d;%d;%d;%d;%s\n", ident, port, baudrate, parity, databits, stopbits, retries,
                    timeout, text);
    free(text);
    return ok;
}

int OnlineDatabaseAddDevice(store_t *s, int ident, int line, int device, const uint16_t *name)
{
    if (!s)
        return 0;
    char *text = one_line(name);
    int ok = append(s, "D;%d;%d;%d;%s\n", ident, line, device, text);
    free(text);
    return ok;
}

int OnlineDatabaseAddItem(store_t *s, int ident, int line, int device, int modbus, int type, float offset,
                          float factor, const uint16_t *name)
{
    if (!s)
        return 0;
    char *text = one_line(name);
    int ok = append(s, "I;%d;%d;%d;%d;%d;%.9g;%.9g;%s\n", ident, line, device, modbus, type, offset, factor, text);
    if (ok)
        add_item(s, ident, text);
    free(text);
    return ok;
}

/* False for an item the store does not hold. */
int OnlineDatabaseAddValue(store_t *s, int item, long long ticks, float value)
{
    if (!s || find_item(s, item) < 0)
        return 0;
    int ok = append(s, "V;%d;%lld;%.9g\n", item, ticks, value);
    if (ok)
        add_value(s, ticks);
    return ok;
}

/* One line per value: time (from the .NET ticks), item name and value. */
int OnlineDatabaseExportAscii(const uint16_t *input, const uint16_t *output)
{
    char *in = store_path(input), *out = store_path(output);
    FILE *r = fopen(in, "r");
    FILE *w = r ? fopen(out, "w") : NULL;
    free(in);
    free(out);
    int ok = w != NULL;
    /* One pass: the store file holds each item before its values. */
    store_t *s = calloc(1, sizeof *s);
    char *line = NULL;
    size_t size = 0;
    locale_t old = uselocale(c_numbers());
    while (w && getline(&line, &size, r) >= 0) {
        read_record(s, line);
        if (line[0] != 'V')
            continue;
        int i = find_item(s, atoi(field(line, 1)));
        long long ticks = strtoll(field(line, 2), NULL, 10);
        time_t seconds = (time_t)((ticks - 621355968000000000LL) / 10000000LL);
        struct tm tm;
        char stamp[32];
        gmtime_r(&seconds, &tm);
        strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", &tm);
        fprintf(w, "%s.%03lld;%s;%s\n", stamp, (ticks / 10000LL) % 1000LL, i >= 0 ? s->items[i].name : "",
                field(line, 3));
    }
    uselocale(old);
    free(line);
    if (r)
        fclose(r);
    if (w)
        ok = fclose(w) == 0;
    OnlineDatabaseClose(s);
    return ok;
}
