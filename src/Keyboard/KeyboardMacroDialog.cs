using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Vectir.ControlLib.Controls;

namespace Keyboard
{
  /// <summary>
  /// Edits a keyboard macro: the keys, in SendKeys notation, and the process name of the
  /// application to send them to, which FindApplicationDialog can pick. An empty application means
  /// the window in front.
  /// </summary>
  public class KeyboardMacroDialog : VectirWindow
  {
    private Button btnOk;
    private Button btnCancel;
    private Button btnFindApplication;

    private TextBox textBxKeys;
    private TextBox textBxProcessName;

    public KeyboardMacroDialog()
      : base()
    {
      InitComponent();
    }

    private void InitComponent()
    {
      Grid mainGrid;
      StackPanel buttonsPanel;
      TextBlock textBlockKeys;
      TextBlock textBlockProcessName;

      Title = "Keyboard Macro";
      Width = 500;
      Height = 200;
      ShowInTaskbar = false;
      ResizeMode = ResizeMode.NoResize;

      mainGrid = new Grid();
      Content = mainGrid;

      mainGrid.Margin = new System.Windows.Thickness(10);

      // Rows are the keys, the application and a 40-pixel button bar; the columns are a label, a
      // text box filling the remaining width and the Find button.
      mainGrid.RowDefinitions.Add(new RowDefinition());
      mainGrid.RowDefinitions.Add(new RowDefinition());
      mainGrid.RowDefinitions.Add(new RowDefinition());
      mainGrid.RowDefinitions[2].Height = new GridLength(40);

      mainGrid.ColumnDefinitions.Add(new ColumnDefinition());
      mainGrid.ColumnDefinitions.Add(new ColumnDefinition());
      mainGrid.ColumnDefinitions.Add(new ColumnDefinition());
      mainGrid.ColumnDefinitions[0].Width = new GridLength(90);
      mainGrid.ColumnDefinitions[2].Width = new GridLength(90);

      textBlockKeys = new TextBlock();
      textBlockKeys.Text = "Keys:";
      textBlockKeys.VerticalAlignment = VerticalAlignment.Center;
      textBlockKeys.Foreground = Brushes.Black;
      mainGrid.Children.Add(textBlockKeys);

      textBxKeys = new TextBox();
      textBxKeys.Margin = new System.Windows.Thickness(2);
      textBxKeys.VerticalAlignment = VerticalAlignment.Center;
      textBxKeys.ToolTip = "The keys to press, e.g. ^s or Hello{ENTER}";
      mainGrid.Children.Add(textBxKeys);

      Grid.SetColumn(textBxKeys, 1);
      Grid.SetColumnSpan(textBxKeys, 2);

      textBlockProcessName = new TextBlock();
      textBlockProcessName.Text = "Application:";
      textBlockProcessName.VerticalAlignment = VerticalAlignment.Center;
      textBlockProcessName.Foreground = Brushes.Black;
      mainGrid.Children.Add(textBlockProcessName);

      Grid.SetRow(textBlockProcessName, 1);

      textBxProcessName = new TextBox();
      textBxProcessName.Margin = new System.Windows.Thickness(2);
      textBxProcessName.VerticalAlignment = VerticalAlignment.Center;
      textBxProcessName.ToolTip = "The application's process name; empty for the window in front";
      mainGrid.Children.Add(textBxProcessName);

      Grid.SetRow(textBxProcessName, 1);
      Grid.SetColumn(textBxProcessName, 1);

      btnFindApplication = new Button();
      btnFindApplication.Content = "_Find...";
      btnFindApplication.Margin = new System.Windows.Thickness(2);
      btnFindApplication.VerticalAlignment = VerticalAlignment.Center;
      btnFindApplication.Click += new RoutedEventHandler(btnFindApplication_Click);
      mainGrid.Children.Add(btnFindApplication);

      Grid.SetRow(btnFindApplication, 1);
      Grid.SetColumn(btnFindApplication, 2);

      btnOk = new Button();
      btnOk.Content = "_OK";
      btnOk.Width = 80;
      btnOk.Margin = new System.Windows.Thickness(2);
      btnOk.IsDefault = true;
      btnOk.Click += new RoutedEventHandler(btnOK_Click);

      btnCancel = new Button();
      btnCancel.Content = "_Cancel";
      btnCancel.Width = 80;
      btnCancel.Margin = new System.Windows.Thickness(2, 2, 8, 2);
      btnCancel.IsCancel = true;
      btnCancel.Click += new RoutedEventHandler(btnCancel_Click);

      buttonsPanel = new StackPanel();
      buttonsPanel.Orientation = Orientation.Horizontal;
      buttonsPanel.VerticalAlignment = VerticalAlignment.Center;
      buttonsPanel.HorizontalAlignment = HorizontalAlignment.Right;

      buttonsPanel.Children.Add(btnOk);
      buttonsPanel.Children.Add(btnCancel);

      mainGrid.Children.Add(buttonsPanel);

      Grid.SetRow(buttonsPanel, 2);
      Grid.SetColumnSpan(buttonsPanel, 3);
    }

    /// <summary>
    /// The process picked in FindApplicationDialog replaces the application only on its OK.
    /// </summary>
    private void btnFindApplication_Click(object sender, RoutedEventArgs e)
    {
      FindApplicationDialog dlg = new FindApplicationDialog();

      dlg.Owner = this;

      if (dlg.ShowDialog() == true)
        textBxProcessName.Text = dlg.SelectedProcess;
    }

    private void btnOK_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
      Close();
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
      Close();
    }

    public String Keys
    {
      get { return textBxKeys.Text; }
      set { textBxKeys.Text = value; }
    }

    public String ProcessName
    {
      get { return textBxProcessName.Text; }
      set { textBxProcessName.Text = value; }
    }
  }
}
