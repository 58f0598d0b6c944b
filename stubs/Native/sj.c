// Stands in for the external Cycles renderer sj.exe: window and shared memory "CYCLESUNITY", flat shaded frames lit by the scene's lights, see README.
#include <fcntl.h>
#include <libgen.h>
#include <math.h>
#include <poll.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/file.h>
#include <sys/mman.h>
#include <sys/prctl.h>
#include "window.h"

#define NAME "CYCLESUNITY"
#define MAP_SIZE 0x10000000

#define WM_DESTROY 0x0002
#define WM_CLOSE 0x0010
#define WM_COPYDATA 0x004A
#define WM_RESET 0x0400
#define WM_RESETSESSION 0x0401
#define WM_RENDERPAUSE 0x0404
#define WM_RENDERRESUME 0x0405
#define WM_RENDERCPU 0x0406
#define WM_RENDERCUDA 0x0407
#define WM_RENDERMULTI 0x0408

/* The frame: four ints (sample, width, height, device), then RGBA32 rows from the same address. */
static int32_t *frame;
static int sample, samples, width = 256, height = 256, device, paused;
static volatile sig_atomic_t running = 1;

/* The scene as the messages built it. */
static int objects, lights;
static float exposure = 1;
static uint32_t meshHash = 2166136261u;

/* Each light: its name, the strength and colour of its emission shader, whether it is a sun
   (distant) and where it stands. */
#define MAX_LIGHTS 1024
static struct
{
    char name[64];
    float strength, color[3], co[3];
    int distant;
} lamp[MAX_LIGHTS];
static float camera[3];

/* The scene XML received since the last reset, written beside the program as sj.scene.xml. */
static char scenePath[4096];

static int count(const char *s, const char *what)
{
    int n = 0;
    for (; (s = strstr(s, what)) != NULL; s++)
    {
        n++;
    }
    return n;
}

/* Reads the number of attribute attr in the first element that starts with tag. */
static int attribute(const char *xml, const char *tag, const char *attr, double *value)
{
    const char *s = strstr(xml, tag);
    const char *end = s ? strchr(s, '>') : NULL;
    const char *a = s ? strstr(s, attr) : NULL;
    if (a == NULL || a > end)
    {
        return 0;
    }
    *value = atof(a + strlen(attr));
    return 1;
}

/* Copies the text of attribute attr of the element that starts at s (empty when it has none). */
static void attribute_text(const char *s, const char *attr, char *out, size_t n)
{
    const char *end = strchr(s, '>');
    const char *a = strstr(s, attr);
    out[0] = '\0';
    if (a == NULL || end == NULL || a > end)
    {
        return;
    }
    a += strlen(attr);
    size_t k = 0;
    for (; a[k] != '\0' && a[k] != '"' && k + 1 < n; k++)
    {
        out[k] = a[k];
    }
    out[k] = '\0';
}

static int find_light(const char *name)
{
    for (int i = 0; i < lights; i++)
    {
        if (strcmp(lamp[i].name, name) == 0)
        {
            return i;
        }
    }
    return -1;
}

/* Adds or replaces the light of a <light> element: strength and colour from the emission node of
   its shader (the state's shader, written before it in the same message), place from co. */
static void take_light(const char *xml, const char *element)
{
    char name[64], text[256], shader[80];
    attribute_text(element, " name=\"", name, sizeof name);
    int i = find_light(name);
    if (i < 0)
    {
        if (lights == MAX_LIGHTS)
        {
            return;
        }
        i = lights++;
    }
    strcpy(lamp[i].name, name);
    attribute_text(element, " type=\"", text, sizeof text);
    lamp[i].distant = strcmp(text, "distant") == 0;
    attribute_text(element, " co=\"", text, sizeof text);
    sscanf(text, "%f %f %f", &lamp[i].co[0], &lamp[i].co[1], &lamp[i].co[2]);
    lamp[i].strength = 0;
    lamp[i].color[0] = lamp[i].color[1] = lamp[i].color[2] = 1;
    snprintf(shader, sizeof shader, "<shader name=\"%s0\"", name);
    const char *s = strstr(xml, shader);
    const char *e = s ? strstr(s, "<emission ") : NULL;
    const char *close = s ? strstr(s, "</shader>") : NULL;
    if (e != NULL && (close == NULL || e < close))
    {
        attribute_text(e, " strength=\"", text, sizeof text);
        lamp[i].strength = (float)atof(text);
        attribute_text(e, " color=\"", text, sizeof text);
        sscanf(text, "%f %f %f", &lamp[i].color[0], &lamp[i].color[1], &lamp[i].color[2]);
    }
}

