/* Stand-in for winspool.drv, the Windows spooler: GetDefaultPrinter answers with CUPS's default
   printer. Built into libwinspool.drv.so, which Mono loads for [DllImport("winspool.drv")]. */
#include <string.h>

const char *cupsGetDefault(void);

int GetDefaultPrinter(char *name, int *size)
{
    const char *printer = cupsGetDefault();
    if (printer == NULL || (int)strlen(printer) >= *size)
        return 0;
    strcpy(name, printer);
    *size = (int)strlen(printer) + 1;
    return 1;
}
