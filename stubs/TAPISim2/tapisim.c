/*
 * Stand-in for TAPISim2.dll, the camera unit's native API that TAPILAN_Wrapper P/Invokes
 * (cdecl, ANSI strings, results are TAPI_result_e values). Built with gcc into a file named
 * TAPISim2.dll beside the assembly that loads it. It exports the 30 functions the wrapper declares.
 *
 * The unit answers at host 127.0.0.1 only (the "host = ..." line of the settings string given to
 * TAPI_LibConfig); with any other host its calls give e_RESULT_COMMUNICATION_ERROR (16).
 * The unit lives in the folder "unit" beside this library:
 *   unit/ffs/<name>      the unit's flash files ("OTP/SN.txt", "etc/camera.conf", ...)
 *   unit/online/<path>   the files of every online frame while attached, named "/<path>"
 *                        (unit/online/dev/car/signals.pgm -> "/dev/car/signals.pgm");
 *                        no such folder: the link is lost (16)
 *   unit/app.txt         command line of the running application (EyeSphere "ps")
 *   unit/version.txt     application version ([Application] Version of the About)
 *   unit/about.txt       the other About sections ([Brain], [BootManager], [Hardware], [Camera_main])
 *   unit/core.dmp        a core dump the unit holds: Status and Attach give 37 until TAPI_CoreDump
 * EyeSphere "ps" replies the running command line; any other request is run as the application
 * (reply "ACK"). TAPI_Debug puts the unit in debug mode (3), where alone TAPI_BurnCode burns;
 * reset, switch and load put it back to running (2). Burn and load report progress in percent
 * to the callbacks; a loaded application's version is the first line of its file.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#pragma pack(push, 1)
typedef struct { char *name; void *data; unsigned long long size; } TAPI_file_t;
#pragma pack(pop)
typedef struct { unsigned numFiles; TAPI_file_t *files; } TAPI_dirData_t;   /* = TAPI_ffs_t */
typedef struct { int frameID; TAPI_dirData_t *dirData; } TAPI_frame_t;    /* output and input frame */
typedef struct { int unit; unsigned workPlan, workDone; const char *description; } TAPI_progress_t;
typedef int (*progress_fn)(const char *context, TAPI_progress_t *progress);
typedef struct { const char *context; progress_fn onStart, onProgress, onDone; } TAPI_progressEvent_t;
typedef struct { int tv_sec, tv_usec; } tapi_timeval;

enum { RUNNING = 2, DEBUG = 3 };
static int opened, attached, state = RUNNING, frameID;
static char host[64], root[4096];
static __thread char buf[4096];

#define UNIT() do { if (!opened) return 11; if (strcmp(host, "127.0.0.1")) return 16; } while (0)

/* path of a file of the unit: folder "unit" beside this library + sub + name */
static const char *at(const char *sub, const char *name)
{
    if (!root[0]) {
        Dl_info info;
        dladdr((void *)at, &info);
        snprintf(root, sizeof root, "%s", info.dli_fname);
        char *slash = strrchr(root, '/');
        strcpy(slash ? slash + 1 : root, "unit");
    }
    snprintf(buf, sizeof buf, "%s/%s%s", root, sub, name);
    return buf;
}

/* the path with '/' for the Windows separators '\' callers may hand */
static char *native(char *out, const char *path)
{
    snprintf(out, 4096, "%s", path);
    for (char *p = out; (p = strchr(p, '\\')); ) *p = '/';
    return out;
}

/* content of a file as a NUL-ended malloc'd block, or NULL */
static char *load(const char *path, unsigned long long *size)
{
    char file[4096];
    struct stat st;
    FILE *f = stat(native(file, path), &st) || S_ISDIR(st.st_mode) ? NULL : fopen(file, "rb");
    if (!f) return NULL;
    char *data = malloc(st.st_size + 1);
    data[fread(data, 1, st.st_size, f)] = 0;
    fclose(f);
    if (size) *size = st.st_size;
    return data;
}

static int save(const char *path, const void *data, size_t size)
{
    char dir[4096];
    native(dir, path);
    for (char *p = dir + 1; (p = strchr(p, '/')); *p++ = '/') { *p = 0; mkdir(dir, 0777); }
    FILE *f = fopen(dir, "wb");
    if (!f) return 30;
    fwrite(data, 1, size, f);
    fclose(f);
    return 0;
}

/* n bytes of text into a caller buffer of *size bytes (and the NUL after them); *size = n */
static int reply(char *out, unsigned *size, const char *text, unsigned n)
{
    if (out && n > *size) return 5;
    if (out) { memcpy(out, text, n); out[n] = 0; }
    *size = n;
    return 0;
}

