/*
 * Plain stand-in for the online server and its field devices: ModbusWin32.dll (called by
 * ModbusClient) and MailboxWin32.dll (called by MailboxClient for OnlineClient), one library
 * since both share the devices; mapped in by ClassLib.dll.config. All state is in memory.
 * - Devices: a register bank per channel and device address: coils (one byte per item) and
 *   16-bit registers, 65536 of each, zero until written.
 * - Modbus result codes: 0 done, 1 function code not for this call, 2 address range past the
 *   bank, 3 count not positive, 10 unknown channel, 11 no connection handle.
 * - Mailbox: the online server's command protocol (see command()).
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdio.h>
#include <strings.h>
#include <unistd.h>
#include "common.h"

#define BANK 65536
#define CHANNELS 64

enum { DONE = 0, BAD_FUNCTION = 1, BAD_ADDRESS = 2, BAD_COUNT = 3, BAD_CHANNEL = 10, BAD_HANDLE = 11 };

typedef struct bank {
    int channel, device;
    uint8_t coils[BANK];
    uint16_t registers[BANK];
    struct bank *next;
} bank_t;

static struct {
    int used;
    int port;       /* serial port, or -1 */
    char address[64]; /* Ethernet address */
    int tcp_port;
} channels[CHANNELS + 1];

static bank_t *banks;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int connection;

static bank_t *bank(int channel, int device)
{
    for (bank_t *b = banks; b; b = b->next)
        if (b->channel == channel && b->device == device)
            return b;
    bank_t *b = calloc(1, sizeof *b);
    b->channel = channel;
    b->device = device;
    b->next = banks;
    banks = b;
    return b;
}

/* ------------------------------------------------------------------ ModbusWin32 */

void *ModbusClientConnect(void)
{
    return (void *)(intptr_t)__sync_add_and_fetch(&connection, 1);
}

int ModbusClientDisconnect(void *handle)
{
    return handle ? DONE : BAD_HANDLE;
}

/* The channel on that port or address, opened when it is not yet. */
static int open_channel(int port, const char *address, int tcp_port)
{
    pthread_mutex_lock(&lock);
    int free_slot = 0, found = 0;
    for (int c = 1; c <= CHANNELS && !found; c++) {
        if (!channels[c].used) {
            if (!free_slot)
                free_slot = c;
        } else if (channels[c].port == port && channels[c].tcp_port == tcp_port &&
                   strcmp(channels[c].address, address) == 0) {
            found = c;
        }
    }
    if (!found && free_slot) {
        found = free_slot;
        channels[found].used = 1;
        channels[found].port = port;
        channels[found].tcp_port = tcp_port;
        copy_text(channels[found].address, sizeof channels[found].address, address);
    }
    pthread_mutex_unlock(&lock);
    return found;
}

int ModbusClientOpen(void *handle, int port, int baudrate, int parity, int databits, int stopbits, int retries,
                     int timeout)
{
    return handle ? open_channel(port, "", 0) : 0;
}

int ModbusClientOpenEthernet(void *handle, const char *address, int tcpPort, int retries, int timeout, int mode)
{
    return handle && address ? open_channel(-1, address, tcpPort) : 0;
}

int ModbusClientClose(void *handle, int channel)
{
    if (!handle)
        return BAD_HANDLE;
    if (channel < 1 || channel > CHANNELS || !channels[channel].used)
        return BAD_CHANNEL;
    channels[channel].used = 0;
    return DONE;
}

/* Checks a transfer of count items from address; the bank goes into *b. */
static int check(void *handle, int channel, int device, int address, int count, bank_t **b)
{
    if (!handle)
        return BAD_HANDLE;
    if (channel < 1 || channel > CHANNELS || !channels[channel].used)
        return BAD_CHANNEL;
    if (count <= 0)
        return BAD_COUNT;
    if (address < 0 || (long)address + count > BANK)
        return BAD_ADDRESS;
    *b = bank(channel, device);
    return DONE;
}

