/*
 * Stand-in for the AudioLibrary2 COM server, behind the FennoFen interop types. Built as
 * libole32.so, it exports the CoCreateInstance that Mono calls for `new` of a [ComImport] class,
 * and makes the six classes: the library (a SQLite database file per DBOpen, changes held until
 * DBCommit; imports of tagged audio files) and the record sets Album, Artist, Genre, Detail and
 * PlayList, each running its caller's SQL as given and walking the rows by the id in the first
 * column. Its own SQL binds values as parameters. Register is the vendor's licence call: it
 * always refuses. Nothing can subscribe to InsertRecord under Mono, so no event is raised.
 */
#include <dirent.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sqlite3.h>

typedef int32_t HRESULT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef uint16_t *BSTR;

#define S_OK 0
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_FAIL ((HRESULT)0x80004005)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define DISP_E_BADINDEX ((HRESULT)0x8002000B)
#define CLASS_E_NOTLICENSED ((HRESULT)0x80040112)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)

static const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IDispatch = {0x00020400, 0x0000, 0x0000, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};

/* One class: its CLSID, its interface's IID and, for a record set, its table. */
struct klass { GUID clsid; GUID iid; const char *table; };
static const struct klass classes[] = {
    {{0x1412D385, 0x1588, 0x47A7, {0xB5, 0x29, 0x2E, 0x91, 0xBF, 0x54, 0x1C, 0x22}},
     {0x708D4BFE, 0xE192, 0x49C8, {0x95, 0x75, 0xDC, 0xBE, 0xA6, 0x82, 0xB7, 0xD8}}, NULL},
    {{0x6EEF2632, 0x66BE, 0x4EBF, {0x96, 0xA3, 0x0E, 0x2E, 0x3E, 0xC0, 0x07, 0x1E}},
     {0xA8224CFF, 0x3600, 0x4725, {0x96, 0x17, 0x2F, 0x57, 0xCA, 0xFD, 0x73, 0xEC}}, "Album"},
    {{0xF13DBDFB, 0x6423, 0x4496, {0xA4, 0xCE, 0x67, 0x92, 0x74, 0x16, 0x64, 0x2E}},
     {0x088AF1A3, 0x346C, 0x48B4, {0xB8, 0xA6, 0xDA, 0x56, 0xBB, 0xD6, 0x05, 0xEB}}, "Artist"},
    {{0xB5E33D7E, 0x4157, 0x40DB, {0xB2, 0x4B, 0xB8, 0xA4, 0x76, 0x56, 0x38, 0x1C}},
     {0x63E76CCC, 0x1988, 0x42E0, {0xAA, 0xC8, 0xB5, 0x49, 0xB9, 0x9A, 0x84, 0x93}}, "Genre"},
    {{0x533BF315, 0x2F86, 0x4505, {0xB7, 0x41, 0x9C, 0xA9, 0x48, 0xB3, 0x90, 0x74}},
     {0xE4D680DB, 0x4FAE, 0x4E65, {0x84, 0x8E, 0x78, 0x24, 0x5D, 0xF0, 0x9E, 0x8E}}, "Detail"},
    {{0xCADECAA8, 0xA016, 0x4160, {0xA7, 0x6A, 0x18, 0x03, 0x86, 0xF4, 0xF3, 0x2A}},
     {0x53CE394D, 0xFBAF, 0x4B10, {0x9B, 0x76, 0x27, 0xB4, 0xDE, 0xBC, 0x6E, 0xA0}}, "PlayList"},
};

/* A COM object: the vtable first, then this server's state. */
struct object {
    void **vtbl;
    int refs;
    const struct klass *klass;
    char *sql;      /* the record set's last query */
    int64_t *ids;   /* the first column of its rows */
    int count, pos; /* pos is -1 when there is no current record */
};

/* The database the library opened, shared by every object of the process. */
static sqlite3 *db;