/* adds the files under dir, named prefix + relative path, with their data if withData */
static void walk(const char *dir, const char *prefix, int withData, TAPI_dirData_t *dd)
{
    DIR *d = opendir(dir);
    struct dirent *e;
    while (d && (e = readdir(d))) {
        if (e->d_name[0] == '.') continue;
        char path[4096], name[4096];
        struct stat st;
        snprintf(path, sizeof path, "%s/%s", dir, e->d_name);
        snprintf(name, sizeof name, "%s%s", prefix, e->d_name);
        if (stat(path, &st)) continue;
        if (S_ISDIR(st.st_mode)) { strcat(name, "/"); walk(path, name, withData, dd); continue; }
        dd->files = realloc(dd->files, (dd->numFiles + 1) * sizeof(TAPI_file_t));
        TAPI_file_t *f = &dd->files[dd->numFiles++];
        f->name = strdup(name);
        f->size = st.st_size;
        f->data = withData ? load(path, &f->size) : NULL;
    }
    if (d) closedir(d);
}

static int release(TAPI_dirData_t *dd)
{
    for (unsigned i = 0; dd && i < dd->numFiles; i++) { free(dd->files[i].name); free(dd->files[i].data); }
    if (dd) free(dd->files);
    free(dd);
    return 0;
}

/* reads the code file, reporting its progress in percent; gives its content or NULL */
static char *download(const char *file, TAPI_progressEvent_t *ev)
{
    char *image = load(file, NULL);
    if (!image) return NULL;
    TAPI_progress_t p = { 3, 100, 0, file };
    if (ev && ev->onStart) ev->onStart(ev->context, &p);
    for (p.workDone = 25; ev && ev->onProgress && p.workDone <= 100; p.workDone += 25) ev->onProgress(ev->context, &p);
    if (ev && ev->onDone) ev->onDone(ev->context, &p);
    return image;
}

int TAPI_LibOpen(void) { if (opened) return 10; opened = 1; return 0; }
int TAPI_LibClose(void) { opened = attached = 0; return 0; }

int TAPI_LibConfig(const char *settings)
{
    for (const char *p = settings; p; p = strchr(p, '\n') ? strchr(p, '\n') + 1 : NULL) {
        p += strspn(p, " \t");
        if (!strncmp(p, "host", 4)) sscanf(p + 4 + strspn(p + 4, " ="), "%63s", host);
    }
    return 0;
}

int TAPI_Status(int *status)
{
    UNIT();
    *status = state;
    return access(at("", "core.dmp"), F_OK) ? 0 : 37;
}

int TAPI_Debug(void) { UNIT(); state = DEBUG; return 0; }
int TAPI_Reset(void) { UNIT(); state = RUNNING; attached = 0; return 0; }

int TAPI_About(char *out, unsigned *size)
{
    UNIT();
    char *version = load(at("", "version.txt"), NULL), *about = load(at("", "about.txt"), NULL);
    char text[8192];
    if (version) version[strcspn(version, "\r\n")] = 0;
    snprintf(text, sizeof text, "[Application]\nVersion = %s\n%s", version ? version : "", about ? about : "");
    free(version);
    free(about);
    return reply(out, size, text, strlen(text));
}

int TAPI_EyeSphereCommand(char *out, unsigned *size, const char *request)
{
    UNIT();
    if (strcmp(request, "ps")) {   /* any other request is an application command line to run */
        save(at("", "app.txt"), request, strlen(request));
        return reply(out, size, "ACK", 3);
    }
    char *app = load(at("", "app.txt"), NULL);
    int rc = reply(out, size, app ? app : "", app ? strcspn(app, "\r\n") : 0);
    free(app);
    return rc;
}

int TAPI_SwitchApplication(const char *request, TAPI_frame_t *initialState, TAPI_progressEvent_t progress)
{
    UNIT();
    state = RUNNING;
    return save(at("", "app.txt"), request, strlen(request));
}

int TAPI_ReadFile(const char *name, char *out, unsigned *size, void *progress)
{
    UNIT();
    unsigned long long n;
    char *data = load(at("ffs/", name), &n);
    if (!data) return 51;
    int rc = reply(out, size, data, n);
    free(data);
    return rc;
}

int TAPI_WriteFile(const char *name, const void *data, unsigned size, TAPI_progressEvent_t progress)
{
    UNIT();
    return save(at("ffs/", name), data, size);
}

int TAPI_EraseFile(const char *name, TAPI_progressEvent_t progress)
{
    UNIT();
    return remove(at("ffs/", name)) ? 51 : 0;
}

