/*
 * Stand-in for the Windows window manager's entry points in user32.dll, which don't exist off
 * Windows. It holds only the calls the windows of the uninstaller, the sign-in window, the main
 * window, the setup and the tray declare. Each reports success and changes nothing, except the
 * window DC: it is a libgdiplus graphics object on the window's X drawable, which is what
 * Graphics.FromHdc takes under Mono, so the windows' borders really draw. Built into
 * bin/libuser32.so.
 */
#include <stdint.h>
#include <X11/Xlib.h>

typedef void *HWND;
typedef void *HMENU;
typedef void *HDC;

/* libgdiplus has no header here; these are its X11 calls. */
extern int GdipCreateFromXDrawable_linux(Drawable drawable, Display *display, void **graphics);
extern int GdipDeleteGraphics(void *graphics);

/* Any non-null value stands for the system menu. */
static char systemMenu;
static Display *display;

/* No other program's window can take a message here. */
intptr_t SendMessage(HWND hWnd, int msg, intptr_t wParam, intptr_t lParam)
{
    return 0;
}

int ReleaseCapture(void)
{
    return 1;
}

HDC GetWindowDC(HWND hWnd)
{
    void *graphics = 0;

    if (!display)
        display = XOpenDisplay(0);
    if (!display || GdipCreateFromXDrawable_linux((Drawable)hWnd, display, &graphics) != 0)
        return 0;
    return graphics;
}

int ReleaseDC(HWND hWnd, HDC hDC)
{
    if (!hDC)
        return 0;
    GdipDeleteGraphics(hDC);
    XFlush(display);
    return 1;
}

int ShowWindow(HWND hWnd, int nCmdShow)
{
    return 1;
}

int IsIconic(HWND hWnd)
{
    return 0;
}

int SetForegroundWindow(HWND hWnd)
{
    return 1;
}

int RedrawWindow(HWND hWnd, void *lprcUpdate, void *hrgnUpdate, uint32_t flags)
{
    return 1;
}

HMENU GetSystemMenu(HWND hWnd, int bRevert)
{
    return &systemMenu;
}

/* The item's state before this call. Close is the only item the parts change; it starts enabled
   (MF_ENABLED, 0). */
uint32_t EnableMenuItem(HMENU hMenu, uint32_t uIDEnableItem, uint32_t uEnable)
{
    static uint32_t closeState;
    uint32_t previous = closeState;

    closeState = uEnable;
    return previous;
}
