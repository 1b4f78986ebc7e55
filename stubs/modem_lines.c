/* Stand-in for a serial device's modem lines. Preloaded (LD_PRELOAD) into the process that opens
 * one end of a socat pty pair, it answers the modem-line ioctls TIOCMGET, TIOCMSET, TIOCMBIS and
 * TIOCMBIC with success where the kernel answers ENOTTY on a pty, so that Mono's SerialPort.Open
 * works on the virtual COM pair. Every other call goes on to the real ioctl unchanged.
 * Build: gcc -shared -fPIC -o modem_lines.so modem_lines.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int rc = real_ioctl(fd, request, arg);
    if (rc < 0 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
        return 0;
    }
    return rc;
}
