/*
 * Stand-in for the native trace data collector velnotec.SpeedTrace.Data.dll, whose entry points
 * the trace server imports (009_SpeedTraceMonitor: TracePipeServer.cs and TraceProcess.cs).
 * Built as a shared library under that file name into bin/, where Mono finds it.
 *
 * The server's pipe is a Unix socket (see collector.h); a client sends its process id
 * (int32, little-endian) and its name, and gets "SKIP" or "<memory name>,<size>" back, later
 * the one-byte start and stop commands. The shared memory is POSIX shared memory, laid out as
 * in collector.h; the calls that read state and data work on the memory chosen by UseMemory.
 * Strings handed back through "ref string" are malloc'ed, as Mono frees them; the string
 * passed in is left alone, as Mono may pass the managed string's own characters.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdlib.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>
#include "collector.h"

typedef int BOOL;

#define COLLECTOR_VERSION "1.0"

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int listenFd = -1;
static int clientFd = -1;
static volatile int receiving = 0;

typedef struct View
{
	char name[256];
	CollectorShm *mem;
	int owner;
	struct View *next;
} View;

static View *views = NULL;
static CollectorShm *cur = NULL;

/* ---- pipe ---- */

BOOL CreateServerPipe(const char *pipeName)
{
	struct sockaddr_un a;
	socklen_t len = pipe_address(pipeName, &a);
	int fd = socket(AF_UNIX, SOCK_STREAM | SOCK_CLOEXEC, 0);
	if (fd < 0)
		return 0;
	if (bind(fd, (struct sockaddr *)&a, len) != 0 || listen(fd, 8) != 0)
	{
		close(fd);
		return 0;
	}
	pthread_mutex_lock(&lock);
	listenFd = fd;
	pthread_mutex_unlock(&lock);
	return 1;
}

BOOL ConnectPipe(void)
{
	int fd;
	do
		fd = accept4(listenFd, NULL, NULL, SOCK_CLOEXEC);
	while (fd < 0 && errno == EINTR);
	if (fd < 0)
		return 0;
	pthread_mutex_lock(&lock);
	if (clientFd >= 0)
		close(clientFd);
	clientFd = fd;
	pthread_mutex_unlock(&lock);
	return 1;
}

BOOL DisconnectPipe(void)
{
	BOOL ok;
	pthread_mutex_lock(&lock);
	ok = clientFd >= 0;
	if (ok)
		close(clientFd);
	clientFd = -1;
	pthread_mutex_unlock(&lock);
	return ok;
}

BOOL ClosePipe(void)
{
	pthread_mutex_lock(&lock);
	if (listenFd >= 0)
	{
		/* wakes a thread blocked in accept */
		shutdown(listenFd, SHUT_RDWR);
		close(listenFd);
	}
	if (clientFd >= 0)
		close(clientFd);
	listenFd = clientFd = -1;
	pthread_mutex_unlock(&lock);
	return 1;
}

BOOL ReceivePipeMessage(unsigned char *buffer, int size)
{
	int got = 0;
	memset(buffer, 0, size);
	receiving = 1;
	while (clientFd >= 0 && got < size)
	{
		ssize_t n = recv(clientFd, buffer + got, size - got, 0);
		if (n < 0 && errno == EINTR)
			continue;
		if (n <= 0)
			break;
		got += n;
		if (got > 4 && memchr(buffer + 4, 0, got - 4))
			break;
	}
	receiving = 0;
	return got > 0;
}

static BOOL send_all(int fd, const unsigned char *buffer, int size)
{
	while (size > 0)
	{
		ssize_t n = send(fd, buffer, size, MSG_NOSIGNAL);
		if (n < 0 && errno == EINTR)
			continue;
		if (n <= 0)
			return 0;
		buffer += n;
		size -= n;
	}
	return 1;
}

BOOL SendPipeMessage(const unsigned char *buffer, int size)
{
	return clientFd >= 0 && send_all(clientFd, buffer, size);
}

