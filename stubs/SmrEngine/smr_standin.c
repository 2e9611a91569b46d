/*
 * Stand-in for the native scan engine SMRDll.dll (the engine the wrapper in
 * Diag/Framework/Win/SMR loads). It is not the real engine. It exports
 * SmrCreateObject and hands out reference-counted objects whose function tables follow the
 * wrapper's V* tables (sm_vtbl.cs, Smr.cs VEngine, SmrReputationQuery.cs VReputationQuery).
 *
 * What it does:
 *  - Load points: the files it is handed in SMRSTANDIN_LOADPOINTS (a directory: each file in it;
 *    or a text file: one path a line). Paths under the configuration's ExcludedPaths are skipped.
 *  - Definitions: SMRSTANDIN_DEFS, a text file, one definition a line:
 *      <sha256-hex> <virus-id> [file-name]   a file with that SHA-256 is a risk (content match)
 *      -            <virus-id> <file-name>   a file of that name is a risk (name match)
 *    Risks get disposition PresumedSuspiciousCanRemove and recommended action Remediate; other
 *    files are NotSuspicious. The definitions' date is the file's time, their sequence the
 *    number of definitions.
 *  - Remove: programs whose Action is Remediate or Quarantine are moved into the quarantine
 *    folder (SMRSTANDIN_QUARANTINE, default $TMPDIR/smr-quarantine); SaveUndoInfo writes those
 *    removed and those whose Action is Save (to be removed next) with their quarantine place to
 *    an undo file, DeserializePrograms reads them back and RestorePrograms moves back those whose
 *    Action is not NoChange.
 *  - Reputation: BeginQuery(host[:port]) / SubmitQuery post the queried hashes to the reputation
 *    stand-in (stubs/RepServer) over HTTP: POST /query, one "sha256 md5 path" a line; the answer
 *    is one "sha256 reputation first-seen(unix) prevalence trusted community" a line.
 * Built by build.sh (gcc) into libSmrEngine.so.
 */
#define _GNU_SOURCE
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <errno.h>
#include <dirent.h>
#include <fcntl.h>
#include <poll.h>
#include <unistd.h>
#include <netdb.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <pthread.h>
#include "smr_guids.h"

typedef int32_t HRESULT;
typedef int32_t BOOL;
typedef uint16_t wchar16;

#define S_OK            0
#define E_FAIL          ((HRESULT)0x80004005)
#define E_NOINTERFACE   ((HRESULT)0x80004002)
#define E_ABORT         ((HRESULT)0x80004004)
#define E_INVALIDARG    ((HRESULT)0x80070057)
#define E_NOTFOUND      ((HRESULT)0x80070490)
#define E_TIMEOUT       ((HRESULT)0x800705B4)
#define E_CANNOTCONNECT ((HRESULT)0x80072EFD)

typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

static void guid_str(const GUID *g, char *s)
{
	sprintf(s, "%08x-%04x-%04x-%02x%02x-%02x%02x%02x%02x%02x%02x", g->d1, g->d2, g->d3,
		g->d4[0], g->d4[1], g->d4[2], g->d4[3], g->d4[4], g->d4[5], g->d4[6], g->d4[7]);
}

/* ---------------------------------------------------------------- strings */

static wchar16 *u16_from_utf8(const char *s, int *len_out)
{
	size_t n = strlen(s);
	wchar16 *w = calloc(n + 1, sizeof(wchar16));
	int k = 0;
	const unsigned char *p = (const unsigned char *)s;
	while (*p) {
		uint32_t c = *p++;
		if (c >= 0xF0 && p[0] && p[1] && p[2]) { c = ((c & 7) << 18) | ((p[0] & 63) << 12) | ((p[1] & 63) << 6) | (p[2] & 63); p += 3; }
		else if (c >= 0xE0 && p[0] && p[1]) { c = ((c & 15) << 12) | ((p[0] & 63) << 6) | (p[1] & 63); p += 2; }
		else if (c >= 0xC0 && p[0]) { c = ((c & 31) << 6) | (p[0] & 63); p += 1; }
		if (c >= 0x10000) { c -= 0x10000; w[k++] = 0xD800 | (c >> 10); w[k++] = 0xDC00 | (c & 0x3FF); }
		else w[k++] = (wchar16)c;
	}
	w[k] = 0;
	if (len_out) *len_out = k;
	return w;
}

static char *utf8_from_u16(const wchar16 *w)
{
	if (!w) return NULL;
	size_t n = 0;
	while (w[n]) n++;
	char *s = malloc(n * 4 + 1), *o = s;
	for (size_t i = 0; i < n; i++) {
		uint32_t c = w[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) { c = 0x10000 + ((c - 0xD800) << 10) + (w[i + 1] - 0xDC00); i++; }
		if (c < 0x80) *o++ = (char)c;
		else if (c < 0x800) { *o++ = 0xC0 | (c >> 6); *o++ = 0x80 | (c & 63); }
		else if (c < 0x10000) { *o++ = 0xE0 | (c >> 12); *o++ = 0x80 | ((c >> 6) & 63); *o++ = 0x80 | (c & 63); }
		else { *o++ = 0xF0 | (c >> 18); *o++ = 0x80 | ((c >> 12) & 63); *o++ = 0x80 | ((c >> 6) & 63); *o++ = 0x80 | (c & 63); }
	}
	*o = 0;
	return s;
}

/* ---------------------------------------------------------------- hashes */

typedef struct { uint32_t h[8]; uint64_t len; uint8_t buf[64]; size_t n; } sha256_ctx;
static const uint32_t K256[64] = {
	0x428a2f98,0x71374491,0xb5c0fbcf,0xe9b5dba5,0x3956c25b,0x59f111f1,0x923f82a4,0xab1c5ed5,
	0xd807aa98,0x12835b01,0x243185be,0x550c7dc3,0x72be5d74,0x80deb1fe,0x9bdc06a7,0xc19bf174,
	0xe49b69c1,0xefbe4786,0x0fc19dc6,0x240ca1cc,0x2de92c6f,0x4a7484aa,0x5cb0a9dc,0x76f988da,
	0x983e5152,0xa831c66d,0xb00327c8,0xbf597fc7,0xc6e00bf3,0xd5a79147,0x06ca6351,0x14292967,
	0x27b70a85,0x2e1b2138,0x4d2c6dfc,0x53380d13,0x650a7354,0x766a0abb,0x81c2c92e,0x92722c85,
	0xa2bfe8a1,0xa81a664b,0xc24b8b70,0xc76c51a3,0xd192e819,0xd6990624,0xf40e3585,0x106aa070,
	0x19a4c116,0x1e376c08,0x2748774c,0x34b0bcb5,0x391c0cb3,0x4ed8aa4a,0x5b9cca4f,0x682e6ff3,
	0x748f82ee,0x78a5636f,0x84c87814,0x8cc70208,0x90befffa,0xa4506ceb,0xbef9a3f7,0xc67178f2 };
