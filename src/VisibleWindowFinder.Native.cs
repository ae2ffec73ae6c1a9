using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// The native half of VisibleWindowFinder: the finder's text buffers and the user32 calls that
/// enumerate the top-level windows.
/// </summary>
public partial class VisibleWindowFinder
{
  private WindowFoundDelegate windowFoundCB;

  /// <summary>
  /// gch holds the callback for as long as native code may call it.
  /// </summary>
  public unsafe VisibleWindowFinder()
  {
    windowFoundCB = new WindowFoundDelegate(this.OnVisibleWindowFound);
    gch = GCHandle.Alloc(windowFoundCB);
    windowFinder = NativeWindowFinder.New();
  }

  ~VisibleWindowFinder()
  {
    Dispose(false);
  }

  /// <summary>
  /// The buffers that a window's title and its owner's module file name are written into, each
  /// ending in a zero byte.
  /// </summary>
  private unsafe struct WindowFinder
  {
    public const Int32 NAME_LENGTH = 260;

    public fixed sbyte windowName[NAME_LENGTH];
    public fixed sbyte processName[NAME_LENGTH];
  }

  private static class NativeWindowFinder
  {
    private delegate Boolean EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

    [DllImport("user32.dll")]
    private static extern Boolean EnumWindows(EnumWindowsProc enumProc, IntPtr lParam);

    [DllImport("user32.dll")]
    private static extern Boolean IsWindowVisible(IntPtr hwnd);

    [DllImport("user32.dll", CharSet = CharSet.Ansi)]
    private static extern unsafe Int32 GetWindowText(IntPtr hwnd, sbyte* lpString, Int32 nMaxCount);

    [DllImport("user32.dll")]
    private static extern UInt32 GetWindowThreadProcessId(IntPtr hwnd, out UInt32 processID);

    public static unsafe WindowFinder* New()
    {
      return (WindowFinder*) Marshal.AllocHGlobal(sizeof(WindowFinder));
    }

    public static unsafe void Delete(WindowFinder* windowFinder)
    {
      Marshal.FreeHGlobal((IntPtr) windowFinder);
    }

    /// <summary>
    /// Calls windowFound for each visible top-level window with a title, with the owning
    /// process's module file name as Windows gives it ("notepad.exe"). A window whose process
    /// can't be read, or has ended, is passed over.
    /// </summary>
    public static unsafe void FindWindows(WindowFinder* windowFinder, WindowFoundDelegate windowFound)
    {
      EnumWindows(delegate (IntPtr hwnd, IntPtr lParam)
      {
        UInt32 processID = 0;
        String moduleName = null;
        Byte[] moduleNameBytes = null;
        Int32 length = 0;

        if (!IsWindowVisible(hwnd) || GetWindowText(hwnd, windowFinder->windowName, WindowFinder.NAME_LENGTH) == 0)
          return true;

        GetWindowThreadProcessId(hwnd, out processID);
        try
        {
          moduleName = Process.GetProcessById((Int32) processID).MainModule.ModuleName;
        }
        catch (SystemException)
        {
          return true;
        }

        moduleNameBytes = Encoding.Default.GetBytes(moduleName);
        length = Math.Min(moduleNameBytes.Length, WindowFinder.NAME_LENGTH - 1);
        Marshal.Copy(moduleNameBytes, 0, (IntPtr) windowFinder->processName, length);
        windowFinder->processName[length] = 0;

        windowFound(windowFinder->processName, windowFinder->windowName, hwnd);
        return true;
      }, IntPtr.Zero);
    }
  }
}
