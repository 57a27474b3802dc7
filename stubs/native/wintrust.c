/*
 * Stands in for wintrust.dll's WinVerifyTrust, as SigningVerification (003) calls it:
 * WINTRUST_ACTION_GENERIC_VERIFY_V2 with a WINTRUST_DATA that names a file through
 * WINTRUST_FILE_INFO (WTD_CHOICE_FILE). Mono has no wintrust; IXVEVO.Client.dll.config maps it here.
 *
 * The file's Authenticode signature (its hash over the file, the PKCS#7 signature) and the chain
 * of its signing certificate are verified by Debian's osslsigncode. The trusted roots are the
 * machine's /etc/ssl/certs/ca-certificates.crt plus the PEM file that IXVEVO_TRUSTED_ROOTS names,
 * if it is set. Revocation is checked only when the caller asks for it (fdwRevocationChecks).
 * Returns 0 only when the file verifies.
 */
#include <errno.h>
#include <fcntl.h>
#include <spawn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>
#include <unistd.h>

#define TRUST_E_PROVIDER_UNKNOWN 0x800B0001u
#define TRUST_E_SUBJECT_NOT_TRUSTED 0x800B0004u
#define E_INVALIDARG 0x80070057u
#define WTD_REVOKE_NONE 0
#define WTD_CHOICE_FILE 1
#define SYSTEM_ROOTS "/etc/ssl/certs/ca-certificates.crt"

extern char **environ;

typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;

typedef struct {
    uint32_t cbStruct;
    const uint16_t *pcwszFilePath;
    void *hFile;
    const GUID *pgKnownSubject;
} WINTRUST_FILE_INFO;

typedef struct {
    uint32_t cbStruct;
    void *pPolicyCallbackData;
    void *pSIPClientData;
    uint32_t dwUIChoice;
    uint32_t fdwRevocationChecks;
    uint32_t dwUnionChoice;
    WINTRUST_FILE_INFO *pFile;
    uint32_t dwStateAction;
    void *hWVTStateData;
    uint16_t *pwszURLReference;
    uint32_t dwProvFlags;
    uint32_t dwUIContext;
} WINTRUST_DATA;

static const GUID WINTRUST_ACTION_GENERIC_VERIFY_V2 =
    { 0x00AAC56B, 0xCD44, 0x11D0, { 0x8C, 0xC2, 0x00, 0xC0, 0x4F, 0xC2, 0x95, 0xEE } };

/* UTF-16 path to a malloc'ed UTF-8 string. */
static char *utf8_path(const uint16_t *w)
{
    size_t n = 0;
    while (w[n]) n++;
    char *s = malloc(4 * n + 1), *o = s;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) *o++ = c;
        else if (c < 0x800) { *o++ = 0xC0 | c >> 6; *o++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *o++ = 0xE0 | c >> 12; *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
        else { *o++ = 0xF0 | c >> 18; *o++ = 0x80 | (c >> 12 & 0x3F); *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
    }
    *o = 0;
    return s;
}

static int append_file(FILE *out, const char *path)
{
    char buf[8192];
    size_t n;
    FILE *in = fopen(path, "rb");
    if (!in) return -1;
    while ((n = fread(buf, 1, sizeof buf, in)) > 0) fwrite(buf, 1, n, out);
    fclose(in);
    fputc('\n', out);
    return 0;
}

int32_t WinVerifyTrust(void *hwnd, const GUID *action, WINTRUST_DATA *data)
{
    if (memcmp(action, &WINTRUST_ACTION_GENERIC_VERIFY_V2, sizeof(GUID)) != 0)
        return (int32_t)TRUST_E_PROVIDER_UNKNOWN;
    if (!data || data->dwUnionChoice != WTD_CHOICE_FILE || !data->pFile || !data->pFile->pcwszFilePath)
        return (int32_t)E_INVALIDARG;

    /* osslsigncode takes one CA file: the machine's roots and the configured ones together. */
    const char *extra = getenv("IXVEVO_TRUSTED_ROOTS");
    const char *tmp = getenv("TMPDIR") ? getenv("TMPDIR") : getenv("TEMP") ? getenv("TEMP") : "/tmp";
    char cafile[4096] = SYSTEM_ROOTS;
    if (extra && *extra) {
        snprintf(cafile, sizeof cafile, "%s/wintrust-roots-XXXXXX", tmp);
        int fd = mkstemp(cafile);
        if (fd < 0) return (int32_t)TRUST_E_SUBJECT_NOT_TRUSTED;
        FILE *out = fdopen(fd, "wb");
        append_file(out, SYSTEM_ROOTS);
        int missing = append_file(out, extra);
        fclose(out);
        if (missing) { unlink(cafile); return (int32_t)TRUST_E_SUBJECT_NOT_TRUSTED; }
    }

    /* A Windows path separator is one here too, as under MONO_IOMAP=all. */
    char *path = utf8_path(data->pFile->pcwszFilePath);
    for (char *c = path; *c; c++)
        if (*c == '\\') *c = '/';
    char *argv[] = { "osslsigncode", "verify", "-in", path, "-CAfile", cafile,
                     data->fdwRevocationChecks == WTD_REVOKE_NONE ? "-ignore-crl" : NULL, NULL };
    posix_spawn_file_actions_t actions;
    posix_spawn_file_actions_init(&actions);
    posix_spawn_file_actions_addopen(&actions, 1, "/dev/null", O_WRONLY, 0);
    posix_spawn_file_actions_addopen(&actions, 2, "/dev/null", O_WRONLY, 0);
    pid_t pid;
    int status = -1;
    if (posix_spawnp(&pid, "osslsigncode", &actions, NULL, argv, environ) == 0)
        while (waitpid(pid, &status, 0) < 0)
            if (errno != EINTR) { status = -1; break; }
    posix_spawn_file_actions_destroy(&actions);
    free(path);
    if (extra && *extra) unlink(cafile);
    return WIFEXITED(status) && WEXITSTATUS(status) == 0 ? 0 : (int32_t)TRUST_E_SUBJECT_NOT_TRUSTED;
}
