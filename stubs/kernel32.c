/*
 * Stand-in for kernel32.dll (Windows) on Linux, mapped in by ClassLib.dll.config.
 * Callers: Win32 (src/Win32.cs) for Dll, Profile, SharedMemory, SynchEvent, SynchMutex and
 * SynchSemaphore; Plant.GetErrorMessage for FormatMessage.
 * - INI files with Windows semantics (names compared without case, '\' in paths taken as '/').
 * - LoadLibrary, GetProcAddress and FreeLibrary through dlopen, dlsym and dlclose.
 * - Named file mappings, events, mutexes and semaphores shared between the processes of this
 *   machine: each lives in POSIX shared memory with process-shared locks; an unnamed one is
 *   private to the process. The last CloseHandle removes the name. A handle's value is never
 *   given out again, so a call on a closed handle fails with ERROR_INVALID_HANDLE, as on Windows.
 *   A mutex that a process still owns when it exits is abandoned: the next wait takes it and
 *   returns WAIT_ABANDONED.
 * - FormatMessage: the system's text for an error code.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdio.h>
#include <strings.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>
#include "common.h"

/* ------------------------------------------------------------------ INI files */

typedef struct {
    char **lines;
    int count;
} ini_t;

static void ini_load(const char *file, ini_t *ini)
{
    char *path = unix_path(file);
    FILE *f = fopen(path, "r");
    free(path);
    ini->lines = NULL;
    ini->count = 0;
    if (!f)
        return;
    char *line = NULL;
    size_t size = 0;
    ssize_t n;
    while ((n = getline(&line, &size, f)) >= 0) {
        while (n > 0 && (line[n - 1] == '\n' || line[n - 1] == '\r'))
            line[--n] = 0;
        ini->lines = realloc(ini->lines, (ini->count + 1) * sizeof(char *));
        ini->lines[ini->count++] = strdup(line);
    }
    free(line);
    fclose(f);
}

static void ini_free(ini_t *ini)
{
    for (int i = 0; i < ini->count; i++)
        free(ini->lines[i]);
    free(ini->lines);
}

/* The text between start and end with the blanks around it removed, into out. */
static void trimmed(const char *start, const char *end, char *out, size_t size)
{
    while (start < end && isspace((unsigned char)*start))
        start++;
    while (end > start && isspace((unsigned char)end[-1]))
        end--;
    size_t n = (size_t)(end - start);
    if (n >= size)
        n = size - 1;
    memcpy(out, start, n);
    out[n] = 0;
}

/* 1 when the line is a section header; its name goes into name. */
static int ini_section(const char *line, char *name, size_t size)
{
    while (isspace((unsigned char)*line))
        line++;
    const char *close = strchr(line, ']');
    if (*line != '[' || !close)
        return 0;
    trimmed(line + 1, close, name, size);
    return 1;
}

/* The index of the section's header line, or -1. */
static int ini_find_section(const ini_t *ini, const char *section)
{
    char name[1024];
    for (int i = 0; i < ini->count; i++)
        if (ini_section(ini->lines[i], name, sizeof name) && strcasecmp(name, section) == 0)
            return i;
    return -1;
}

/* The index of the entry's line in the section that starts at line s, or -1; *end is the index
   after the section's last line. */
static int ini_find_entry(const ini_t *ini, int s, const char *entry, int *end)
{
    char name[1024];
    int found = -1;
    int i;
    for (i = s + 1; i < ini->count && !ini_section(ini->lines[i], name, sizeof name); i++) {
        const char *eq = strchr(ini->lines[i], '=');
        if (!eq || found >= 0)
            continue;
        trimmed(ini->lines[i], eq, name, sizeof name);
        if (strcasecmp(name, entry) == 0)
            found = i;
    }
    *end = i;
    return found;
}

/* The value of section/entry into value (quotes around it removed); 0 when it is missing. */
static int ini_read(const char *section, const char *entry, char *value, size_t size, const char *file)
{
    ini_t ini;
    int found = 0, end;
    ini_load(file, &ini);
    int s = section && entry ? ini_find_section(&ini, section) : -1;
    int e = s >= 0 ? ini_find_entry(&ini, s, entry, &end) : -1;
    if (e >= 0) {
        const char *v = strchr(ini.lines[e], '=') + 1;
        trimmed(v, v + strlen(v), value, size);
        size_t n = strlen(value);
        if (n >= 2 && (value[0] == '"' || value[0] == '\'') && value[n - 1] == value[0]) {
            memmove(value, value + 1, n - 2);
            value[n - 2] = 0;
        }
        found = 1;
    }
    ini_free(&ini);
    return found;
}

