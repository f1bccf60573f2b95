/*
 * STAND-IN for Windows' user32.dll under Mono: only LoadCursorFromFile, which the plug-in's cursor
 * helper calls. It reads a monochrome .cur file and makes an X cursor of it on the display that
 * DISPLAY names (libX11 is opened at run time); the cursor's id is the handle, and 0 means that
 * the file or the display could not be used. Mono maps user32.dll here (PelcoPlugin.dll.config).
 */
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef unsigned long XID;
typedef struct { unsigned long pixel; unsigned short red, green, blue; char flags, pad; } XColor;

static void *display;
static void *(*pXOpenDisplay)(const char *);
static XID (*pXDefaultRootWindow)(void *);
static XID (*pXCreateBitmapFromData)(void *, XID, const char *, unsigned, unsigned);
static XID (*pXCreatePixmapCursor)(void *, XID, XID, XColor *, XColor *, unsigned, unsigned);
static int (*pXFreePixmap)(void *, XID);
static int (*pXFlush)(void *);

static int open_display(void)
{
    void *x11;
    if (display) return 1;
    x11 = dlopen("libX11.so.6", RTLD_NOW);
    if (!x11) return 0;
    pXOpenDisplay = dlsym(x11, "XOpenDisplay");
    pXDefaultRootWindow = dlsym(x11, "XDefaultRootWindow");
    pXCreateBitmapFromData = dlsym(x11, "XCreateBitmapFromData");
    pXCreatePixmapCursor = dlsym(x11, "XCreatePixmapCursor");
    pXFreePixmap = dlsym(x11, "XFreePixmap");
    pXFlush = dlsym(x11, "XFlush");
    display = pXOpenDisplay(NULL);
    return display != NULL;
}

static unsigned get16(const unsigned char *p) { return p[0] | p[1] << 8; }
static unsigned get32(const unsigned char *p) { return get16(p) | get16(p + 2) << 16; }

/* Copies one of the bitmap's bottom-up, MSB-first masks into an X bitmap (top-down, LSB first). */
static void to_xbitmap(const unsigned char *mask, unsigned w, unsigned h, int invert, char *out)
{
    unsigned stride = ((w + 31) / 32) * 4, x, y;
    memset(out, 0, ((w + 7) / 8) * h);
    for (y = 0; y < h; y++)
        for (x = 0; x < w; x++) {
            int bit = (mask[(h - 1 - y) * stride + x / 8] >> (7 - x % 8)) & 1;
            if (bit != invert) out[y * ((w + 7) / 8) + x / 8] |= 1 << (x % 8);
        }
}

void *LoadCursorFromFile(const char *fileName)
{
    unsigned char data[4096];
    size_t size;
    unsigned w, h, hotX, hotY, offset, stride;
    char *source, *mask;
    XID sourceMap, maskMap, cursor;
    XColor black = { 0, 0, 0, 0, 7, 0 }, white = { 0, 0xffff, 0xffff, 0xffff, 7, 0 };
    FILE *f = fopen(fileName, "rb");
    if (!f) return NULL;
    size = fread(data, 1, sizeof data, f);
    fclose(f);
    if (size < 22 + 40 || get16(data + 2) != 2 || get16(data + 4) < 1) return NULL;
    hotX = get16(data + 10);
    hotY = get16(data + 12);
    offset = get32(data + 18);
    if (offset + 40 > size || get16(data + offset + 14) != 1) return NULL;
    w = get32(data + offset + 4);
    h = get32(data + offset + 8) / 2;
    stride = ((w + 31) / 32) * 4;
    offset += 40 + 8;
    if (offset + 2 * stride * h > size || !open_display()) return NULL;
    source = malloc(((w + 7) / 8) * h);
    mask = malloc(((w + 7) / 8) * h);
    to_xbitmap(data + offset, w, h, 0, source);
    to_xbitmap(data + offset + stride * h, w, h, 1, mask);
    sourceMap = pXCreateBitmapFromData(display, pXDefaultRootWindow(display), source, w, h);
    maskMap = pXCreateBitmapFromData(display, pXDefaultRootWindow(display), mask, w, h);
    cursor = pXCreatePixmapCursor(display, sourceMap, maskMap, &white, &black, hotX, hotY);
    pXFreePixmap(display, sourceMap);
    pXFreePixmap(display, maskMap);
    pXFlush(display);
    free(source);
    free(mask);
    return (void *)cursor;
}
