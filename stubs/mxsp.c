/* Stand-in for the device's native library mxsp.dll: a device with 4 ports (1 to 4) and
   modes 0 to 3. Each port's mode and registry value live in a text file, $MXSP_STATE or
   else mxsp.state in the working directory, read and written on each call. */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>

#define PORTS 4
#define MODES 4

static unsigned mode[PORTS + 1], registry[PORTS + 1];

static FILE *state(const char *how)
{
    const char *p = getenv("MXSP_STATE");
    return fopen(p ? p : "mxsp.state", how);
}

static void load(void)
{
    FILE *f = state("r");
    for (int port = 1; f && port <= PORTS; port++)
        if (fscanf(f, "port %*u mode %u registry %u\n", &mode[port], &registry[port]) != 2)
            break;
    if (f)
        fclose(f);
}

static void save(void)
{
    FILE *f = state("w");
    for (int port = 1; f && port <= PORTS; port++)
        fprintf(f, "port %d mode %u registry %u\n", port, mode[port], registry[port]);
    if (f)
        fclose(f);
}

/* 0 for a port and mode of the device, else -1 with errno EINVAL */
static int check(unsigned port, unsigned m)
{
    if (port >= 1 && port <= PORTS && m < MODES)
        return 0;
    errno = EINVAL;
    return -1;
}

int GetUartCount(void)
{
    return PORTS;
}

int GetUartMode(int port)
{
    if (check(port, 0))
        return -1;
    load();
    return mode[port];
}

int SetUartMode(int port, int m)
{
    if (check(port, m))
        return -1;
    load();
    mode[port] = m;
    save();
    return 0;
}

void SetSerialPortRegistryValue(unsigned port, unsigned m)
{
    if (check(port, m))
        return;
    load();
    registry[port] = m;
    save();
}