int GetPrivateProfileString(const char *section, const char *entry, const char *def, char *value,
                            int size, const char *file)
{
    if (!value || size <= 0)
        return 0;
    if (!ini_read(section, entry, value, (size_t)size, file))
        copy_text(value, (size_t)size, def ? def : "");
    return (int)strlen(value);
}

int GetPrivateProfileInt(const char *section, const char *entry, int def, const char *file)
{
    char value[1024];
    if (!ini_read(section, entry, value, sizeof value, file))
        return def;
    return (int)strtol(value, NULL, 10);
}

int WritePrivateProfileString(const char *section, const char *entry, const char *value, const char *file)
{
    if (!section || !entry || !value)
        return 0;
    ini_t ini;
    int end;
    ini_load(file, &ini);
    size_t n = strlen(entry) + strlen(value) + 2;
    char *line = malloc(n);
    snprintf(line, n, "%s=%s", entry, value);

    int s = ini_find_section(&ini, section);
    int e = s >= 0 ? ini_find_entry(&ini, s, entry, &end) : -1;
    ini.lines = realloc(ini.lines, (ini.count + 2) * sizeof(char *));
    if (e >= 0) {
        free(ini.lines[e]);
        ini.lines[e] = line;
    } else if (s >= 0) {
        while (end > s + 1 && ini.lines[end - 1][0] == 0)
            end--;
        memmove(ini.lines + end + 1, ini.lines + end, (ini.count - end) * sizeof(char *));
        ini.lines[end] = line;
        ini.count++;
    } else {
        n = strlen(section) + 3;
        ini.lines[ini.count] = malloc(n);
        snprintf(ini.lines[ini.count++], n, "[%s]", section);
        ini.lines[ini.count++] = line;
    }

    char *path = unix_path(file);
    FILE *f = fopen(path, "w");
    free(path);
    if (f) {
        for (int i = 0; i < ini.count; i++)
            fprintf(f, "%s\r\n", ini.lines[i]);
        fclose(f);
    }
    ini_free(&ini);
    return f != NULL;
}

/* ------------------------------------------------------------------ libraries */

void *LoadLibrary(const char *file)
{
    char *path = unix_path(file);
    void *module = dlopen(path, RTLD_NOW | RTLD_LOCAL);
    free(path);
    return module;
}

void *GetProcAddress(void *module, const char *name)
{
    return module && name ? dlsym(module, name) : NULL;
}

int FreeLibrary(void *module)
{
    return module && dlclose(module) == 0;
}

/* ------------------------------------------------------------------ kernel objects */

enum { KIND_MAPPING = 1, KIND_EVENT, KIND_MUTEX, KIND_SEMAPHORE };

#define HEADER 4096          /* the shared state; a mapping's data follows it */
#define WAIT_OBJECT_0 0u
#define WAIT_ABANDONED 0x80u
#define WAIT_TIMEOUT 258u
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu
#define ERROR_INVALID_HANDLE 6 /* in errno, where Mono's Marshal.GetLastWin32Error reads it */

typedef struct {
    volatile int ready;
    int refs;
    pthread_mutex_t lock;
    pthread_cond_t cond;
    int manual, signaled;               /* event */
    int owner_pid, owner_tid, recursion; /* mutex */
    int abandoned;                       /* mutex: its owner's process ended holding it */
    int count, maximum;                 /* semaphore */
    size_t size;                        /* mapping: bytes of data */
} shared_t;

typedef struct handle {
    intptr_t value; /* what the caller holds */
    int kind;
    int fd;
    size_t length;
    shared_t *obj;
    char name[256];
    int uses; /* CloseHandle's one, and one for each wait under way */
    struct handle *next;
} handle_t;

/* The handles this process holds; at its exit they are closed, as Windows does. */
static handle_t *handles;
static intptr_t last_value;
static pthread_mutex_t handles_lock = PTHREAD_MUTEX_INITIALIZER;

static void shared_name(char *out, int kind, const char *name)
{
    static const char *prefix[] = { "", "map", "evt", "mtx", "sem" };
    snprintf(out, 255, "/classlib.%s.%s", prefix[kind], name);
    for (char *c = out + 1; *c; c++)
        if (*c == '/' || *c == '\\')
            *c = '_';
}

