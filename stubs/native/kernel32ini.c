/*
 * Stands in for the Windows kernel32 INI-file (profile) functions that CvaFile reads through
 * (WIN32Wrapper.cs): GetPrivateProfileSectionNamesA, GetPrivateProfileSectionA and
 * GetPrivateProfileStringA. Mono has no kernel32; IXVEVO.Client.Common.dll.config maps them here.
 *
 * Windows semantics kept: section and key names match without regard to case and surrounding
 * blanks; blank lines and ';' comments are skipped; "key = value" comes back as "key=value";
 * the first matching section and key win; lists are NUL-separated and end with a double NUL;
 * a list cut short by the buffer returns nSize - 2, a cut value nSize - 1; a value in matching
 * quotes loses them; a missing key, or one without '=', gives the default less its trailing
 * blanks. Files may be ANSI, UTF-8 with a byte-order mark, or UTF-16LE with a byte-order mark
 * (converted to single bytes, '?' for characters above 255, as the ANSI functions do).
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char *text; size_t len; } ini_t;

static int ini_load(const char *path, ini_t *ini)
{
    FILE *f = path ? fopen(path, "rb") : NULL;
    unsigned char *raw;
    long n;
    size_t i, j = 0;

    if (!f)
        return 0;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    raw = malloc(n + 1);
    if (!raw || fread(raw, 1, n, f) != (size_t)n) {
        free(raw);
        fclose(f);
        return 0;
    }
    fclose(f);
    if (n >= 2 && raw[0] == 0xFF && raw[1] == 0xFE) {
        for (i = 2; i + 1 < (size_t)n; i += 2)
            raw[j++] = raw[i + 1] ? '?' : raw[i];
    } else if (n >= 3 && raw[0] == 0xEF && raw[1] == 0xBB && raw[2] == 0xBF) {
        memmove(raw, raw + 3, n - 3);
        j = n - 3;
    } else {
        j = n;
    }
    raw[j] = 0;
    ini->text = (char *)raw;
    ini->len = j;
    return 1;
}

/* Next line of the file, trimmed; returns 0 at the end. */
static int next_line(const ini_t *ini, size_t *pos, const char **start, size_t *len)
{
    const char *s, *e;

    if (*pos >= ini->len)
        return 0;
    s = ini->text + *pos;
    e = s;
    while (e < ini->text + ini->len && *e != '\n' && *e != '\r' && *e != 0)
        e++;
    *pos = (e - ini->text) + 1;
    while (s < e && isspace((unsigned char)*s))
        s++;
    while (e > s && isspace((unsigned char)e[-1]))
        e--;
    *start = s;
    *len = e - s;
    return 1;
}

/* Section name of a "[name]" line, or NULL. */
static const char *section_name(const char *s, size_t len, size_t *nlen)
{
    const char *close;

    if (len == 0 || *s != '[')
        return NULL;
    close = s + len;
    while (close > s && *close != ']')
        close--;
    if (close == s)
        return NULL;
    s++;
    while (s < close && isspace((unsigned char)*s))
        s++;
    while (close > s && isspace((unsigned char)close[-1]))
        close--;
    *nlen = close - s;
    return s;
}

static int name_equals(const char *a, size_t alen, const char *b)
{
    size_t blen;

    while (*b && isspace((unsigned char)*b))
        b++;
    blen = strlen(b);
    while (blen && isspace((unsigned char)b[blen - 1]))
        blen--;
    return alen == blen && strncasecmp(a, b, alen) == 0;
}

/* Position just after the "[section]" line, or -1. */
static long find_section(const ini_t *ini, const char *section)
{
    size_t pos = 0, len, nlen;
    const char *s, *name;

    while (next_line(ini, &pos, &s, &len)) {
        name = section_name(s, len, &nlen);
        if (name && name_equals(name, nlen, section))
            return (long)pos;
    }
    return -1;
}

/* Splits an entry line into key and value (value NULL when there is no '='). */
static void split_entry(const char *s, size_t len, size_t *klen, const char **v, size_t *vlen)
{
    const char *eq = memchr(s, '=', len), *k_end;

    *v = NULL;
    *vlen = 0;
    *klen = len;
    if (!eq)
        return;
    k_end = eq;
    while (k_end > s && isspace((unsigned char)k_end[-1]))
        k_end--;
    *klen = k_end - s;
    *v = eq + 1;
    while (*v < s + len && isspace((unsigned char)**v))
        (*v)++;
    *vlen = s + len - *v;
}

