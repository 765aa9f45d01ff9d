/*
 * Plain stand-in for SimTrend_new.dll, the trend renderer, built as an ELF shared object under that
 * exact name and loaded by path by TrendMemory.Create. It draws nothing: it keeps one trend's
 * channels, configuration and samples, and imports and exports logger files.
 *
 * Logger file (text, fields separated by ';'; .csv and .lbi alike):
 *   line 1   the name of the trend (Export) or the type text TrendForm passes (ExportTrendByType)
 *   line 2   Time;<analog channel names>;<digital channel names>
 *   line 3   ms;A for each analog channel;D for each digital channel
 *   then     one line per sample: time in ms since the first sample, then the values
 * The cycle is the time between the first two samples.
 * Codes as TrendForm.HandleFileException knows them: 0 done, 2 file not found, 3 bad path,
 * 5 no access, -1 wrong data, -3 nothing to export yet.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <stdio.h>
#include <sys/stat.h>
#include "common.h"

#define ANALOG 12
#define DIGITAL 22

typedef struct {
    float analog[ANALOG];
    int16_t digital[DIGITAL];
} sample_t;

typedef struct {
    int visible;
    char name[256];
    int color;
    float min, max;
} channel_t;

static struct {
    int instance;
    int call_time, cycle;
    int analog, digital;
    int scale_left, scale_right, abs_time;
    int cursor, pause, zoom;
    char name[256];
    channel_t a[ANALOG], d[DIGITAL];
    sample_t *samples;
    int count, capacity;
} trend = { 0, 100, 1000, 3, 2, 0, 1 };

static void default_channels(void)
{
    for (int i = 0; i < ANALOG; i++) {
        channel_t c = { 1, "", 0, 0.0f, 300.0f };
        snprintf(c.name, sizeof c.name, "Analog %d", i + 1);
        trend.a[i] = c;
    }
    for (int i = 0; i < DIGITAL; i++) {
        channel_t c = { 1, "", 0, 0.0f, 0.0f };
        snprintf(c.name, sizeof c.name, "Digital %d", i + 1);
        trend.d[i] = c;
    }
}

static void add_sample(const sample_t *s)
{
    if (trend.count == trend.capacity) {
        trend.capacity = trend.capacity ? 2 * trend.capacity : 256;
        trend.samples = realloc(trend.samples, (size_t)trend.capacity * sizeof(sample_t));
    }
    trend.samples[trend.count++] = *s;
}

static int clamp(int value, int max)
{
    return value < 0 ? 0 : value > max ? max : value;
}

/* ------------------------------------------------------------------ trend and window */

int SimTrendCreate(int cycleTime, int channelsAnalog, int channelsDigital)
{
    trend.call_time = cycleTime;
    trend.analog = clamp(channelsAnalog, ANALOG);
    trend.digital = clamp(channelsDigital, DIGITAL);
    trend.count = 0;
    trend.zoom = 0;
    default_channels();
    return ++trend.instance;
}

int SimTrendChangeCycle(int cycleTime)
{
    trend.cycle = cycleTime;
    return 1;
}

int SimTrendCreateWindow(void *parent)
{
    return 1;
}

int SimTrendMoveWindow(int x, int y, int cx, int cy)
{
    return 1;
}

int SimTrendRefresh(void)
{
    return 1;
}

/* No dialog to show here. */
int SimTrendConfigDialog(void *parent)
{
    return 0;
}

/* No picture to copy here. */
int SimTrendCopy(void)
{
    return 0;
}

int SimTrendReset(void)
{
    trend.count = 0;
    trend.name[0] = 0;
    trend.zoom = 0;
    return 1;
}

int SimTrendToggleCursor(void) { return trend.cursor = !trend.cursor; }
int SimTrendGetCursor(void) { return trend.cursor; }
int SimTrendTogglePause(void) { return trend.pause = !trend.pause; }
int SimTrendGetPause(void) { return trend.pause; }
int SimTrendNozoom(void) { trend.zoom = 0; return 1; }
int SimTrendGetZoom(void) { return trend.zoom; }
int SimTrendGetInstance(void) { return trend.instance; }

/* ------------------------------------------------------------------ samples */

int SimTrendCycle(const float *analog, const int16_t *digital)
{
    sample_t s;
    memcpy(s.analog, analog, sizeof s.analog);
    memcpy(s.digital, digital, sizeof s.digital);
    add_sample(&s);
    return trend.count;
}

