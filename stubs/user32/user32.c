/*
 * Stand-in for Windows' user32.dll where there is none (Mono on Linux maps "user32.dll" to libuser32.so beside
 * the program). It holds only what the programs P/Invoke and run here: RegisterWindowMessageW and PostMessageW.
 * There are no windows to receive a message, so each posted message is recorded as one line in the file
 * "messages" of the state folder named by CC_WMI_DIR (nothing is recorded when it is unset).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

/* A registered message number is 0xC000..0xFFFF and the same for the same name in every process. */
unsigned int RegisterWindowMessageW(const uint16_t *name)
{
    uint32_t hash = 2166136261u;
    for (; *name; name++)
        hash = (hash ^ *name) * 16777619u;
    return 0xC000 + hash % 0x4000;
}

int PostMessageW(intptr_t hwnd, unsigned int msg, intptr_t wparam, intptr_t lparam)
{
    const char *dir = getenv("CC_WMI_DIR");
    char path[4096];
    FILE *f;

    if (dir == NULL || *dir == '\0')
        return 1;
    snprintf(path, sizeof path, "%s/messages", dir);
    f = fopen(path, "a");
    if (f == NULL)
        return 0;
    fprintf(f, "PostMessage hwnd=0x%lX msg=0x%X wParam=0x%lX lParam=0x%lX\n",
            (long)hwnd, msg, (long)wparam, (long)lparam);
    fclose(f);
    return 1;
}
