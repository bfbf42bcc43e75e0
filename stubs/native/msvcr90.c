/* Stand-in for the C runtime DLL msvcr90.dll: the heap functions the component calls (malloc, free,
 * realloc, _expand) and _cexit. The component keeps pointers in 4-byte fields, as a 32-bit process
 * does, so every block lies below 2 GiB: the heap is one region mapped at a low address. */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/mman.h>

#define HEAP_SIZE (256u << 20)
#define ALIGN 16u

/* Each block starts with a header; the blocks lie one after another from the region's start. */
typedef struct header {
    size_t size; /* bytes after the header */
    size_t used;
} header;

static unsigned char *heap;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static size_t round_up(size_t size)
{
    return (size + ALIGN - 1) & ~(size_t)(ALIGN - 1);
}

static header *next_of(header *block)
{
    unsigned char *next = (unsigned char *)(block + 1) + block->size;
    return next < heap + HEAP_SIZE ? (header *)next : NULL;
}

static int open_heap(void)
{
    if (heap != NULL)
        return 1;
    for (uintptr_t hint = 0x10000000u; hint + HEAP_SIZE <= 0x80000000u; hint += 0x10000000u) {
        void *region = mmap((void *)hint, HEAP_SIZE, PROT_READ | PROT_WRITE,
                            MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED_NOREPLACE, -1, 0);
        if (region == MAP_FAILED)
            continue;
        if ((uintptr_t)region + HEAP_SIZE > 0x80000000u) {
            munmap(region, HEAP_SIZE);
            continue;
        }
        heap = region;
        header *first = (header *)heap;
        first->size = HEAP_SIZE - sizeof(header);
        first->used = 0;
        return 1;
    }
    return 0;
}

/* Joins the free blocks that follow block into it. */
static void merge_free(header *block)
{
    header *next;
    while ((next = next_of(block)) != NULL && !next->used)
        block->size += sizeof(header) + next->size;
}

/* Cuts block to size, leaving the rest as a free block, when the rest can hold one. */
static void split(header *block, size_t size)
{
    if (block->size >= size + sizeof(header) + ALIGN) {
        header *rest = (header *)((unsigned char *)(block + 1) + size);
        rest->size = block->size - size - sizeof(header);
        rest->used = 0;
        block->size = size;
        merge_free(rest);
    }
}

static void *allocate(size_t size)
{
    size = round_up(size == 0 ? 1 : size);
    if (!open_heap())
        return NULL;
    for (header *block = (header *)heap; block != NULL; block = next_of(block)) {
        if (block->used)
            continue;
        merge_free(block);
        if (block->size >= size) {
            split(block, size);
            block->used = 1;
            return block + 1;
        }
    }
    return NULL;
}

/* Grows or shrinks the block in place; NULL when the blocks after it are not free to grow into. */
static void *expand(void *memory, size_t size)
{
    header *block = (header *)memory - 1;
    size = round_up(size == 0 ? 1 : size);
    merge_free(block);
    if (block->size < size)
        return NULL;
    split(block, size);
    return memory;
}

void *malloc(size_t size)
{
    pthread_mutex_lock(&lock);
    void *memory = allocate(size);
    pthread_mutex_unlock(&lock);
    return memory;
}

void free(void *memory)
{
    if (memory == NULL)
        return;
    pthread_mutex_lock(&lock);
    ((header *)memory - 1)->used = 0;
    pthread_mutex_unlock(&lock);
}

void *_expand(void *memory, size_t size)
{
    if (memory == NULL)
        return NULL;
    pthread_mutex_lock(&lock);
    void *result = expand(memory, size);
    pthread_mutex_unlock(&lock);
    return result;
}

void *realloc(void *memory, size_t size)
{
    void *result = NULL;
    pthread_mutex_lock(&lock);
    if (memory == NULL) {
        result = allocate(size);
    } else if (size == 0) {
        ((header *)memory - 1)->used = 0;
    } else if ((result = expand(memory, size)) == NULL) {
        size_t old = ((header *)memory - 1)->size;
        result = allocate(size);
        if (result != NULL) {
            memcpy(result, memory, old);
            ((header *)memory - 1)->used = 0;
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* Runs the C runtime's exit work without ending the process: the streams are flushed. */
void _cexit(void)
{
    fflush(NULL);
}
