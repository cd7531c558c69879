/*
 * Stand-in for a traced process: plays the profiler that runs inside a process traced by the
 * trace server (009_SpeedTraceMonitor) and feeds the collector's shared memory (collector.h).
 *
 * It connects to the server's pipe with its process id and name, reads the answer ("SKIP", or
 * the shared memory's name and size), opens that memory, prints the config text found there and
 * reports the state Attached. On the start command it records a small call sequence of its own
 * (a recursive Fibonacci): method infos, enter and exit records, debug lines; on the stop
 * command it marks itself Stopped. It prints each thing it records (each trace word). It ends
 * when its standard input closes, the pipe closes, or after 60 seconds, and reports Detached.
 *
 * The trace words are the records the analyzer decodes (013 SymbolLoading.TaggedValue): an enter
 * is a QuadValue (low timestamp bits | 3, high timestamp bits, method id, thread), an exit a
 * NegativeTriple (low bits | 7, high bits, thread). Timestamps count 100 ns ticks of
 * CLOCK_MONOTONIC, the clock of Mono's Stopwatch, whose Frequency the server reports with them;
 * the thread is the process id.
 *
 *   tracedproc
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <libgen.h>
#include <poll.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/mman.h>
#include <time.h>
#include <unistd.h>
#include "collector.h"

enum { TAG_ENTER = 3, TAG_EXIT = 7 };

static CollectorShm *shm;
static int methodWritten[3];

static void set_state(int state)
{
	__atomic_store_n(&shm->state, state, __ATOMIC_RELEASE);
	__atomic_add_fetch(&shm->stateCount, 1, __ATOMIC_RELEASE);
}

/* Appends a record after the used part of the data area; false when it would meet the values. */
static int add_record(uint32_t kind, const void *a, uint32_t alen, const void *b, uint32_t blen)
{
	uint32_t at = shm->used;
	uint32_t end = at + sizeof(CollectorRecord) + SHM_ALIGN(alen + blen);
	CollectorRecord *r = (CollectorRecord *)(SHM_DATA(shm) + at);
	if (end > (uint32_t)((uint8_t *)SHM_TRACE(shm, shm->traceCount) + 4 - SHM_DATA(shm)))
	{
		shm->full = 1;
		return 0;
	}
	r->kind = kind;
	r->len = alen + blen;
	memcpy(r + 1, a, alen);
	memcpy((uint8_t *)(r + 1) + alen, b, blen);
	__atomic_store_n(&shm->used, end, __ATOMIC_RELEASE);
	return 1;
}

static void debug_line(const char *text)
{
	if (add_record(REC_DEBUG, text, strlen(text) + 1, NULL, 0))
	{
		__atomic_add_fetch(&shm->debugCount, 1, __ATOMIC_RELEASE);
		printf("DEBUG %s\n", text);
	}
}

static void method_info(int32_t id, const char *name)
{
	uint16_t wide[128];
	size_t i, n = strlen(name);
	for (i = 0; i <= n && i < 127; i++)
		wide[i] = (unsigned char)name[i];
	wide[127] = 0;
	if (add_record(REC_METHOD, &id, sizeof(id), wide, (uint32_t)((i < 127 ? i : 128) * 2)))
	{
		__atomic_add_fetch(&shm->methodCount, 1, __ATOMIC_RELEASE);
		printf("METHOD %d %s\n", id, name);
	}
}

static void trace_value(uint32_t value)
{
	uint32_t *slot = SHM_TRACE(shm, shm->traceCount);
	if ((uint8_t *)slot < SHM_DATA(shm) + shm->used)
	{
		shm->full = 1;
		return;
	}
	*slot = value;
	__atomic_add_fetch(&shm->traceCount, 1, __ATOMIC_RELEASE);
	printf("TRACE %u\n", value);
}

/* The header and high word of a time record: the timestamp's low bits with the tag, then its high bits. */
static void time_record(uint32_t tag)
{
	struct timespec t;
	uint64_t ticks;
	clock_gettime(CLOCK_MONOTONIC, &t);
	ticks = (uint64_t)t.tv_sec * 10000000u + (uint64_t)t.tv_nsec / 100;
	trace_value(((uint32_t)ticks & 0xFFFFFFF0u) | tag);
	trace_value((uint32_t)(ticks >> 32));
}

