/*
 * Stand-in for SnHelper.dll, the native Windows library whose GenerateClientID UserBusiness.UserLogin
 * calls; it can't be had here. The build compiles this file into libSnHelper.so beside each program
 * (Mono maps SnHelper.dll to it). It writes an id derived from this machine into the caller's buffer
 * (128 characters): the system's machine id, or the host name where there is none.
 */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

int GenerateClientID(char *sn)
{
    char id[64] = "";
    FILE *f = fopen("/etc/machine-id", "r");
    if (f != NULL)
    {
        if (fgets(id, sizeof(id), f) == NULL)
            id[0] = '\0';
        fclose(f);
    }
    id[strcspn(id, "\r\n")] = '\0';
    if (id[0] == '\0' && gethostname(id, sizeof(id) - 1) != 0)
        return -1;
    snprintf(sn, 128, "%s", id);
    return 0;
}
