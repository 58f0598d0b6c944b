// Stands in for the Windows kernel32.dll named file mappings (OpenFileMappingA, MapViewOfFile, UnmapViewOfFile, CloseHandle) with POSIX shared memory, see README.
#include <stdint.h>
#include <stdio.h>
#include <fcntl.h>
#include <unistd.h>
#include <sys/file.h>
#include <sys/mman.h>
#include <sys/stat.h>

#define FILE_MAP_WRITE 0x0002

/* A mapping handle is the shared memory descriptor plus one, so 0 stays "no handle".
   The handle carries all it needs: the library is loaded under several names.
   As on Windows, a mapping lives only while a handle to it is open: every handle (the
   renderer's too) holds a shared lock on it, and one that nobody holds is what a process that
   died left behind, so it is removed and not opened. */
intptr_t OpenFileMappingA(uint32_t access, int inherit, const char *name)
{
    char path[256];
    (void)inherit;
    snprintf(path, sizeof path, "/%s", name ? name : "");
    int fd = shm_open(path, (access & FILE_MAP_WRITE) ? O_RDWR : O_RDONLY, 0);
    if (fd >= 0 && flock(fd, LOCK_EX | LOCK_NB) == 0)
    {
        close(fd);
        shm_unlink(path);
        return 0;
    }
    if (fd >= 0)
    {
        flock(fd, LOCK_SH);
    }
    return fd < 0 ? 0 : fd + 1;
}

/* Maps size bytes (0: to the end) from the offset; fails when that passes the end, as Windows does.
   The page before the view keeps its length for UnmapViewOfFile. */
void *MapViewOfFile(intptr_t mapping, uint32_t access, int32_t offsetHigh, int32_t offsetLow, int32_t size)
{
    struct stat st;
    off_t offset = ((off_t)(uint32_t)offsetHigh << 32) | (uint32_t)offsetLow;
    if (mapping <= 0 || fstat((int)mapping - 1, &st) != 0 || offset >= st.st_size)
    {
        return NULL;
    }
    size_t length = size != 0 ? (size_t)(uint32_t)size : (size_t)(st.st_size - offset);
    if (offset + (off_t)length > st.st_size)
    {
        return NULL;
    }
    size_t page = (size_t)sysconf(_SC_PAGESIZE);
    int prot = (access & FILE_MAP_WRITE) ? PROT_READ | PROT_WRITE : PROT_READ;
    char *base = mmap(NULL, length + page, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS, -1, 0);
    if (base == MAP_FAILED)
    {
        return NULL;
    }
    if (mmap(base + page, length, prot, MAP_SHARED | MAP_FIXED, (int)mapping - 1, offset) == MAP_FAILED)
    {
        munmap(base, length + page);
        return NULL;
    }
    *(size_t *)base = length;
    return base + page;
}

int UnmapViewOfFile(void *view)
{
    if (view == NULL)
    {
        return 0;
    }
    char *base = (char *)view - sysconf(_SC_PAGESIZE);
    return munmap(base, *(size_t *)base + (size_t)sysconf(_SC_PAGESIZE)) == 0;
}

int CloseHandle(intptr_t handle)
{
    return handle > 0 && close((int)handle - 1) == 0;
}