static int coils(void *handle, int channel, int device, int address, int count, uint8_t *buffer, int write)
{
    bank_t *b;
    pthread_mutex_lock(&lock);
    int rc = check(handle, channel, device, address, count, &b);
    if (rc == DONE) {
        for (int i = 0; i < count; i++) {
            if (write)
                b->coils[address + i] = buffer[i] ? 1 : 0;
            else
                buffer[i] = b->coils[address + i];
        }
    }
    pthread_mutex_unlock(&lock);
    return rc;
}

static uint16_t swap(uint16_t v, int inverse)
{
    return inverse ? (uint16_t)(v << 8 | v >> 8) : v;
}

static int registers(void *handle, int channel, int device, int address, int count, int16_t *buffer, int inverse,
                     int write)
{
    bank_t *b;
    pthread_mutex_lock(&lock);
    int rc = check(handle, channel, device, address, count, &b);
    if (rc == DONE) {
        for (int i = 0; i < count; i++) {
            if (write)
                b->registers[address + i] = swap((uint16_t)buffer[i], inverse);
            else
                buffer[i] = (int16_t)swap(b->registers[address + i], inverse);
        }
    }
    pthread_mutex_unlock(&lock);
    return rc;
}

/* Each float in two registers, high word first, low word first with inverse; with autoaddress
   the address counts floats. */
static int reals(void *handle, int channel, int device, int address, int count, float *buffer, int autoaddress,
                 int inverse, int write)
{
    bank_t *b;
    int first = autoaddress ? 2 * address : address;
    pthread_mutex_lock(&lock);
    int rc = check(handle, channel, device, first, 2 * count, &b);
    if (rc == DONE) {
        for (int i = 0; i < count; i++) {
            uint16_t *r = &b->registers[first + 2 * i];
            uint32_t bits;
            if (write) {
                memcpy(&bits, &buffer[i], 4);
                r[inverse ? 1 : 0] = (uint16_t)(bits >> 16);
                r[inverse ? 0 : 1] = (uint16_t)bits;
            } else {
                bits = (uint32_t)r[inverse ? 1 : 0] << 16 | r[inverse ? 0 : 1];
                memcpy(&buffer[i], &bits, 4);
            }
        }
    }
    pthread_mutex_unlock(&lock);
    return rc;
}

int ModbusClientRead(void *h, int channel, int device, int address, int count, uint8_t *buffer)
{
    return coils(h, channel, device, address, count, buffer, 0);
}

int ModbusClientReadInt(void *h, int channel, int device, int address, int count, int16_t *buffer)
{
    return registers(h, channel, device, address, count, buffer, 0, 0);
}

int ModbusClientReadReal(void *h, int channel, int device, int address, int count, float *buffer, int autoaddress,
                         int inverse)
{
    return reals(h, channel, device, address, count, buffer, autoaddress, inverse, 0);
}

/* Read coil status (1), read input status (2). */
int ModbusClientReadFu(void *h, int channel, int device, int address, int count, uint8_t *buffer, int code)
{
    return code == 1 || code == 2 ? coils(h, channel, device, address, count, buffer, 0) : BAD_FUNCTION;
}

/* Read holding registers (3), read input registers (4). */
int ModbusClientReadIntFu(void *h, int channel, int device, int address, int count, int16_t *buffer, int inverse,
                          int code)
{
    return code == 3 || code == 4 ? registers(h, channel, device, address, count, buffer, inverse, 0) : BAD_FUNCTION;
}

int ModbusClientReadRealFu(void *h, int channel, int device, int address, int count, float *buffer,
                           int autoaddress, int inverse, int code)
{
    return code == 3 || code == 4 ? reals(h, channel, device, address, count, buffer, autoaddress, inverse, 0)
                                  : BAD_FUNCTION;
}

int ModbusClientWrite(void *h, int channel, int device, int address, int count, uint8_t *buffer)
{
    return coils(h, channel, device, address, count, buffer, 1);
}

