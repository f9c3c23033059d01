/* Stand-in for the Windows-only InfoReport.dll:
   appends each report to the file named by INFOREPORT_OUTBOX, else InfoReport.txt. */
#include <stdio.h>
#include <stdlib.h>

int SendInfoReport(char *product, char *email, char *content, char *minidump)
{
    const char *path = getenv("INFOREPORT_OUTBOX");
    FILE *f = fopen(path ? path : "InfoReport.txt", "a");
    if (!f)
        return 1;
    int failed = fprintf(f, "Product: %s\nFrom: %s\n%s\nMinidump: %s\n\n",
                         product, email, content, minidump ? minidump : "") < 0;
    return fclose(f) != 0 || failed;
}
