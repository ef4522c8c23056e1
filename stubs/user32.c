/*
 * Stand-in for Windows' user32.dll, built as libuser32.so so that Mono resolves NativeMethods'
 * DllImport("user32.dll") when this folder is on LD_LIBRARY_PATH. There is no window manager to
 * hand a drag to, so each function only prints its name and arguments to stderr and returns.
 */
#include <stdio.h>

int ReleaseCapture(void)
{
    fprintf(stderr, "ReleaseCapture()\n");
    return 1;
}

int SendMessage(void *hWnd, int Msg, int wParam, int lParam)
{
    fprintf(stderr, "SendMessage(%p, 0x%X, %d, %d)\n", hWnd, Msg, wParam, lParam);
    return 0;
}
