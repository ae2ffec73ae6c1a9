using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VectirInterface;

namespace Keyboard
{
  /// <summary>
  /// Creates, edits and runs keyboard macros. A macro's payload holds the keys, in SendKeys notation
  /// ("^s", "Hello{ENTER}"), then the process name of the application to send them to, which is
  /// empty for the window in front. Only KeyboardMacroDialog touches WPF, so Mono can load this class.
  /// </summary>
  public class KeyboardController
  {
    public delegate void ControllerLogDelegate(string mssg, PluginLogCategory category);

    private const Int32 KEYS_PAYLOAD = 0;
    private const Int32 APPLICATION_PAYLOAD = 1;

    [DllImport("user32.dll")]
    private static extern Boolean SetForegroundWindow(IntPtr hwnd);

    private ControllerLogDelegate logDelegate;
    private VisibleWindowFinder visibleWindowFinder;

    public KeyboardController()
    {
      visibleWindowFinder = new VisibleWindowFinder();
    }

    public void BindLogDelegate(ControllerLogDelegate logDelegate)
    {
      this.logDelegate = logDelegate;
    }

    /// <summary>
    /// Shows the macro dialog, filled from existingCommand when editing. OK gives a new command;
    /// Cancel gives existingCommand as it was, which is null for a new one.
    /// </summary>
    public ExtendedCommand GetKeyboardCommand(ExtendedCommand existingCommand)
    {
      KeyboardMacroDialog dlg = null;
      List<CommandPayload> payload = null;

      dlg = new KeyboardMacroDialog();

      if (existingCommand != null)
      {
        dlg.Keys = PayloadValue(existingCommand.Payload, KEYS_PAYLOAD);
        dlg.ProcessName = PayloadValue(existingCommand.Payload, APPLICATION_PAYLOAD);
      }

      if (dlg.ShowDialog() != true)
        return existingCommand;

      payload = new List<CommandPayload>();
      payload.Add(new CommandPayload(dlg.Keys));
      payload.Add(new CommandPayload(dlg.ProcessName));

      return new ExtendedCommand("Keys " + dlg.Keys + " to " + (dlg.ProcessName == "" ? "the window in front" : dlg.ProcessName), payload);
    }

    /// <summary>
    /// With an application named, brings its first visible window to the front before sending the
    /// keys; when it has none, nothing is sent and an error is logged.
    /// </summary>
    public void RunCommand(List<CommandPayload> payload)
    {
      String keys = PayloadValue(payload, KEYS_PAYLOAD);
      String application = PayloadValue(payload, APPLICATION_PAYLOAD);
      Int32 applicationHwnd = 0;

      if (application != "")
      {
        visibleWindowFinder.FindVisibleWindows(delegate (String processName, String windowName, Int32 hwnd)
        {
          if (applicationHwnd == 0 && processName == application)
            applicationHwnd = hwnd;
        });

        if (applicationHwnd == 0)
        {
          Log("No window of the application " + application + " was found, so the keys were not sent.", PluginLogCategory.Error);
          return;
        }

        SetForegroundWindow(new IntPtr(applicationHwnd));
      }

      SendKeys.SendWait(keys);
    }

    /// <summary>
    /// An absent value reads as empty.
    /// </summary>
    private static String PayloadValue(List<CommandPayload> payload, Int32 index)
    {
      if (payload == null || index >= payload.Count || payload[index].Value == null)
        return "";
      else
        return payload[index].Value;
    }

    private void Log(String mssg, PluginLogCategory category)
    {
      ControllerLogDelegate dlgt = logDelegate;
      if (dlgt != null)
        dlgt(mssg, category);
    }
  }
}
