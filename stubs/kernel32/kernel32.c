/* Stand-in for Windows' kernel32 ini functions, which Mono on Linux lacks (see README).
 * Built to libkernel32.so beside the exe, where Mono finds it for DllImport("kernel32").
 * Strings arrive as UTF-8. '\' in a path is a directory separator, as on Windows.
 *   GetPrivateProfileString: copies the key's value (else def) into ret, cut to size - 1
 *     characters and terminated; a missing file, section or key gives def. Returns the length.
 *   WritePrivateProfileString: sets the key in the section, adding the section or key (and the
 *     file) where missing; a NULL value deletes the key, a NULL key the whole section. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define LINE_MAX_LEN 4096

static char *unix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s))
        s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1]))
        *--e = 0;
    return s;
}

/* A "[name]" line: returns its name (trimmed, in place), else NULL. */
static char *section_of(char *line)
{
    char *s = trim(line), *e;
    if (*s != '[' || !(e = strchr(s, ']')))
        return NULL;
    *e = 0;
    return trim(s + 1);
}

/* A "key=value" line: splits it in place, else returns 0. */
static int key_of(char *line, char **key, char **value)
{
    char *eq = strchr(line, '=');
    if (!eq || *trim(line) == ';')
        return 0;
    *eq = 0;
    *key = trim(line);
    *value = trim(eq + 1);
    return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    char line[LINE_MAX_LEN], *k, *v, *name;
    const char *found = def ? def : "";
    int in_section = 0, n;
    char *file = unix_path(path);
    FILE *f = fopen(file, "r");
    free(file);
    if (f)
    {
        while (fgets(line, sizeof line, f))
        {
            if ((name = section_of(line)))
                in_section = strcasecmp(name, section) == 0;
            else if (in_section && key_of(line, &k, &v) && strcasecmp(k, key) == 0)
            {
                found = v;
                break;
            }
        }
    }
    if (size <= 0)
        n = 0;
    else
    {
        n = (int)strlen(found);
        if (n > size - 1)
            n = size - 1;
        memcpy(ret, found, n);
        ret[n] = 0;
    }
    if (f)
        fclose(f);
    return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    char line[LINE_MAX_LEN], copy[LINE_MAX_LEN], *k, *v, *name;
    char *out = NULL;
    size_t out_len = 0;
    int in_section = 0, seen_section = 0, done = 0;
    char *file = unix_path(path);
    FILE *f = fopen(file, "r"), *mem = open_memstream(&out, &out_len);

    while (f && fgets(line, sizeof line, f))
    {
        size_t len = strlen(line);
        if (len == 0 || line[len - 1] != '\n')
            strcat(line, "\n");
        strcpy(copy, line);
        if ((name = section_of(copy)))
        {
            if (in_section && !done && key && value)
            {
                fprintf(mem, "%s=%s\n", key, value);
                done = 1;
            }
            in_section = strcasecmp(name, section) == 0;
            seen_section |= in_section;
            if (in_section && !key)
                continue;
        }
        else if (in_section)
        {
            if (!key)
                continue;
            if (key_of(copy, &k, &v) && strcasecmp(k, key) == 0)
            {
                if (value && !done)
                    fprintf(mem, "%s=%s\n", key, value);
                done = 1;
                continue;
            }
        }
        fputs(line, mem);
    }
    if (key && value && !done)
    {
        if (!seen_section)
            fprintf(mem, "[%s]\n", section);
        fprintf(mem, "%s=%s\n", key, value);
    }
    fclose(mem);
    if (f)
        fclose(f);
    f = fopen(file, "w");
    free(file);
    if (!f)
    {
        free(out);
        return 0;
    }
    fwrite(out, 1, out_len, f);
    fclose(f);
    free(out);
    return 1;
}
