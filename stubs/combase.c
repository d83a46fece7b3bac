/* Stand-in for Windows' combase.dll and the Windows Hello verifier: see the README. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef struct { uint32_t length; uint16_t text[]; } String;
static const char *states[] = { "Available", "DeviceNotPresent", "NotConfiguredForUser", "DisabledByPolicy", "DeviceBusy" };
static const unsigned char asyncInfoIid[16] = { 0x36, 0, 0, 0, 0, 0, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46 };
static int result;
static void **factory, **info, **operation;

HRESULT RoInitialize(int type) { return 0; }

HRESULT WindowsCreateString(const uint16_t *text, uint32_t length, String **value)
{
    *value = malloc(sizeof(String) + length * 2);
    (*value)->length = length;
    memcpy((*value)->text, text, length * 2);
    return 0;
}

HRESULT WindowsDeleteString(String *value) { free(value); return 0; }

static uint32_t addRef(void *self) { return 1; }
static HRESULT notImplemented(void) { return 0x80004001; }
static HRESULT factoryQueryInterface(void *self, const void *iid, void **value) { *value = &factory; return 0; }
static HRESULT operationQueryInterface(void *self, const void *iid, void **value)
{
    *value = memcmp(iid, asyncInfoIid, 16) ? &operation : &info;
    return 0;
}
static HRESULT getStatus(void *self, int *status) { *status = 1; return 0; }
static HRESULT getResults(void *self, int *value) { *value = result; return 0; }

static HRESULT requestVerificationForWindowAsync(void *self, intptr_t window, String *message, const void *iid, void **value)
{
    const char *state = getenv("USERCONSENT");
    int i = 0;
    while (state && i < 5 && strcmp(state, states[i])) i++;
    if (i == 5) return 0x80070057;
    if (i == 0) {
        char text[message->length * 3 + 1], *in = (char *)message->text, *out = text, line[16] = "";
        size_t inLeft = message->length * 2, outLeft = sizeof text - 1;
        iconv_t utf8 = iconv_open("UTF-8", "UTF-16LE");
        iconv(utf8, &in, &inLeft, &out, &outLeft);
        iconv_close(utf8);
        *out = 0;
        fprintf(stderr, "Window %lld: %s (y/n)? ", (long long)window, text);
        fgets(line, sizeof line, stdin);
        line[strcspn(line, "\r\n")] = 0;
        i = strcmp(line, "y") ? 6 : 0;
    }
    result = i;
    *value = &operation;
    return 0;
}

/* Mono calls the first method after IInspectable's at slot 7, as if IDispatch stood before it, where
   Windows calls slot 6: both slots hold it. */
static void *factoryMethods[] = { factoryQueryInterface, addRef, addRef, notImplemented, notImplemented, notImplemented,
    requestVerificationForWindowAsync, requestVerificationForWindowAsync };
static void *infoMethods[] = { operationQueryInterface, addRef, addRef, notImplemented, notImplemented, notImplemented, getStatus, getStatus };
static void *operationMethods[] = { operationQueryInterface, addRef, addRef, notImplemented, notImplemented, notImplemented, getResults, getResults };
static void **factory = factoryMethods, **info = infoMethods, **operation = operationMethods;

HRESULT RoGetActivationFactory(String *name, const void *iid, void **value)
{
    const char *className = "Windows.Security.Credentials.UI.UserConsentVerifier";
    uint32_t i = 0;
    while (i < name->length && className[i] && name->text[i] == (uint16_t)className[i]) i++;
    if (i != name->length || className[i]) return 0x80040154;
    *value = &factory;
    return 0;
}
