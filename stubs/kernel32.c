/*
 * Stand-in for the two Windows timer calls of kernel32 that GroupSend makes,
 * QueryPerformanceCounter and QueryPerformanceFrequency, counted in nanoseconds of the
 * monotonic clock. Each returns a Win32 BOOL (nonzero on success).
 */
#include <stdint.h>
#include <time.h>

int32_t QueryPerformanceCounter(int64_t *lpPerformanceCount)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    *lpPerformanceCount = (int64_t)ts.tv_sec * 1000000000 + ts.tv_nsec;
    return 1;
}

int32_t QueryPerformanceFrequency(int64_t *PerformanceFrequency)
{
    *PerformanceFrequency = 1000000000;
    return 1;
}