#define ROR(x, n) (((x) >> (n)) | ((x) << (32 - (n))))

static void sha256_block(sha256_ctx *c, const uint8_t *p)
{
	uint32_t w[64], a, b, d, e, f, g, h, cc, t1, t2;
	for (int i = 0; i < 16; i++) w[i] = (uint32_t)p[i*4] << 24 | (uint32_t)p[i*4+1] << 16 | (uint32_t)p[i*4+2] << 8 | p[i*4+3];
	for (int i = 16; i < 64; i++) {
		uint32_t s0 = ROR(w[i-15], 7) ^ ROR(w[i-15], 18) ^ (w[i-15] >> 3);
		uint32_t s1 = ROR(w[i-2], 17) ^ ROR(w[i-2], 19) ^ (w[i-2] >> 10);
		w[i] = w[i-16] + s0 + w[i-7] + s1;
	}
	a = c->h[0]; b = c->h[1]; cc = c->h[2]; d = c->h[3]; e = c->h[4]; f = c->h[5]; g = c->h[6]; h = c->h[7];
	for (int i = 0; i < 64; i++) {
		t1 = h + (ROR(e, 6) ^ ROR(e, 11) ^ ROR(e, 25)) + ((e & f) ^ (~e & g)) + K256[i] + w[i];
		t2 = (ROR(a, 2) ^ ROR(a, 13) ^ ROR(a, 22)) + ((a & b) ^ (a & cc) ^ (b & cc));
		h = g; g = f; f = e; e = d + t1; d = cc; cc = b; b = a; a = t1 + t2;
	}
	c->h[0] += a; c->h[1] += b; c->h[2] += cc; c->h[3] += d; c->h[4] += e; c->h[5] += f; c->h[6] += g; c->h[7] += h;
}

static void sha256_init(sha256_ctx *c)
{
	static const uint32_t iv[8] = { 0x6a09e667,0xbb67ae85,0x3c6ef372,0xa54ff53a,0x510e527f,0x9b05688c,0x1f83d9ab,0x5be0cd19 };
	memcpy(c->h, iv, sizeof iv); c->len = 0; c->n = 0;
}

static void sha256_update(sha256_ctx *c, const uint8_t *p, size_t n)
{
	c->len += n;
	while (n--) { c->buf[c->n++] = *p++; if (c->n == 64) { sha256_block(c, c->buf); c->n = 0; } }
}

static void sha256_final(sha256_ctx *c, uint8_t out[32])
{
	uint64_t bits = c->len * 8;
	uint8_t pad = 0x80, z = 0;
	sha256_update(c, &pad, 1);
	while (c->n != 56) sha256_update(c, &z, 1);
	for (int i = 7; i >= 0; i--) { uint8_t b = (uint8_t)(bits >> (i * 8)); sha256_update(c, &b, 1); }
	for (int i = 0; i < 8; i++) { out[i*4] = c->h[i] >> 24; out[i*4+1] = c->h[i] >> 16; out[i*4+2] = c->h[i] >> 8; out[i*4+3] = c->h[i]; }
}

typedef struct { uint32_t h[4]; uint64_t len; uint8_t buf[64]; size_t n; } md5_ctx;
static const uint32_t KMD5[64] = {
	0xd76aa478,0xe8c7b756,0x242070db,0xc1bdceee,0xf57c0faf,0x4787c62a,0xa8304613,0xfd469501,
	0x698098d8,0x8b44f7af,0xffff5bb1,0x895cd7be,0x6b901122,0xfd987193,0xa679438e,0x49b40821,
	0xf61e2562,0xc040b340,0x265e5a51,0xe9b6c7aa,0xd62f105d,0x02441453,0xd8a1e681,0xe7d3fbc8,
	0x21e1cde6,0xc33707d6,0xf4d50d87,0x455a14ed,0xa9e3e905,0xfcefa3f8,0x676f02d9,0x8d2a4c8a,
	0xfffa3942,0x8771f681,0x6d9d6122,0xfde5380c,0xa4beea44,0x4bdecfa9,0xf6bb4b60,0xbebfbc70,
	0x289b7ec6,0xeaa127fa,0xd4ef3085,0x04881d05,0xd9d4d039,0xe6db99e5,0x1fa27cf8,0xc4ac5665,
	0xf4292244,0x432aff97,0xab9423a7,0xfc93a039,0x655b59c3,0x8f0ccc92,0xffeff47d,0x85845dd1,
	0x6fa87e4f,0xfe2ce6e0,0xa3014314,0x4e0811a1,0xf7537e82,0xbd3af235,0x2ad7d2bb,0xeb86d391 };
static const int RMD5[64] = { 7,12,17,22,7,12,17,22,7,12,17,22,7,12,17,22, 5,9,14,20,5,9,14,20,5,9,14,20,5,9,14,20,
	4,11,16,23,4,11,16,23,4,11,16,23,4,11,16,23, 6,10,15,21,6,10,15,21,6,10,15,21,6,10,15,21 };

static void md5_block(md5_ctx *c, const uint8_t *p)
{
	uint32_t m[16], a = c->h[0], b = c->h[1], cc = c->h[2], d = c->h[3];
	for (int i = 0; i < 16; i++) m[i] = p[i*4] | (uint32_t)p[i*4+1] << 8 | (uint32_t)p[i*4+2] << 16 | (uint32_t)p[i*4+3] << 24;
	for (int i = 0; i < 64; i++) {
		uint32_t f; int g;
		if (i < 16) { f = (b & cc) | (~b & d); g = i; }
		else if (i < 32) { f = (d & b) | (~d & cc); g = (5 * i + 1) % 16; }
		else if (i < 48) { f = b ^ cc ^ d; g = (3 * i + 5) % 16; }
		else { f = cc ^ (b | ~d); g = (7 * i) % 16; }
		f = f + a + KMD5[i] + m[g];
		a = d; d = cc; cc = b;
		b = b + ((f << RMD5[i]) | (f >> (32 - RMD5[i])));
	}
	c->h[0] += a; c->h[1] += b; c->h[2] += cc; c->h[3] += d;
}

static void md5_init(md5_ctx *c) { c->h[0] = 0x67452301; c->h[1] = 0xefcdab89; c->h[2] = 0x98badcfe; c->h[3] = 0x10325476; c->len = 0; c->n = 0; }

static void md5_update(md5_ctx *c, const uint8_t *p, size_t n)
{
	c->len += n;
	while (n--) { c->buf[c->n++] = *p++; if (c->n == 64) { md5_block(c, c->buf); c->n = 0; } }
}

