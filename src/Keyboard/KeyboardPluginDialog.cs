using System;
using Vectir.Plugins.SDK;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Drawing;
using System.Windows.Input;
using System.IO;
using System.Windows.Forms;
using Vectir.ControlLib;
namespace Keyboard
{
    public class KeyboardPluginDialog : Vectir.ControlLib.Controls.PluginDialog
    {
        public KeyboardPluginDialog()
        {
            Version pluginVersion = null;
            System.Reflection.Assembly assemblyInfo = null;
            Hyperlink hyperlink = null;

            Title = "Keyboard Plugin";
            PluginName = "Keyboard Plugin";
            assemblyInfo = System.Reflection.Assembly.GetExecutingAssembly();
            pluginVersion = assemblyInfo.GetName().Version;
            PluginVersion = pluginVersion.Major.ToString() + "."
                          + pluginVersion.Minor.ToString() + "."
                          + pluginVersion.Build.ToString();
            // The build date is the assembly file's last write time, so copying or touching the
            // file after compiling changes the displayed date.
            BuildDate = File.GetLastWriteTime(assemblyInfo.Location);
            DeveloperName = "Zenrimex Technology";
            PluginImage = GetPluginImage();
            hyperlink = new Hyperlink(new Run("www.plugin-vendor.example"));
            hyperlink.NavigateUri = new Uri("http://www.plugin-vendor.example");
            Link = hyperlink;
            ShowApplyButton = false;
            // Both handlers set DialogResult before closing, so callers can tell OK from Cancel.
            OkButtonClicked += new System.Windows.RoutedEventHandler(btnOK_Click);
            CancelButtonClicked += new System.Windows.RoutedEventHandler(btnCancel_Click);
        }
        private void btnOK_Click(Object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(Object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }
        private System.Drawing.Bitmap GetPluginImage()
        {
            Bitmap pluginImage = null;
            System.Resources.ResourceManager rm = null;
            // The base name must match the embedded resource's namespace and file name exactly, or
            // lookups fail.
            rm = new System.Resources.ResourceManager("Keyboard.ResourceImg", System.Reflection.Assembly.GetExecutingAssembly());
            // GetObject returns null for a missing key, which leaves the dialog without an image,
            // while a non-Bitmap resource makes the cast throw.
            pluginImage = (Bitmap)rm.GetObject("icon-48x48");
            return pluginImage;
        }
    }
}