int ModbusClientWriteInt(void *h, int channel, int device, int address, int count, int16_t *buffer)
{
    return registers(h, channel, device, address, count, buffer, 0, 1);
}

int ModbusClientWriteReal(void *h, int channel, int device, int address, int count, float *buffer,
                          int autoaddress, int inverse)
{
    return reals(h, channel, device, address, count, buffer, autoaddress, inverse, 1);
}

/* Force single coil (5), force multiple coils (15). */
int ModbusClientWriteFu(void *h, int channel, int device, int address, int count, uint8_t *buffer, int code)
{
    return code == 5 || code == 15 ? coils(h, channel, device, address, count, buffer, 1) : BAD_FUNCTION;
}

/* Preset single register (6), preset multiple registers (16). */
int ModbusClientWriteIntFu(void *h, int channel, int device, int address, int count, int16_t *buffer, int inverse,
                           int code)
{
    return code == 6 || code == 16 ? registers(h, channel, device, address, count, buffer, inverse, 1)
                                   : BAD_FUNCTION;
}

int ModbusClientWriteRealFu(void *h, int channel, int device, int address, int count, float *buffer,
                            int autoaddress, int inverse, int code)
{
    return code == 6 || code == 16 ? reals(h, channel, device, address, count, buffer, autoaddress, inverse, 1)
                                   : BAD_FUNCTION;
}

/* ------------------------------------------------------------------ online server (MailboxWin32) */

/* The online server answers to a name "<maker>::OnlineServer"; its mailbox is that name with
   "MailboxServer::" in front. */
#define SERVER_SUFFIX "::OnlineServer"
#define MAILBOX_PREFIX "MailboxServer::"

static int server_name(const char *name)
{
    size_t n = strlen(name), s = strlen(SERVER_SUFFIX);
    return n > s && strcmp(name + n - s, SERVER_SUFFIX) == 0 && strncmp(name, MAILBOX_PREFIX, strlen(MAILBOX_PREFIX)) != 0;
}

typedef struct { int ident, port, baudrate, parity, databits, stopbits, retries, timeout; char name[256]; } line_t;
typedef struct { int ident, line, device; char type[64], name[256]; } device_t;
typedef struct { int ident, device, address; char type[64]; double offset, factor; int cycle; char name[256]; } item_t;

static struct {
    line_t lines[256];
    device_t devices[256];
    item_t items[1024];
    int line_count, device_count, item_count;
    int next_ident;
    int started;
} server;

typedef struct {
    uint32_t size; /* of the caller's response buffer, in bytes */
} mailbox_t;

void *MailboxClientConnect(const uint16_t *name, uint32_t size, uint32_t timeout)
{
    char *text = utf8_from_utf16(name);
    int known = server_name(text);
    free(text);
    if (!known) {
        usleep(timeout * 1000u);
        return NULL;
    }
    mailbox_t *m = calloc(1, sizeof *m);
    m->size = size;
    return m;
}

int MailboxClientDisconnect(mailbox_t *m)
{
    if (!m)
        return 0;
    free(m);
    return 1;
}

void *MailboxClientFindServer(const uint16_t *name)
{
    char *text = utf8_from_utf16(name);
    size_t p = strlen(MAILBOX_PREFIX);
    int known = strncmp(text, MAILBOX_PREFIX, p) == 0 && server_name(text + p);
    free(text);
    return known ? (void *)&server : NULL;
}

/* The value of key in the request (keys without case), or "". */
static const char *arg(char **keys, char **values, int n, const char *key)
{
    for (int i = 0; i < n; i++)
        if (strcasecmp(keys[i], key) == 0)
            return values[i];
    return "";
}

static double decimal(const char *text)
{
    char copy[64];
    copy_text(copy, sizeof copy, text);
    for (char *c = copy; *c; c++)
        if (*c == ',')
            *c = '.';
    return strtod(copy, NULL);
}

