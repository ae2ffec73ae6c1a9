/*
 * Stand-in for the Windows user32 functions that the plug-in calls, which this machine lacks.
 * It works on the X display: the root window's children are the top-level windows, a viewable
 * window is a visible one, WM_NAME is the title, and the X-Resource extension tells which process
 * owns a window. Mono resolves user32.dll to the libuser32.so that this builds.
 */
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/extensions/XRes.h>

typedef int (*WNDENUMPROC)(void *hwnd, void *lParam);

/* An X error, such as a window closed while it is read, fails the call instead of the process. */
static int IgnoreError(Display *display, XErrorEvent *error)
{
  return 0;
}

static Display *OpenDisplay(void)
{
  static Display *display = NULL;

  if (display == NULL)
  {
    XInitThreads();
    XSetErrorHandler(IgnoreError);
    display = XOpenDisplay(NULL);
  }

  return display;
}

int EnumWindows(WNDENUMPROC enumProc, void *lParam)
{
  Display *display = OpenDisplay();
  Window root, parent, *children = NULL;
  unsigned int count = 0, i;

  if (display == NULL || !XQueryTree(display, DefaultRootWindow(display), &root, &parent, &children, &count))
    return 0;

  /* X lists the children bottom first; Windows enumerates from the top. */
  for (i = count; i > 0; i--)
    if (!enumProc((void *) children[i - 1], lParam))
      break;

  if (children != NULL)
    XFree(children);
  return 1;
}

int IsWindowVisible(void *hwnd)
{
  Display *display = OpenDisplay();
  XWindowAttributes attributes;

  return display != NULL && XGetWindowAttributes(display, (Window) hwnd, &attributes)
    && attributes.map_state == IsViewable;
}

/* Copies at most maxCount - 1 bytes of the title and a terminating zero; returns the bytes copied. */
int GetWindowTextA(void *hwnd, char *text, int maxCount)
{
  Display *display = OpenDisplay();
  char *name = NULL;
  int length = 0;

  if (maxCount <= 0)
    return 0;
  if (display != NULL && XFetchName(display, (Window) hwnd, &name) && name != NULL)
  {
    length = (int) strlen(name);
    if (length > maxCount - 1)
      length = maxCount - 1;
    memcpy(text, name, length);
    XFree(name);
  }
  text[length] = '\0';
  return length;
}

/* Returns the owner's process id as its thread id too, which is its main thread's id on Linux. */
unsigned int GetWindowThreadProcessId(void *hwnd, unsigned int *processId)
{
  Display *display = OpenDisplay();
  XResClientIdSpec spec;
  XResClientIdValue *values = NULL;
  long count = 0, i;
  pid_t pid = -1;

  spec.client = (XID) hwnd;
  spec.mask = XRES_CLIENT_ID_PID_MASK;
  if (display != NULL && XResQueryClientIds(display, 1, &spec, &count, &values) == Success)
  {
    for (i = 0; i < count && pid == -1; i++)
      pid = XResGetClientPid(&values[i]);
    XResClientIdsDestroy(count, values);
  }

  if (pid == -1)
    pid = 0;
  if (processId != NULL)
    *processId = (unsigned int) pid;
  return (unsigned int) pid;
}

/* Raises the window and gives it the input focus. */
int SetForegroundWindow(void *hwnd)
{
  Display *display = OpenDisplay();

  if (display == NULL)
    return 0;
  XRaiseWindow(display, (Window) hwnd);
  XSetInputFocus(display, (Window) hwnd, RevertToParent, CurrentTime);
  XSync(display, False);
  return 1;
}