static void delete_light(const char *element)
{
    char name[64];
    attribute_text(element, " name=\"", name, sizeof name);
    int i = find_light(name);
    if (i >= 0)
    {
        lamp[i] = lamp[--lights];
    }
}

/* Keeps the message in the scene file; a reset starts the file again. */
static void log_scene(const char *xml, const char *mode)
{
    FILE *f = fopen(scenePath, mode);
    if (f != NULL)
    {
        fputs(xml, f);
        fputc('\n', f);
        fclose(f);
    }
}

/* Takes the scene, camera or option XML the program sent. */
static void take_xml(const char *xml)
{
    double v;
    if (attribute(xml, "<state samples=", "samples=\"", &v))
    {
        samples = (int)v;
    }
    if (attribute(xml, "<camera ", " width=\"", &v))
    {
        width = v < 1 ? 1 : v > 8192 ? 8192 : (int)v;
    }
    if (attribute(xml, "<camera ", " height=\"", &v))
    {
        height = v < 1 ? 1 : v > 8192 ? 8192 : (int)v;
    }
    if (attribute(xml, "<film ", "exposure=\"", &v))
    {
        exposure = (float)v;
    }
    objects += count(xml, "<submesh ") - count(xml, "<delete name=\"mesh_");
    for (const char *p = strstr(xml, "<light "); p != NULL; p = strstr(p + 1, "<light "))
    {
        take_light(xml, p);
    }
    for (const char *p = strstr(xml, "<delete name=\"light_"); p != NULL; p = strstr(p + 1, "<delete name=\"light_"))
    {
        delete_light(p);
    }
    /* The camera's place: the transform that holds the <camera> element. */
    const char *c = strstr(xml, "<camera ");
    const char *t = NULL;
    for (const char *p = strstr(xml, "<transform "); p != NULL && c != NULL && p < c; p = strstr(p + 1, "<transform "))
    {
        t = p;
    }
    if (t != NULL)
    {
        char text[256];
        attribute_text(t, " translate=\"", text, sizeof text);
        sscanf(text, "%f %f %f", &camera[0], &camera[1], &camera[2]);
    }
    for (const char *p = strstr(xml, " P=\""); p != NULL; p = strstr(p, " P=\""))
    {
        for (p += 4; *p != '\0' && *p != '"'; p++)
        {
            meshHash = (meshHash ^ (uint8_t)*p) * 16777619u;
        }
    }
    sample = 0;
}

static void write_header(void)
{
    frame[0] = sample;
    frame[1] = width;
    frame[2] = height;
    frame[3] = device;
}

/* One more sample: the flat shade of the scene with noise that fades as the samples add up. The
   hue comes from the meshes, tinted by the lights' colours; the brightness from the light that
   reaches the camera (a sun its strength, a lamp its strength over 4 pi d squared, d at least 1 m),
   mapped as E / (E + 20) above a floor of 0.3, times the exposure, lighter to the top. */
static void render_sample(void)
{
    sample++;
    float e = 0, tint[3] = { 0, 0, 0 };
    for (int i = 0; i < lights; i++)
    {
        float d2 = 0;
        for (int k = 0; k < 3; k++)
        {
            d2 += (lamp[i].co[k] - camera[k]) * (lamp[i].co[k] - camera[k]);
        }
        float li = lamp[i].distant ? lamp[i].strength : lamp[i].strength / (4 * (float)M_PI * (d2 < 1 ? 1 : d2));
        li = li > 0 ? li : 0;
        e += li;
        for (int k = 0; k < 3; k++)
        {
            tint[k] += li * lamp[i].color[k];
        }
    }
    float top = tint[0] > tint[1] ? tint[0] : tint[1];
    top = top > tint[2] ? top : tint[2];
    for (int k = 0; k < 3; k++)
    {
        tint[k] = top > 0 ? tint[k] / top : 1;
    }
    float light = (0.3f + 0.7f * e / (e + 20)) * exposure;
    float base[3] = { (64 + (meshHash & 0x7F)) * tint[0], (64 + ((meshHash >> 8) & 0x7F)) * tint[1], (64 + ((meshHash >> 16) & 0x7F)) * tint[2] };
    uint8_t *p = (uint8_t *)frame;
    uint32_t seed = (uint32_t)sample * 2654435761u;
    for (int y = 0; y < height; y++)
    {
        float shade = light * (0.7f + 0.3f * y / height);
        for (int x = 0; x < width; x++, p += 4)
        {
            seed = seed * 1664525u + 1013904223u;
            float noise = (float)((int)(seed >> 24) - 128) * 0.375f / sample;
            for (int c = 0; c < 3; c++)
            {
                float v = base[c] * shade + noise;
                p[c] = (uint8_t)(v < 0 ? 0 : v > 255 ? 255 : v);
            }
            p[3] = 255;
        }
    }
    write_header();
}

