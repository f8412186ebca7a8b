/*
 * Stand-in for kernel32's INI-file functions (GetPrivateProfileString, WritePrivateProfileString),
 * which IniFile (src/CashDeskCommon/Lib/Util/IniFile.cs) calls through [DllImport("kernel32")].
 * Built as libkernel32.so (see test.sh / README); Mono finds it beside the assembly or through
 * LD_LIBRARY_PATH. It reads and writes real INI files: "[section]" lines and "key=value" lines,
 * section and key names case-insensitive, a value written replaces the old one, a missing
 * section, key or file gives the default. Only the forms IniFile calls (section and key given).
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Trims blanks at both ends in place; returns the start. */
static char *trim(char *s)
{
	char *e;
	while (isspace((unsigned char)*s))
		s++;
	e = s + strlen(s);
	while (e > s && isspace((unsigned char)e[-1]))
		*--e = '\0';
	return s;
}

/* Reads the whole file into a new buffer (empty when the file is missing). */
static char *read_all(const char *path)
{
	FILE *f = fopen(path, "rb");
	char *buf;
	long n = 0;
	if (f && fseek(f, 0, SEEK_END) == 0 && (n = ftell(f)) > 0)
		rewind(f);
	else
		n = 0;
	buf = malloc(n + 1);
	if (f && n > 0)
		n = (long)fread(buf, 1, n, f);
	buf[n] = '\0';
	if (f)
		fclose(f);
	return buf;
}

/* Copies a line of len characters into dst (cut to size) and returns it trimmed. */
static char *copy_line(char *dst, size_t size, const char *line, size_t len)
{
	if (len >= size)
		len = size - 1;
	memcpy(dst, line, len);
	dst[len] = '\0';
	return trim(dst);
}

/* Is this line "[section]"? Fills name with the trimmed section name. */
static int is_section(const char *line, size_t len, char *name, size_t size)
{
	char tmp[1024];
	char *t = copy_line(tmp, sizeof tmp, line, len), *end;
	if (*t != '[' || (end = strchr(t, ']')) == NULL)
		return 0;
	*end = '\0';
	snprintf(name, size, "%s", trim(t + 1));
	return 1;
}

/*
 * Finds key in section. On return value holds the value (when found), line_start and
 * line_end the offsets of the key's line, sect_end the offset where the section's lines
 * end (-1 when the section is missing). Returns 1 when the key is found.
 */
static int find_key(const char *text, const char *section, const char *key,
	char *value, size_t vsize, long *line_start, long *line_end, long *sect_end)
{
	const char *p = text;
	int in_section = 0;
	char name[1024];
	*sect_end = -1;
	while (*p)
	{
		const char *nl = strchr(p, '\n');
		size_t len = nl ? (size_t)(nl - p) : strlen(p);
		const char *next = nl ? nl + 1 : p + len;
		if (is_section(p, len, name, sizeof name))
		{
			in_section = strcasecmp(name, section) == 0;
			if (in_section)
				*sect_end = next - text;
		}
		else if (in_section)
		{
			char tmp[4096];
			char *eq, *k = copy_line(tmp, sizeof tmp, p, len);
			if (*k && *k != ';' && (eq = strchr(k, '=')) != NULL)
			{
				*eq = '\0';
				if (strcasecmp(trim(k), key) == 0)
				{
					snprintf(value, vsize, "%s", trim(eq + 1));
					*line_start = p - text;
					*line_end = next - text;
					return 1;
				}
			}
			if (*k)
				*sect_end = next - text;
		}
		p = next;
	}
	return 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
	char *ret, int size, const char *path)
{
	char value[4096];
	long ls, le, se;
	char *text;
	const char *src = def ? def : "";
	int n;
	if (ret == NULL || size <= 0)
		return 0;
	text = read_all(path);
	if (section && key && find_key(text, section, key, value, sizeof value, &ls, &le, &se))
		src = value;
	n = (int)strlen(src);
	if (n > size - 1)
		n = size - 1;
	memcpy(ret, src, n);
	ret[n] = '\0';
	free(text);
	return n;
}

long long WritePrivateProfileString(const char *section, const char *key, const char *val,
	const char *path)
{
	char value[4096];
	long ls, le, se;
	char *text;
	FILE *f;
	size_t len;
	if (section == NULL || key == NULL || val == NULL)
		return 0;
	text = read_all(path);
	len = strlen(text);
	f = fopen(path, "wb");
	if (f == NULL)
	{
		free(text);
		return 0;
	}
	if (find_key(text, section, key, value, sizeof value, &ls, &le, &se))
	{
		/* Replace the key's line. */
		fwrite(text, 1, ls, f);
		fprintf(f, "%s=%s\n", key, val);
		fwrite(text + le, 1, len - le, f);
	}
	else if (se >= 0)
	{
		/* Add the key at the end of its section. */
		fwrite(text, 1, se, f);
		if (se > 0 && text[se - 1] != '\n')
			fputc('\n', f);
		fprintf(f, "%s=%s\n", key, val);
		fwrite(text + se, 1, len - se, f);
	}
	else
	{
		/* Add the section at the end of the file. */
		fwrite(text, 1, len, f);
		if (len > 0 && text[len - 1] != '\n')
			fputc('\n', f);
		fprintf(f, "[%s]\n%s=%s\n", section, key, val);
	}
	fclose(f);
	free(text);
	return 1;
}
