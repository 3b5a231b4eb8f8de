/* winstubs.c - libwinstubs.so, the stand-in under Mono on Linux for the Windows DLLs that
 * Module1 imports (mapped in src/App.config):
 *   MSVCR120.dll  malloc, calloc, operator new/delete, free (memory below 2 GiB, as the program
 *                 keeps pointers in 4-byte fields), fopen..strncpy and exit through the C library,
 *                 wcstombs_s from UTF-16, _lock/_unlock, __FrameUnwindFilter;
 *   KERNEL32.dll  EncodePointer, DecodePointer;
 *   USER32.dll    GetDC: maps the X window Mono gives the plot window and returns a device context;
 *   GDI32.dll     ChoosePixelFormat, SetPixelFormat, SwapBuffers, CreateFontW, SelectObject,
 *                 DeleteObject, with GLX and Xlib;
 *   OPENGL32.dll  wglCreateContext, wglMakeCurrent, wglUseFontBitmapsW with GLX; every gl* name
 *   GLU32.dll     and gluPerspective resolve to Mesa's libGL/libGLU, which this library links. */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>
#include <sys/mman.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <GL/glx.h>

/* ---- memory below 2 GiB: one reserved arena, first-fit free list sorted by address ---- */
#define ARENA_SIZE (768u << 20)
typedef struct blk { size_t size; struct blk *next; } blk; /* size includes this 16-byte header */
static char *arena_top, *arena_end;
static blk *free_list;
static pthread_mutex_t heap_lock = PTHREAD_MUTEX_INITIALIZER;

static int arena_init(void)
{
    static const uintptr_t hints[] = { 0x10000000, 0x40000000, 0x08000000, 0x20000000 };
    for (unsigned i = 0; i < sizeof hints / sizeof *hints; i++) {
        void *p = mmap((void *)hints[i], ARENA_SIZE, PROT_READ | PROT_WRITE,
                       MAP_PRIVATE | MAP_ANONYMOUS | MAP_NORESERVE | MAP_FIXED_NOREPLACE, -1, 0);
        if (p == MAP_FAILED) continue;
        if ((uintptr_t)p + ARENA_SIZE > 0x80000000u) { munmap(p, ARENA_SIZE); continue; }
        arena_top = p; arena_end = arena_top + ARENA_SIZE;
        return 1;
    }
    fprintf(stderr, "winstubs: no address space below 2 GiB\n");
    return 0;
}

static void *low_alloc(size_t n)
{
    size_t need = (n + sizeof(blk) + 15) & ~(size_t)15;
    blk **pp, *b = NULL;
    if (n > ARENA_SIZE) return NULL;
    pthread_mutex_lock(&heap_lock);
    if (!arena_top && !arena_init()) goto out;
    for (pp = &free_list; *pp; pp = &(*pp)->next)
        if ((*pp)->size >= need) break;
    if (*pp) {
        b = *pp;
        if (b->size >= need + 32) {            /* split: the rest stays in the list */
            blk *rest = (blk *)((char *)b + need);
            rest->size = b->size - need; rest->next = b->next;
            *pp = rest; b->size = need;
        } else *pp = b->next;
    } else if ((size_t)(arena_end - arena_top) >= need) {
        b = (blk *)arena_top; b->size = need; arena_top += need;
    }
out:
    pthread_mutex_unlock(&heap_lock);
    return b ? (char *)b + sizeof(blk) : NULL;
}

static void low_free(void *p)
{
    blk *b, *prev = NULL, *cur, **pp;
    if (!p) return;
    b = (blk *)((char *)p - sizeof(blk));
    pthread_mutex_lock(&heap_lock);
    for (cur = free_list; cur && cur < b; cur = cur->next) prev = cur;
    b->next = cur;
    if (cur && (char *)b + b->size == (char *)cur) { b->size += cur->size; b->next = cur->next; }
    if (prev && (char *)prev + prev->size == (char *)b) { prev->size += b->size; prev->next = b->next; }
    else if (prev) prev->next = b;
    else free_list = b;
    /* the (coalesced) last block, when it reaches the top, goes back to the unused arena */
    for (pp = &free_list; (*pp)->next; pp = &(*pp)->next) ;
    if ((char *)*pp + (*pp)->size == arena_top) { arena_top = (char *)*pp; *pp = NULL; }
    pthread_mutex_unlock(&heap_lock);
}