static int find_line(int ident)
{
    for (int i = 0; i < server.line_count; i++)
        if (server.lines[i].ident == ident)
            return i;
    return -1;
}

static int find_device(int ident)
{
    for (int i = 0; i < server.device_count; i++)
        if (server.devices[i].ident == ident)
            return i;
    return -1;
}

static int find_item(int ident)
{
    for (int i = 0; i < server.item_count; i++)
        if (server.items[i].ident == ident)
            return i;
    return -1;
}

/* The value of the item from the bank of the serial channel opened on its line's port. */
static int item_value(int ident, double *value)
{
    int i = find_item(ident);
    int d = i >= 0 ? find_device(server.items[i].device) : -1;
    int l = d >= 0 ? find_line(server.devices[d].line) : -1;
    if (l < 0 || !server.started)
        return 0;
    for (int c = 1; c <= CHANNELS; c++) {
        if (channels[c].used && channels[c].port == server.lines[l].port) {
            int address = server.items[i].address;
            if (address < 0 || address >= BANK)
                return 0;
            int16_t raw = (int16_t)bank(c, server.devices[d].device)->registers[address];
            *value = raw * server.items[i].factor + server.items[i].offset;
            return 1;
        }
    }
    return 0;
}

/* Answers one request: lines "Key=Value" separated by CR LF, the first Command=<name>. The
   answer has upper-case keys, CR LF between them and decimals with '.'. */