int SimTrendGetSamples(void) { return trend.count; }
int SimTrendGetCycle(void) { return trend.cycle; }
int SimTrendGetCycleTime(void) { return trend.call_time; }

int SimTrendGetAnalog(float *values)
{
    if (trend.count)
        memcpy(values, trend.samples[trend.count - 1].analog, sizeof(float) * ANALOG);
    else
        memset(values, 0, sizeof(float) * ANALOG);
    return trend.count;
}

int SimTrendGetDigital(int16_t *values)
{
    if (trend.count)
        memcpy(values, trend.samples[trend.count - 1].digital, sizeof(int16_t) * DIGITAL);
    else
        memset(values, 0, sizeof(int16_t) * DIGITAL);
    return trend.count;
}

/* ------------------------------------------------------------------ configuration */

int SimTrendConfig(int scaleLeft, int scaleRight, int absTime)
{
    trend.scale_left = scaleLeft;
    trend.scale_right = scaleRight;
    trend.abs_time = absTime != 0;
    return 1;
}

static void set_channel(channel_t *c, int visible, const char *name, int color)
{
    c->visible = visible != 0;
    copy_text(c->name, sizeof c->name, name ? name : "");
    c->color = color;
}

int SimTrendConfigAnalog(int channel, int visible, const char *name, int color, float min, float max)
{
    if (channel < 0 || channel >= ANALOG)
        return 0;
    set_channel(&trend.a[channel], visible, name, color);
    trend.a[channel].min = min;
    trend.a[channel].max = max;
    return 1;
}

int SimTrendConfigDigital(int channel, int visible, const char *name, int color)
{
    if (channel < 0 || channel >= DIGITAL)
        return 0;
    set_channel(&trend.d[channel], visible, name, color);
    return 1;
}

int SimTrendGetScaleLeft(void) { return trend.scale_left; }
int SimTrendGetScaleRight(void) { return trend.scale_right; }
int SimTrendGetChannelsAnalog(void) { return trend.analog; }
int SimTrendGetChannelsDigital(void) { return trend.digital; }
int SimTrendGetAbsTime(void) { return trend.abs_time; }
char *SimTrendGetName(void) { return strdup(trend.name); }

static const channel_t *analog(int i) { return &trend.a[clamp(i, ANALOG - 1)]; }
static const channel_t *digital(int i) { return &trend.d[clamp(i, DIGITAL - 1)]; }

int SimTrendGetAnalogColor(int i) { return analog(i)->color; }
float SimTrendGetAnalogMin(int i) { return analog(i)->min; }
float SimTrendGetAnalogMax(int i) { return analog(i)->max; }
int SimTrendGetAnalogVisible(int i) { return analog(i)->visible; }
char *SimTrendGetAnalogName(int i) { return strdup(analog(i)->name); }
int SimTrendGetDigitalColor(int i) { return digital(i)->color; }
int SimTrendGetDigitalVisible(int i) { return digital(i)->visible; }
char *SimTrendGetDigitalName(int i) { return strdup(digital(i)->name); }

/* ------------------------------------------------------------------ logger files */

/* The code for a file that could not be opened. */
static int open_error(const char *path)
{
    if (errno == EACCES || errno == EISDIR)
        return 5;
    if (errno != ENOENT)
        return 3;
    /* Missing: the file itself (2), or a folder on its path (3). */
    char *folder = strdup(path);
    char *slash = strrchr(folder, '/');
    struct stat st;
    int code = 2;
    if (slash && slash != folder) {
        *slash = 0;
        code = stat(folder, &st) == 0 && S_ISDIR(st.st_mode) ? 2 : 3;
    }
    free(folder);
    return code;
}

static int export_file(const char *file, const char *first)
{
    if (trend.count == 0)
        return -3;
    char *path = unix_path(file);
    FILE *f = fopen(path, "w");
    int code = f ? 0 : open_error(path);
    free(path);
    if (!f)
        return code;

    locale_t old = uselocale(c_numbers());
    size_t n = strcspn(first, "\r\n");
    fprintf(f, "%.*s\nTime", (int)n, first);
    for (int i = 0; i < trend.analog; i++)
        fprintf(f, ";%s", trend.a[i].name);
    for (int i = 0; i < trend.digital; i++)
        fprintf(f, ";%s", trend.d[i].name);
    fprintf(f, "\nms");
    for (int i = 0; i < trend.analog; i++)
        fprintf(f, ";A");
    for (int i = 0; i < trend.digital; i++)
        fprintf(f, ";D");
    fprintf(f, "\n");
    for (int s = 0; s < trend.count; s++) {
        fprintf(f, "%lld", (long long)s * trend.cycle);
        for (int i = 0; i < trend.analog; i++)
            fprintf(f, ";%.9g", trend.samples[s].analog[i]);
        for (int i = 0; i < trend.digital; i++)
            fprintf(f, ";%d", trend.samples[s].digital[i]);
        fprintf(f, "\n");
    }
    uselocale(old);
    return fclose(f) == 0 ? 0 : 5;
}