void *ws_malloc(unsigned n) { return low_alloc(n ? n : 1); }
void *ws_new(unsigned n) { return low_alloc(n ? n : 1); }
void ws_free(void *p) { low_free(p); }
void ws_delete(void *p) { low_free(p); }
void *ws_calloc(unsigned n, unsigned size)
{
    uint64_t total = (uint64_t)n * size;
    void *p = total > 0xffffffffu ? NULL : low_alloc(total ? total : 1);
    if (p) memset(p, 0, total);
    return p;
}

/* ---- the rest of the C runtime ---- */
FILE *ws_fopen(const char *name, const char *mode) { return fopen(name, mode); }
int ws_fclose(FILE *f) { return fclose(f); }
char *ws_fgets(char *s, int n, FILE *f) { return fgets(s, n, f); }
int ws_fflush(FILE *f) { return fflush(f); }
void ws_rewind(FILE *f) { rewind(f); }
int ws_system(const char *cmd) { return system(cmd); }
char *ws_strstr(const char *s, const char *t) { return strstr(s, t); }
char *ws_strtok(char *s, const char *delim) { return strtok(s, delim); }
char *ws_strncpy(char *d, const char *s, unsigned n) { return strncpy(d, s, n); }
void ws_exit(int code) { exit(code); }

/* UTF-16 to UTF-8; count is the most characters to convert (0xffffffff: all). */
int ws_wcstombs_s(unsigned *ret, char *dst, unsigned dstSize, const uint16_t *src, unsigned count)
{
    unsigned o = 0;
    if (dst && dstSize) {
        for (unsigned i = 0; i < count && src[i]; i++) {
            uint32_t c = src[i];
            char u[4]; unsigned k;
            if (c >= 0xd800 && c < 0xdc00 && i + 1 < count && src[i + 1] >= 0xdc00 && src[i + 1] < 0xe000)
                c = 0x10000 + ((c - 0xd800) << 10) + (src[++i] - 0xdc00);
            if (c < 0x80) { u[0] = c; k = 1; }
            else if (c < 0x800) { u[0] = 0xc0 | c >> 6; u[1] = 0x80 | (c & 63); k = 2; }
            else if (c < 0x10000) { u[0] = 0xe0 | c >> 12; u[1] = 0x80 | (c >> 6 & 63); u[2] = 0x80 | (c & 63); k = 3; }
            else { u[0] = 0xf0 | c >> 18; u[1] = 0x80 | (c >> 12 & 63); u[2] = 0x80 | (c >> 6 & 63); u[3] = 0x80 | (c & 63); k = 4; }
            if (o + k >= dstSize) break;
            memcpy(dst + o, u, k); o += k;
        }
        dst[o++] = 0;
    }
    if (ret) *ret = o;
    return 0;
}

static pthread_mutex_t crt_lock = PTHREAD_MUTEX_INITIALIZER;
void ws_lock(int n) { (void)n; pthread_mutex_lock(&crt_lock); }
void ws_unlock(int n) { (void)n; pthread_mutex_unlock(&crt_lock); }
int ws_FrameUnwindFilter(void *e) { (void)e; return 0; } /* EXCEPTION_CONTINUE_SEARCH */
void *EncodePointer(void *p) { return p; }
void *DecodePointer(void *p) { return p; }

/* ---- USER32 / GDI32 / WGL with Xlib and GLX, on one X connection of this library's own ---- */
static Display *xdpy;
static Display *x_display(void) { return xdpy ? xdpy : (xdpy = XOpenDisplay(NULL)); }
typedef struct {
    Display *dpy;
    Window win;
    XVisualInfo *vis;  /* the chosen pixel format */
    XFontStruct *font; /* the selected font */
} wsdc;

typedef struct { uint16_t nSize, nVersion; uint32_t dwFlags; uint8_t iPixelType, cColorBits, r[13],
                 cDepthBits, cStencilBits; } pfd_head;

/* hwnd is the X window id of the plot window (Mono's Hwnd.Handle, its client window); Mono
 * creates it and its whole (parent) window unmapped, so both are mapped here. */
void *GetDC(void *hwnd)
{
    Window w = (Window)(uintptr_t)hwnd, root, parent, *kids;
    unsigned n;
    wsdc *dc;
    Display *dpy = x_display();
    if (!dpy) return NULL;
    dc = calloc(1, sizeof *dc);
    dc->dpy = dpy; dc->win = w;
    XMapWindow(dpy, w);
    if (XQueryTree(dpy, w, &root, &parent, &kids, &n)) {
        if (kids) XFree(kids);
        if (parent != root) XMapWindow(dpy, parent);
    }
    XSync(dpy, False);
    return dc;
}

