/*
 * Stand-in for the native trace data collector (velnotec.SpeedTrace.Data.dll): the layout of
 * the shared memory that the trace server (009) and a traced process share. Used by collector.c
 * (the server's side) and tracedproc.c (the stand-in traced process).
 *
 * The memory is this header followed by one data area. The configuration text sits at its
 * start, then records (method infos, debug lines) grow upwards; trace values grow downwards
 * from its end. The memory is full when the two meet.
 */
#ifndef COLLECTOR_H
#define COLLECTOR_H

#include <stdint.h>
#include <stddef.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>

#define COLLECTOR_PIPE_NAME "\\\\.\\pipe\\ipTraceRS"

/* States as TraceProcess.CollectorState */
enum { ST_NOTSTARTED, ST_ATTACHED, ST_WAIT, ST_RECORDING, ST_STOPPED, ST_DETACHED, ST_ERROR };

/* Pipe commands from the server */
enum { CMD_START = 10, CMD_STOP = 11 };

/* Record kinds in the data area */
enum { REC_METHOD = 1, REC_DEBUG = 2 };

typedef struct
{
	uint32_t size;          /* bytes of the whole mapping */
	int32_t  state;         /* collector state */
	int32_t  stateCount;    /* counts every state change */
	int32_t  full;          /* a value or record did not fit */
	uint32_t configLen;     /* bytes of the config text with its NUL */
	uint32_t used;          /* bytes used from the start of the data area */
	uint32_t traceCount;    /* trace values written */
	uint32_t traceEnd;      /* traceCount when the last recording stopped */
	uint32_t methodCount;   /* method info records written */
	uint32_t debugCount;    /* debug line records written */
	uint32_t traceRead;     /* reader's next trace value */
	uint32_t methodRead;    /* reader's offset for the next method record */
	uint32_t debugRead;     /* reader's offset for the next debug record */
} CollectorShm;

/* A record: kind, payload length, payload padded to 4 bytes.
   Method payload: int32 id, then the UTF-16 name with its NUL. Debug payload: text with its NUL. */
typedef struct
{
	uint32_t kind;
	uint32_t len;
} CollectorRecord;

#define SHM_DATA(m) ((uint8_t *)(m) + sizeof(CollectorShm))
#define SHM_DATA_SIZE(m) ((m)->size - (uint32_t)sizeof(CollectorShm))
#define SHM_ALIGN(n) (((n) + 3u) & ~3u)
#define SHM_RECORDS_START(m) SHM_ALIGN((m)->configLen)
/* trace value i sits at the i-th 4 bytes below the end */
#define SHM_TRACE(m, i) ((uint32_t *)(SHM_DATA(m) + (SHM_DATA_SIZE(m) & ~3u)) - 1 - (i))

/* The pipe is a Unix socket in the abstract namespace under the pipe's name. */
static inline socklen_t pipe_address(const char *name, struct sockaddr_un *a)
{
	size_t n = strlen(name);
	if (n > sizeof(a->sun_path) - 1)
		n = sizeof(a->sun_path) - 1;
	memset(a, 0, sizeof(*a));
	a->sun_family = AF_UNIX;
	memcpy(a->sun_path + 1, name, n);
	return (socklen_t)(offsetof(struct sockaddr_un, sun_path) + 1 + n);
}

/* POSIX shared memory name for a collector memory name */
static inline void shm_path(const char *name, char *out, size_t size)
{
	size_t i = 0;
	out[i++] = '/';
	for (; *name && i < size - 1; name++)
		out[i++] = *name == '/' ? '_' : *name;
	out[i] = 0;
}

#endif