static void md5_final(md5_ctx *c, uint8_t out[16])
{
	uint64_t bits = c->len * 8;
	uint8_t pad = 0x80, z = 0;
	md5_update(c, &pad, 1);
	while (c->n != 56) md5_update(c, &z, 1);
	for (int i = 0; i < 8; i++) { uint8_t b = (uint8_t)(bits >> (i * 8)); md5_update(c, &b, 1); }
	for (int i = 0; i < 4; i++) { out[i*4] = c->h[i]; out[i*4+1] = c->h[i] >> 8; out[i*4+2] = c->h[i] >> 16; out[i*4+3] = c->h[i] >> 24; }
}

/* alg 0 = MD5 (16 bytes), 1 = SHA-256 (32 bytes). */
static int hash_file(const char *path, int alg, uint8_t *out)
{
	FILE *f = fopen(path, "rb");
	if (!f) return -1;
	uint8_t buf[65536];
	size_t n;
	sha256_ctx s; md5_ctx m;
	if (alg == 0) md5_init(&m); else sha256_init(&s);
	while ((n = fread(buf, 1, sizeof buf, f)) > 0) {
		if (alg == 0) md5_update(&m, buf, n); else sha256_update(&s, buf, n);
	}
	fclose(f);
	if (alg == 0) md5_final(&m, out); else sha256_final(&s, out);
	return 0;
}

static void to_hex(const uint8_t *b, int n, char *s)
{
	for (int i = 0; i < n; i++) sprintf(s + i * 2, "%02x", b[i]);
	s[n * 2] = 0;
}

/* ---------------------------------------------------------------- objects */

struct obj;
typedef struct iface { void **vtbl; struct obj *owner; } iface;

enum { K_COLL, K_STR, K_PROG, K_SIDE, K_ENGINE, K_REPQ, K_PROXY, K_USER };

typedef struct obj {
	iface main;
	iface ft;			/* file target interface of a program */
	volatile int refs;
	int kind;
	void (*destroy)(struct obj *);
} obj;


static void *coll_vtbl[17], *str_vtbl[6], *prog_vtbl[12], *ft_vtbl[7], *side_vtbl[6], *engine_vtbl[15],
	*repq_vtbl[8], *proxy_vtbl[6], *user_vtbl[7];

static int is_ours(void *p)
{
	if (!p) return 0;
	void **v = *(void ***)p;
	return v == coll_vtbl || v == str_vtbl || v == prog_vtbl || v == ft_vtbl || v == side_vtbl ||
		v == engine_vtbl || v == repq_vtbl || v == proxy_vtbl || v == user_vtbl;
}

static uint32_t obj_addref(iface *self) { return (uint32_t)__sync_add_and_fetch(&self->owner->refs, 1); }

static uint32_t obj_release(iface *self)
{
	obj *o = self->owner;
	int r = __sync_sub_and_fetch(&o->refs, 1);
	if (r == 0) { if (o->destroy) o->destroy(o); free(o); }
	return (uint32_t)r;
}

static int iid_is(const GUID *iid, const char *s) { char b[40]; guid_str(iid, b); return strcmp(b, s) == 0; }

static HRESULT obj_qi(iface *self, const GUID *iid, void **out)
{
	obj *o = self->owner;
	iface *r = NULL;
	switch (o->kind) {
	case K_COLL: if (iid_is(iid, IID_Collection)) r = &o->main; break;
	case K_STR: if (iid_is(iid, IID_String)) r = &o->main; break;
	case K_PROG:
		if (iid_is(iid, IID_Program) || iid_is(iid, IID_Program2)) r = &o->main;
		else if ((iid_is(iid, IID_FileTarget) || iid_is(iid, IID_FileTarget2)) && o->ft.vtbl) r = &o->ft;
		break;
	case K_SIDE: if (iid_is(iid, IID_SideEffect)) r = &o->main; break;
	case K_ENGINE: if (iid_is(iid, IID_Engine)) r = &o->main; break;
	case K_REPQ: if (iid_is(iid, IID_ReputationQuery)) r = &o->main; break;
	case K_PROXY: if (iid_is(iid, IID_ProxyConfiguration)) r = &o->main; break;
	case K_USER: if (iid_is(iid, IID_User)) r = &o->main; break;
	}
	*out = r;
	if (!r) return E_NOINTERFACE;
	obj_addref(r);
	return S_OK;
}

static void *obj_new(size_t size, int kind, void **vtbl, void (*destroy)(obj *))
{
	obj *o = calloc(1, size);
	o->main.vtbl = vtbl; o->main.owner = o;
	o->refs = 1; o->kind = kind; o->destroy = destroy;
	return o;
}

/* ---------------------------------------------------------------- string */

typedef struct { obj base; wchar16 *s; int len; } str_obj;

static void str_destroy(obj *o) { free(((str_obj *)o)->s); }

static void str_set(iface *self, const wchar16 *s)
{
	str_obj *o = (str_obj *)self->owner;
	free(o->s); o->s = NULL; o->len = 0;
	if (s) { int n = 0; while (s[n]) n++; o->s = malloc((n + 1) * sizeof(wchar16)); memcpy(o->s, s, (n + 1) * sizeof(wchar16)); o->len = n; }
}
static int str_len(iface *self) { return ((str_obj *)self->owner)->len; }
static const wchar16 *str_get(iface *self) { return ((str_obj *)self->owner)->s; }

static iface *make_string(const char *utf8)
{
	str_obj *o = obj_new(sizeof(str_obj), K_STR, str_vtbl, str_destroy);
	if (utf8) o->s = u16_from_utf8(utf8, &o->len);
	return &o->base.main;
}

static char *string_utf8(void *p)	/* the text of one of our string objects */
{
	if (!is_ours(p) || ((iface *)p)->owner->kind != K_STR) return NULL;
	return utf8_from_u16(((str_obj *)((iface *)p)->owner)->s);
}

/* ---------------------------------------------------------------- collection */

enum { T_NONE, T_BOOL, T_INT, T_LONG, T_IFACE };
typedef struct { int key, type, raw; int64_t v; void *p; } item;
typedef struct { obj base; item *items; int n, cap; } coll_obj;

static void item_clear(item *it) { if (it->type == T_IFACE && !it->raw && it->p) obj_release(it->p); it->type = T_NONE; it->p = NULL; }

static void coll_destroy(obj *o)
{
	coll_obj *c = (coll_obj *)o;
	for (int i = 0; i < c->n; i++) item_clear(&c->items[i]);
	free(c->items);
}

static coll_obj *coll_of(iface *self) { return (coll_obj *)self->owner; }

