/* ptyshim: stand-in for the modem-control lines of a serial port.
 * Mono's SerialPort sets DTR/RTS by ioctl, which a pseudo-terminal refuses.
 * Loaded with LD_PRELOAD, this library lets TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC
 * succeed on such a device (TIOCMGET reports DSR, CTS and CD on).
 * Build: gcc -shared -fPIC -o stubs/ptyshim.so stubs/ptyshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long req, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int r;

    va_start(ap, req);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    r = real_ioctl(fd, req, arg);
    if (r < 0 && (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC)) {
        if (req == TIOCMGET)
            *(int *)arg = TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
        r = 0;
    }
    return r;
}
