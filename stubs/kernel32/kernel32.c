/*
 * Stand-in for the Windows system library kernel32, of which the analyzer (012 SystemMemory)
 * calls GlobalMemoryStatus to learn the memory available for a trace load. Built with gcc into
 * bin/libkernel32.so, which Mono finds for DllImport("kernel32").
 *
 * The caller's structure is eight 32-bit values: length, memory load in percent, total and
 * available physical memory, total and available page file, total and available virtual memory
 * (bytes, capped at 4 GB - 1 as in the 32-bit structure). Linux's sysinfo() gives the values.
 */
#include <stdint.h>
#include <sys/sysinfo.h>

typedef struct
{
	uint32_t length;
	uint32_t memoryLoad;
	uint32_t totalPhys;
	uint32_t availPhys;
	uint32_t totalPageFile;
	uint32_t availPageFile;
	uint32_t totalVirtual;
	uint32_t availVirtual;
} MemoryStatus;

static uint32_t capped(unsigned long long bytes)
{
	return bytes > 0xFFFFFFFFull ? 0xFFFFFFFFu : (uint32_t)bytes;
}

void GlobalMemoryStatus(MemoryStatus *status)
{
	struct sysinfo info;
	unsigned long long total, avail;
	if (sysinfo(&info) != 0)
		return;
	total = (unsigned long long)info.totalram * info.mem_unit;
	avail = (unsigned long long)(info.freeram + info.bufferram) * info.mem_unit;
	status->length = sizeof(MemoryStatus);
	status->memoryLoad = total ? (uint32_t)(100 - avail * 100 / total) : 0;
	status->totalPhys = capped(total);
	status->availPhys = capped(avail);
	status->totalPageFile = capped(total + (unsigned long long)info.totalswap * info.mem_unit);
	status->availPageFile = capped(avail + (unsigned long long)info.freeswap * info.mem_unit);
	status->totalVirtual = 0xFFFFFFFFu;
	status->availVirtual = 0xFFFFFFFFu;
}