static item *coll_find(coll_obj *c, int key) { for (int i = 0; i < c->n; i++) if (c->items[i].key == key) return &c->items[i]; return NULL; }

static item *coll_slot(coll_obj *c, int key)
{
	item *it = coll_find(c, key);
	if (it) { item_clear(it); return it; }
	if (c->n == c->cap) { c->cap = c->cap ? c->cap * 2 : 8; c->items = realloc(c->items, c->cap * sizeof(item)); }
	it = &c->items[c->n++];
	memset(it, 0, sizeof *it);
	it->key = key;
	return it;
}

static int coll_count(iface *self) { return coll_of(self)->n; }
static BOOL coll_key_at(iface *self, int index, int *key)
{
	coll_obj *c = coll_of(self);
	if (index < 0 || index >= c->n) return 0;
	*key = c->items[index].key; return 1;
}
static BOOL coll_exists(iface *self, int key) { return coll_find(coll_of(self), key) != NULL; }
static BOOL coll_type(iface *self, int key, int *type) { item *it = coll_find(coll_of(self), key); if (!it) return 0; *type = it->type; return 1; }
static BOOL coll_remove(iface *self, int key)
{
	coll_obj *c = coll_of(self);
	item *it = coll_find(c, key);
	if (!it) return 0;
	item_clear(it);
	int i = (int)(it - c->items);
	memmove(&c->items[i], &c->items[i + 1], (c->n - i - 1) * sizeof(item));
	c->n--;
	return 1;
}
static void coll_remove_all(iface *self) { coll_obj *c = coll_of(self); for (int i = 0; i < c->n; i++) item_clear(&c->items[i]); c->n = 0; }
static BOOL coll_set_bool(iface *self, int key, BOOL v) { item *it = coll_slot(coll_of(self), key); it->type = T_BOOL; it->v = v ? 1 : 0; return 1; }
static BOOL coll_set_int(iface *self, int key, int v) { item *it = coll_slot(coll_of(self), key); it->type = T_INT; it->v = v; return 1; }
static BOOL coll_set_long(iface *self, int key, int64_t v) { item *it = coll_slot(coll_of(self), key); it->type = T_LONG; it->v = v; return 1; }
static BOOL coll_set_iface(iface *self, int key, void *p)
{
	item *it = coll_slot(coll_of(self), key);
	it->type = T_IFACE; it->p = p;
	/* Our objects get a reference of the collection's own; anything else (the progress
	   callback of the configuration) is kept as the plain pointer it is. */
	if (is_ours(p)) obj_addref(p); else it->raw = 1;
	return 1;
}
static BOOL coll_get_bool(iface *self, int key, BOOL *v) { item *it = coll_find(coll_of(self), key); if (!it || it->type != T_BOOL) return 0; *v = (BOOL)it->v; return 1; }
static BOOL coll_get_int(iface *self, int key, int *v) { item *it = coll_find(coll_of(self), key); if (!it || it->type != T_INT) return 0; *v = (int)it->v; return 1; }
static BOOL coll_get_long(iface *self, int key, int64_t *v) { item *it = coll_find(coll_of(self), key); if (!it || it->type != T_LONG) return 0; *v = it->v; return 1; }
static BOOL coll_get_iface(iface *self, int key, void **v)
{
	item *it = coll_find(coll_of(self), key);
	if (!it || it->type != T_IFACE) return 0;
	if (!it->raw && it->p) obj_addref(it->p);
	*v = it->p; return 1;
}

static iface *make_coll(void) { coll_obj *c = obj_new(sizeof(coll_obj), K_COLL, coll_vtbl, coll_destroy); return &c->base.main; }

static void coll_add(iface *c, void *p) { coll_set_iface(c, coll_of(c)->n, p); }	/* keys 0..n-1 */

static char *coll_string(coll_obj *c, int key)
{
	item *it = coll_find(c, key);
	return it && it->type == T_IFACE ? string_utf8(it->p) : NULL;
}

/* ---------------------------------------------------------------- side effect */

typedef struct { obj base; int type; char *target; } side_obj;
static void side_destroy(obj *o) { free(((side_obj *)o)->target); }
static int side_type(iface *self) { return ((side_obj *)self->owner)->type; }
static void *side_target(iface *self) { return make_string(((side_obj *)self->owner)->target); }
static BOOL side_present(iface *self) { struct stat st; return stat(((side_obj *)self->owner)->target, &st) == 0; }

/* ---------------------------------------------------------------- program */

typedef struct {
	obj base;
	int type, disposition, reason, recommended, action, vid;
	char *path, *quarantine;
} prog_obj;

static void prog_destroy(obj *o) { prog_obj *p = (prog_obj *)o; free(p->path); free(p->quarantine); }
static prog_obj *prog_of(iface *self) { return (prog_obj *)self->owner; }

static int prog_type(iface *self) { return prog_of(self)->type; }
static int prog_disposition(iface *self) { return prog_of(self)->disposition; }
static int prog_reason(iface *self) { return prog_of(self)->reason; }
static int prog_recommended(iface *self) { return prog_of(self)->recommended; }
static int prog_action(iface *self) { return prog_of(self)->action; }
static void prog_set_action(iface *self, int a) { prog_of(self)->action = a; }
static void *prog_target(iface *self) { return make_string(prog_of(self)->path); }
static void *prog_side_effects(iface *self)
{
	prog_obj *p = prog_of(self);
	iface *c = make_coll();
	side_obj *s = obj_new(sizeof(side_obj), K_SIDE, side_vtbl, side_destroy);
	s->type = 0;		/* File */
	s->target = strdup(p->path);
	coll_add(c, &s->base.main);
	obj_release(&s->base.main);
	return c;
}
static void *prog_vids(iface *self)
{
	iface *c = make_coll();
	if (prog_of(self)->vid) coll_set_int(c, 0, prog_of(self)->vid);
	return c;
}

static HRESULT ft_hash(iface *self, int alg, uint8_t *out, int size)
{
	prog_obj *p = prog_of(self);
	if (size < (alg == 0 ? 16 : 32)) return E_INVALIDARG;
	if (hash_file(p->path, alg, out) == 0) return S_OK;
	if (p->quarantine && hash_file(p->quarantine, alg, out) == 0) return S_OK;
	return E_FAIL;
}
static void *ft_handle(iface *self) { (void)self; return NULL; }	/* no Windows file handles here */
static void *ft_reputation(iface *self) { (void)self; return NULL; }	/* none: the stand-in asks no reputation service while scanning */
static void *ft_path(iface *self) { return make_string(prog_of(self)->path); }

