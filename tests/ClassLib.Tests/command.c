/* A command handler for the CommandServer tests: it answers the request's text (UTF-16, as the
   mailbox carries it) with a '!' added, as ANSI text. */
#include <string.h>

void Hello(const unsigned short *request, char *response)
{
    int n = 0;
    for (; request[n] && n < 200; n++)
        response[n] = (char)request[n];
    strcpy(response + n, "!");
}