static XVisualInfo *visual_for(wsdc *dc, int dbl, int depth)
{
    int attr[] = { GLX_RGBA, GLX_RED_SIZE, 1, GLX_GREEN_SIZE, 1, GLX_BLUE_SIZE, 1,
                   GLX_DEPTH_SIZE, depth, dbl ? GLX_DOUBLEBUFFER : None, None };
    XWindowAttributes wa;
    XVisualInfo tmpl, *vi;
    int n, v;
    /* An X window keeps the visual it was created with: take it when GLX can draw with it. */
    if (XGetWindowAttributes(dc->dpy, dc->win, &wa)) {
        tmpl.visualid = XVisualIDFromVisual(wa.visual);
        vi = XGetVisualInfo(dc->dpy, VisualIDMask, &tmpl, &n);
        if (vi && !glXGetConfig(dc->dpy, vi, GLX_USE_GL, &v) && v
            && !glXGetConfig(dc->dpy, vi, GLX_RGBA, &v) && v
            && !glXGetConfig(dc->dpy, vi, GLX_DOUBLEBUFFER, &v) && v == !!dbl
            && !glXGetConfig(dc->dpy, vi, GLX_DEPTH_SIZE, &v) && v >= depth)
            return vi;
        if (vi) XFree(vi);
    }
    return glXChooseVisual(dc->dpy, DefaultScreen(dc->dpy), attr);
}

int ChoosePixelFormat(wsdc *dc, const pfd_head *pfd)
{
    if (!dc || !pfd) return 0;
    if (dc->vis) XFree(dc->vis);
    dc->vis = visual_for(dc, pfd->dwFlags & 1, pfd->cDepthBits > 0);
    return dc->vis ? 1 : 0;
}

int SetPixelFormat(wsdc *dc, int format, const void *pfd)
{
    (void)pfd;
    return dc && dc->vis && format == 1;
}

void *wglCreateContext(wsdc *dc)
{
    /* As under Windows, no context before a pixel format is set. */
    return dc && dc->vis ? glXCreateContext(dc->dpy, dc->vis, NULL, True) : NULL;
}

int wglMakeCurrent(wsdc *dc, GLXContext ctx)
{
    if (!dc) return 0;
    return ctx ? glXMakeCurrent(dc->dpy, dc->win, ctx) : glXMakeCurrent(dc->dpy, None, NULL);
}

int SwapBuffers(wsdc *dc)
{
    if (!dc) return 0;
    glXSwapBuffers(dc->dpy, dc->win);
    return 1;
}

/* The program asks for a 12-pixel fixed-pitch face; X's "fixed" font stands in for it. */
void *CreateFontW(int h, int w, int esc, int orient, int weight, unsigned italic, unsigned underline,
                  unsigned strike, unsigned charset, unsigned outprec, unsigned clipprec,
                  unsigned quality, unsigned pitch, const uint16_t *face)
{
    Display *dpy = x_display();
    XFontStruct *f;
    if (!dpy) return NULL;
    f = XLoadQueryFont(dpy, "-misc-fixed-medium-r-normal--13-*-*-*-*-*-iso8859-1");
    return f ? f : XLoadQueryFont(dpy, "fixed");
}

void *SelectObject(wsdc *dc, void *obj)
{
    void *old;
    if (!dc) return NULL;
    old = dc->font; dc->font = obj;
    return old;
}

int DeleteObject(void *obj)
{
    /* Only fonts are created here; the display lists built from one outlive it. */
    if (!obj || !xdpy) return 0;
    XFreeFont(xdpy, obj);
    return 1;
}

int wglUseFontBitmapsW(wsdc *dc, unsigned first, unsigned count, unsigned listBase)
{
    if (!dc || !dc->font) return 0;
    XFontStruct *f = dc->font;
    glXUseXFont(f->fid, first, count, listBase);
    /* Mesa leaves blank glyphs (the space) without an advance: give them an empty 1x1 bitmap
     * that moves the raster position by the character's width. */
    for (unsigned c = first; c < first + count; c++) {
        XCharStruct *cs = f->per_char && c >= f->min_char_or_byte2 && c <= f->max_char_or_byte2
            ? &f->per_char[c - f->min_char_or_byte2] : &f->max_bounds;
        if (cs->lbearing == cs->rbearing || cs->ascent + cs->descent == 0) {
            static const GLubyte none = 0;
            glNewList(listBase + c - first, GL_COMPILE);
            glBitmap(1, 1, 0, 0, cs->width, 0, &none);
            glEndList();
        }
    }
    return 1;
}