static prog_obj *make_program(const char *path)
{
	prog_obj *p = obj_new(sizeof(prog_obj), K_PROG, prog_vtbl, prog_destroy);
	p->base.ft.vtbl = ft_vtbl; p->base.ft.owner = &p->base;
	p->path = strdup(path);
	p->type = 3;		/* LpProcess */
	p->reason = 3;		/* NotSuspicious */
	return p;
}

static prog_obj *program_of(void *p)	/* a program passed in a collection */
{
	if (!is_ours(p)) return NULL;
	obj *o = ((iface *)p)->owner;
	return o->kind == K_PROG ? (prog_obj *)o : NULL;
}

/* ---------------------------------------------------------------- engine */

typedef void (*progress_fn)(void *cookie, int code, const wchar16 *text, const wchar16 *param, int result);

typedef struct {
	obj base;
	iface *config;
	progress_fn progress;
	volatile int abort;
	int reboot;
} engine_obj;

enum { ST_Ok, ST_GatheringLoadPoints, ST_ExaminingLoadPoint, ST_LoadPointError, ST_EvaluatingFile, ST_EvaluatingInfectedFile,
	ST_ProcessingData, ST_RemovingItem = 15, ST_FinishedRemovingItem, ST_CantRemoveItem, ST_RestoringItem, ST_FinishedRestoringItem,
	ST_CantRestoreItem, ST_Aborting = 23 };

static void engine_destroy(obj *o) { engine_obj *e = (engine_obj *)o; if (e->config) obj_release(e->config); }
static engine_obj *engine_of(iface *self) { return (engine_obj *)self->owner; }

static void report(engine_obj *e, int code, const char *text, const char *param, int result)
{
	if (!e->progress) return;
	wchar16 *t = text ? u16_from_utf8(text, NULL) : NULL, *p = param ? u16_from_utf8(param, NULL) : NULL;
	e->progress(NULL, code, t, p, result);
	free(t); free(p);
}

static HRESULT engine_initialize(iface *self, void *config)
{
	engine_obj *e = engine_of(self);
	if (!is_ours(config)) return E_INVALIDARG;
	obj_addref(config);
	if (e->config) obj_release(e->config);
	e->config = config;
	coll_obj *c = (coll_obj *)((iface *)config)->owner;
	item *cb = coll_find(c, 4);			/* ProgressCallbacks */
	e->progress = cb && cb->type == T_IFACE && cb->raw ? (progress_fn)cb->p : NULL;
	item *rk = coll_find(c, 19);			/* RootkitDetectionMode: a full rootkit scan runs at the next boot */
	e->reboot = rk && rk->type == T_INT && rk->v == 0;
	return S_OK;
}

static int excluded(engine_obj *e, const char *path)
{
	item *ex = e->config ? coll_find((coll_obj *)e->config->owner, 5) : NULL;	/* ExcludedPaths */
	if (!ex || ex->type != T_IFACE || ex->raw) return 0;
	coll_obj *list = (coll_obj *)((iface *)ex->p)->owner;
	for (int i = 0; i < list->n; i++) {
		char *x = string_utf8(list->items[i].p);
		int hit = x && *x && strncmp(path, x, strlen(x)) == 0;
		free(x);
		if (hit) return 1;
	}
	return 0;
}

/* The definitions: fills disposition, reason and virus id of a program; returns the count. */
static int apply_definitions(prog_obj *p, const char *sha)
{
	const char *defs = getenv("SMRSTANDIN_DEFS");
	FILE *f = defs ? fopen(defs, "r") : NULL;
	if (!f) return 0;
	char line[1024], hash[130], name[512];
	int vid, count = 0;
	const char *base = p ? strrchr(p->path, '/') : NULL;
	base = base ? base + 1 : (p ? p->path : NULL);
	while (fgets(line, sizeof line, f)) {
		name[0] = 0;
		if (sscanf(line, "%129s %d %511[^\r\n]", hash, &vid, name) < 2 || hash[0] == '#') continue;
		count++;
		if (!p || p->disposition) continue;
		if (sha && strcasecmp(hash, sha) == 0) p->reason = 6;					/* ContentModified */
		else if (strcmp(hash, "-") == 0 && name[0] && strcmp(name, base) == 0) p->reason = 4;	/* KnownBadByTargetName */
		else continue;
		p->disposition = 3;		/* PresumedSuspiciousCanRemove */
		p->recommended = 1;		/* Remediate */
		p->vid = vid;
	}
	fclose(f);
	return count;
}

static int cmp_str(const void *a, const void *b) { return strcmp(*(char *const *)a, *(char *const *)b); }

/* The load points handed to the stand-in, sorted. */
static char **handed_files(int *n)
{
	const char *src = getenv("SMRSTANDIN_LOADPOINTS");
	char **list = NULL;
	int cap = 0;
	struct stat st;
	*n = 0;
	if (!src || stat(src, &st) != 0) return NULL;
	if (S_ISDIR(st.st_mode)) {
		DIR *d = opendir(src);
		struct dirent *de;
		while (d && (de = readdir(d))) {
			if (de->d_name[0] == '.') continue;
			char *path;
			if (asprintf(&path, "%s/%s", src, de->d_name) < 0) continue;
			if (stat(path, &st) != 0 || !S_ISREG(st.st_mode)) { free(path); continue; }
			if (*n == cap) { cap = cap ? cap * 2 : 16; list = realloc(list, cap * sizeof(char *)); }
			list[(*n)++] = path;
		}
		if (d) closedir(d);
	} else {
		FILE *f = fopen(src, "r");
		char line[4096];
		while (f && fgets(line, sizeof line, f)) {
			line[strcspn(line, "\r\n")] = 0;
			if (!line[0]) continue;
			if (*n == cap) { cap = cap ? cap * 2 : 16; list = realloc(list, cap * sizeof(char *)); }
			list[(*n)++] = strdup(line);
		}
		if (f) fclose(f);
	}
	if (*n) qsort(list, *n, sizeof(char *), cmp_str);
	return list;
}

static HRESULT engine_scan(iface *self, void **result)
{
	engine_obj *e = engine_of(self);
	*result = NULL;
	if (!e->config) return E_FAIL;
	e->abort = 0;
	report(e, ST_GatheringLoadPoints, "Gathering load points", NULL, 0);
	int n;
	char **files = handed_files(&n);
	iface *c = make_coll();
	HRESULT hr = S_OK;
	for (int i = 0; i < n; i++) {
		if (e->abort) { report(e, ST_Aborting, "Aborting", NULL, 0); hr = E_ABORT; break; }
		if (excluded(e, files[i])) continue;
		report(e, ST_ExaminingLoadPoint, "Examining load point", files[i], 0);
		uint8_t h[32];
		char sha[65];
		if (hash_file(files[i], 1, h) != 0) { report(e, ST_LoadPointError, "Load point error", files[i], errno); continue; }
		to_hex(h, 32, sha);
		report(e, ST_EvaluatingFile, "Evaluating file", files[i], 0);
		prog_obj *p = make_program(files[i]);
		apply_definitions(p, sha);
		if (p->disposition) report(e, ST_EvaluatingInfectedFile, "Evaluating infected file", files[i], 0);
		coll_add(c, &p->base.main);
		obj_release(&p->base.main);
	}
	for (int i = 0; i < n; i++) free(files[i]);
	free(files);
	if (hr != S_OK) { obj_release(c); return hr; }
	report(e, ST_ProcessingData, "Processing data", NULL, 0);
	*result = c;
	return S_OK;
}