/* Answers one message; returns 0 when the window is to close. */
static int take_message(int client)
{
    struct window_message m;
    int open = 1;
    if (window_io(client, &m, sizeof m, 0) != 0)
    {
        return 1;
    }
    char *text = calloc((size_t)(m.size > 0 ? m.size : 0) + 1, 1);
    if (m.size > 0 && window_io(client, text, (size_t)m.size, 0) != 0)
    {
        free(text);
        return 1;
    }
    switch (m.msg)
    {
    case WM_DESTROY:
    case WM_CLOSE:
        open = 0;
        break;
    case WM_COPYDATA:
        take_xml(text);
        log_scene(text, "a");
        break;
    case WM_RESET:
        log_scene("", "w");
        objects = lights = 0;
        exposure = 1;
        meshHash = 2166136261u;
        sample = 0;
        break;
    case WM_RESETSESSION:
        sample = 0;
        break;
    case WM_RENDERPAUSE:
    case WM_RENDERRESUME:
        paused = m.msg == WM_RENDERPAUSE;
        break;
    case WM_RENDERCPU:
    case WM_RENDERCUDA:
    case WM_RENDERMULTI:
        device = (int)(m.msg - WM_RENDERCPU);
        sample = 0;
        break;
    }
    free(text);
    write_header();
    return open;
}

static void stop(int signal)
{
    (void)signal;
    running = 0;
}

int main(void)
{
    /* CyclesShutdown kills leftover renderers by the process name "cycles". */
    prctl(PR_SET_NAME, "cycles");
    signal(SIGTERM, stop);
    signal(SIGINT, stop);
    signal(SIGPIPE, SIG_IGN);
    pid_t parent = getppid();
    char exe[4096];
    ssize_t k = readlink("/proc/self/exe", exe, sizeof exe - 1);
    exe[k > 0 ? k : 0] = '\0';
    snprintf(scenePath, sizeof scenePath, "%s/sj.scene.xml", k > 0 ? dirname(exe) : ".");

    /* The shared lock says the mapping is in use (kernel32's OpenFileMappingA). */
    int fd = shm_open("/" NAME, O_CREAT | O_RDWR, 0600);
    if (fd < 0 || flock(fd, LOCK_SH) != 0 || ftruncate(fd, MAP_SIZE) != 0
        || (frame = mmap(NULL, MAP_SIZE, PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0)) == MAP_FAILED)
    {
        perror("sj: shared memory " NAME);
        return 1;
    }
    write_header();

    struct sockaddr_un a;
    socklen_t n = window_address(&a, NAME);
    int window = socket(AF_UNIX, SOCK_STREAM, 0);
    if (window < 0 || bind(window, (struct sockaddr *)&a, n) != 0 || listen(window, 16) != 0)
    {
        perror("sj: window " NAME);
        shm_unlink("/" NAME);
        return 1;
    }

    /* Runs until told to close, stopped, or left behind by the program that started it. */
    while (running && getppid() == parent)
    {
        struct pollfd p = { window, POLLIN, 0 };
        if (poll(&p, 1, 10) > 0)
        {
            int client = accept(window, NULL, NULL);
            if (client >= 0)
            {
                running = take_message(client);
                if (!running)
                {
                    /* The window is gone before the sender gets its answer. */
                    close(window);
                    window = -1;
                }
                intptr_t result = 1;
                window_io(client, &result, sizeof result, 1);
                close(client);
            }
        }
        else if (!paused && sample < samples)
        {
            render_sample();
        }
    }
    if (window >= 0)
    {
        close(window);
    }
    shm_unlink("/" NAME);
    return 0;
}
