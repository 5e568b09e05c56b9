/* Stand-in for the glove vendor's native SGConnect library (not its code): the three entry points that
 * SenseCom's ISGConnect imports. The "ports" are the addresses of the simulated glove system file that
 * the environment variable SGCORE_SYSTEM names (format at the top of SimulatedSystem.cs); no file means no ports. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define OUTPUT_SIZE 4096 /* ISGConnect hands in a StringBuilder of 4096 characters */

int Init(void) { return 1; }

int Dispose(void) { return 1; }

/* Writes the addresses of the file's lines, joined by '@', into output. Answers 1. */
int GetPortInfo(int withBT, char *output)
{
    size_t used = 0;
    char line[1024];
    const char *path = getenv("SGCORE_SYSTEM");
    FILE *file = path != NULL ? fopen(path, "r") : NULL;
    (void)withBT;
    output[0] = '\0';
    while (file != NULL && fgets(line, sizeof line, file) != NULL)
    {
        char *comment = strchr(line, '#');
        char *address;
        if (comment != NULL)
            *comment = '\0';
        address = strtok(line, " \t\r\n");
        if (address == NULL || used + strlen(address) + 2 >= OUTPUT_SIZE)
            continue;
        if (used > 0)
            output[used++] = '@';
        strcpy(output + used, address);
        used += strlen(address);
    }
    if (file != NULL)
        fclose(file);
    return 1;
}