static int mkdirs(const char *dir)
{
	char *d = strdup(dir);
	for (char *s = d + 1; *s; s++) if (*s == '/') { *s = 0; mkdir(d, 0700); *s = '/'; }
	int r = mkdir(d, 0700);
	free(d);
	return r == 0 || errno == EEXIST ? 0 : -1;
}

static int move_file(const char *from, const char *to)
{
	if (rename(from, to) == 0) return 0;
	if (errno != EXDEV) return -1;
	FILE *in = fopen(from, "rb"), *out = in ? fopen(to, "wb") : NULL;
	char buf[65536];
	size_t n;
	int ok = in && out;
	while (ok && (n = fread(buf, 1, sizeof buf, in)) > 0) ok = fwrite(buf, 1, n, out) == n;
	if (in) fclose(in);
	if (out && fclose(out) != 0) ok = 0;
	if (!ok) { unlink(to); return -1; }
	return unlink(from);
}

static char *quarantine_dir(void)
{
	const char *q = getenv("SMRSTANDIN_QUARANTINE");
	char *qdir;
	if (q) return strdup(q);
	return asprintf(&qdir, "%s/smr-quarantine", getenv("TMPDIR") ? getenv("TMPDIR") : "/tmp") < 0 ? NULL : qdir;
}

/* Where Remove moves program i of the list it is handed; SaveUndoInfo records the same place. */
static char *quarantine_path(const char *qdir, int i, const char *path)
{
	const char *base = strrchr(path, '/');
	char *dest;
	return asprintf(&dest, "%s/%ld_%d_%s", qdir, (long)getpid(), i, base ? base + 1 : path) < 0 ? NULL : dest;
}

static HRESULT engine_remove(iface *self, void *programs)
{
	engine_obj *e = engine_of(self);
	if (!is_ours(programs)) return E_INVALIDARG;
	coll_obj *c = (coll_obj *)((iface *)programs)->owner;
	char *qdir = quarantine_dir();
	if (!qdir) return E_FAIL;
	for (int i = 0; i < c->n; i++) {
		prog_obj *p = c->items[i].type == T_IFACE ? program_of(c->items[i].p) : NULL;
		if (!p || (p->action != 1 && p->action != 2)) continue;	/* Remediate, Quarantine */
		report(e, ST_RemovingItem, "Removing item", p->path, 0);
		char *dest;
		if (mkdirs(qdir) != 0 || !(dest = quarantine_path(qdir, i, p->path))) {
			report(e, ST_CantRemoveItem, "Item can't be removed", p->path, errno);
			continue;
		}
		if (move_file(p->path, dest) == 0) {
			free(p->quarantine);
			p->quarantine = dest;
			report(e, ST_FinishedRemovingItem, "Finished removing item", p->path, 0);
		} else {
			report(e, ST_CantRemoveItem, "Item can't be removed", p->path, errno);
			free(dest);
		}
	}
	free(qdir);
	return S_OK;
}

static HRESULT engine_restore(iface *self, void *programs)
{
	engine_obj *e = engine_of(self);
	if (!is_ours(programs)) return E_INVALIDARG;
	coll_obj *c = (coll_obj *)((iface *)programs)->owner;
	for (int i = 0; i < c->n; i++) {
		prog_obj *p = c->items[i].type == T_IFACE ? program_of(c->items[i].p) : NULL;
		if (!p || p->action == 0 || !p->quarantine) continue;	/* NoChange */
		report(e, ST_RestoringItem, "Restoring item", p->path, 0);
		char *dir = strdup(p->path), *slash = strrchr(dir, '/');
		if (slash && slash != dir) { *slash = 0; mkdirs(dir); }
		free(dir);
		if (move_file(p->quarantine, p->path) == 0) {
			free(p->quarantine);
			p->quarantine = NULL;
			report(e, ST_FinishedRestoringItem, "Finished restoring item", p->path, 0);
		} else
			report(e, ST_CantRestoreItem, "Item can't be restored", p->path, errno);
	}
	return S_OK;
}

/* Undo file: a header line, then one program a line, fields tab-separated: those already removed,
   and those whose Action is Save (saved before Remove is handed the same list) with the place
   Remove will move them to. */
static HRESULT engine_save_undo(iface *self, void *programs, const wchar16 *file)
{
	(void)self;
	if (!is_ours(programs) || !file) return E_INVALIDARG;
	char *name = utf8_from_u16(file), *qdir = quarantine_dir();
	FILE *f = qdir ? fopen(name, "w") : NULL;
	free(name);
	if (!f) { free(qdir); return E_FAIL; }
	fprintf(f, "SMRUNDO 1\n");
	coll_obj *c = (coll_obj *)((iface *)programs)->owner;
	for (int i = 0; i < c->n; i++) {
		prog_obj *p = c->items[i].type == T_IFACE ? program_of(c->items[i].p) : NULL;
		if (!p || (!p->quarantine && p->action != 3)) continue;	/* Save */
		char *place = p->quarantine ? strdup(p->quarantine) : quarantine_path(qdir, i, p->path);
		fprintf(f, "%d\t%d\t%d\t%d\t%d\t%s\t%s\n", p->type, p->disposition, p->reason, p->recommended, p->vid, p->path, place ? place : "");
		free(place);
	}
	free(qdir);
	return fclose(f) == 0 ? S_OK : E_FAIL;
}

static HRESULT engine_deserialize(iface *self, const wchar16 *file, void **result)
{
	(void)self;
	*result = NULL;
	char *name = utf8_from_u16(file);
	FILE *f = name ? fopen(name, "r") : NULL;
	free(name);
	if (!f) return E_FAIL;
	char line[8192];
	if (!fgets(line, sizeof line, f) || strncmp(line, "SMRUNDO ", 8) != 0) { fclose(f); return E_FAIL; }
	iface *c = make_coll();
	while (fgets(line, sizeof line, f)) {
		line[strcspn(line, "\r\n")] = 0;
		char *fields[7], *s = line;
		int k = 0;
		for (; k < 7 && s; k++) { fields[k] = s; s = strchr(s, '\t'); if (s) *s++ = 0; }
		if (k < 7) continue;
		prog_obj *p = make_program(fields[5]);
		p->type = atoi(fields[0]); p->disposition = atoi(fields[1]); p->reason = atoi(fields[2]);
		p->recommended = atoi(fields[3]); p->vid = atoi(fields[4]);
		p->quarantine = strdup(fields[6]);
		coll_add(c, &p->base.main);
		obj_release(&p->base.main);
	}
	fclose(f);
	*result = c;
	return S_OK;
}

