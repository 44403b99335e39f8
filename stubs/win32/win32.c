/* Stand-in for the parts of the Windows C runtime, the C++ library and user32 that the module's
   jobs call: std::wstring, _wcsicmp, wcscpy_s and SendMessageW. Strings are UTF-16. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t wchar;

/* A std::wstring slot: 28 bytes holding a heap, NUL-ended buffer and its length. */
typedef struct __attribute__((packed)) {
    wchar *data;
    uint32_t length;
    char unused[28 - sizeof(wchar *) - sizeof(uint32_t)];
} StdString;

static uint32_t wide_length(const wchar *text)
{
    uint32_t length = 0;
    while (text[length])
        length++;
    return length;
}

StdString *ConstructStdString(StdString *string)
{
    string->data = calloc(1, sizeof(wchar));
    string->length = 0;
    return string;
}

void DestroyStdString(StdString *string)
{
    free(string->data);
    string->data = NULL;
}

StdString *AssignStdString(StdString *string, const wchar *text)
{
    uint32_t length = wide_length(text);
    wchar *data = malloc((length + 1) * sizeof(wchar));
    memcpy(data, text, (length + 1) * sizeof(wchar));
    free(string->data);
    string->data = data;
    string->length = length;
    return string;
}

wchar *GetStdStringData(StdString *string)
{
    return string->data;
}

uint32_t GetStdStringLength(StdString *string)
{
    return string->length;
}

/* Compares with A-Z folded to lower case, as the C locale does. */
int _wcsicmp(const wchar *left, const wchar *right)
{
    for (;; left++, right++) {
        wchar a = (*left >= 'A' && *left <= 'Z') ? *left + 32 : *left;
        wchar b = (*right >= 'A' && *right <= 'Z') ? *right + 32 : *right;
        if (a != b || a == 0)
            return a - b;
    }
}

/* Copies with the terminator; a buffer too small gets an empty string and ERANGE (34). */
int wcscpy_s(wchar *target, uint32_t size, const wchar *source)
{
    uint32_t length = wide_length(source);
    if (length >= size) {
        if (size)
            target[0] = 0;
        return 34;
    }
    memcpy(target, source, (length + 1) * sizeof(wchar));
    return 0;
}

/* The front end's owner window: each message is a line on standard output. */
int SendMessageW(void *window, uint32_t message, uint32_t wParam, int32_t lParam)
{
    printf("SendMessageW(%p, %u, %u, %d)\n", window, message, wParam, lParam);
    fflush(stdout);
    return 0;
}