static const char *schema =
    "CREATE TABLE IF NOT EXISTS Artist(id INTEGER PRIMARY KEY, Name TEXT);"
    "CREATE TABLE IF NOT EXISTS Album(id INTEGER PRIMARY KEY, Name TEXT);"
    "CREATE TABLE IF NOT EXISTS Genre(id INTEGER PRIMARY KEY, Name TEXT);"
    "CREATE TABLE IF NOT EXISTS Detail(id INTEGER PRIMARY KEY, Title TEXT, FileName TEXT UNIQUE,"
    " ArtistId INTEGER, AlbumId INTEGER, GenreId INTEGER);"
    "CREATE TABLE IF NOT EXISTS PlayList(id INTEGER PRIMARY KEY, Name TEXT, DetailId INTEGER);";

/* A BSTR is UTF-16; this server keeps UTF-8. */
static char *utf8(BSTR s)
{
    size_t n = 0, i, o = 0;
    if (!s) return strdup("");
    while (s[n]) n++;
    char *r = malloc(n * 3 + 1);
    for (i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) r[o++] = c;
        else if (c < 0x800) { r[o++] = 0xC0 | c >> 6; r[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { r[o++] = 0xE0 | c >> 12; r[o++] = 0x80 | (c >> 6 & 0x3F); r[o++] = 0x80 | (c & 0x3F); }
        else { r[o++] = 0xF0 | c >> 18; r[o++] = 0x80 | (c >> 12 & 0x3F); r[o++] = 0x80 | (c >> 6 & 0x3F); r[o++] = 0x80 | (c & 0x3F); }
    }
    r[o] = 0;
    return r;
}

/* Runs one statement of this server's, its values bound in order ('s' text, 'i' integer). */
static int run(const char *sql, const char *types, ...)
{
    sqlite3_stmt *st;
    va_list ap;
    int i, rc;
    if (sqlite3_prepare_v2(db, sql, -1, &st, NULL) != SQLITE_OK) return -1;
    va_start(ap, types);
    for (i = 0; types[i]; i++) {
        if (types[i] == 's') sqlite3_bind_text(st, i + 1, va_arg(ap, const char *), -1, SQLITE_TRANSIENT);
        else sqlite3_bind_int64(st, i + 1, va_arg(ap, int64_t));
    }
    va_end(ap);
    rc = sqlite3_step(st);
    int64_t v = rc == SQLITE_ROW ? sqlite3_column_int64(st, 0) : 0;
    sqlite3_finalize(st);
    return rc == SQLITE_ROW ? (int)v : rc == SQLITE_DONE ? 0 : -1;
}

/* ---- IUnknown and IDispatch ---- */

static int same(const GUID *a, const GUID *b) { return memcmp(a, b, sizeof(GUID)) == 0; }

static HRESULT QueryInterface(struct object *self, const GUID *iid, void **out)
{
    if (same(iid, &IID_IUnknown) || same(iid, &IID_IDispatch) || same(iid, &self->klass->iid)) {
        self->refs++;
        *out = self;
        return S_OK;
    }
    *out = NULL;
    return E_NOINTERFACE;
}

static uint32_t AddRef(struct object *self) { return ++self->refs; }

static uint32_t Release(struct object *self)
{
    if (--self->refs > 0) return self->refs;
    free(self->sql);
    free(self->ids);
    free(self);
    return 0;
}

static HRESULT NoDispatch() { return E_NOTIMPL; }

/* ---- the record sets ---- */

static HRESULT load(struct object *self, int64_t keep)
{
    sqlite3_stmt *st;
    int cap = 16;
    if (!db || !self->sql) return E_FAIL;
    if (sqlite3_prepare_v2(db, self->sql, -1, &st, NULL) != SQLITE_OK) return E_INVALIDARG;
    free(self->ids);
    self->ids = malloc(cap * sizeof(int64_t));
    self->count = 0;
    self->pos = -1;
    while (sqlite3_step(st) == SQLITE_ROW) {
        if (self->count == cap) self->ids = realloc(self->ids, (cap *= 2) * sizeof(int64_t));
        if (sqlite3_column_int64(st, 0) == keep) self->pos = self->count;
        self->ids[self->count++] = sqlite3_column_int64(st, 0);
    }
    sqlite3_finalize(st);
    if (self->pos < 0 && self->count > 0) self->pos = 0;
    return S_OK;
}

static HRESULT Query(struct object *self, BSTR sql)
{
    free(self->sql);
    self->sql = utf8(sql);
    return load(self, -1);
}

/* The current record stays current when it is still in the set. */
static HRESULT Requery(struct object *self)
{
    return load(self, self->pos >= 0 ? self->ids[self->pos] : -1);
}

static HRESULT Insert(struct object *self)
{
    char sql[64];
    if (!db) return E_FAIL;
    snprintf(sql, sizeof sql, "INSERT INTO %s DEFAULT VALUES", self->klass->table);
    if (run(sql, "") < 0) return E_FAIL;
    self->ids = realloc(self->ids, (self->count + 1) * sizeof(int64_t));
    self->ids[self->count] = sqlite3_last_insert_rowid(db);
    self->pos = self->count++;
    return S_OK;
}

static HRESULT Update(struct object *self)
{
    char sql[64];
    if (!db || self->pos < 0) return E_FAIL;
    snprintf(sql, sizeof sql, "UPDATE %s SET id = id WHERE id = ?", self->klass->table);
    return run(sql, "i", self->ids[self->pos]) < 0 || sqlite3_changes(db) == 0 ? E_FAIL : S_OK;
}

/* The next record becomes current, or the one before when the last is deleted. */
static HRESULT Delete(struct object *self)
{
    char sql[64];
    if (!db || self->pos < 0) return E_FAIL;
    snprintf(sql, sizeof sql, "DELETE FROM %s WHERE id = ?", self->klass->table);
    if (run(sql, "i", self->ids[self->pos]) < 0) return E_FAIL;
    memmove(self->ids + self->pos, self->ids + self->pos + 1, (self->count - self->pos - 1) * sizeof(int64_t));
    if (--self->count == self->pos) self->pos--;
    return S_OK;
}

static HRESULT move(struct object *self, int to)
{
    if (to < 0 || to >= self->count) return DISP_E_BADINDEX;
    self->pos = to;
    return S_OK;
}

static HRESULT First(struct object *self) { return move(self, 0); }
static HRESULT Last(struct object *self) { return move(self, self->count - 1); }
static HRESULT Next(struct object *self) { return move(self, self->pos + 1); }
static HRESULT Prev(struct object *self) { return move(self, self->pos - 1); }

static HRESULT IsFirst(struct object *self, int16_t *out) { *out = self->pos <= 0 ? -1 : 0; return S_OK; }
static HRESULT IsLast(struct object *self, int16_t *out) { *out = self->pos >= self->count - 1 ? -1 : 0; return S_OK; }
static HRESULT GetRecordCount(struct object *self, int32_t *out) { *out = self->count; return S_OK; }

static HRESULT GetCurrentId(struct object *self, int32_t *out)
{
    if (self->pos < 0) return DISP_E_BADINDEX;
    *out = (int32_t)self->ids[self->pos];
    return S_OK;
}

static HRESULT SetCurrentId(struct object *self, int32_t id)
{
    int i;
    for (i = 0; i < self->count; i++)
        if (self->ids[i] == id) return move(self, i);
    return DISP_E_BADINDEX;
}

static HRESULT InsertToPlayList(struct object *self, BSTR name)
{
    char *n = utf8(name);
    int rc = self->pos < 0 || !db ? -1 : run("INSERT INTO PlayList(Name, DetailId) VALUES(?, ?)", "si", n, self->ids[self->pos]);
    free(n);
    return rc < 0 ? E_FAIL : S_OK;
}

static HRESULT RemoveFromPlayList(struct object *self, BSTR name)
{
    char *n = utf8(name);
    int rc = self->pos < 0 || !db ? -1 : run("DELETE FROM PlayList WHERE Name = ? AND DetailId = ?", "si", n, self->ids[self->pos]);
    free(n);
    return rc < 0 ? E_FAIL : S_OK;
}

static void *recordset_vtbl[] = {
    QueryInterface, AddRef, Release, NoDispatch, NoDispatch, NoDispatch, NoDispatch,
    Query, Requery, Insert, Update, Delete, First, Last, Next, Prev,
    IsFirst, IsLast, GetRecordCount, GetCurrentId, SetCurrentId,
    InsertToPlayList, RemoveFromPlayList,
};

/* ---- the library ---- */

static HRESULT DBClose(struct object *self)
{
    if (db) sqlite3_close(db);
    db = NULL;
    return S_OK;
}

static HRESULT DBOpen(struct object *self, BSTR file)
{
    char *name = utf8(file);
    DBClose(self);
    int rc = sqlite3_open(name, &db);
    free(name);
    if (rc != SQLITE_OK || sqlite3_exec(db, schema, NULL, NULL, NULL) != SQLITE_OK
        || sqlite3_exec(db, "BEGIN", NULL, NULL, NULL) != SQLITE_OK) {
        DBClose(self);
        return E_FAIL;
    }
    return S_OK;
}

static HRESULT finish(const char *how)
{
    if (!db || sqlite3_exec(db, how, NULL, NULL, NULL) != SQLITE_OK) return E_FAIL;
    return sqlite3_exec(db, "BEGIN", NULL, NULL, NULL) == SQLITE_OK ? S_OK : E_FAIL;
}

static HRESULT DBCommit(struct object *self) { return finish("COMMIT"); }
static HRESULT DBRollback(struct object *self) { return finish("ROLLBACK"); }

/* An ID3v2 text frame's value as UTF-8 (encodings: 0 Latin-1, 1 and 2 UTF-16, 3 UTF-8). */
static char *frame_text(const uint8_t *p, int n)
{
    int i, o = 0, big = 0;
    char *r = malloc(n * 3 + 1);
    if (n < 1) { r[0] = 0; return r; }
    if (p[0] == 1 || p[0] == 2) {
        i = 1;
        if (p[0] == 2) big = 1;
        if (n >= 3 && p[1] == 0xFE && p[2] == 0xFF) { big = 1; i = 3; }
        else if (n >= 3 && p[1] == 0xFF && p[2] == 0xFE) { big = 0; i = 3; }
        for (; i + 1 < n; i += 2) {
            uint32_t c = big ? p[i] << 8 | p[i + 1] : p[i + 1] << 8 | p[i];
            if (!c) break;
            if (c < 0x80) r[o++] = c;
            else if (c < 0x800) { r[o++] = 0xC0 | c >> 6; r[o++] = 0x80 | (c & 0x3F); }
            else { r[o++] = 0xE0 | c >> 12; r[o++] = 0x80 | (c >> 6 & 0x3F); r[o++] = 0x80 | (c & 0x3F); }
        }
    } else {
        for (i = 1; i < n && p[i]; i++) {
            if (p[0] == 3 || p[i] < 0x80) r[o++] = p[i];
            else { r[o++] = 0xC0 | p[i] >> 6; r[o++] = 0x80 | (p[i] & 0x3F); }
        }
    }
    r[o] = 0;
    return r;
}

/* The id of the row named name in table, added when missing; 0 for no name. */
static int64_t named(const char *table, const char *name)
{
    char sql[96];
    int id;
    if (!name || !*name) return 0;
    snprintf(sql, sizeof sql, "SELECT id FROM %s WHERE Name = ?", table);
    if ((id = run(sql, "s", name)) > 0) return id;
    snprintf(sql, sizeof sql, "INSERT INTO %s(Name) VALUES(?)", table);
    if (run(sql, "s", name) < 0) return -1;
    return sqlite3_last_insert_rowid(db);
}

/* Reads the tag of an MPEG audio file and adds its Detail row; 0 when not imported. */
static int import(const char *path)
{
    static const char *ids[4] = {"TIT2", "TPE1", "TALB", "TCON"};
    char *tag[4] = {NULL, NULL, NULL, NULL};
    uint8_t head[10];
    int i, added = 0;
    FILE *f = fopen(path, "rb");
    if (!f) return 0;
    if (fread(head, 1, 10, f) == 10 && memcmp(head, "ID3", 3) == 0 && head[3] >= 3) {
        long size = (long)head[6] << 21 | head[7] << 14 | head[8] << 7 | head[9];
        uint8_t *body = malloc(size);
        long got = fread(body, 1, size, f), at = 0;
        while (at + 10 <= got && body[at]) {
            const uint8_t *fr = body + at;
            long n = head[3] == 4 ? (long)fr[4] << 21 | fr[5] << 14 | fr[6] << 7 | fr[7]
                                  : (long)fr[4] << 24 | fr[5] << 16 | fr[6] << 8 | fr[7];
            if (n < 0 || at + 10 + n > got) break;
            for (i = 0; i < 4; i++)
                if (!tag[i] && memcmp(fr, ids[i], 4) == 0) tag[i] = frame_text(fr + 10, n);
            at += 10 + n;
        }
        free(body);
        added = 1;
    } else if (head[0] == 0xFF && (head[1] & 0xE0) == 0xE0) {
        char v1[128];
        added = 1;
        if (fseek(f, -128, SEEK_END) == 0 && fread(v1, 1, 128, f) == 128 && memcmp(v1, "TAG", 3) == 0) {
            for (i = 0; i < 3; i++) {
                tag[i] = strndup(v1 + 3 + 30 * i, 30);
                for (int e = strlen(tag[i]) - 1; e >= 0 && tag[i][e] == ' '; e--) tag[i][e] = 0;
            }
            if ((uint8_t)v1[127] != 255) { tag[3] = malloc(8); snprintf(tag[3], 8, "(%d)", (uint8_t)v1[127]); }
        }
    }
    fclose(f);
    if (added) {
        const char *base = strrchr(path, '/') ? strrchr(path, '/') + 1 : path;
        int64_t artist = named("Artist", tag[1]), album = named("Album", tag[2]), genre = named("Genre", tag[3]);
        added = artist >= 0 && album >= 0 && genre >= 0
            && run("SELECT count(*) FROM Detail WHERE FileName = ?", "s", path) == 0
            && run("INSERT INTO Detail(Title, FileName, ArtistId, AlbumId, GenreId) VALUES(?, ?, nullif(?, 0), nullif(?, 0), nullif(?, 0))",
                   "ssiii", tag[0] && *tag[0] ? tag[0] : base, path, artist, album, genre) == 0;
    }
    for (i = 0; i < 4; i++) free(tag[i]);
    return added;
}

static HRESULT InsertFromFile(struct object *self, BSTR file, int16_t *out)
{
    char *path = utf8(file);
    if (!db) { free(path); return E_FAIL; }
    *out = import(path) ? -1 : 0;
    free(path);
    return S_OK;
}

static int import_folder(const char *folder, int sub)
{
    DIR *d = opendir(folder);
    struct dirent *e;
    struct stat st;
    int n = 0;
    if (!d) return 0;
    while ((e = readdir(d))) {
        if (e->d_name[0] == '.') continue;
        char *path = malloc(strlen(folder) + strlen(e->d_name) + 2);
        sprintf(path, "%s/%s", folder, e->d_name);
        if (stat(path, &st) == 0 && S_ISDIR(st.st_mode)) { if (sub) n += import_folder(path, sub); }
        else n += import(path);
        free(path);
    }
    closedir(d);
    return n;
}

static HRESULT InsertFromFolder(struct object *self, BSTR folder, int16_t sub, int32_t *out)
{
    char *path = utf8(folder);
    if (!db) { free(path); return E_FAIL; }
    *out = import_folder(path, sub != 0);
    free(path);
    return S_OK;
}

static HRESULT Register(struct object *self, BSTR user, BSTR password) { return CLASS_E_NOTLICENSED; }

static void *library_vtbl[] = {
    QueryInterface, AddRef, Release, NoDispatch, NoDispatch, NoDispatch, NoDispatch,
    DBOpen, DBClose, DBCommit, DBRollback, InsertFromFile, InsertFromFolder, Register,
};

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out)
{
    size_t i;
    for (i = 0; i < sizeof classes / sizeof *classes; i++) {
        if (!same(clsid, &classes[i].clsid)) continue;
        struct object *o = calloc(1, sizeof *o);
        o->vtbl = classes[i].table ? recordset_vtbl : library_vtbl;
        o->klass = &classes[i];
        o->pos = -1;
        HRESULT hr = QueryInterface(o, iid, out);
        if (hr != S_OK) free(o);
        return hr;
    }
    *out = NULL;
    return REGDB_E_CLASSNOTREG;
}
