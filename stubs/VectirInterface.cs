// Stand-in for the host's plug-in SDK, which can't be had here: just the types and members that the
// plug-in and the stand-in host (Host.cs) use, with plain bodies.
using System;
using System.Collections.Generic;

namespace VectirInterface
{
  /// <summary>
  /// What the host calls on a plug-in it has loaded.
  /// </summary>
  public interface IVectir
  {
    event PluginLogEventHandler PluginLogEvent;

    void Initialise();
    String PluginName { get; }
    String Author { get; }
    Int32 PluginID { get; }
    System.Drawing.Image Icon { get; }
    void ShowPluginDialog();

    List<CommandGroup> CommandGroups { get; }
    ExtendedCommand GetExtendedCommand(Int32 commandID);
    ExtendedCommand EditExtendedCommand(Int32 commandID, ExtendedCommand existingCommand);
    Boolean RunExtendedCommand(Int32 commandID, List<CommandPayload> payload);
  }

  public delegate void PluginEventHandler(Object sender, EventArgs e);
  public delegate void DataSourceEventHandler(Object sender, EventArgs e);
  public delegate void PluginLogEventHandler(Object sender, PluginLogEventArgs e);

  public delegate String GetSettingDelegate(String settingName);
  public delegate void SaveSettingDelegate(String settingName, String value);
  public delegate void DeleteSettingDelegate(String settingName);
  public delegate String GetMessageTranslationDelegate(String message);
  public delegate void RefreshDatasinkDelegate(Int32 dataID);

  public enum CommandType { ctSend }

  public enum PluginLogCategory { Error }

  public class PluginLogEventArgs : EventArgs
  {
    public PluginLogEventArgs(String message, PluginLogCategory category)
    {
      Message = message;
      Category = category;
    }

    public String Message { get; private set; }
    public PluginLogCategory Category { get; private set; }
  }

  public class CommandDescriptor
  {
    public CommandDescriptor(Int32 id, String name, String description, CommandType type, Int32 delay)
    {
      ID = id;
      Name = name;
      Description = description;
      Type = type;
      Delay = delay;
    }

    public Int32 ID { get; private set; }
    public String Name { get; private set; }
    public String Description { get; private set; }
    public CommandType Type { get; private set; }
    public Int32 Delay { get; private set; }
  }

  public class CommandGroup
  {
    public CommandGroup(String name, List<CommandDescriptor> commands)
    {
      Name = name;
      Commands = commands;
    }

    public String Name { get; private set; }
    public List<CommandDescriptor> Commands { get; private set; }
  }

  /// <summary>
  /// A command as the host stores it: the description it shows and the payload it hands back to
  /// RunExtendedCommand.
  /// </summary>
  public class ExtendedCommand
  {
    public ExtendedCommand(String description, List<CommandPayload> payload)
    {
      Description = description;
      Payload = payload;
    }

    public String Description { get; private set; }
    public List<CommandPayload> Payload { get; private set; }
  }

  public class CommandPayload
  {
    public CommandPayload(String value)
    {
      Value = value;
    }

    public String Value { get; private set; }
  }

  public class EventGroup { }

  public class DataGroup { }
}

namespace VectirInterface.RemoteProfiles
{
  public class RemoteProfile
  {
    public delegate List<String> GetProfileNamesDelegate();
    public delegate RemoteProfile GetProfileDelegate(String profileName);
  }
}
