/* Stand-in for the Windows DLL user32.dll: GetWindowLongW, SetWindowLongW and SetParent keep each
 * window's values (its style, and its parent at GWLP_HWNDPARENT) in a table, as the window manager
 * keeps them; the player does the reparenting itself. */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>

#define GWLP_HWNDPARENT (-8)

typedef struct entry {
    void *window;
    int index;
    intptr_t value;
    struct entry *next;
} entry;

static entry *entries;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static entry *find(void *window, int index, int create)
{
    for (entry *e = entries; e != NULL; e = e->next)
        if (e->window == window && e->index == index)
            return e;
    if (!create)
        return NULL;
    entry *e = calloc(1, sizeof(entry));
    e->window = window;
    e->index = index;
    e->next = entries;
    entries = e;
    return e;
}

int32_t GetWindowLongW(void *window, int index)
{
    pthread_mutex_lock(&lock);
    entry *e = find(window, index, 0);
    int32_t value = e == NULL ? 0 : (int32_t)e->value;
    pthread_mutex_unlock(&lock);
    return value;
}

int32_t SetWindowLongW(void *window, int index, int32_t value)
{
    pthread_mutex_lock(&lock);
    entry *e = find(window, index, 1);
    int32_t old = (int32_t)e->value;
    e->value = value;
    pthread_mutex_unlock(&lock);
    return old;
}

/* Answers the window's previous parent. */
void *SetParent(void *window, void *parent)
{
    pthread_mutex_lock(&lock);
    entry *e = find(window, GWLP_HWNDPARENT, 1);
    void *old = (void *)e->value;
    e->value = (intptr_t)parent;
    pthread_mutex_unlock(&lock);
    return old;
}
