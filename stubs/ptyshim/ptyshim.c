/* Stand-in helper, not part of the product: an LD_PRELOAD library that lets Mono's SerialPort
 * open a pseudo-terminal (the stand-in detector's port). Mono sets and reads the modem lines
 * (DTR, RTS, CTS...) on every open; a pty has none and answers those ioctls with ENOTTY/EINVAL.
 * Here such a failure on a terminal counts as success (no lines raised). Every other ioctl, and
 * every ioctl on a real serial port, goes through unchanged.
 * Build: gcc -shared -fPIC -O2 -o libptyshim.so ptyshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <unistd.h>

typedef int (*ioctl_fn)(int, unsigned long, void *);

int ioctl(int fd, unsigned long request, ...)
{
    static ioctl_fn real_ioctl;
    va_list ap;
    void *arg;
    int ret, err;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (ioctl_fn)dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, arg);
    if (ret == -1)
    {
        err = errno;
        if ((err == ENOTTY || err == EINVAL) && isatty(fd))
        {
            switch (request)
            {
            case TIOCMGET:
                if (arg)
                    *(int *)arg = 0;
                return 0;
            case TIOCMSET:
            case TIOCMBIS:
            case TIOCMBIC:
                return 0;
            }
        }
        errno = err;
    }
    return ret;
}