/* Connects to the pipe and sends the close message: process id -1 and the pipe's name. */
BOOL SendPipeClose(const char *pipeName)
{
	struct sockaddr_un a;
	socklen_t len = pipe_address(pipeName, &a);
	unsigned char msg[256] = { 0xFF, 0xFF, 0xFF, 0xFF };
	BOOL ok = 0;
	int fd = socket(AF_UNIX, SOCK_STREAM | SOCK_CLOEXEC, 0);
	strncpy((char *)msg + 4, pipeName, sizeof(msg) - 5);
	pthread_mutex_lock(&lock);
	if (receiving && clientFd >= 0)
		shutdown(clientFd, SHUT_RDWR);
	pthread_mutex_unlock(&lock);
	if (fd < 0)
		return 0;
	if (connect(fd, (struct sockaddr *)&a, len) == 0)
		ok = send_all(fd, msg, 5 + (int)strlen((char *)msg + 4));
	close(fd);
	return ok;
}

/* ---- shared memory ---- */

static View *find_view(const char *name)
{
	View *v;
	for (v = views; v; v = v->next)
		if (strcmp(v->name, name) == 0)
			return v;
	return NULL;
}

static View *add_view(const char *name, CollectorShm *mem, int owner)
{
	View *v = calloc(1, sizeof(View));
	strncpy(v->name, name, sizeof(v->name) - 1);
	v->mem = mem;
	v->owner = owner;
	v->next = views;
	views = v;
	return v;
}

BOOL GetStructureSize(unsigned int *size)
{
	*size = sizeof(CollectorShm);
	return 1;
}

