/* Stand-in for the PC/SC service (winscard) with its readers and the cards in them, for the P/Invoke
 * of 029 (Interop.cs) on Mono. It keeps Windows' ABI as Interop.cs declares it: 4-byte DWORDs and
 * error codes, pointer-sized context and card handles, SCARD_READERSTATE with a 36-byte ATR, and
 * reader names as 8-bit strings under the plain entry point names (Mono looks for those before the
 * "A" ones).
 *
 * Its readers come from a settings file (JSON): WINSCARD_SETTINGS names it, else winscard.json beside
 * this library. Each member names a reader, in the order SCardListReaders gives them:
 *   "OMNIKEY 5427 CK 0": { "atr": "3B...", "card": "sam.json", "in": "500", "out": "1500" }
 * "atr" is the ATR of the card in the reader (none: the reader is empty). "in" and "out" are the
 * milliseconds after the caller's SCardEstablishContext at which the card goes in and comes out
 * (by default it is in from the start and stays). "card" names a card stand-in settings file
 * (stubs/Card's format; a relative name is found beside the readers' file): SCardTransmit answers
 * from its "apdus" (command hex -> reply hex ending in the status word; another command gets its
 * "otherwise", by default 6D00), SCardControl from its "controls" ("<control code as 8 hex
 * digits>:<input hex>" -> output hex; another gets SCARD_E_UNSUPPORTED_FEATURE). A direct connection
 * reaches the reader with or without a card; others need the card.
 *
 * Build: gcc -shared -fPIC -o libwinscard.so winscard.c -lpthread
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

typedef uint32_t DWORD;
typedef uint32_t LONG;
typedef uintptr_t SCARDCONTEXT;
typedef uintptr_t SCARDHANDLE;

#define SCARD_S_SUCCESS 0x00000000
#define SCARD_E_CANCELLED 0x80100002
#define SCARD_E_INVALID_HANDLE 0x80100003
#define SCARD_E_NO_MEMORY 0x80100006
#define SCARD_E_INSUFFICIENT_BUFFER 0x80100008
#define SCARD_E_UNKNOWN_READER 0x80100009
#define SCARD_E_TIMEOUT 0x8010000A
#define SCARD_E_PROTO_MISMATCH 0x8010000F
#define SCARD_E_NO_SERVICE 0x8010001D
#define SCARD_E_UNSUPPORTED_FEATURE 0x80100022
#define SCARD_E_NO_READERS_AVAILABLE 0x8010002E
#define SCARD_W_REMOVED_CARD 0x80100069

#define SCARD_STATE_IGNORE 0x0001
#define SCARD_STATE_CHANGED 0x0002
#define SCARD_STATE_UNKNOWN 0x0004
#define SCARD_STATE_EMPTY 0x0010
#define SCARD_STATE_PRESENT 0x0020

#define SCARD_SHARE_DIRECT 3
#define SCARD_PROTOCOL_T0 1
#define SCARD_PROTOCOL_T1 2
#define SCARD_ABSENT 1
#define SCARD_SPECIFIC 6
#define SCARD_ATTR_ATR_STRING 0x00090303
#define INFINITE 0xFFFFFFFF

#define MAX_READERS 16
#define MAX_HANDLES 64

typedef struct {
	const char *szReader;
	void *pvUserData;
	DWORD dwCurrentState;
	DWORD dwEventState;
	DWORD cbAtr;
	unsigned char rgbAtr[36];
} SCARD_READERSTATE;

typedef struct {
	DWORD dwProtocol;
	DWORD cbPciLength;
} SCARD_IO_REQUEST;

struct entry {
	char section; /* 'a': apdus, 'c': controls */
	char *key;
	char *value;
	struct entry *next;
};

