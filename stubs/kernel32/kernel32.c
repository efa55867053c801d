/* Stand-in for the two Win32 private-profile functions of kernel32 that NorleRio.INIFile calls,
   which Mono on Linux does not have. Built by src/NorleRio/NorleRio.csproj as libkernel32.so.
   Follows Windows' rules: sections and keys match without regard to case, anything missing
   gives the default, and a write changes only the line of its key. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *slurp(const char *path, size_t *n)
{
    FILE *f = fopen(path, "rb");
    char *buf = NULL;
    *n = 0;
    if (f) {
        fseek(f, 0, SEEK_END);
        long len = ftell(f);
        fseek(f, 0, SEEK_SET);
        buf = malloc(len + 1);
        *n = fread(buf, 1, len, f);
        fclose(f);
    }
    return buf;
}

/* Trims blanks and the line's end from [*s, *e). */
static void trim(const char **s, const char **e)
{
    while (*s < *e && strchr(" \t\r", **s)) (*s)++;
    while (*e > *s && strchr(" \t\r", (*e)[-1])) (*e)--;
}

static int same(const char *s, const char *e, const char *name)
{
    return (size_t)(e - s) == strlen(name) && strncasecmp(s, name, e - s) == 0;
}

/* Reads one line [s, e): 1 for a section header (its name in *ns, *ne), 2 for a key line (its key
   in *ns, *ne and its value in *vs, *ve), 0 otherwise. */
static int parse(const char *s, const char *e, const char **ns, const char **ne, const char **vs, const char **ve)
{
    trim(&s, &e);
    if (s < e && *s == '[') {
        const char *close = memchr(s, ']', e - s);
        if (!close) return 0;
        *ns = s + 1; *ne = close;
        trim(ns, ne);
        return 1;
    }
    const char *eq = memchr(s, '=', e - s);
    if (!eq) return 0;
    *ns = s; *ne = eq; *vs = eq + 1; *ve = e;
    trim(ns, ne);
    trim(vs, ve);
    return 2;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    size_t n;
    char *buf = slurp(path, &n);
    const char *val = def ? def : "", *vend = val + strlen(val);
    const char *pos = buf, *end = buf + n, *ns, *ne, *vs, *ve;
    int in = 0;
    while (buf && pos < end) {
        const char *eol = memchr(pos, '\n', end - pos);
        if (!eol) eol = end;
        int kind = parse(pos, eol, &ns, &ne, &vs, &ve);
        if (kind == 1) in = same(ns, ne, section);
        else if (kind == 2 && in && same(ns, ne, key)) { val = vs; vend = ve; break; }
        pos = eol + 1;
    }
    int len = size > 0 ? (int)(vend - val) : 0;
    if (len > size - 1) len = size - 1;
    if (size > 0) { memcpy(ret, val, len); ret[len] = 0; }
    free(buf);
    return len;
}

long long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    size_t n;
    char *buf = slurp(path, &n);
    /* The bytes [cutFrom, cutTo) are replaced by the key's line: its old line, or an empty span
       after the last line of its section, or the end of the file. */
    size_t cutFrom = n, cutTo = n;
    const char *pos = buf, *end = buf + n, *ns, *ne, *vs, *ve;
    int in = 0, found = 0;
    while (buf && pos < end) {
        const char *eol = memchr(pos, '\n', end - pos);
        const char *next = eol ? eol + 1 : end;
        int kind = parse(pos, eol ? eol : end, &ns, &ne, &vs, &ve);
        if (kind == 1) {
            if (in) break;
            in = found = same(ns, ne, section);
            if (in) cutFrom = cutTo = next - buf;
        } else if (in && kind == 2 && same(ns, ne, key)) {
            cutFrom = pos - buf; cutTo = next - buf;
            break;
        } else if (in) {
            const char *s = pos, *e = eol ? eol : end;
            trim(&s, &e);
            if (s < e) cutFrom = cutTo = next - buf;     /* after the section's last line */
        }
        pos = next;
    }
    FILE *f = fopen(path, "wb");
    if (!f) { free(buf); return 0; }
    fwrite(buf, 1, cutFrom, f);
    if (cutFrom > 0 && buf[cutFrom - 1] != '\n') fputs("\r\n", f);
    if (!found) fprintf(f, "[%s]\r\n", section);
    fprintf(f, "%s=%s\r\n", key, val);
    fwrite(buf + cutTo, 1, n - cutTo, f);
    fclose(f);
    free(buf);
    return 1;
}
