/*
 * Stand-in for Windows' keybd_event (user32.dll) under Mono: sends each key press or release
 * to the X display named by DISPLAY through the XTest extension. Only the four virtual keys
 * that GUI.cs sends are known: F4, Tab, Alt and Enter.
 */
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <X11/extensions/XTest.h>

#define KEYEVENTF_KEYUP 2

int keybd_event(unsigned char vk, unsigned char scan, int flags, int info)
{
	static Display *display = NULL;
	KeySym keysym;

	switch (vk)
	{
		case 0x73: keysym = XK_F4; break;
		case 0x09: keysym = XK_Tab; break;
		case 0x12: keysym = XK_Alt_L; break;
		case 0x0D: keysym = XK_Return; break;
		default: return 0;
	}
	if (display == NULL && (display = XOpenDisplay(NULL)) == NULL)
		return 0;
	XTestFakeKeyEvent(display, XKeysymToKeycode(display, keysym), !(flags & KEYEVENTF_KEYUP), CurrentTime);
	XFlush(display);
	return 1;
}