struct reader {
	char *name;
	unsigned char atr[36];
	DWORD atr_len;
	long in_ms, out_ms;
	char *card;
	char *otherwise;
	struct entry *entries;
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t wake;
static pthread_once_t once = PTHREAD_ONCE_INIT;
static struct reader readers[MAX_READERS];
static int reader_count, loaded;
static struct { int open; long long started; unsigned cancels; } contexts[MAX_HANDLES];
static struct { int open; int context; int reader; DWORD share; DWORD protocol; } cards[MAX_HANDLES];

static long long now_ms(void)
{
	struct timespec t;
	clock_gettime(CLOCK_MONOTONIC, &t);
	return t.tv_sec * 1000LL + t.tv_nsec / 1000000;
}

static void init_wake(void)
{
	pthread_condattr_t attr;
	pthread_condattr_init(&attr);
	pthread_condattr_setclock(&attr, CLOCK_MONOTONIC);
	pthread_cond_init(&wake, &attr);
}

/* ---- A small JSON reader: strings and other scalars of objects, arrays passed over ---- */

typedef void (*take_fn)(void *arg, const char *outer, const char *key, const char *value);

static const char *skip_space(const char *p)
{
	while (*p && isspace((unsigned char)*p))
		p++;
	return p;
}

static const char *read_string(const char *p, char **out)
{
	const char *s = ++p;
	char *o;
	size_t n = 0;
	while (*p && *p != '"')
		p += (*p == '\\' && p[1]) ? 2 : 1;
	o = malloc(p - s + 1);
	for (; s < p; s++)
		o[n++] = *s == '\\' ? *++s : *s;
	o[n] = 0;
	*out = o;
	return *p ? p + 1 : p;
}

/* Walks the value at p; a scalar goes to take with the name of the object holding it (outer) and
 * its member name (key). */
static const char *walk(const char *p, const char *outer, const char *key, take_fn take, void *arg)
{
	const char *s;
	char *value;
	p = skip_space(p);
	if (*p == '{' || *p == '[') {
		char close = *p == '{' ? '}' : ']';
		p = skip_space(p + 1);
		while (*p && *p != close) {
			char *member = NULL;
			if (close == '}') {
				p = skip_space(read_string(p, &member));
				if (*p == ':')
					p++;
			}
			p = skip_space(walk(p, key, member ? member : "", close == '}' ? take : NULL, arg));
			free(member);
			if (*p == ',')
				p = skip_space(p + 1);
		}
		return *p ? p + 1 : p;
	}
	if (*p == '"') {
		p = read_string(p, &value);
	} else {
		for (s = p; *p && !strchr(",}] \t\r\n", *p); p++)
			;
		value = strndup(s, p - s);
	}
	if (take)
		take(arg, outer, key, value);
	free(value);
	return p;
}

static char *read_file(const char *path)
{
	FILE *f = fopen(path, "rb");
	char *text;
	long n;
	if (!f)
		return NULL;
	fseek(f, 0, SEEK_END);
	n = ftell(f);
	fseek(f, 0, SEEK_SET);
	text = malloc(n + 1);
	text[fread(text, 1, n, f)] = 0;
	fclose(f);
	return text;
}

/* ---- Settings ---- */

static int hex_to_bytes(const char *hex, unsigned char *out, size_t room)
{
	size_t n = 0;
	unsigned int b;
	while (hex[0] && hex[1] && n < room && sscanf(hex, "%2x", &b) == 1) {
		out[n++] = (unsigned char)b;
		hex += 2;
	}
	return (int)n;
}

static void bytes_to_hex(const unsigned char *in, DWORD n, char *out)
{
	DWORD i;
	for (i = 0; i < n; i++)
		sprintf(out + 2 * i, "%02X", in[i]);
	out[2 * n] = 0;
}

static struct reader *find_reader(const char *name)
{
	int i;
	for (i = 0; i < reader_count; i++)
		if (name && strcmp(readers[i].name, name) == 0)
			return &readers[i];
	return NULL;
}

static void take_reader(void *arg, const char *outer, const char *key, const char *value)
{
	struct reader *r;
	(void)arg;
	if (!*outer)
		return;
	if (!(r = find_reader(outer))) {
		if (reader_count == MAX_READERS)
			return;
		r = &readers[reader_count++];
		r->name = strdup(outer);
		r->out_ms = -1;
	}
	if (strcmp(key, "atr") == 0)
		r->atr_len = hex_to_bytes(value, r->atr, sizeof r->atr);
	else if (strcmp(key, "card") == 0)
		r->card = strdup(value);
	else if (strcmp(key, "in") == 0)
		r->in_ms = atol(value);
	else if (strcmp(key, "out") == 0)
		r->out_ms = atol(value);
}

static void take_card(void *arg, const char *outer, const char *key, const char *value)
{
	struct reader *r = arg;
	struct entry *e;
	if (!*outer && strcmp(key, "otherwise") == 0) {
		r->otherwise = strdup(value);
	} else if (strcmp(outer, "apdus") == 0 || strcmp(outer, "controls") == 0) {
		e = malloc(sizeof *e);
		e->section = outer[0];
		e->key = strdup(key);
		e->value = strdup(value);
		e->next = r->entries;
		r->entries = e;
	}
}

static const char *answer(const struct reader *r, char section, const char *key)
{
	const struct entry *e;
	for (e = r->entries; e; e = e->next)
		if (e->section == section && strcasecmp(e->key, key) == 0)
			return e->value;
	return NULL;
}

static int load(void)
{
	char path[4096], card[4096], *text, *slash;
	const char *settings = getenv("WINSCARD_SETTINGS");
	Dl_info self;
	int i;
	if (settings && *settings) {
		snprintf(path, sizeof path, "%s", settings);
	} else {
		dladdr((void *)load, &self);
		snprintf(path, sizeof path, "%s", self.dli_fname);
		slash = strrchr(path, '/');
		snprintf(slash ? slash + 1 : path, sizeof path - (slash ? slash + 1 - path : 0), "winscard.json");
	}
	if (!(text = read_file(path))) {
		fprintf(stderr, "winscard: cannot read %s\n", path);
		return -1;
	}
	walk(text, "", "", take_reader, NULL);
	free(text);
	slash = strrchr(path, '/');
	for (i = 0; i < reader_count; i++) {
		struct reader *r = &readers[i];
		if (!r->card)
			continue;
		if (r->card[0] == '/' || !slash)
			snprintf(card, sizeof card, "%s", r->card);
		else
			snprintf(card, sizeof card, "%.*s/%s", (int)(slash - path), path, r->card);
		if (!(text = read_file(card))) {
			fprintf(stderr, "winscard: cannot read %s\n", card);
			return -1;
		}
		walk(text, "", "", take_card, r);
		free(text);
	}
	loaded = 1;
	return 0;
}

/* ---- Readers over time ---- */

static int present(const struct reader *r, int context)
{
	long long t = now_ms() - contexts[context].started;
	return r->atr_len > 0 && t >= r->in_ms && (r->out_ms < 0 || t < r->out_ms);
}

/* The next time (monotonic ms) at which a card goes in or out for this context; -1: none. */
static long long next_change(int context)
{
	long long t = now_ms(), next = -1, at;
	int i, k;
	for (i = 0; i < reader_count; i++)
		for (k = 0; k < 2; k++) {
			long ms = k ? readers[i].out_ms : readers[i].in_ms;
			at = contexts[context].started + ms;
			if (readers[i].atr_len > 0 && ms >= 0 && at > t && (next < 0 || at < next))
				next = at;
		}
	return next;
}

static int context_of(SCARDCONTEXT h)
{
	return h >= 1 && h <= MAX_HANDLES && contexts[h - 1].open ? (int)h - 1 : -1;
}

static int card_of(SCARDHANDLE h)
{
	return h >= 1 && h <= MAX_HANDLES && cards[h - 1].open ? (int)h - 1 : -1;
}

/* The reader of a card handle when the connection may speak to it now; else the error. */
static LONG reach(SCARDHANDLE h, struct reader **r)
{
	int c = card_of(h);
	if (c < 0)
		return SCARD_E_INVALID_HANDLE;
	*r = &readers[cards[c].reader];
	if (cards[c].share != SCARD_SHARE_DIRECT && !present(*r, cards[c].context))
		return SCARD_W_REMOVED_CARD;
	return SCARD_S_SUCCESS;
}

/* ---- The PC/SC API ---- */

LONG SCardEstablishContext(DWORD dwScope, const void *pvReserved1, const void *pvReserved2, SCARDCONTEXT *phContext)
{
	LONG rv = SCARD_E_NO_MEMORY;
	int i;
	(void)dwScope; (void)pvReserved1; (void)pvReserved2;
	pthread_once(&once, init_wake);
	pthread_mutex_lock(&lock);
	if (!loaded && load() != 0) {
		rv = SCARD_E_NO_SERVICE;
	} else {
		for (i = 0; i < MAX_HANDLES; i++)
			if (!contexts[i].open) {
				contexts[i].open = 1;
				contexts[i].started = now_ms();
				*phContext = i + 1;
				rv = SCARD_S_SUCCESS;
				break;
			}
	}
	pthread_mutex_unlock(&lock);
	return rv;
}

LONG SCardReleaseContext(SCARDCONTEXT hContext)
{
	LONG rv = SCARD_E_INVALID_HANDLE;
	int c, i;
	pthread_mutex_lock(&lock);
	if ((c = context_of(hContext)) >= 0) {
		contexts[c].open = 0;
		contexts[c].cancels++;
		for (i = 0; i < MAX_HANDLES; i++)
			if (cards[i].context == c)
				cards[i].open = 0;
		pthread_cond_broadcast(&wake);
		rv = SCARD_S_SUCCESS;
	}
	pthread_mutex_unlock(&lock);
	return rv;
}

LONG SCardCancel(SCARDCONTEXT hContext)
{
	LONG rv = SCARD_E_INVALID_HANDLE;
	int c;
	pthread_mutex_lock(&lock);
	if ((c = context_of(hContext)) >= 0) {
		contexts[c].cancels++;
		pthread_cond_broadcast(&wake);
		rv = SCARD_S_SUCCESS;
	}
	pthread_mutex_unlock(&lock);
	return rv;
}

LONG SCardListReaders(SCARDCONTEXT hContext, const char *mszGroups, char *mszReaders, DWORD *pcchReaders)
{
	LONG rv = SCARD_S_SUCCESS;
	DWORD need = 1, at = 0;
	int i;
	(void)mszGroups;
	pthread_mutex_lock(&lock);
	for (i = 0; i < reader_count; i++)
		need += strlen(readers[i].name) + 1;
	if (context_of(hContext) < 0)
		rv = SCARD_E_INVALID_HANDLE;
	else if (reader_count == 0)
		rv = SCARD_E_NO_READERS_AVAILABLE;
	else if (mszReaders && *pcchReaders < need)
		rv = SCARD_E_INSUFFICIENT_BUFFER;
	else if (mszReaders) {
		for (i = 0; i < reader_count; i++) {
			strcpy(mszReaders + at, readers[i].name);
			at += strlen(readers[i].name) + 1;
		}
		mszReaders[at] = 0;
	}
	if (rv == SCARD_S_SUCCESS || rv == SCARD_E_INSUFFICIENT_BUFFER)
		*pcchReaders = need;
	pthread_mutex_unlock(&lock);
	return rv;
}

LONG SCardGetStatusChange(SCARDCONTEXT hContext, DWORD dwTimeout, SCARD_READERSTATE *rgReaderStates, DWORD cReaders)
{
	LONG rv;
	int c;
	DWORD i, state, changes;
	unsigned cancels;
	long long deadline, next;
	struct reader *r;
	struct timespec until;
	pthread_mutex_lock(&lock);
	if ((c = context_of(hContext)) < 0) {
		pthread_mutex_unlock(&lock);
		return SCARD_E_INVALID_HANDLE;
	}
	cancels = contexts[c].cancels;
	deadline = dwTimeout == INFINITE ? -1 : now_ms() + dwTimeout;
	for (;;) {
		changes = 0;
		for (i = 0; i < cReaders; i++) {
			SCARD_READERSTATE *s = &rgReaderStates[i];
			if (s->dwCurrentState & SCARD_STATE_IGNORE)
				continue;
			r = find_reader(s->szReader);
			state = !r ? SCARD_STATE_UNKNOWN : present(r, c) ? SCARD_STATE_PRESENT : SCARD_STATE_EMPTY;
			s->cbAtr = state == SCARD_STATE_PRESENT ? r->atr_len : 0;
			memcpy(s->rgbAtr, r ? r->atr : (unsigned char *)"", s->cbAtr);
			s->dwEventState = state;
			if ((s->dwCurrentState & (SCARD_STATE_UNKNOWN | SCARD_STATE_EMPTY | SCARD_STATE_PRESENT)) != state) {
				s->dwEventState |= SCARD_STATE_CHANGED;
				changes++;
			}
		}
		if (changes) {
			rv = SCARD_S_SUCCESS;
			break;
		}
		if (contexts[c].cancels != cancels) {
			rv = SCARD_E_CANCELLED;
			break;
		}
		if (deadline >= 0 && now_ms() >= deadline) {
			rv = SCARD_E_TIMEOUT;
			break;
		}
		next = next_change(c);
		if (deadline >= 0 && (next < 0 || deadline < next))
			next = deadline;
		if (next < 0) {
			pthread_cond_wait(&wake, &lock);
		} else {
			until.tv_sec = next / 1000;
			until.tv_nsec = (next % 1000) * 1000000;
			pthread_cond_timedwait(&wake, &lock, &until);
		}
	}
	pthread_mutex_unlock(&lock);
	return rv;
}

LONG SCardConnect(SCARDCONTEXT hContext, const char *szReader, DWORD dwShareMode, DWORD dwPreferredProtocols, SCARDHANDLE *phCard, DWORD *pdwActiveProtocol)
{
	LONG rv = SCARD_E_NO_MEMORY;
	int c, i;
	DWORD protocol = 0;
	struct reader *r;
	pthread_mutex_lock(&lock);
	if ((c = context_of(hContext)) < 0) {
		rv = SCARD_E_INVALID_HANDLE;
	} else if (!(r = find_reader(szReader))) {
		rv = SCARD_E_UNKNOWN_READER;
	} else if (dwShareMode != SCARD_SHARE_DIRECT && !present(r, c)) {
		rv = SCARD_W_REMOVED_CARD;
	} else if (dwShareMode != SCARD_SHARE_DIRECT && !(dwPreferredProtocols & (SCARD_PROTOCOL_T0 | SCARD_PROTOCOL_T1))) {
		rv = SCARD_E_PROTO_MISMATCH;
	} else {
		if (dwShareMode != SCARD_SHARE_DIRECT)
			protocol = dwPreferredProtocols & SCARD_PROTOCOL_T1 ? SCARD_PROTOCOL_T1 : SCARD_PROTOCOL_T0;
		for (i = 0; i < MAX_HANDLES; i++)
			if (!cards[i].open) {
				cards[i].open = 1;
				cards[i].context = c;
				cards[i].reader = (int)(r - readers);
				cards[i].share = dwShareMode;
				cards[i].protocol = protocol;
				*phCard = i + 1;
				*pdwActiveProtocol = protocol;
				rv = SCARD_S_SUCCESS;
				break;
			}
	}
	pthread_mutex_unlock(&lock);
	return rv;
}

LONG SCardReconnect(SCARDHANDLE hCard, DWORD dwShareMode, DWORD dwPreferredProtocols, DWORD dwInitialization, DWORD *pdwActiveProtocol)
{
	LONG rv;
	struct reader *r;
	(void)dwInitialization;
	pthread_mutex_lock(&lock);
	if ((rv = reach(hCard, &r)) == SCARD_S_SUCCESS) {
		cards[hCard - 1].share = dwShareMode;
		if (dwShareMode != SCARD_SHARE_DIRECT)
			cards[hCard - 1].protocol = dwPreferredProtocols & SCARD_PROTOCOL_T1 ? SCARD_PROTOCOL_T1 : SCARD_PROTOCOL_T0;
		*pdwActiveProtocol = cards[hCard - 1].protocol;
	}
	pthread_mutex_unlock(&lock);
	return rv;
}

LONG SCardDisconnect(SCARDHANDLE hCard, DWORD dwDisposition)
{
	LONG rv = SCARD_E_INVALID_HANDLE;
	int c;
	(void)dwDisposition;
	pthread_mutex_lock(&lock);
	if ((c = card_of(hCard)) >= 0) {
		cards[c].open = 0;
		rv = SCARD_S_SUCCESS;
	}
	pthread_mutex_unlock(&lock);
	return rv;
}

LONG SCardBeginTransaction(SCARDHANDLE hCard)
{
	LONG rv;
	struct reader *r;
	pthread_mutex_lock(&lock);
	rv = reach(hCard, &r);
	pthread_mutex_unlock(&lock);
	return rv;
}

LONG SCardEndTransaction(SCARDHANDLE hCard, DWORD dwDisposition)
{
	(void)dwDisposition;
	return SCardBeginTransaction(hCard);
}

LONG SCardStatus(SCARDHANDLE hCard, char *szReaderName, DWORD *pcchReaderLen, DWORD *pdwState, DWORD *pdwProtocol, unsigned char *pbAtr, DWORD *pcbAtrLen)
{
	LONG rv;
	struct reader *r;
	DWORD need;
	pthread_mutex_lock(&lock);
	if ((rv = reach(hCard, &r)) == SCARD_S_SUCCESS) {
		int in = present(r, cards[hCard - 1].context);
		DWORD atr_len = in ? r->atr_len : 0;
		need = strlen(r->name) + 2;
		if ((szReaderName && *pcchReaderLen < need) || (pbAtr && *pcbAtrLen < atr_len)) {
			rv = SCARD_E_INSUFFICIENT_BUFFER;
		} else {
			if (szReaderName) {
				strcpy(szReaderName, r->name);
				szReaderName[need - 1] = 0;
			}
			if (pbAtr)
				memcpy(pbAtr, r->atr, atr_len);
			*pdwState = in ? SCARD_SPECIFIC : SCARD_ABSENT;
			*pdwProtocol = cards[hCard - 1].protocol;
		}
		*pcchReaderLen = need;
		*pcbAtrLen = atr_len;
	}
	pthread_mutex_unlock(&lock);
	return rv;
}

LONG SCardTransmit(SCARDHANDLE hCard, const SCARD_IO_REQUEST *pioSendPci, const unsigned char *pbSendBuffer, DWORD cbSendLength, SCARD_IO_REQUEST *pioRecvPci, unsigned char *pbRecvBuffer, DWORD *pcbRecvLength)
{
	LONG rv;
	struct reader *r;
	const char *reply;
	char *command = malloc(2 * cbSendLength + 1);
	DWORD n;
	(void)pioSendPci; (void)pioRecvPci;
	bytes_to_hex(pbSendBuffer, cbSendLength, command);
	pthread_mutex_lock(&lock);
	if ((rv = reach(hCard, &r)) == SCARD_S_SUCCESS) {
		if (!(reply = answer(r, 'a', command)))
			reply = r->otherwise ? r->otherwise : "6D00";
		if ((n = strlen(reply) / 2) > *pcbRecvLength)
			rv = SCARD_E_INSUFFICIENT_BUFFER;
		else
			hex_to_bytes(reply, pbRecvBuffer, n);
		*pcbRecvLength = n;
	}
	pthread_mutex_unlock(&lock);
	free(command);
	return rv;
}

LONG SCardControl(SCARDHANDLE hCard, DWORD dwControlCode, const unsigned char *lpInBuffer, DWORD nInBufferSize, unsigned char *lpOutBuffer, DWORD nOutBufferSize, DWORD *lpBytesReturned)
{
	LONG rv;
	struct reader *r;
	const char *reply;
	char *key = malloc(2 * nInBufferSize + 10);
	int n = 0;
	sprintf(key, "%08X:", dwControlCode);
	bytes_to_hex(lpInBuffer, nInBufferSize, key + 9);
	pthread_mutex_lock(&lock);
	if ((rv = reach(hCard, &r)) == SCARD_S_SUCCESS) {
		if (!(reply = answer(r, 'c', key)))
			rv = SCARD_E_UNSUPPORTED_FEATURE;
		else if ((DWORD)(n = strlen(reply) / 2) > nOutBufferSize)
			rv = SCARD_E_INSUFFICIENT_BUFFER;
		else
			hex_to_bytes(reply, lpOutBuffer, n);
		*lpBytesReturned = rv == SCARD_S_SUCCESS ? (DWORD)n : 0;
	}
	pthread_mutex_unlock(&lock);
	free(key);
	return rv;
}

LONG SCardGetAttrib(SCARDHANDLE hCard, DWORD dwAttrId, unsigned char *pbAttr, DWORD *pcbAttrLen)
{
	LONG rv;
	struct reader *r;
	pthread_mutex_lock(&lock);
	if ((rv = reach(hCard, &r)) == SCARD_S_SUCCESS) {
		if (dwAttrId != SCARD_ATTR_ATR_STRING || !present(r, cards[hCard - 1].context))
			rv = SCARD_E_UNSUPPORTED_FEATURE;
		else if (pbAttr && *pcbAttrLen < r->atr_len)
			rv = SCARD_E_INSUFFICIENT_BUFFER;
		else if (pbAttr)
			memcpy(pbAttr, r->atr, r->atr_len);
		if (rv != SCARD_E_UNSUPPORTED_FEATURE)
			*pcbAttrLen = r->atr_len;
	}
	pthread_mutex_unlock(&lock);
	return rv;
}