/* False when the memory can't be had: too small for the header, or no room left for it. */
BOOL AllocateSharedMemory(const char *name, unsigned int size)
{
	char path[260];
	CollectorShm *mem;
	int fd;
	if (size < sizeof(CollectorShm))
		return 0;
	shm_path(name, path, sizeof(path));
	fd = shm_open(path, O_CREAT | O_EXCL | O_RDWR, 0600);
	if (fd < 0)
		return 0;
	if (posix_fallocate(fd, 0, size) != 0)
	{
		close(fd);
		shm_unlink(path);
		return 0;
	}
	mem = mmap(NULL, size, PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
	close(fd);
	if (mem == MAP_FAILED)
	{
		shm_unlink(path);
		return 0;
	}
	mem->size = size;
	pthread_mutex_lock(&lock);
	add_view(name, mem, 1);
	pthread_mutex_unlock(&lock);
	return 1;
}

BOOL UseMemory(const char *name)
{
	char path[260];
	struct stat st;
	CollectorShm *mem;
	View *v;
	int fd;
	pthread_mutex_lock(&lock);
	v = find_view(name);
	if (!v)
	{
		shm_path(name, path, sizeof(path));
		fd = shm_open(path, O_RDWR, 0);
		if (fd >= 0 && fstat(fd, &st) == 0 && st.st_size >= (off_t)sizeof(CollectorShm))
		{
			mem = mmap(NULL, st.st_size, PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
			if (mem != MAP_FAILED)
				v = add_view(name, mem, 0);
		}
		if (fd >= 0)
			close(fd);
	}
	if (v)
		cur = v->mem;
	pthread_mutex_unlock(&lock);
	return v != NULL;
}

/* A name that holds no memory here has nothing to free. */
BOOL FreeSharedMemory(const char *name)
{
	char path[260];
	View **p, *v;
	BOOL ok = 1;
	shm_path(name, path, sizeof(path));
	pthread_mutex_lock(&lock);
	for (p = &views; (v = *p); p = &v->next)
		if (strcmp(v->name, name) == 0)
		{
			*p = v->next;
			if (cur == v->mem)
				cur = NULL;
			if (v->owner)
				shm_unlink(path);
			ok = munmap(v->mem, v->mem->size) == 0;
			free(v);
			break;
		}
	pthread_mutex_unlock(&lock);
	return ok;
}

BOOL WriteTraceConfig(const char *text)
{
	uint32_t len = (uint32_t)strlen(text) + 1;
	if (!cur || SHM_ALIGN(len) > SHM_DATA_SIZE(cur))
		return 0;
	memcpy(SHM_DATA(cur), text, len);
	cur->configLen = len;
	cur->used = cur->methodRead = cur->debugRead = SHM_ALIGN(len);
	return 1;
}

/* ---- collector state and data of the memory in use ---- */

BOOL GetCollectorState(int *state)
{
	if (!cur)
		return 0;
	*state = __atomic_load_n(&cur->state, __ATOMIC_ACQUIRE);
	return 1;
}

BOOL GetCollectorStateCount(int *count)
{
	if (!cur)
		return 0;
	*count = __atomic_load_n(&cur->stateCount, __ATOMIC_ACQUIRE);
	return 1;
}

BOOL SetCollectorState(int state)
{
	if (!cur)
		return 0;
	__atomic_store_n(&cur->state, state, __ATOMIC_RELEASE);
	__atomic_add_fetch(&cur->stateCount, 1, __ATOMIC_RELEASE);
	return 1;
}

BOOL GetCollectorVersion(uint16_t **version)
{
	const char *text = COLLECTOR_VERSION;
	size_t i, n = strlen(text);
	uint16_t *s = malloc((n + 1) * sizeof(uint16_t));
	for (i = 0; i <= n; i++)
		s[i] = (unsigned char)text[i];
	*version = s;
	return 1;
}

/* usage: values written by the recording under way; limit: values of the last finished one */
BOOL GetTraceCounter(unsigned int *usage, unsigned int *limit)
{
	if (!cur)
		return 0;
	*usage = __atomic_load_n(&cur->traceCount, __ATOMIC_ACQUIRE);
	*limit = cur->traceEnd;
	return 1;
}

/* A true check starts again at the first value. */
BOOL GetTraceValue(BOOL *check, unsigned int *value)
{
	*value = 0;
	if (!cur)
		return 0;
	if (*check)
		cur->traceRead = 0;
	*check = 0;
	if (cur->traceRead >= __atomic_load_n(&cur->traceCount, __ATOMIC_ACQUIRE))
		return 0;
	*value = *SHM_TRACE(cur, cur->traceRead);
	cur->traceRead++;
	return 1;
}

BOOL GetMethodInfoCount(int *count)
{
	if (!cur)
		return 0;
	*count = (int)__atomic_load_n(&cur->methodCount, __ATOMIC_ACQUIRE);
	return 1;
}

BOOL GetDebugTextLines(int *lines)
{
	if (!cur)
		return 0;
	*lines = (int)__atomic_load_n(&cur->debugCount, __ATOMIC_ACQUIRE);
	return 1;
}

/* Finds the next record of a kind from *offset (from the first one after a true check). */
static CollectorRecord *next_record(uint32_t kind, uint32_t *offset, BOOL *check)
{
	uint32_t used = __atomic_load_n(&cur->used, __ATOMIC_ACQUIRE);
	if (*check)
		*offset = SHM_RECORDS_START(cur);
	*check = 0;
	while (*offset + sizeof(CollectorRecord) <= used)
	{
		CollectorRecord *r = (CollectorRecord *)(SHM_DATA(cur) + *offset);
		*offset += sizeof(CollectorRecord) + SHM_ALIGN(r->len);
		if (r->kind == kind)
			return r;
	}
	return NULL;
}

BOOL GetMethodInfo(BOOL *check, int *id, uint16_t **name)
{
	CollectorRecord *r;
	uint16_t *s;
	if (!cur || !(r = next_record(REC_METHOD, &cur->methodRead, check)))
		return 0;
	memcpy(id, r + 1, sizeof(int32_t));
	s = malloc(r->len - sizeof(int32_t));
	memcpy(s, (uint8_t *)(r + 1) + sizeof(int32_t), r->len - sizeof(int32_t));
	*name = s;
	return 1;
}

BOOL GetDebugText(BOOL *check, char **line)
{
	CollectorRecord *r;
	if (!cur || !(r = next_record(REC_DEBUG, &cur->debugRead, check)))
		return 0;
	*line = strdup((char *)(r + 1));
	return 1;
}

/* check: the memory ran full; mem: bytes used of the data area */
BOOL GetMemoryInfo(BOOL *check, int *mem)
{
	if (!cur)
		return 0;
	*check = cur->full != 0;
	*mem = (int)(cur->used + cur->traceCount * sizeof(uint32_t));
	return 1;
}
