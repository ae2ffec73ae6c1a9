// Stand-in for the host program, which can't be had here: a console program that loads a plug-in
// assembly and does the host's part in listing, creating, editing and running its commands.
using System;
using System.Collections.Generic;
using System.Reflection;
using VectirInterface;

namespace Vectir.Plugins.SDK
{
  public static class Host
  {
    private const String USAGE = "usage: Vectir <plugin.dll> [run|edit <id> <keys> [application] | new <id> | about]";

    /// <summary>
    /// Creates each public plug-in class in the assembly named first, lists it, then carries out
    /// the verb that follows, if any.
    /// </summary>
    [STAThread]
    public static Int32 Main(String[] args)
    {
      Assembly assembly = null;
      Type[] types = null;
      IVectir plugin = null;
      System.Drawing.Image icon = null;

      if (args.Length == 0)
      {
        Console.Error.WriteLine(USAGE);
        return 2;
      }

      assembly = Assembly.LoadFrom(args[0]);
      try
      {
        types = assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException e)
      {
        // A type that can't be loaded, such as a WPF dialog under Mono, is left null.
        types = e.Types;
      }

      foreach (Type type in types)
      {
        if (!IsPlugin(type))
          continue;

        plugin = (IVectir) Activator.CreateInstance(type);
        plugin.PluginLogEvent += delegate (Object sender, PluginLogEventArgs e)
        {
          Console.WriteLine("log {0}: {1}", e.Category, e.Message);
        };
        plugin.Initialise();

        Console.WriteLine("plug-in {0} by {1}, id {2}", plugin.PluginName, plugin.Author, plugin.PluginID);
        // Each read of Icon loads it from the resources again, so it is read once.
        icon = plugin.Icon;
        Console.WriteLine(icon == null ? "no icon" : "icon " + icon.Width + "x" + icon.Height);

        foreach (CommandGroup commandGroup in plugin.CommandGroups)
          foreach (CommandDescriptor command in commandGroup.Commands)
            Console.WriteLine("command {0}: {1}", command.ID, command.Name);

        if (args.Length > 1 && !Drive(plugin, args))
        {
          Console.Error.WriteLine(USAGE);
          return 2;
        }
      }

      return 0;
    }

    /// <summary>
    /// A type that fails to load, such as a WPF dialog under Mono, is no plug-in.
    /// </summary>
    private static Boolean IsPlugin(Type type)
    {
      try
      {
        return type != null && type.IsPublic && !type.IsAbstract && typeof(IVectir).IsAssignableFrom(type);
      }
      catch (TypeLoadException)
      {
        return false;
      }
    }

    /// <summary>
    /// The stored command of run and edit holds the values after the id as its payload, in order.
    /// </summary>
    private static Boolean Drive(IVectir plugin, String[] args)
    {
      Int32 commandID = 0;
      ExtendedCommand command = null;
      List<CommandPayload> payload = null;

      if (args[1] == "about" && args.Length == 2)
      {
        plugin.ShowPluginDialog();
        return true;
      }

      if (args.Length < 3 || !Int32.TryParse(args[2], out commandID))
        return false;

      payload = new List<CommandPayload>();
      for (Int32 i = 3; i < args.Length; i++)
        payload.Add(new CommandPayload(args[i]));

      if (args[1] == "run" && payload.Count > 0)
        command = new ExtendedCommand("", payload);
      else if (args[1] == "edit" && payload.Count > 0)
        command = plugin.EditExtendedCommand(commandID, new ExtendedCommand("", payload));
      else if (args[1] == "new" && payload.Count == 0)
        command = plugin.GetExtendedCommand(commandID);
      else
        return false;

      if (command == null)
      {
        Console.WriteLine("no command");
        return true;
      }

      if (command.Description != "")
        Console.WriteLine("command: {0}", command.Description);
      Console.WriteLine("RunExtendedCommand returned {0}", plugin.RunExtendedCommand(commandID, command.Payload));
      return true;
    }
  }
}
