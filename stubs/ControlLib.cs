// Stand-in for the host's WPF control library, which can't be had here: the window base class of the
// plug-in's dialogs, and the plug-in's "about" dialog laid out plainly. WPF runs on Windows only.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace Vectir.ControlLib.Controls
{
  public class VectirWindow : Window
  {
  }

  /// <summary>
  /// Shows a plug-in's name, version, build date, developer, image and link, with OK and Cancel
  /// buttons that raise OkButtonClicked and CancelButtonClicked, and an Apply button shown only
  /// when ShowApplyButton is set.
  /// </summary>
  public class PluginDialog : VectirWindow
  {
    public event RoutedEventHandler OkButtonClicked;
    public event RoutedEventHandler CancelButtonClicked;

    private TextBlock textBlockName;
    private TextBlock textBlockVersion;
    private TextBlock textBlockBuildDate;
    private TextBlock textBlockDeveloper;
    private TextBlock textBlockLink;
    private Image imagePlugin;
    private Button btnApply;
    private System.Drawing.Image pluginImage;
    private Hyperlink link;
    private DateTime buildDate;

    public PluginDialog()
      : base()
    {
      StackPanel detailsPanel;
      StackPanel topPanel;
      StackPanel buttonsPanel;
      StackPanel mainPanel;
      Button btnOk;
      Button btnCancel;

      Width = 400;
      SizeToContent = SizeToContent.Height;
      ShowInTaskbar = false;
      ResizeMode = ResizeMode.NoResize;

      textBlockName = new TextBlock();
      textBlockName.FontWeight = FontWeights.Bold;
      textBlockVersion = new TextBlock();
      textBlockBuildDate = new TextBlock();
      textBlockDeveloper = new TextBlock();
      textBlockLink = new TextBlock();

      detailsPanel = new StackPanel();
      detailsPanel.Margin = new Thickness(10, 0, 0, 0);
      detailsPanel.Children.Add(textBlockName);
      detailsPanel.Children.Add(textBlockVersion);
      detailsPanel.Children.Add(textBlockBuildDate);
      detailsPanel.Children.Add(textBlockDeveloper);
      detailsPanel.Children.Add(textBlockLink);

      imagePlugin = new Image();
      imagePlugin.Width = 48;
      imagePlugin.Height = 48;
      imagePlugin.VerticalAlignment = VerticalAlignment.Top;

      topPanel = new StackPanel();
      topPanel.Orientation = Orientation.Horizontal;
      topPanel.Children.Add(imagePlugin);
      topPanel.Children.Add(detailsPanel);

      btnOk = new Button();
      btnOk.Content = "_OK";
      btnOk.Width = 80;
      btnOk.Margin = new Thickness(2);
      btnOk.Click += delegate (Object sender, RoutedEventArgs e) { Raise(OkButtonClicked, sender, e); };

      btnCancel = new Button();
      btnCancel.Content = "_Cancel";
      btnCancel.Width = 80;
      btnCancel.Margin = new Thickness(2);
      btnCancel.Click += delegate (Object sender, RoutedEventArgs e) { Raise(CancelButtonClicked, sender, e); };

      btnApply = new Button();
      btnApply.Content = "_Apply";
      btnApply.Width = 80;
      btnApply.Margin = new Thickness(2);

      buttonsPanel = new StackPanel();
      buttonsPanel.Orientation = Orientation.Horizontal;
      buttonsPanel.HorizontalAlignment = HorizontalAlignment.Right;
      buttonsPanel.Margin = new Thickness(0, 10, 0, 0);
      buttonsPanel.Children.Add(btnOk);
      buttonsPanel.Children.Add(btnCancel);
      buttonsPanel.Children.Add(btnApply);

      mainPanel = new StackPanel();
      mainPanel.Margin = new Thickness(10);
      mainPanel.Children.Add(topPanel);
      mainPanel.Children.Add(buttonsPanel);
      Content = mainPanel;
    }

    private static void Raise(RoutedEventHandler handler, Object sender, RoutedEventArgs e)
    {
      if (handler != null)
        handler(sender, e);
    }

    public String PluginName
    {
      get { return textBlockName.Text; }
      set { textBlockName.Text = value; }
    }

    public String PluginVersion
    {
      get { return textBlockVersion.Text; }
      set { textBlockVersion.Text = value; }
    }

    public DateTime BuildDate
    {
      get { return buildDate; }
      set
      {
        buildDate = value;
        textBlockBuildDate.Text = value.ToString("d");
      }
    }

    public String DeveloperName
    {
      get { return textBlockDeveloper.Text; }
      set { textBlockDeveloper.Text = value; }
    }

    /// <summary>
    /// Shown through a PNG copy, since WPF does not draw System.Drawing images.
    /// </summary>
    public System.Drawing.Image PluginImage
    {
      get { return pluginImage; }
      set
      {
        MemoryStream stream = null;

        pluginImage = value;
        imagePlugin.Source = null;

        if (value != null)
        {
          stream = new MemoryStream();
          value.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
          stream.Position = 0;
          imagePlugin.Source = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }
      }
    }

    public Hyperlink Link
    {
      get { return link; }
      set
      {
        link = value;
        textBlockLink.Inlines.Clear();

        if (value != null)
        {
          value.RequestNavigate += delegate (Object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
          {
            System.Diagnostics.Process.Start(e.Uri.AbsoluteUri);
          };
          textBlockLink.Inlines.Add(value);
        }
      }
    }

    public Boolean ShowApplyButton
    {
      get { return btnApply.Visibility == Visibility.Visible; }
      set { btnApply.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }
  }
}
