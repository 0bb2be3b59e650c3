/* Stand-in for the analytics SDK's native core (Zendeto_Native_DataCollector) and its server.
   ZENDETO_VR_SDK names the headset kit; each call that sends data writes one line to the file
   named by ZENDETO_OUTPUT (stderr when none is named). Each call reports back through the debug
   callback: 0 (plain) on success, 1 (error) on a refusal, 4 (debug) for each metric sent. */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*debug_function)(int type, const char *message);

static debug_function debug_callback;

static void report(int type, const char *format, ...)
{
    char message[512];
    va_list args;
    va_start(args, format);
    vsnprintf(message, sizeof message, format, args);
    va_end(args);
    if (debug_callback) debug_callback(type, message);
}

static int write_line(const char *format, ...)
{
    const char *path = getenv("ZENDETO_OUTPUT");
    FILE *out = path && *path ? fopen(path, "a") : stderr;
    va_list args;
    if (!out) return 1;
    va_start(args, format);
    fputs("[zendeto] ", out);
    vfprintf(out, format, args);
    fputc('\n', out);
    va_end(args);
    if (out != stderr) fclose(out);
    return 0;
}

int zendetoGetVrSdkType(char *sdk_type)
{
    const char *kit = getenv("ZENDETO_VR_SDK");
    if (!kit || !*kit) return 1;
    strncpy(sdk_type, kit, 1023);
    sdk_type[1023] = '\0';
    return 0;
}

void zendetoSetDebugFunction(debug_function callback)
{
    debug_callback = callback;
}

int zendetoConnect(const char *app_id, const char *app_secret)
{
    if (!app_id || !*app_id || !app_secret || !*app_secret) {
        report(1, "native: connection refused, empty credentials");
        return 1;
    }
    report(0, "native: connected as %s", app_id);
    return 0;
}

int zendetoSetMetric(int metric_type, const char *path, const char *key, const char *value, unsigned char is_numeric)
{
    if (!path || !*path || !key || !*key) {
        report(1, "native: metric refused, no path or key");
        return 1;
    }
    report(4, "native: metric %s/%s", path, key);
    return write_line("metric %s %s/%s=%s%s", metric_type == 0 ? "static" : "dynamic", path, key,
                      value ? value : "", is_numeric ? " (numeric)" : "");
}

int zendetoSendCustomEvent(const char *event_name, const char *value, int type)
{
    report(0, "native: event %s", event_name);
    return write_line("event %s=%s (type %d)", event_name, value ? value : "", type);
}

int zendetoOnPause(void) { report(0, "native: paused"); return write_line("pause"); }

int zendetoOnResume(void) { report(0, "native: resumed"); return write_line("resume"); }

int zendetoOnDisable(void) { report(0, "native: disabled"); return write_line("disable"); }
