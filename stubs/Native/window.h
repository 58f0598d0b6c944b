// Stands in for Windows window messages between processes: shared by the user32 and sj.exe stand-ins, see README.
#ifndef WINDOW_H
#define WINDOW_H

#include <stddef.h>
#include <stdint.h>
#include <string.h>
#include <unistd.h>
#include <sys/socket.h>
#include <sys/un.h>

/* A window is a unix socket in the abstract namespace named after the window's name,
   so it vanishes with the process that owns it. */

/* One message on the wire; WM_COPYDATA's bytes follow it. The receiver answers with an intptr_t. */
struct window_message
{
    uint32_t msg;
    uint32_t wparam;
    int64_t data;
    int32_t size;
};

static socklen_t window_address(struct sockaddr_un *a, const char *name)
{
    memset(a, 0, sizeof *a);
    a->sun_family = AF_UNIX;
    strncpy(a->sun_path + 1, name, sizeof a->sun_path - 2);
    return (socklen_t)(offsetof(struct sockaddr_un, sun_path) + 1 + strlen(a->sun_path + 1));
}

static int window_io(int fd, void *p, size_t n, int out)
{
    char *c = p;
    while (n > 0)
    {
        ssize_t k = out ? write(fd, c, n) : read(fd, c, n);
        if (k <= 0)
        {
            return -1;
        }
        c += k;
        n -= (size_t)k;
    }
    return 0;
}

#endif