int TAPI_ListFFS(TAPI_dirData_t **ffs, TAPI_progressEvent_t progress)
{
    UNIT();
    *ffs = calloc(1, sizeof **ffs);
    walk(at("ffs", ""), "", 0, *ffs);
    return 0;
}

int TAPI_LibReleaseFFS(TAPI_dirData_t *ffs) { return release(ffs); }

int TAPI_Attach(const char *commandLine, unsigned commandLineSize, TAPI_frame_t **initialOutput, TAPI_frame_t *initialState, tapi_timeval *timeout)
{
    UNIT();
    if (!access(at("", "core.dmp"), F_OK)) return 37;
    if (state != RUNNING) return 8;
    attached = 1;
    return 0;
}

/* one frame about every 100 ms: the current files of unit/online */
int TAPI_ReadOnlineFrame(TAPI_frame_t **outputFrame, TAPI_frame_t **inputFrame, tapi_timeval *timeout)
{
    struct timespec pause = { 0, 100000000 };
    while (nanosleep(&pause, &pause)) ;   /* the runtime's signals cut sleeps short */
    *outputFrame = *inputFrame = NULL;
    UNIT();
    if (!attached) return 8;
    struct stat st;
    if (stat(at("online", ""), &st)) return 16;
    *outputFrame = calloc(1, sizeof(TAPI_frame_t));
    *inputFrame = calloc(1, sizeof(TAPI_frame_t));
    (*outputFrame)->frameID = (*inputFrame)->frameID = ++frameID;
    (*outputFrame)->dirData = calloc(1, sizeof(TAPI_dirData_t));
    walk(at("online", ""), "/", 1, (*outputFrame)->dirData);
    return 0;
}

int TAPI_LibReleaseOutputFrame(TAPI_frame_t *frame) { if (frame) release(frame->dirData); free(frame); return 0; }
int TAPI_LibReleaseInputFrame(TAPI_frame_t *frame) { return TAPI_LibReleaseOutputFrame(frame); }
int TAPI_Detach(void) { UNIT(); attached = 0; return 0; }
int TAPI_CloseOnline(void) { UNIT(); attached = 0; return 0; }

int TAPI_CoreDump(const char *file, TAPI_progressEvent_t progress)
{
    UNIT();
    unsigned long long n;
    char *dump = load(at("", "core.dmp"), &n);
    if (!dump) return 38;
    int rc = save(file, dump, n) || remove(at("", "core.dmp")) ? 39 : 0;
    free(dump);
    return rc;
}

int TAPI_BurnCode(const char *file, TAPI_progressEvent_t *progress)
{
    UNIT();
    if (state != DEBUG) return 8;
    char *image = download(file, progress);
    if (!image) return 24;
    free(image);
    return 0;
}

/* loads and starts the application; the first line of its file is its version */
int TAPI_LoadApplication(const char *file, const char *commandLine, TAPI_frame_t *initialState, TAPI_progressEvent_t *progress)
{
    UNIT();
    char *image = download(file, progress);
    if (!image) return 24;
    save(at("", "version.txt"), image, strcspn(image, "\r\n"));
    state = RUNNING;
    free(image);
    return 0;
}

/* not reached from the tree */
int TAPI_Restart(void) { return 0; }

int TAPI_RemoveFile(const char *name, TAPI_progressEvent_t progress) { return TAPI_EraseFile(name, progress); }

int TAPI_RenameFile(const char *oldName, const char *newName, TAPI_progressEvent_t progress)
{
    UNIT();
    char from[4096];
    unsigned long long n;
    char *data = load(native(from, at("ffs/", oldName)), &n);
    if (!data) return 51;
    int rc = save(at("ffs/", newName), data, n);
    free(data);
    return rc ? rc : remove(from) ? 30 : 0;
}

int TAPI_ReadFFS(TAPI_dirData_t **ffs, TAPI_progressEvent_t progress) { *ffs = NULL; return 0; }
int TAPI_WriteFFS(TAPI_dirData_t *ffs, TAPI_progressEvent_t progress)
{
    UNIT();
    for (unsigned i = 0; i < ffs->numFiles; i++)
        if (save(at("ffs/", ffs->files[i].name), ffs->files[i].data, ffs->files[i].size)) return 30;
    return 0;
}
int TAPI_OpenOnline(const char *settings, const char *commandLine, TAPI_frame_t **initialOutput, TAPI_frame_t *initialState, tapi_timeval *timeout) { *initialOutput = NULL; return 0; }
int TAPI_LibTrace(void *trace) { return 0; }
