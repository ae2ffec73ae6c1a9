/*
 * Offers the host a single keyboard-macro command through IVectir and hands creating, editing and
 * running it to a KeyboardController. Initialise must be called before any command method, because
 * it creates the controller and routes its log output to LogPluginMessage, which raises
 * PluginLogEvent. Event and data-source members do nothing: the group lists are null and the
 * setters return fixed values. Setting delegates bound by the host are only stored.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Windows;
using VectirInterface;
using VectirInterface.RemoteProfiles;

namespace Keyboard
{
  public class KeyboardPlugin : IVectir
  {
    /// <summary>
    /// ID of the only command offered; GetExtendedCommand, EditExtendedCommand and
    /// RunExtendedCommand act only for this value.
    /// </summary>
    private const Int32 KEYBOARD_COMMAND = 0;
    /// <summary>
    /// Passed as the last argument of the command's CommandDescriptor in CommandGroups.
    /// </summary>
    private const Int32 DEFAULT_DELAY = 300;

    public virtual event PluginEventHandler PluginEvent;
    public virtual event DataSourceEventHandler DataSourceEvent;
    public virtual event PluginLogEventHandler PluginLogEvent;

    private GetSettingDelegate getSettingDelegate;
    private SaveSettingDelegate saveSettingDelegate;
    private DeleteSettingDelegate deleteSettingDelegate;
    private GetMessageTranslationDelegate getTranslationDelegate;

    private KeyboardController keyboardController;

    #region IControl and IPlugin interface members

    public KeyboardPlugin()
    {
    }

    public virtual void Initialise()
    {
      // The command methods call keyboardController directly, so they depend on this having run
      // first.
      keyboardController = new KeyboardController();
      keyboardController.BindLogDelegate(new KeyboardController.ControllerLogDelegate(this.LogPluginMessage));
    }

    public virtual void ClosePlugin() { }

    public virtual void EnablePlugin() { }
    public virtual void DisablePlugin() { }

    public virtual string PluginName { get { return "Keyboard"; } }
    public virtual string Author { get { return "Zenrimex Technology"; } }

    public virtual DateTime ReleaseDate { get { return new DateTime(); } }

    public virtual Int32 PluginID { get { return 20001; } }

    public virtual System.Drawing.Image Icon
    {
      get
      {
        // A new ResourceManager is built on every get; GetObject returns null when no resource has
        // that name, and the cast then also yields null.
        ResourceManager resourceManager = new ResourceManager("Keyboard.ResourceImg", Assembly.GetExecutingAssembly());

        return (System.Drawing.Image) resourceManager.GetObject("icon-16x16");
      }
    }

    /// <summary>
    /// This method should display a plugin dialog to allow a user to edit any required parameters
    /// for the plugin.
    /// </summary>
    public virtual void ShowPluginDialog()
    {
      // A new dialog is created on each call; ShowDialog blocks until it closes, and its result is
      // not read.
      KeyboardPluginDialog dlg = new KeyboardPluginDialog();

      dlg.ShowDialog();
    }

    public virtual void BindGetSettingDelegate(GetSettingDelegate getSettingDelegate)
    {
      this.getSettingDelegate = getSettingDelegate;
    }
    public virtual void BindSaveSettingDelegate(SaveSettingDelegate saveSettingDelegate)
    {
      this.saveSettingDelegate = saveSettingDelegate;
    }
    public virtual void BindDeleteSettingDelegate(DeleteSettingDelegate deleteSettingDelegate)
    {
      this.deleteSettingDelegate = deleteSettingDelegate;
    }
    public virtual void BindGetMessageTranslationDelegate(GetMessageTranslationDelegate getMessageTranslationDelegate)
    {
      getTranslationDelegate = getMessageTranslationDelegate;
    }
    public virtual void BindRefreshDatasinkDelegate(RefreshDatasinkDelegate refreshDatasinkDelegate) { }

    #endregion

    #region ICommand interface properties and methods

    public virtual List<CommandGroup> CommandGroups
    {
      get
      {
        // A fresh list is built on every get, holding one group with an empty name and the one
        // descriptor.
        List<CommandGroup> commandGroups = new List<CommandGroup>(0);

        List<CommandDescriptor> commands = new List<CommandDescriptor>();

        commands.Add(new CommandDescriptor(KeyboardPlugin.KEYBOARD_COMMAND, "Keyboard macro", "Creates a keyboard macro", CommandType.ctSend, KeyboardPlugin.DEFAULT_DELAY));
        CommandGroup commandGroup = new CommandGroup("", commands);

        commandGroups.Add(commandGroup);

        return commandGroups;
      }
    }

    public virtual ExtendedCommand GetExtendedCommand(Int32 commandID)
    {
      if (commandID == KEYBOARD_COMMAND)
        return keyboardController.GetKeyboardCommand(null);
      else
        return null;
    }

    public virtual ExtendedCommand EditExtendedCommand(Int32 commandID, ExtendedCommand existingCommand)
    {
      if (commandID == KEYBOARD_COMMAND)
        return keyboardController.GetKeyboardCommand(existingCommand);
      else
        return null;
    }

    public virtual Boolean RunStandardCommand(Int32 commandID)
    {
      // Returns true for any ID; the only command listed is the extended keyboard command.
      return true;
    }

    public virtual Boolean RunExtendedCommand(Int32 commandID, List<CommandPayload> payload)
    {
      if (commandID == KEYBOARD_COMMAND)
      {
        // The true that follows reports that the ID was handled, not how RunCommand went.
        keyboardController.RunCommand(payload);

        return true;
      }

      return false;
    }

    #endregion

    #region IEvent interface properties and methods

    public virtual List<EventGroup> EventGroups
    {
      get
      {
        // Null means the plugin raises no events.
        return null;
      }
    }
    #endregion

    #region IDataSource and IDataSink interface properties and methods
    public virtual List<DataGroup> DataSourceGroups
    {
      get
      {
        return null;
      }
    }

    public virtual List<DataGroup> DataSinkGroups
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// Data calls are accepted and ignored: every setter returns true except SetImageData, which
    /// returns false.
    /// </summary>
    public virtual Boolean RefreshDataSource(Int32 dataID) { return true; }

    public virtual Boolean SetBooleanData(Int32 dataID, Boolean data) { return true; }

    public virtual Boolean SetIntegerData(Int32 dataID, Int32 data) { return true; }
    public virtual Boolean SetIntegerList(Int32 dataID, List<Int32> data) { return true; }

    public virtual Boolean SetStringData(Int32 dataID, String data) { return true; }
    public virtual Boolean SetStringList(Int32 dataID, List<String> data) { return true; }

    public virtual Boolean SetImageData(Int32 dataID, System.Drawing.Image data) { return false; }

    public virtual Boolean SetObjectData(Int32 dataID, Object dataObj)
    {
      return true;
    }

    #endregion

    #region IVectirRemoteInterface properties and methods
    public virtual void BindGetProfileNamesDelegate(RemoteProfile.GetProfileNamesDelegate dlgt) { }

    public virtual void BindGetProfileDelegate(RemoteProfile.GetProfileDelegate dlgt) { }
    #endregion

    private void LogPluginMessage(string mssg, PluginLogCategory category)
    {
      PluginLogEventArgs args = new PluginLogEventArgs(mssg, category);

      // Copying the event to a local before the null test means that a handler removed on another
      // thread between the test and the call cannot leave a null delegate to invoke.
      PluginLogEventHandler handler = this.PluginLogEvent;
      if (handler != null)
        handler(this, args);
    }
  }
}