static HRESULT engine_check_updates(iface *self) { (void)self; return S_OK; }	/* the definitions are read at each scan */

static HRESULT engine_definitions(iface *self, const wchar16 *name, void **result)
{
	(void)self; (void)name;
	iface *c = make_coll();
	const char *defs = getenv("SMRSTANDIN_DEFS");
	struct stat st;
	if (defs && stat(defs, &st) == 0) {
		coll_set_long(c, 0, ((int64_t)st.st_mtime + 11644473600LL) * 10000000LL);	/* FILETIME, UTC */
		coll_set_int(c, 1, apply_definitions(NULL, NULL));
	}
	*result = c;
	return S_OK;
}

static int engine_def_status(iface *self)
{
	(void)self;
	const char *defs = getenv("SMRSTANDIN_DEFS");
	struct stat st;
	return defs && stat(defs, &st) == 0 ? 5 /* CurrentDefs */ : 4 /* BaseDefs */;
}
static BOOL engine_reboot(iface *self) { return engine_of(self)->reboot; }
static void engine_abort(iface *self) { engine_of(self)->abort = 1; }

/* ---------------------------------------------------------------- reputation query */

typedef struct { char sha[65]; int rep, prevalence, trusted, community; int64_t first_seen; } rep_result;

typedef struct {
	obj base;
	char *host, *port;
	char *request;			/* the lines sent */
	size_t request_len;
	int fd, done;
	HRESULT error;
	char *response;
	size_t response_len;
	rep_result *results;
	int n_results;
} repq_obj;

static void repq_reset(repq_obj *q)
{
	if (q->fd >= 0) close(q->fd);
	free(q->host); free(q->port); free(q->request); free(q->response); free(q->results);
	q->host = q->port = q->request = q->response = NULL;
	q->results = NULL;
	q->fd = -1; q->done = 0; q->error = S_OK; q->request_len = q->response_len = 0; q->n_results = 0;
}
static void repq_destroy(obj *o) { repq_reset((repq_obj *)o); }
static repq_obj *repq_of(iface *self) { return (repq_obj *)self->owner; }

static HRESULT repq_begin(iface *self, const wchar16 *key, const wchar16 *host, const wchar16 *app, void *proxy)
{
	(void)key; (void)app; (void)proxy;
	repq_obj *q = repq_of(self);
	repq_reset(q);
	if (!host) return E_INVALIDARG;
	q->host = utf8_from_u16(host);
	char *colon = strrchr(q->host, ':');
	if (colon) { *colon = 0; q->port = strdup(colon + 1); } else q->port = strdup("80");
	q->request = strdup("");
	return S_OK;
}

static HRESULT repq_add(iface *self, void *info)
{
	repq_obj *q = repq_of(self);
	if (!q->host) return E_FAIL;
	if (!is_ours(info)) return E_INVALIDARG;
	coll_obj *c = (coll_obj *)((iface *)info)->owner;
	char *path = coll_string(c, 0), *md5 = coll_string(c, 1), *sha = coll_string(c, 2);
	HRESULT hr = E_INVALIDARG;
	if (sha && md5) {
		char *line;
		if (asprintf(&line, "%s %s %s\n", sha, md5, path ? path : "") >= 0) {
			q->request = realloc(q->request, q->request_len + strlen(line) + 1);
			strcpy(q->request + q->request_len, line);
			q->request_len += strlen(line);
			free(line);
			hr = S_OK;
		}
	}
	free(path); free(md5); free(sha);
	return hr;
}

/* Connects and sends; a failure is kept for WaitForResults to report. */
static HRESULT repq_submit(iface *self)
{
	repq_obj *q = repq_of(self);
	if (!q->host) return E_FAIL;
	struct addrinfo hints = { 0 }, *ai = NULL;
	hints.ai_family = AF_UNSPEC; hints.ai_socktype = SOCK_STREAM;
	q->error = E_CANNOTCONNECT;
	if (getaddrinfo(q->host, q->port, &hints, &ai) != 0) return S_OK;
	for (struct addrinfo *a = ai; a; a = a->ai_next) {
		int fd = socket(a->ai_family, a->ai_socktype, a->ai_protocol);
		if (fd < 0) continue;
		if (connect(fd, a->ai_addr, a->ai_addrlen) == 0) { q->fd = fd; break; }
		close(fd);
	}
	freeaddrinfo(ai);
	if (q->fd < 0) return S_OK;
	char *head;
	int n = asprintf(&head, "POST /query HTTP/1.0\r\nHost: %s:%s\r\nContent-Type: text/plain\r\nContent-Length: %lu\r\n\r\n",
		q->host, q->port, (unsigned long)q->request_len);
	if (n < 0) return S_OK;
	int ok = send(q->fd, head, n, MSG_NOSIGNAL) == n &&
		(q->request_len == 0 || send(q->fd, q->request, q->request_len, MSG_NOSIGNAL) == (ssize_t)q->request_len);
	free(head);
	if (ok) q->error = S_OK;
	return S_OK;
}

static void repq_parse(repq_obj *q)
{
	char *body = q->response ? strstr(q->response, "\r\n\r\n") : NULL;
	int status = 0;
	if (!q->response || sscanf(q->response, "HTTP/%*s %d", &status) != 1 || status != 200 || !body) { q->error = E_FAIL; return; }
	for (char *line = strtok(body + 4, "\n"); line; line = strtok(NULL, "\n")) {
		rep_result r;
		long long first;
		if (sscanf(line, "%64s %d %lld %d %d %d", r.sha, &r.rep, &first, &r.prevalence, &r.trusted, &r.community) != 6) continue;
		r.first_seen = first ? ((int64_t)first + 11644473600LL) * 10000000LL : 0;	/* 0: not known (1601) */
		q->results = realloc(q->results, (q->n_results + 1) * sizeof(rep_result));
		q->results[q->n_results++] = r;
	}
}

