/* Stand-in for the Windows spooler's per-printer data (winspool.drv's OpenPrinter, ClosePrinter,
 * GetPrinterData, SetPrinterData and SetPrinterDataEx, as 006's PrinterProperties declares them).
 * Each printer is a folder, named as the printer, under the folder that SPOOLER_DATA names; a value
 * is a file of its bytes in the printer's folder, and SetPrinterDataEx's key is a subfolder of it.
 * Strings arrive as UTF-8 (Mono's marshalling of CharSet.Auto off Windows). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <sys/stat.h>

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_WRITE_FAULT 29
#define ERROR_MORE_DATA 234
#define REG_BINARY 3

/* dir/name, allocated. */
static char *join(const char *dir, const char *name)
{
	char *path = malloc(strlen(dir) + strlen(name) + 2);
	sprintf(path, "%s/%s", dir, name);
	return path;
}

/* A printer handle is the path of the printer's folder. */
int OpenPrinter(const char *name, char **handle, void *defaults)
{
	const char *root = getenv("SPOOLER_DATA");
	struct stat st;
	char *path;

	*handle = NULL;
	if (root == NULL || name == NULL)
		return 0;
	path = join(root, name);
	if (stat(path, &st) != 0 || !S_ISDIR(st.st_mode)) {
		free(path);
		return 0;
	}
	*handle = path;
	return 1;
}

int ClosePrinter(char *handle)
{
	free(handle);
	return 1;
}

static uint32_t write_value(const char *dir, const char *value, const uint8_t *data, uint32_t size)
{
	char *path = join(dir, value);
	FILE *f;
	size_t written = 0;

	f = fopen(path, "wb");
	free(path);
	if (f == NULL)
		return ERROR_WRITE_FAULT;
	if (size > 0)
		written = fwrite(data, 1, size, f);
	if (fclose(f) != 0 || written != size)
		return ERROR_WRITE_FAULT;
	return ERROR_SUCCESS;
}

/* Values are kept as their bytes only, so each reads back as REG_BINARY. */
uint32_t GetPrinterData(char *handle, const char *value, uint32_t *type, uint8_t *data, uint32_t size, uint32_t *needed)
{
	char *path;
	FILE *f;
	long length;

	*type = REG_BINARY;
	*needed = 0;
	path = join(handle, value);
	f = fopen(path, "rb");
	free(path);
	if (f == NULL)
		return ERROR_FILE_NOT_FOUND;
	fseek(f, 0, SEEK_END);
	length = ftell(f);
	*needed = (uint32_t)length;
	if ((uint32_t)length > size) {
		fclose(f);
		return ERROR_MORE_DATA;
	}
	fseek(f, 0, SEEK_SET);
	fread(data, 1, (size_t)length, f);
	fclose(f);
	return ERROR_SUCCESS;
}

uint32_t SetPrinterData(char *handle, const char *value, uint32_t type, const uint8_t *data, uint32_t size)
{
	return write_value(handle, value, data, size);
}

uint32_t SetPrinterDataEx(char *handle, const char *key, const char *value, uint32_t type, const uint8_t *data, uint32_t size)
{
	char *dir = join(handle, key);
	uint32_t status;

	mkdir(dir, 0777);
	status = write_value(dir, value, data, size);
	free(dir);
	return status;
}