/* Creates (create != 0) or opens the object; a new one starts as init says. Returns the handle. */
static void *object(int kind, const char *name, int create, const shared_t *init)
{
    size_t length = HEADER + (kind == KIND_MAPPING && init ? init->size : 0);
    int fresh = 0, fd = -1;
    handle_t *h = calloc(1, sizeof *h);
    h->kind = kind;
    h->uses = 1;
    if (!name || !*name) {
        if (!create)
            goto fail;
        fd = memfd_create("classlib", 0);
        fresh = 1;
    } else {
        shared_name(h->name, kind, name);
        if (create) {
            fd = shm_open(h->name, O_RDWR | O_CREAT | O_EXCL, 0600);
            fresh = fd >= 0;
        }
        if (fd < 0) {
            fd = shm_open(h->name, O_RDWR, 0600);
            if (fd < 0)
                goto fail;
            struct stat st;
            for (int i = 0; i < 1000 && fstat(fd, &st) == 0 && st.st_size < HEADER; i++)
                usleep(1000);
            if (fstat(fd, &st) != 0 || st.st_size < HEADER)
                goto fail;
            length = (size_t)st.st_size;
        }
    }
    if (fd < 0 || (fresh && ftruncate(fd, (off_t)length) != 0))
        goto fail;
    h->fd = fd;
    h->length = length;
    h->obj = mmap(NULL, length, PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
    if (h->obj == MAP_FAILED)
        goto fail;

    shared_t *o = h->obj;
    if (fresh) {
        pthread_mutexattr_t ma;
        pthread_condattr_t ca;
        pthread_mutexattr_init(&ma);
        pthread_mutexattr_setpshared(&ma, PTHREAD_PROCESS_SHARED);
        pthread_mutex_init(&o->lock, &ma);
        pthread_condattr_init(&ca);
        pthread_condattr_setpshared(&ca, PTHREAD_PROCESS_SHARED);
        pthread_condattr_setclock(&ca, CLOCK_MONOTONIC);
        pthread_cond_init(&o->cond, &ca);
        o->manual = init->manual;
        o->signaled = init->signaled;
        o->owner_pid = init->owner_pid;
        o->owner_tid = init->owner_tid;
        o->recursion = init->recursion;
        o->count = init->count;
        o->maximum = init->maximum;
        o->size = length - HEADER;
        o->refs = 1;
        __sync_synchronize();
        o->ready = 1;
    } else {
        for (int i = 0; i < 1000 && !o->ready; i++)
            usleep(1000);
        if (!o->ready) {
            munmap(o, length);
            goto fail;
        }
        pthread_mutex_lock(&o->lock);
        o->refs++;
        pthread_mutex_unlock(&o->lock);
    }
    pthread_mutex_lock(&handles_lock);
    h->value = last_value += 4;
    h->next = handles;
    handles = h;
    pthread_mutex_unlock(&handles_lock);
    return (void *)h->value;

fail:
    if (fd >= 0)
        close(fd);
    if (fresh && h->name[0])
        shm_unlink(h->name);
    free(h);
    return NULL;
}

/* The link in the list that holds the open handle of that value, or the list's NULL end. */
static handle_t **link_of(void *value)
{
    handle_t **p = &handles;
    while (*p && (void *)(*p)->value != value)
        p = &(*p)->next;
    return p;
}

/*
 * The open handle of that value and kind (0: any kind a wait takes, all but mappings), kept for
 * the caller until it calls release_handle; NULL, with ERROR_INVALID_HANDLE, for any other value.
 */
static handle_t *use_handle(void *value, int kind)
{
    pthread_mutex_lock(&handles_lock);
    handle_t *h = *link_of(value);
    if (h && (kind ? h->kind == kind : h->kind != KIND_MAPPING))
        __sync_add_and_fetch(&h->uses, 1);
    else
        h = NULL;
    pthread_mutex_unlock(&handles_lock);
    if (!h)
        errno = ERROR_INVALID_HANDLE;
    return h;
}

/* Unmaps the object once neither CloseHandle nor a call under way uses the handle any more. */
static void release_handle(handle_t *h)
{
    if (__sync_sub_and_fetch(&h->uses, 1) == 0) {
        munmap(h->obj, h->length);
        close(h->fd);
        free(h);
    }
}

/* A wait under way on another thread keeps the object, as on Windows. */
int CloseHandle(void *value)
{
    pthread_mutex_lock(&handles_lock);
    handle_t **p = link_of(value);
    handle_t *h = *p;
    if (h)
        *p = h->next;
    pthread_mutex_unlock(&handles_lock);
    if (!h) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    pthread_mutex_lock(&h->obj->lock);
    int last = --h->obj->refs == 0;
    pthread_mutex_unlock(&h->obj->lock);
    if (last && h->name[0])
        shm_unlink(h->name);
    release_handle(h);
    return 1;
}

/*
 * Drops this process's references; the memory stays mapped for threads still running. A mutex
 * this process still owns is abandoned, as on Windows: the next wait takes it with WAIT_ABANDONED.
 */
__attribute__((destructor)) static void close_all(void)
{
    for (handle_t *h = handles; h; h = h->next) {
        pthread_mutex_lock(&h->obj->lock);
        if (h->kind == KIND_MUTEX && h->obj->recursion > 0 && h->obj->owner_pid == getpid()) {
            h->obj->recursion = 0;
            h->obj->abandoned = 1;
            pthread_cond_broadcast(&h->obj->cond);
        }
        int last = --h->obj->refs == 0;
        pthread_mutex_unlock(&h->obj->lock);
        if (last && h->name[0])
            shm_unlink(h->name);
    }
}

/* ---------------- file mappings */

typedef struct {
    void *base;
    size_t length;
} view_t;

static view_t views[1024];
static pthread_mutex_t views_lock = PTHREAD_MUTEX_INITIALIZER;

void *CreateFileMapping(void *file, void *attributes, uint32_t protect, uint32_t sizeHigh, uint32_t sizeLow,
                        const char *name)
{
    shared_t init = { 0 };
    init.size = ((size_t)sizeHigh << 32) | sizeLow;
    return object(KIND_MAPPING, name, 1, &init);
}

void *OpenFileMapping(uint32_t access, int inherit, const char *name)
{
    return object(KIND_MAPPING, name, 0, NULL);
}

void *MapViewOfFile(void *value, uint32_t access, uint32_t offsetHigh, uint32_t offsetLow, int bytes)
{
    handle_t *h = use_handle(value, KIND_MAPPING);
    if (!h)
        return NULL;
    size_t length = h->length;
    char *base = mmap(NULL, length, PROT_READ | PROT_WRITE, MAP_SHARED, h->fd, 0);
    release_handle(h);
    if (base == MAP_FAILED)
        return NULL;
    pthread_mutex_lock(&views_lock);
    for (int i = 0; i < 1024; i++)
        if (!views[i].base) {
            views[i].base = base;
            views[i].length = length;
            break;
        }
    pthread_mutex_unlock(&views_lock);
    return base + HEADER + (((size_t)offsetHigh << 32) | offsetLow);
}

/* The view that holds address, or NULL. */
static view_t *find_view(const char *address)
{
    for (int i = 0; i < 1024; i++)
        if (views[i].base && address >= (char *)views[i].base + HEADER &&
            address < (char *)views[i].base + views[i].length)
            return &views[i];
    return NULL;
}

int UnmapViewOfFile(const char *address)
{
    pthread_mutex_lock(&views_lock);
    view_t *v = find_view(address);
    if (v) {
        munmap(v->base, v->length);
        v->base = NULL;
    }
    pthread_mutex_unlock(&views_lock);
    return v != NULL;
}

/* The layout of Win32.MemoryBasicInfo. */
typedef struct {
    void *BaseAddress;
    void *AllocationBase;
    uint32_t AllocationProtect;
    int32_t RegionSize;
    uint32_t State;
    uint32_t Protect;
    uint32_t Type;
} memory_info_t;

int VirtualQuery(const char *address, memory_info_t *info, int length)
{
    pthread_mutex_lock(&views_lock);
    view_t *v = find_view(address);
    if (v) {
        info->BaseAddress = info->AllocationBase = (char *)v->base + HEADER;
        info->RegionSize = (int32_t)(v->length - HEADER);
        info->AllocationProtect = info->Protect = 0x04; /* PAGE_READWRITE */
        info->State = 0x1000;                            /* MEM_COMMIT */
        info->Type = 0x40000;                            /* MEM_MAPPED */
    }
    pthread_mutex_unlock(&views_lock);
    return v ? (int)sizeof *info : 0;
}

/* ---------------- events, mutexes, semaphores */

static int thread_id(void)
{
    return (int)gettid();
}

void *CreateEvent(void *attributes, int manualReset, int initialState, const char *name)
{
    shared_t init = { 0 };
    init.manual = manualReset;
    init.signaled = initialState;
    return object(KIND_EVENT, name, 1, &init);
}

void *OpenEvent(uint32_t access, int inherit, const char *name)
{
    return object(KIND_EVENT, name, 0, NULL);
}

static int set_event(void *value, int signaled)
{
    handle_t *h = use_handle(value, KIND_EVENT);
    if (!h)
        return 0;
    pthread_mutex_lock(&h->obj->lock);
    h->obj->signaled = signaled;
    if (signaled)
        pthread_cond_broadcast(&h->obj->cond);
    pthread_mutex_unlock(&h->obj->lock);
    release_handle(h);
    return 1;
}

int SetEvent(void *value)
{
    return set_event(value, 1);
}

int ResetEvent(void *value)
{
    return set_event(value, 0);
}

void *CreateMutex(void *attributes, int initialOwner, const char *name)
{
    shared_t init = { 0 };
    if (initialOwner) {
        init.owner_pid = getpid();
        init.owner_tid = thread_id();
        init.recursion = 1;
    }
    return object(KIND_MUTEX, name, 1, &init);
}

void *OpenMutex(uint32_t access, int inherit, const char *name)
{
    return object(KIND_MUTEX, name, 0, NULL);
}

static int owned_by_caller(const shared_t *o)
{
    return o->recursion > 0 && o->owner_pid == getpid() && o->owner_tid == thread_id();
}

int ReleaseMutex(void *value)
{
    handle_t *h = use_handle(value, KIND_MUTEX);
    if (!h)
        return 0;
    pthread_mutex_lock(&h->obj->lock);
    int owned = owned_by_caller(h->obj);
    if (owned && --h->obj->recursion == 0)
        pthread_cond_broadcast(&h->obj->cond);
    pthread_mutex_unlock(&h->obj->lock);
    release_handle(h);
    return owned;
}

void *CreateSemaphore(void *attributes, int initialCount, int maximumCount, const char *name)
{
    if (maximumCount <= 0 || initialCount < 0 || initialCount > maximumCount)
        return NULL;
    shared_t init = { 0 };
    init.count = initialCount;
    init.maximum = maximumCount;
    return object(KIND_SEMAPHORE, name, 1, &init);
}

void *OpenSemaphore(uint32_t access, int inherit, const char *name)
{
    return object(KIND_SEMAPHORE, name, 0, NULL);
}

int ReleaseSemaphore(void *value, int releaseCount, int64_t *previousCount)
{
    handle_t *h = use_handle(value, KIND_SEMAPHORE);
    if (!h)
        return 0;
    pthread_mutex_lock(&h->obj->lock);
    int ok = releaseCount > 0 && h->obj->count + releaseCount <= h->obj->maximum;
    if (ok) {
        if (previousCount)
            *previousCount = h->obj->count;
        h->obj->count += releaseCount;
        pthread_cond_broadcast(&h->obj->cond);
    }
    pthread_mutex_unlock(&h->obj->lock);
    release_handle(h);
    return ok;
}

/* Whether a wait on the object would succeed now (2: an abandoned mutex); take it when it does. */
static int acquire(shared_t *o, int kind)
{
    switch (kind) {
    case KIND_EVENT:
        if (!o->signaled)
            return 0;
        if (!o->manual)
            o->signaled = 0;
        return 1;
    case KIND_MUTEX:
        if (o->recursion > 0 && !owned_by_caller(o))
            return 0;
        o->owner_pid = getpid();
        o->owner_tid = thread_id();
        o->recursion++;
        if (o->abandoned) {
            o->abandoned = 0;
            return 2;
        }
        return 1;
    case KIND_SEMAPHORE:
        if (o->count <= 0)
            return 0;
        o->count--;
        return 1;
    }
    return 0;
}

uint32_t WaitForSingleObject(void *value, uint32_t milliseconds)
{
    handle_t *h = use_handle(value, 0);
    if (!h)
        return WAIT_FAILED;
    struct timespec deadline;
    clock_gettime(CLOCK_MONOTONIC, &deadline);
    add_milliseconds(&deadline, milliseconds);
    shared_t *o = h->obj;
    uint32_t result = WAIT_OBJECT_0;
    int got;
    pthread_mutex_lock(&o->lock);
    while (!(got = acquire(o, h->kind))) {
        int rc = milliseconds == INFINITE ? pthread_cond_wait(&o->cond, &o->lock)
                                          : pthread_cond_timedwait(&o->cond, &o->lock, &deadline);
        if (rc == ETIMEDOUT) {
            result = WAIT_TIMEOUT;
            break;
        }
    }
    if (got == 2)
        result = WAIT_ABANDONED;
    pthread_mutex_unlock(&o->lock);
    release_handle(h);
    return result;
}

/* ------------------------------------------------------------------ error texts */

#define FORMAT_MESSAGE_ALLOCATE_BUFFER 0x100

int FormatMessage(int flags, int source, int messageId, int languageId, char **buffer, int size, int arguments)
{
    char text[256];
    const char *message = strerror_r(messageId, text, sizeof text);
    if (!(flags & FORMAT_MESSAGE_ALLOCATE_BUFFER) || !buffer || !message || !*message)
        return 0;
    *buffer = strdup(message);
    return (int)strlen(message);
}
