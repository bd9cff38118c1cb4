/* Stand-in for the Windows dialog API (User32.dll), not the real thing: a Linux host has no
 * windows, so MessageBox prints the dialog's title and text to standard error and answers with
 * its first button, and GetActiveWindow has no window to give. Built by src/Framework.csproj. */
#include <stdint.h>
#include <stdio.h>

/* Prints UTF-16 text (what the runtime passes for CharSet.Unicode) as UTF-8. */
static void print_utf16(const uint16_t *text)
{
    for (; text != NULL && *text != 0; text++)
    {
        uint32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (*++text - 0xDC00);
        }
        if (c < 0x80)
        {
            fputc((int)c, stderr);
        }
        else if (c < 0x800)
        {
            fprintf(stderr, "%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            fprintf(stderr, "%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
        }
        else
        {
            fprintf(stderr, "%c%c%c%c", 0xF0 | (c >> 18), 0x80 | ((c >> 12) & 0x3F), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
        }
    }
}

/* The id of the first button of each MB_ button set (MB_OK .. MB_CANCELTRYCONTINUE). */
static const int first_button[] = { 1 /* IDOK */, 1 /* IDOK */, 3 /* IDABORT */, 6 /* IDYES */, 6 /* IDYES */, 4 /* IDRETRY */, 2 /* IDCANCEL */ };

/* The runtime looks the DllImport's name up as it is (no W suffix off Windows). */
int MessageBox(void *owner, const uint16_t *text, const uint16_t *caption, uint32_t type)
{
    (void)owner;
    uint32_t buttons = type & 0xF;
    fputs("[MessageBox] ", stderr);
    print_utf16(caption);
    fputc('\n', stderr);
    print_utf16(text);
    fputc('\n', stderr);
    fflush(stderr);
    return buttons < sizeof(first_button) / sizeof(first_button[0]) ? first_button[buttons] : 1;
}

void *GetActiveWindow(void)
{
    return NULL;
}