int SimTrendExport(const char *file)
{
    return export_file(file, trend.name);
}

int SimTrendExportTrendByType(const char *file, const char *type)
{
    return export_file(file, type ? type : "");
}

/* Splits line at ';' in place; returns the number of fields. */
static int split(char *line, char **fields, int max)
{
    int n = 0;
    line[strcspn(line, "\r\n")] = 0;
    for (char *p = line; n < max; p++) {
        fields[n++] = p;
        p = strchr(p, ';');
        if (!p)
            break;
        *p = 0;
    }
    return n;
}

/* Reads a file written by Export; the trend is replaced only when the whole file is right. */
int SimTrendImport(const char *file)
{
    enum { MAX = 1 + ANALOG + DIGITAL + 1 };
    char *path = unix_path(file);
    FILE *f = fopen(path, "r");
    int code = f ? 0 : open_error(path);
    free(path);
    if (!f)
        return code;

    char *name = NULL, *names = NULL, *kinds = NULL, *line = NULL;
    size_t size = 0;
    char *nf[MAX], *kf[MAX], *vf[MAX];
    int analog = 0, digital = 0, columns = 0, cycle = trend.cycle;
    long long first = 0;
    sample_t *samples = NULL;
    int count = 0, capacity = 0;
    locale_t old = uselocale(c_numbers());

    code = -1;
    if (getline(&name, &size, f) < 0 || (size = 0, getline(&names, &size, f)) < 0 ||
        (size = 0, getline(&kinds, &size, f)) < 0)
        goto done;
    columns = split(names, nf, MAX);
    if (split(kinds, kf, MAX) != columns || columns < 1 || columns >= MAX || strcmp(kf[0], "ms") != 0)
        goto done;
    for (int i = 1; i < columns; i++) {
        if (strcmp(kf[i], "A") == 0 && digital == 0 && analog < ANALOG)
            analog++;
        else if (strcmp(kf[i], "D") == 0 && digital < DIGITAL)
            digital++;
        else
            goto done;
    }
    size = 0;
    while (getline(&line, &size, f) >= 0) {
        if (line[strspn(line, " \t\r\n")] == 0)
            continue;
        if (split(line, vf, MAX) != columns)
            goto done;
        sample_t s = { { 0 }, { 0 } };
        char *end;
        long long t = strtoll(vf[0], &end, 10);
        if (*end)
            goto done;
        for (int i = 0; i < analog; i++) {
            s.analog[i] = strtof(vf[1 + i], &end);
            if (*end || end == vf[1 + i])
                goto done;
        }
        for (int i = 0; i < digital; i++) {
            s.digital[i] = (int16_t)strtol(vf[1 + analog + i], &end, 10);
            if (*end || end == vf[1 + analog + i])
                goto done;
        }
        if (count == 0)
            first = t;
        else if (count == 1)
            cycle = (int)(t - first);
        if (count == capacity) {
            capacity = capacity ? 2 * capacity : 256;
            samples = realloc(samples, (size_t)capacity * sizeof(sample_t));
        }
        samples[count++] = s;
    }
    if (count == 0)
        goto done;

    trend.analog = analog;
    trend.digital = digital;
    trend.cycle = cycle;
    trend.zoom = 0;
    name[strcspn(name, "\r\n")] = 0;
    copy_text(trend.name, sizeof trend.name, name);
    for (int i = 0; i < analog; i++) {
        copy_text(trend.a[i].name, sizeof trend.a[i].name, nf[1 + i]);
        trend.a[i].visible = 1;
    }
    for (int i = 0; i < digital; i++) {
        copy_text(trend.d[i].name, sizeof trend.d[i].name, nf[1 + analog + i]);
        trend.d[i].visible = 1;
    }
    free(trend.samples);
    trend.samples = samples;
    trend.count = count;
    trend.capacity = capacity;
    samples = NULL;
    code = 0;

done:
    uselocale(old);
    free(samples);
    free(name);
    free(names);
    free(kinds);
    free(line);
    fclose(f);
    return code;
}
