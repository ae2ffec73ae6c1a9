using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Keyboard;
using VectirInterface;
using Xunit;

// The tests share the display's focus, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Keyboard.Tests
{
  public class KeyboardPluginTests
  {
    private static readonly String TestProcessName = Process.GetCurrentProcess().MainModule.ModuleName.Replace(".exe", "");

    /// <summary>
    /// A titled form with a text box, shown in the test's own process and drawn on the display.
    /// </summary>
    private static Form ShowForm(String title, out TextBox textBox)
    {
      Form form = new Form();
      form.Text = title;
      textBox = new TextBox();
      form.Controls.Add(textBox);
      form.Show();
      for (Int32 i = 0; i < 20; i++)
      {
        Application.DoEvents();
        System.Threading.Thread.Sleep(10);
      }
      return form;
    }

    private static KeyboardPlugin InitialisedPlugin(List<PluginLogEventArgs> log)
    {
      KeyboardPlugin plugin = new KeyboardPlugin();
      plugin.PluginLogEvent += delegate (Object sender, PluginLogEventArgs e) { log.Add(e); };
      plugin.Initialise();
      return plugin;
    }

    private static List<CommandPayload> Payload(String keys, String application)
    {
      return new List<CommandPayload> { new CommandPayload(keys), new CommandPayload(application) };
    }

    [Fact]
    public void HostListsThePluginItsIconAndItsCommand()
    {
      KeyboardPlugin plugin = InitialisedPlugin(new List<PluginLogEventArgs>());

      Assert.Equal("Keyboard", plugin.PluginName);
      Assert.Equal(20001, plugin.PluginID);
      Assert.Equal(16, plugin.Icon.Width);
      Assert.Equal(16, plugin.Icon.Height);

      CommandDescriptor command = Assert.Single(Assert.Single(plugin.CommandGroups).Commands);
      Assert.Equal(0, command.ID);
      Assert.Equal("Keyboard macro", command.Name);
      Assert.Equal(CommandType.ctSend, command.Type);
      Assert.Equal(300, command.Delay);
    }

    [Fact]
    public void FinderReportsAVisibleWindowOfThisProcess()
    {
      TextBox textBox;
      List<String> found = new List<String>();

      using (Form form = ShowForm("Finder test window", out textBox))
      using (VisibleWindowFinder finder = new VisibleWindowFinder())
      {
        finder.FindVisibleWindows(delegate (String processName, String windowName, Int32 hwnd)
        {
          if (hwnd != 0)
            found.Add(processName + "|" + windowName);
        });
      }

      Assert.Contains(TestProcessName + "|Finder test window", found);
    }

    [Fact]
    public void MacroTypesItsKeysIntoTheNamedApplication()
    {
      TextBox textBox;
      List<PluginLogEventArgs> log = new List<PluginLogEventArgs>();
      KeyboardPlugin plugin = InitialisedPlugin(log);

      using (Form form = ShowForm("Macro test window", out textBox))
      {
        Assert.True(plugin.RunExtendedCommand(0, Payload("abc", TestProcessName)));
        Application.DoEvents();

        Assert.Equal("abc", textBox.Text);
      }
      Assert.Empty(log);
    }

    [Fact]
    public void MacroForAnApplicationThatIsNotRunningSendsNothingAndLogsIt()
    {
      TextBox textBox;
      List<PluginLogEventArgs> log = new List<PluginLogEventArgs>();
      KeyboardPlugin plugin = InitialisedPlugin(log);

      using (Form form = ShowForm("Not running test window", out textBox))
      {
        // A macro with no keys brings the form to the front, where it would get any keys sent.
        plugin.RunExtendedCommand(0, Payload("", TestProcessName));
        plugin.RunExtendedCommand(0, Payload("abc", "notrunning"));
        Application.DoEvents();

        Assert.Equal("", textBox.Text);
      }
      PluginLogEventArgs entry = Assert.Single(log);
      Assert.Equal(PluginLogCategory.Error, entry.Category);
      Assert.Contains("notrunning", entry.Message);
    }

    [Fact]
    public void MacroWithNoApplicationTypesIntoTheWindowInFront()
    {
      TextBox textBox;
      List<PluginLogEventArgs> log = new List<PluginLogEventArgs>();
      KeyboardPlugin plugin = InitialisedPlugin(log);

      using (Form form = ShowForm("Front test window", out textBox))
      {
        plugin.RunExtendedCommand(0, Payload("", TestProcessName));
        plugin.RunExtendedCommand(0, new List<CommandPayload> { new CommandPayload("xyz") });
        Application.DoEvents();

        Assert.Equal("xyz", textBox.Text);
      }
      Assert.Empty(log);
    }
  }
}