/* Appends "a" or "a=b" and a NUL to the list being built. */
static void list_add(char *list, size_t *n, const char *a, size_t alen, const char *b, size_t blen)
{
    memcpy(list + *n, a, alen);
    *n += alen;
    if (b) {
        list[(*n)++] = '=';
        memcpy(list + *n, b, blen);
        *n += blen;
    }
    list[(*n)++] = 0;
}

/* Copies the list and its closing NUL; a list too long is cut, closed by two NULs, and
 * reported as size - 2. */
static int list_out(char *buf, int size, const char *list, size_t n)
{
    if (n + 1 <= (size_t)size) {
        memcpy(buf, list, n);
        buf[n] = 0;
        if (n == 0 && size > 1)
            buf[1] = 0;
        return (int)n;
    }
    if (size < 2) {
        buf[0] = 0;
        return 0;
    }
    memcpy(buf, list, size - 2);
    buf[size - 2] = 0;
    buf[size - 1] = 0;
    return size - 2;
}

int GetPrivateProfileSectionNamesA(char *buf, int size, const char *file)
{
    ini_t ini;
    size_t pos = 0, len, nlen, n = 0;
    const char *s, *name;
    char *list;
    int ret;

    if (!buf || size <= 0)
        return 0;
    if (!ini_load(file, &ini))
        return list_out(buf, size, "", 0);
    list = malloc(ini.len + 2);
    while (next_line(&ini, &pos, &s, &len)) {
        name = section_name(s, len, &nlen);
        if (name)
            list_add(list, &n, name, nlen, NULL, 0);
    }
    ret = list_out(buf, size, list, n);
    free(list);
    free(ini.text);
    return ret;
}

int GetPrivateProfileSectionA(const char *section, char *buf, int size, const char *file)
{
    ini_t ini;
    size_t p, len, nlen, klen, vlen, n = 0;
    const char *s, *v;
    long pos;
    char *list;
    int ret;

    if (!buf || size <= 0)
        return 0;
    if (!section || !ini_load(file, &ini))
        return list_out(buf, size, "", 0);
    list = malloc(ini.len + 2);
    pos = find_section(&ini, section);
    for (p = (size_t)pos; pos >= 0 && next_line(&ini, &p, &s, &len);) {
        if (section_name(s, len, &nlen))
            break;
        if (len == 0 || *s == ';')
            continue;
        split_entry(s, len, &klen, &v, &vlen);
        list_add(list, &n, s, klen, v, vlen);
    }
    ret = list_out(buf, size, list, n);
    free(list);
    free(ini.text);
    return ret;
}

int GetPrivateProfileStringA(const char *section, const char *key, const char *def,
                             char *buf, int size, const char *file)
{
    ini_t ini;
    size_t len, nlen, klen, vlen = 0;
    const char *s, *v = NULL;
    long pos;
    int found = 0;

    if (!buf || size <= 0)
        return 0;
    if (section && key && ini_load(file, &ini)) {
        pos = find_section(&ini, section);
        if (pos >= 0) {
            size_t p = (size_t)pos;
            while (next_line(&ini, &p, &s, &len)) {
                if (section_name(s, len, &nlen))
                    break;
                if (len == 0 || *s == ';')
                    continue;
                split_entry(s, len, &klen, &v, &vlen);
                if (v && name_equals(s, klen, key)) {
                    found = 1;
                    break;
                }
            }
        }
        if (found) {
            if (vlen >= 2 && (*v == '"' || *v == '\'') && v[vlen - 1] == *v) {
                v++;
                vlen -= 2;
            }
            if (vlen > (size_t)size - 1)
                vlen = size - 1;
            if (vlen)
                memcpy(buf, v, vlen);
            buf[vlen] = 0;
        }
        free(ini.text);
        if (found)
            return (int)vlen;
    }
    if (!def)
        def = "";
    vlen = strlen(def);
    while (vlen && def[vlen - 1] == ' ')
        vlen--;
    if (vlen > (size_t)size - 1)
        vlen = size - 1;
    memcpy(buf, def, vlen);
    buf[vlen] = 0;
    return (int)vlen;
}
