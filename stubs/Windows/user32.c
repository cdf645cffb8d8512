/* Stand-in for Windows' user32.dll: the two calls of the bug report, which say what they were asked to do. */
#include <stdio.h>

void *GetActiveWindow(void)
{
    return (void *)1;
}

int ShowWindow(void *windowHandle, int nCmdShow)
{
    printf("user32: ShowWindow(%p, %d)\n", windowHandle, nCmdShow);
    fflush(stdout);
    return 1;
}
