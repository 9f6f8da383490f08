/* Stand-in for the modem lines of a USB-serial port: an LD_PRELOAD shim.
 * Mono's SerialPort.Open reads and sets DTR/RTS with TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC, which a
 * pseudo-terminal refuses with ENOTTY. On a terminal that refuses them, this keeps the lines in a
 * per-descriptor word instead, so a pty made by socat (see head.sh) opens as a serial port.
 * Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

static int lines[1024];

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real)(int, unsigned long, ...);
	va_list ap;
	va_start(ap, request);
	int *arg = va_arg(ap, int *);
	va_end(ap);
	if (!real)
		real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	int r = real(fd, request, arg);
	if (r == 0 || errno != ENOTTY || fd < 0 || fd >= 1024 || !isatty(fd))
		return r;
	switch (request) {
	case TIOCMGET: *arg = lines[fd]; return 0;
	case TIOCMSET: lines[fd] = *arg; return 0;
	case TIOCMBIS: lines[fd] |= *arg; return 0;
	case TIOCMBIC: lines[fd] &= ~*arg; return 0;
	}
	errno = ENOTTY;
	return r;
}