static void command(char *request, char *out, size_t size)
{
    char *keys[32], *values[32];
    int n = 0;
    for (char *line = strtok(request, "\r\n"); line && n < 32; line = strtok(NULL, "\r\n")) {
        char *eq = strchr(line, '=');
        keys[n] = line;
        values[n] = eq ? eq + 1 : "";
        if (eq)
            *eq = 0;
        n++;
    }
    const char *cmd = arg(keys, values, n, "Command");
    int index = atoi(arg(keys, values, n, "Index"));

    if (strcasecmp(cmd, "AddLine") == 0) {
        line_t l = { ++server.next_ident, atoi(arg(keys, values, n, "Port")), atoi(arg(keys, values, n, "Baudrate")),
                     atoi(arg(keys, values, n, "Parity")), atoi(arg(keys, values, n, "Databits")),
                     atoi(arg(keys, values, n, "Stopbits")), atoi(arg(keys, values, n, "Retries")),
                     atoi(arg(keys, values, n, "Timeout")), "" };
        copy_text(l.name, sizeof l.name, arg(keys, values, n, "Name"));
        int ok = server.line_count < 256;
        if (ok)
            server.lines[server.line_count++] = l;
        snprintf(out, size, "IDENT=%d", ok ? l.ident : 0);
    } else if (strcasecmp(cmd, "AddDevice") == 0) {
        device_t d = { 0, atoi(arg(keys, values, n, "IdentLine")), atoi(arg(keys, values, n, "Device")), "", "" };
        copy_text(d.type, sizeof d.type, arg(keys, values, n, "Type"));
        copy_text(d.name, sizeof d.name, arg(keys, values, n, "Name"));
        if (find_line(d.line) >= 0 && server.device_count < 256) {
            d.ident = ++server.next_ident;
            server.devices[server.device_count++] = d;
        }
        snprintf(out, size, "IDENT=%d", d.ident);
    } else if (strcasecmp(cmd, "AddItem") == 0) {
        item_t it = { 0, atoi(arg(keys, values, n, "IdentDevice")), atoi(arg(keys, values, n, "Address")), "",
                      decimal(arg(keys, values, n, "Offset")), decimal(arg(keys, values, n, "Factor")),
                      atoi(arg(keys, values, n, "CycleTime")), "" };
        copy_text(it.type, sizeof it.type, arg(keys, values, n, "Type"));
        copy_text(it.name, sizeof it.name, arg(keys, values, n, "Name"));
        if (find_device(it.device) >= 0 && server.item_count < 1024) {
            it.ident = ++server.next_ident;
            server.items[server.item_count++] = it;
        }
        snprintf(out, size, "IDENT=%d", it.ident);
    } else if (strcasecmp(cmd, "GetLine") == 0) {
        if (index < 0 || index >= server.line_count) {
            snprintf(out, size, "GETLINE=NOT OK");
        } else {
            line_t *l = &server.lines[index];
            snprintf(out, size,
                     "GETLINE=OK\r\nIDENT=%d\r\nPORT=%d\r\nBAUDRATE=%d\r\nPARITY=%d\r\nDATABITS=%d\r\nSTOPBITS=%d"
                     "\r\nRETRIES=%d\r\nTIMEOUT=%d\r\nNAME=%s",
                     l->ident, l->port, l->baudrate, l->parity, l->databits, l->stopbits, l->retries, l->timeout,
                     l->name);
        }
    } else if (strcasecmp(cmd, "GetDevice") == 0) {
        if (index < 0 || index >= server.device_count) {
            snprintf(out, size, "GETDEVICE=NOT OK");
        } else {
            device_t *d = &server.devices[index];
            snprintf(out, size, "GETDEVICE=OK\r\nIDENT=%d\r\nIDENTLINE=%d\r\nDEVICE=%d\r\nTYPE=%s\r\nNAME=%s",
                     d->ident, d->line, d->device, d->type, d->name);
        }
    } else if (strcasecmp(cmd, "GetItem") == 0) {
        if (index < 0 || index >= server.item_count) {
            snprintf(out, size, "GETITEM=NOT OK");
        } else {
            item_t *it = &server.items[index];
            snprintf(out, size,
                     "GETITEM=OK\r\nIDENT=%d\r\nIDENTDEVICE=%d\r\nADDRESS=%d\r\nTYPE=%s\r\nOFFSET=%.17g\r\nFACTOR=%.17g"
                     "\r\nCYCLETIME=%d\r\nNAME=%s",
                     it->ident, it->device, it->address, it->type, it->offset, it->factor, it->cycle, it->name);
        }
    } else if (strcasecmp(cmd, "RemoveItem") == 0) {
        int i = find_item(atoi(arg(keys, values, n, "Ident")));
        if (i >= 0)
            memmove(&server.items[i], &server.items[i + 1], (size_t)(--server.item_count - i) * sizeof(item_t));
        snprintf(out, size, "REMOVEITEM=%s", i >= 0 ? "OK" : "NOT OK");
    } else if (strcasecmp(cmd, "RemoveAll") == 0) {
        server.line_count = server.device_count = server.item_count = 0;
        snprintf(out, size, "REMOVEALL=OK");
    } else if (strcasecmp(cmd, "Start") == 0) {
        server.started = 1;
        snprintf(out, size, "START=OK");
    } else if (strcasecmp(cmd, "Stop") == 0) {
        server.started = 0;
        snprintf(out, size, "STOP=OK");
    } else if (strcasecmp(cmd, "GetItemData") == 0) {
        double value;
        if (item_value(atoi(arg(keys, values, n, "Items")), &value))
            snprintf(out, size, "ITEMS=%.17g", value);
        else
            snprintf(out, size, "ITEMS=UNKNOWN");
    } else {
        snprintf(out, size, "%s=UNKNOWN", cmd[0] ? cmd : "COMMAND");
    }
}

int MailboxClientCommand(mailbox_t *m, const uint16_t *request, char *response, uint32_t timeout)
{
    if (!m || !request || !response)
        return 0;
    char *text = utf8_from_utf16(request);
    pthread_mutex_lock(&lock);
    locale_t old = uselocale(c_numbers());
    command(text, response, m->size / 2 > 1 ? m->size / 2 : 1);
    uselocale(old);
    pthread_mutex_unlock(&lock);
    free(text);
    return 1;
}