static HRESULT repq_wait(iface *self, uint32_t ms)
{
	repq_obj *q = repq_of(self);
	if (q->done) return q->error;
	if (q->error) return q->error;
	if (q->fd < 0) return E_FAIL;
	char buf[8192];
	for (;;) {
		struct pollfd pfd = { q->fd, POLLIN, 0 };
		int r = poll(&pfd, 1, (int)ms);
		if (r == 0) return E_TIMEOUT;
		if (r < 0 && errno == EINTR) continue;	/* Mono's collector signals interrupt the wait */
		if (r < 0) { q->error = E_FAIL; break; }
		ssize_t n = recv(q->fd, buf, sizeof buf, 0);
		if (n < 0 && errno == EINTR) continue;
		if (n < 0) { q->error = E_FAIL; break; }
		if (n == 0) { repq_parse(q); break; }
		q->response = realloc(q->response, q->response_len + n + 1);
		memcpy(q->response + q->response_len, buf, n);
		q->response_len += n;
		q->response[q->response_len] = 0;
	}
	close(q->fd);
	q->fd = -1;
	q->done = 1;
	return q->error;
}

static HRESULT repq_result(iface *self, const uint8_t *sha256, int length, uint32_t ms, void **report_out)
{
	repq_obj *q = repq_of(self);
	*report_out = NULL;
	HRESULT hr = repq_wait(self, ms);
	if (hr != S_OK) return hr;
	if (length != 32) return E_INVALIDARG;
	char hex[65];
	to_hex(sha256, 32, hex);
	for (int i = 0; i < q->n_results; i++) {
		rep_result *r = &q->results[i];
		if (strcasecmp(r->sha, hex) != 0) continue;
		iface *c = make_coll();
		coll_set_int(c, 0, r->rep);
		coll_set_long(c, 1, r->first_seen);
		coll_set_int(c, 2, r->prevalence);
		coll_set_bool(c, 3, r->trusted);
		coll_set_bool(c, 4, r->community);
		*report_out = c;
		return S_OK;
	}
	return E_NOTFOUND;
}

/* ---------------------------------------------------------------- proxy configuration, user */

typedef struct { obj base; int type, auto_detect; char *proxy, *bypass, *url, *user; } proxy_obj;
static void proxy_destroy(obj *o) { proxy_obj *p = (proxy_obj *)o; free(p->proxy); free(p->bypass); free(p->url); free(p->user); }
static void proxy_auto(iface *self, BOOL detect, const wchar16 *url) { proxy_obj *p = (proxy_obj *)self->owner; p->auto_detect = detect; free(p->url); p->url = utf8_from_u16(url); }
static void proxy_info(iface *self, int type, const wchar16 *proxy, const wchar16 *bypass)
{
	proxy_obj *p = (proxy_obj *)self->owner;
	p->type = type; free(p->proxy); free(p->bypass);
	p->proxy = utf8_from_u16(proxy); p->bypass = utf8_from_u16(bypass);
}
static void proxy_cred(iface *self, const wchar16 *user, const wchar16 *password) { (void)password; proxy_obj *p = (proxy_obj *)self->owner; free(p->user); p->user = utf8_from_u16(user); }

typedef struct { obj base; void *token; char *sid; } user_obj;
static void user_destroy(obj *o) { free(((user_obj *)o)->sid); }
static void user_set_token(iface *self, void *token) { ((user_obj *)self->owner)->token = token; }
static void user_set_sid(iface *self, const wchar16 *sid) { user_obj *u = (user_obj *)self->owner; free(u->sid); u->sid = utf8_from_u16(sid); }
static void *user_sid(iface *self) { return make_string(((user_obj *)self->owner)->sid); }
static void *user_token(iface *self) { return ((user_obj *)self->owner)->token; }

/* ---------------------------------------------------------------- tables and the export */

static void fill(void **t, int n, ...)
{
	va_list ap;
	t[0] = (void *)obj_qi; t[1] = (void *)obj_addref; t[2] = (void *)obj_release;
	va_start(ap, n);
	for (int i = 3; i < n; i++) t[i] = va_arg(ap, void *);
	va_end(ap);
}

static pthread_once_t g_once = PTHREAD_ONCE_INIT;

static void init_tables(void)
{
	fill(coll_vtbl, 17, coll_count, coll_key_at, coll_exists, coll_type, coll_remove, coll_remove_all, coll_set_bool,
		coll_set_int, coll_set_long, coll_set_iface, coll_get_bool, coll_get_int, coll_get_long, coll_get_iface);
	fill(str_vtbl, 6, str_set, str_len, str_get);
	fill(prog_vtbl, 12, prog_type, prog_disposition, prog_reason, prog_recommended, prog_action, prog_set_action,
		prog_target, prog_side_effects, prog_vids);
	fill(ft_vtbl, 7, ft_hash, ft_handle, ft_reputation, ft_path);
	fill(side_vtbl, 6, side_type, side_target, side_present);
	fill(engine_vtbl, 15, engine_initialize, engine_scan, engine_scan, engine_remove, engine_restore, engine_save_undo,
		engine_deserialize, engine_check_updates, engine_definitions, engine_def_status, engine_reboot, engine_abort);
	fill(repq_vtbl, 8, repq_begin, repq_add, repq_submit, repq_wait, repq_result);
	fill(proxy_vtbl, 6, proxy_auto, proxy_info, proxy_cred);
	fill(user_vtbl, 7, user_set_token, user_set_sid, user_sid, user_token);
}

__attribute__((visibility("default")))
HRESULT SmrCreateObject(const GUID *objid, const GUID *iid, void **out)
{
	pthread_once(&g_once, init_tables);
	char id[40];
	guid_str(objid, id);
	obj *o = NULL;
	if (strcmp(id, OBJID_Collection) == 0) o = obj_new(sizeof(coll_obj), K_COLL, coll_vtbl, coll_destroy);
	else if (strcmp(id, OBJID_String) == 0) o = obj_new(sizeof(str_obj), K_STR, str_vtbl, str_destroy);
	else if (strcmp(id, OBJID_Engine) == 0) o = obj_new(sizeof(engine_obj), K_ENGINE, engine_vtbl, engine_destroy);
	else if (strcmp(id, OBJID_ReputationQuery) == 0) { o = obj_new(sizeof(repq_obj), K_REPQ, repq_vtbl, repq_destroy); ((repq_obj *)o)->fd = -1; }
	else if (strcmp(id, OBJID_ProxyConfiguration) == 0) o = obj_new(sizeof(proxy_obj), K_PROXY, proxy_vtbl, proxy_destroy);
	else if (strcmp(id, OBJID_User) == 0) o = obj_new(sizeof(user_obj), K_USER, user_vtbl, user_destroy);
	*out = NULL;
	if (!o) return (HRESULT)0x80040154;	/* class not registered */
	HRESULT hr = obj_qi(&o->main, iid, out);
	obj_release(&o->main);
	return hr;
}
