/*
 * Stand-in for winmm.dll (Windows multimedia timers) on Linux, mapped in by ClassLib.dll.config.
 * Caller: TimerX through Win32 (src/Win32.cs). timeSetEvent calls the callback from its own
 * thread after the delay, and again every period for TIME_PERIODIC, until timeKillEvent.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <pthread.h>
#include <stdlib.h>
#include <time.h>
#include "common.h"

#define TIME_PERIODIC 1
#define TIMERR_NOERROR 0
#define MMSYSERR_INVALPARAM 11

typedef void (*timer_callback)(int id, int msg, void *user, int dw1, int dw2);

typedef struct timer {
    int id;
    int delay;
    int periodic;
    timer_callback callback;
    void *user;
    volatile int killed;
    int refs; /* one for the list, one for the thread */
    pthread_t thread;
    pthread_mutex_t running; /* held while the callback runs */
    struct timer *next;
} timer_t_;

static pthread_mutex_t timers_lock = PTHREAD_MUTEX_INITIALIZER;
static timer_t_ *timers;
static int next_id = 1;

static void release(timer_t_ *t)
{
    if (__sync_sub_and_fetch(&t->refs, 1) == 0) {
        pthread_mutex_destroy(&t->running);
        free(t);
    }
}

/* Takes the timer out of the list; 1 when it was there. Call with timers_lock held. */
static int unlink_timer(timer_t_ *t)
{
    for (timer_t_ **p = &timers; *p; p = &(*p)->next)
        if (*p == t) {
            *p = t->next;
            return 1;
        }
    return 0;
}

static void *timer_thread(void *arg)
{
    timer_t_ *t = arg;
    struct timespec next;
    clock_gettime(CLOCK_MONOTONIC, &next);
    do {
        add_milliseconds(&next, (unsigned long)t->delay);
        while (clock_nanosleep(CLOCK_MONOTONIC, TIMER_ABSTIME, &next, NULL) == EINTR)
            ;
        pthread_mutex_lock(&t->running);
        if (!t->killed)
            t->callback(t->id, 0, t->user, 0, 0);
        pthread_mutex_unlock(&t->running);
    } while (t->periodic && !t->killed);

    pthread_mutex_lock(&timers_lock);
    int listed = unlink_timer(t);
    pthread_mutex_unlock(&timers_lock);
    if (listed)
        release(t);
    release(t);
    return NULL;
}

int timeBeginPeriod(int period)
{
    return TIMERR_NOERROR;
}

int timeEndPeriod(int period)
{
    return TIMERR_NOERROR;
}

int timeSetEvent(int delay, int resolution, timer_callback callback, void *user, int eventType)
{
    if (!callback || delay <= 0)
        return 0;
    timer_t_ *t = calloc(1, sizeof *t);
    t->delay = delay;
    t->periodic = (eventType & TIME_PERIODIC) != 0;
    t->callback = callback;
    t->user = user;
    t->refs = 2;
    pthread_mutex_init(&t->running, NULL);

    pthread_mutex_lock(&timers_lock);
    t->id = next_id++;
    t->next = timers;
    timers = t;
    int failed = pthread_create(&t->thread, NULL, timer_thread, t) != 0;
    if (failed)
        unlink_timer(t);
    else
        pthread_detach(t->thread);
    int id = t->id;
    pthread_mutex_unlock(&timers_lock);
    if (failed) {
        free(t);
        return 0;
    }
    return id;
}

int timeKillEvent(int id)
{
    pthread_mutex_lock(&timers_lock);
    timer_t_ *t = timers;
    while (t && t->id != id)
        t = t->next;
    if (t)
        unlink_timer(t);
    pthread_mutex_unlock(&timers_lock);
    if (!t)
        return MMSYSERR_INVALPARAM;
    t->killed = 1;
    /* Wait for a callback under way, unless the callback itself kills its timer. */
    if (!pthread_equal(t->thread, pthread_self())) {
        pthread_mutex_lock(&t->running);
        pthread_mutex_unlock(&t->running);
    }
    release(t);
    return TIMERR_NOERROR;
}
