/* A plain stand-in for the Windows profile (INI) API of kernel32.dll
   (GetPrivateProfileString, WritePrivateProfileString), used by this
   project's runs and tests under Mono, which loads libkernel32.so from
   beside AppAgent.exe for [DllImport("kernel32")].
   Build: gcc -shared -fPIC -o libkernel32.so stubs/kernel32/kernel32.c

   As Windows: section and key names match case-insensitively (ASCII),
   whitespace around names and values is trimmed, lines starting with ';'
   are comments, quotes around a value are dropped on read, and the
   default is returned when the file, section or key is missing.  A write
   replaces the key's line, or adds it after the section's last key line,
   or adds the section at the end of the file; a NULL value deletes the
   key.  '\' in a path is taken as '/'.  Text is UTF-8 bytes, untouched;
   other lines, and their line endings, are kept as they are. */
#define _GNU_SOURCE /* memmem */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { const char *p; size_t n; } span;

static span trim(const char *p, size_t n)
{
    while (n && (*p == ' ' || *p == '\t')) p++, n--;
    while (n && (p[n - 1] == ' ' || p[n - 1] == '\t' || p[n - 1] == '\r')) n--;
    span s = { p, n };
    return s;
}

static int same_name(span a, const char *name)
{
    span b = trim(name, strlen(name));
    if (a.n != b.n) return 0;
    for (size_t i = 0; i < a.n; i++)
        if (tolower((unsigned char)a.p[i]) != tolower((unsigned char)b.p[i])) return 0;
    return 1;
}

static char *unix_path(const char *path)
{
    char *p = strdup(path);
    for (char *c = p; *c; c++) if (*c == '\\') *c = '/';
    return p;
}

/* The whole file, NUL-terminated, or NULL when it cannot be read. */
static char *slurp(const char *path, size_t *len)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    size_t cap = 4096, n = 0, got;
    char *buf = malloc(cap + 1);
    while ((got = fread(buf + n, 1, cap - n, f)) > 0)
        if ((n += got) == cap) buf = realloc(buf, (cap *= 2) + 1);
    fclose(f);
    buf[n] = '\0';
    *len = n;
    return buf;
}

/* Where a key stands in the text (offsets into the buffer). */
typedef struct {
    int section, found;
    size_t line, next;   /* the key's line: from its start to the next line */
    span value;
    size_t insert;       /* just past the section's last key line (or header) */
} spot;

static void locate(const char *buf, size_t len, const char *section, const char *key, spot *s)
{
    memset(s, 0, sizeof *s);
    int in = 0;
    size_t start = (len >= 3 && !memcmp(buf, "\xEF\xBB\xBF", 3)) ? 3 : 0;   /* UTF-8 BOM */
    for (size_t pos = start, next; pos < len; pos = next) {
        const char *nl = memchr(buf + pos, '\n', len - pos);
        size_t end = nl ? (size_t)(nl - buf) : len;
        next = nl ? end + 1 : len;
        span line = trim(buf + pos, end - pos);
        if (line.n && line.p[0] == '[') {
            const char *close = memchr(line.p, ']', line.n);
            size_t n = close ? (size_t)(close - line.p) - 1 : line.n - 1;
            /* only the first section of that name counts */
            in = !s->section && same_name(trim(line.p + 1, n), section);
            if (in) s->section = 1, s->insert = next;
        } else if (in && line.n && line.p[0] != ';') {
            const char *eq = memchr(line.p, '=', line.n);
            if (!eq) continue;
            s->insert = next;
            if (!s->found && same_name(trim(line.p, eq - line.p), key)) {
                s->found = 1, s->line = pos, s->next = next;
                s->value = trim(eq + 1, line.p + line.n - eq - 1);
            }
        }
    }
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *out, int size, const char *path)
{
    if (!out || size <= 0) return 0;
    span v = { def ? def : "", def ? strlen(def) : 0 };
    char *buf = NULL;
    size_t len;
    spot s;
    if (section && key && path) {
        char *p = unix_path(path);
        buf = slurp(p, &len);
        free(p);
        if (buf) {
            locate(buf, len, section, key, &s);
            if (s.found) {
                v = s.value;
                if (v.n >= 2 && (v.p[0] == '"' || v.p[0] == '\'') && v.p[v.n - 1] == v.p[0])
                    v.p++, v.n -= 2;
            }
        }
    }
    if (v.n > (size_t)size - 1) {   /* truncate, but not inside a UTF-8 character */
        v.n = size - 1;
        while (v.n && ((unsigned char)v.p[v.n] & 0xC0) == 0x80) v.n--;
    }
    memcpy(out, v.p, v.n);
    out[v.n] = '\0';
    free(buf);
    return (int)v.n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val,
                               const char *path)
{
    if (!section || !key || !path) return 0;
    char *p = unix_path(path);
    size_t len = 0;
    char *buf = slurp(p, &len);
    if (!buf) buf = strdup("");
    spot s;
    locate(buf, len, section, key, &s);
    long ok = 1;
    if (val || s.found) {
        const char *eol = (len == 0 || memmem(buf, len, "\r\n", 2)) ? "\r\n" : "\n";
        size_t from = len, to = len;   /* buf[from, to) gives way to the new text */
        FILE *f = fopen(p, "wb");
        if (!f) { free(buf); free(p); return 0; }
        if (s.found) {
            from = s.line, to = s.next;
            fwrite(buf, 1, from, f);
            if (val) {   /* keep the line's own ending */
                const char *end = buf[to - 1] != '\n' ? "" : (to - from >= 2 && buf[to - 2] == '\r') ? "\r\n" : "\n";
                fprintf(f, "%s=%s%s", key, val, end);
            }
        } else {
            if (s.section) from = to = s.insert;
            fwrite(buf, 1, from, f);
            if (from > 0 && buf[from - 1] != '\n') fputs(eol, f);
            if (!s.section) fprintf(f, "[%s]%s", section, eol);
            fprintf(f, "%s=%s%s", key, val, eol);
        }
        fwrite(buf + to, 1, len - to, f);
        if (fclose(f) != 0) ok = 0;
    }
    free(buf);
    free(p);
    return ok;
}
