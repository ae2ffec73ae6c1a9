/*
 * Wraps a native window finder held through an unmanaged pointer and turns its results into
 * managed strings. FindVisibleWindows stores the caller's delegate and starts the native search
 * with windowFoundCB. OnVisibleWindowFound matches the native callback signature: it converts the
 * name pointers, trims the executable extension from the process name and forwards the result.
 * Dispose frees the native finder, and ReleaseWindowFinder's null check makes any later call do
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

public partial class VisibleWindowFinder : IDisposable
{
  public delegate void VisibleWindowFoundDelegate(String processName, String windowName, Int32 hwnd);

  private unsafe delegate void WindowFoundDelegate(sbyte* lptstrProcessName, sbyte* lptstrWindowName, IntPtr hwnd);

  private unsafe WindowFinder* windowFinder;
  private VisibleWindowFoundDelegate visibleWindowFoundDelegate;
  private GCHandle gch;

  private unsafe void ReleaseWindowFinder()
  {
    if (windowFinder != null)
    {
      NativeWindowFinder.Delete(windowFinder);
      windowFinder = null;
    }
  }

  public unsafe void FindVisibleWindows(VisibleWindowFoundDelegate dlgt)
  {
    // Kept in a field so that each callback reaches the latest caller; a later call replaces it.
    visibleWindowFoundDelegate = dlgt;
    NativeWindowFinder.FindWindows(windowFinder, windowFoundCB);
  }

  private unsafe void OnVisibleWindowFound(sbyte* lptstrProcessName, sbyte* lptstrWindowName, IntPtr hwnd)
  {
    String processName = null;
    String windowName = null;

    if (visibleWindowFoundDelegate != null)
    {
      // new String(sbyte*) reads up to the terminating null byte using the default ANSI code page.
      processName = new String(lptstrProcessName);

      // Cuts at the first ".exe": "notepad.exe" becomes "notepad" and "a.exe.bak" becomes "a".
      // Only all-lowercase or all-uppercase forms match, so "App.Exe" stays whole.
      if (processName.Contains(".exe"))
        processName = processName.Remove(processName.IndexOf(".exe"));
      else if (processName.Contains(".EXE"))
        processName = processName.Remove(processName.IndexOf(".EXE"));

      windowName = new String(lptstrWindowName);

      visibleWindowFoundDelegate(processName, windowName, hwnd.ToInt32());
    }
  }

  protected virtual void Dispose(bool notFromFinalised)
  {
    // The finalizer path releases nothing; only an explicit Dispose frees the native finder.
    if (notFromFinalised)
    {
      ReleaseWindowFinder();
    }
  }

  public void Dispose()
  {
    Dispose(true);
    // Finalization is suppressed because the native finder has already been released.
    GC.SuppressFinalize(this);
  }
}