/* A method call as a profiler sees it: the method info on the first call, then enter and exit. */
static void enter(int32_t id, const char *name)
{
	if (!methodWritten[id])
	{
		method_info(id, name);
		methodWritten[id] = 1;
	}
	time_record(TAG_ENTER);
	trace_value((uint32_t)id);
	trace_value((uint32_t)getpid());
}

static void leave(int32_t id)
{
	(void)id;
	time_record(TAG_EXIT);
	trace_value((uint32_t)getpid());
}

static int fib(int n)
{
	int r;
	enter(2, "TracedProcess.Fib");
	r = n < 2 ? n : fib(n - 1) + fib(n - 2);
	leave(2);
	return r;
}

static void record(void)
{
	char line[64];
	int r;
	shm->traceCount = shm->traceEnd = 0;
	set_state(ST_RECORDING);
	debug_line("recording started");
	enter(1, "TracedProcess.Run");
	r = fib(4);
	leave(1);
	snprintf(line, sizeof(line), "Fib(4) = %d", r);
	debug_line(line);
	fflush(stdout);
}

int main(int argc, char **argv)
{
	struct sockaddr_un a;
	socklen_t len = pipe_address(COLLECTOR_PIPE_NAME, &a);
	unsigned char msg[256] = { 0 };
	char answer[256] = { 0 }, path[260];
	char *comma;
	int32_t pid = (int32_t)getpid();
	size_t got = 0;
	unsigned int size;
	time_t deadline = time(NULL) + 60;
	int fd = socket(AF_UNIX, SOCK_STREAM, 0), mfd;
	const char *name = basename(argv[0]);

	(void)argc;
	if (fd < 0 || connect(fd, (struct sockaddr *)&a, len) != 0)
	{
		perror("connect");
		return 1;
	}
	memcpy(msg, &pid, 4);
	strncpy((char *)msg + 4, name, sizeof(msg) - 5);
	if (send(fd, msg, 5 + strlen(name), MSG_NOSIGNAL) <= 0)
		return 1;
	while (got < sizeof(answer) - 1 && !memchr(answer, 0, got))
	{
		ssize_t n = recv(fd, answer + got, sizeof(answer) - 1 - got, 0);
		if (n <= 0)
			break;
		got += n;
	}
	printf("ANSWER %s\n", answer);
	fflush(stdout);
	comma = strrchr(answer, ',');
	if (!comma || strcmp(answer, "SKIP") == 0)
		return 0;
	*comma = 0;
	size = (unsigned int)strtoul(comma + 1, NULL, 10);
	shm_path(answer, path, sizeof(path));
	mfd = shm_open(path, O_RDWR, 0);
	if (mfd < 0)
		return 1;
	shm = mmap(NULL, size, PROT_READ | PROT_WRITE, MAP_SHARED, mfd, 0);
	close(mfd);
	if (shm == MAP_FAILED)
		return 1;
	printf("CONFIG %s\n", (char *)SHM_DATA(shm));
	fflush(stdout);
	set_state(ST_ATTACHED);

	for (;;)
	{
		struct pollfd p[2] = { { fd, POLLIN, 0 }, { 0, POLLIN, 0 } };
		unsigned char cmd;
		if (time(NULL) >= deadline)
			break;
		if (poll(p, 2, 1000) < 0 && errno != EINTR)
			break;
		if (p[1].revents)
		{
			char c;
			if (read(0, &c, 1) <= 0)
				break;
		}
		if (p[0].revents)
		{
			if (recv(fd, &cmd, 1, 0) <= 0)
				break;
			if (cmd == CMD_START)
				record();
			else if (cmd == CMD_STOP)
			{
				shm->traceEnd = shm->traceCount;
				debug_line("recording stopped");
				set_state(ST_STOPPED);
			}
		}
	}
	set_state(ST_DETACHED);
	munmap(shm, size);
	close(fd);
	return 0;
}
