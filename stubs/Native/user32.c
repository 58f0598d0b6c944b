// Stands in for the Windows user32.dll (FindWindow, SendMessage): windows are unix sockets (window.h), see README.
#include "window.h"

#define WM_COPYDATA 0x004A

struct copydata
{
    intptr_t dwData;
    int32_t cbData;
    const char *lpData;
};

/* Names of the windows found so far; a window handle is its index plus one. */
static char names[16][100];
static int count;

static int window_connect(const char *name)
{
    struct sockaddr_un a;
    socklen_t n = window_address(&a, name);
    int fd = socket(AF_UNIX, SOCK_STREAM, 0);
    if (fd >= 0 && connect(fd, (struct sockaddr *)&a, n) != 0)
    {
        close(fd);
        fd = -1;
    }
    return fd;
}

/* Returns the handle of the running window with this name, or 0 when none runs. */
intptr_t FindWindow(const char *className, const char *windowName)
{
    const char *name = windowName ? windowName : className;
    int fd = name ? window_connect(name) : -1;
    if (fd < 0)
    {
        return 0;
    }
    close(fd);
    for (int i = 0; i < count; i++)
    {
        if (strcmp(names[i], name) == 0)
        {
            return i + 1;
        }
    }
    if (count == 16)
    {
        return 0;
    }
    strncpy(names[count], name, sizeof names[count] - 1);
    return ++count;
}

/* Delivers the message (and WM_COPYDATA's bytes) and waits for the window's answer, as SendMessage does. */
intptr_t SendMessage(intptr_t hWnd, uint32_t msg, uintptr_t wParam, const void *lParam)
{
    if (hWnd < 1 || hWnd > count)
    {
        return 0;
    }
    int fd = window_connect(names[hWnd - 1]);
    if (fd < 0)
    {
        return 0;
    }
    struct window_message m = { msg, (uint32_t)wParam, 0, 0 };
    const struct copydata *cd = lParam;
    if (msg == WM_COPYDATA && cd != NULL && cd->lpData != NULL && cd->cbData > 0)
    {
        m.data = cd->dwData;
        m.size = cd->cbData;
    }
    intptr_t result = 0;
    if (window_io(fd, &m, sizeof m, 1) != 0
        || (m.size > 0 && window_io(fd, (void *)cd->lpData, (size_t)m.size, 1) != 0)
        || window_io(fd, &result, sizeof result, 0) != 0)
    {
        result = 0;
    }
    close(fd);
    return result;
}
