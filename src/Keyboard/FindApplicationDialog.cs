/*
 * Lists the running processes that own visible windows and lets the user pick one. A thread-pool
 * timer starts a window scan at once and then every second. Each window found reaches
 * OnVisibleWindowFound off the UI thread, which passes any process name not yet listed through
 * Dispatcher.Invoke to AddProcess. AddProcess appends to processNames and to the list box in the
 * same order, after a disabled header row. So list box index i maps to processNames[i - 1], which
 * is how SelectedProcess finds its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Threading;

using Vectir.ControlLib.Controls;

namespace Keyboard
{
  public class FindApplicationDialog : VectirWindow
  {
    private Button btnOk;
    private Button btnCancel;
    private ListBox listBoxApplications;

    private StackPanel stackListBxTitle;
    private TextBox textBxWindowName;
    private TextBox textBxProcessName;

    /// <summary>
    /// Process names in the order their rows were added; the entry at position i backs list box row
    /// i + 1, because row 0 is the header. OnVisibleWindowFound also checks this list so that each
    /// process is listed once.
    /// </summary>
    private List<string> processNames;

    /// <summary>
    /// Shared scanner, and also the lock object that RefreshTmrTick uses to keep two scans from
    /// running at once.
    /// </summary>
    private VisibleWindowFinder visibleWindowFinder;
    private VisibleWindowFinder.VisibleWindowFoundDelegate visibleWindowFoundDelegate;
    /// <summary>
    /// Its callbacks run on thread-pool threads, not the UI thread, which is why
    /// OnVisibleWindowFound must go through the Dispatcher before touching controls.
    /// </summary>
    private Timer refreshTimer;
    /// <summary>
    /// Delegate to AddProcess, built once in InitComponent and reused for every Dispatcher.Invoke
    /// call.
    /// </summary>
    private UpdateUIDelegate updateUIDelegate;

    public FindApplicationDialog()
      : base()
    {
      InitComponent();
    }

    private void InitComponent()
    {
      Grid mainGrid;
      StackPanel buttonsPanel;
      TextBlock textBlockDescription;
      ListBoxItem listBoxitemTitle = null;
      RowDefinition descriptionRow = null;
      RowDefinition topRow = null;
      RowDefinition listBoxRow = null;
      RowDefinition btnRow = null;

      Title = "Find Application Process";
      Width = 500;
      Height = 400;
      ShowInTaskbar = false;
      ResizeMode = ResizeMode.NoResize;

      mainGrid = new Grid();
      Content = mainGrid;

      mainGrid.Margin = new System.Windows.Thickness(10);

      // Create 4 rows to hold the controls
      topRow = new RowDefinition();
      // The list box row is given no height, so it takes star sizing and fills whatever the fixed
      // 8, 40 and 40 rows leave of the window's 400 height.
      topRow.Height = new GridLength(8);

      descriptionRow = new RowDefinition();
      descriptionRow.Height = new GridLength(40);

      listBoxRow = new RowDefinition();
      btnRow = new RowDefinition();
      btnRow.Height = new GridLength(40);

      mainGrid.RowDefinitions.Add(topRow);
      mainGrid.RowDefinitions.Add(descriptionRow);
      mainGrid.RowDefinitions.Add(listBoxRow);
      mainGrid.RowDefinitions.Add(btnRow);

      textBlockDescription = new TextBlock();
      textBlockDescription.Text = "Select the application you wish to control. It must be running before it will show up.";
      textBlockDescription.TextWrapping = TextWrapping.Wrap;
      textBlockDescription.Margin = new System.Windows.Thickness(8, 0, 0, 0);
      // The block is disabled so it is not interactive; Foreground is set explicitly so the text
      // stays black.
      textBlockDescription.IsEnabled = false;
      textBlockDescription.Foreground = Brushes.Black;
      mainGrid.Children.Add(textBlockDescription);

      Grid.SetRow(textBlockDescription, 1);

      listBoxApplications = new ListBox();
      listBoxApplications.Width = 460;
      // NaN is Auto height, so the list box sizes within the star row instead of at a fixed
      // height.
      listBoxApplications.Height = Double.NaN;
      listBoxApplications.Padding = new System.Windows.Thickness(0);
      listBoxApplications.Margin = new System.Windows.Thickness(0);
      listBoxApplications.SelectionChanged += new SelectionChangedEventHandler(OnListBoxSelectionChanged);
      mainGrid.Children.Add(listBoxApplications);

      Grid.SetRow(listBoxApplications, 2);

      textBxProcessName = new TextBox();
      // Disabled text boxes serve as column titles; the 160 width matches the process-name cell
      // that AddProcess builds for each row.
      textBxProcessName.IsEnabled = false;
      textBxProcessName.Text = "Process Name";
      textBxProcessName.Foreground = Brushes.Black;
      textBxProcessName.Width = 160;
      textBxProcessName.FontWeight = FontWeights.Bold;
      textBxProcessName.BorderBrush = Brushes.Gray;
      textBxProcessName.BorderThickness = new System.Windows.Thickness(1);

      textBxWindowName = new TextBox();
      textBxWindowName.IsEnabled = false;
      textBxWindowName.Text = "Application Window Title";
      textBxWindowName.Foreground = Brushes.Black;
      // The -1 left margin overlaps the neighbouring 1-pixel borders, so the two title boxes share
      // a single dividing line.
      textBxWindowName.Margin = new System.Windows.Thickness(-1, 0, 0, 0);
      textBxWindowName.Width = 301;
      textBxWindowName.FontWeight = FontWeights.Bold;
      textBxWindowName.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
      textBxWindowName.BorderBrush = Brushes.Gray;
      textBxWindowName.BorderThickness = new System.Windows.Thickness(1);

      stackListBxTitle = new StackPanel();
      stackListBxTitle.Orientation = Orientation.Horizontal;
      stackListBxTitle.VerticalAlignment = VerticalAlignment.Center;
      stackListBxTitle.HorizontalAlignment = HorizontalAlignment.Left;
      stackListBxTitle.Children.Add(textBxProcessName);
      stackListBxTitle.Children.Add(textBxWindowName);
      stackListBxTitle.Margin = new System.Windows.Thickness(0);

      listBoxitemTitle = new ListBoxItem();
      listBoxitemTitle.Content = stackListBxTitle;
      // Negative margins pull the header against the list box edges; disabling it keeps it from
      // being clicked, so row 0 is never a process row.
      listBoxitemTitle.Margin = new System.Windows.Thickness(-5, -5, -5, 0);
      listBoxitemTitle.HorizontalAlignment = HorizontalAlignment.Stretch;
      listBoxitemTitle.Padding = new System.Windows.Thickness(0);
      listBoxitemTitle.IsEnabled = false;

      // The header is added first, so data rows start at index 1; SelectedProcess subtracts this
      // offset.
      listBoxApplications.Items.Add(listBoxitemTitle);

      btnOk = new Button();
      btnOk.Content = "_OK";
      btnOk.Width = 80;
      btnOk.Margin = new System.Windows.Thickness(2);
      btnOk.Click += new RoutedEventHandler(btnOK_Click);

      btnCancel = new Button();
      btnCancel.Content = "_Cancel";
      btnCancel.Width = 80;
      btnCancel.Margin = new System.Windows.Thickness(2, 2, 8, 2);
      btnCancel.Click += new RoutedEventHandler(btnCancel_Click);

      buttonsPanel = new StackPanel();
      buttonsPanel.Orientation = Orientation.Horizontal;
      buttonsPanel.VerticalAlignment = VerticalAlignment.Center;
      buttonsPanel.HorizontalAlignment = HorizontalAlignment.Right;

      buttonsPanel.Children.Add(btnOk);
      buttonsPanel.Children.Add(btnCancel);

      mainGrid.Children.Add(buttonsPanel);

      Grid.SetRow(buttonsPanel, 3);

      updateUIDelegate = new UpdateUIDelegate(this.AddProcess);

      processNames = new List<string>();

      visibleWindowFinder = new VisibleWindowFinder();
      visibleWindowFoundDelegate = new VisibleWindowFinder.VisibleWindowFoundDelegate(this.OnVisibleWindowFound);

      // A dueTime of 0 runs the first scan immediately, then every 1000 ms; the timer is created
      // last because that first tick can arrive before the constructor returns and needs
      // processNames, the finder and both delegates already set.
      refreshTimer = new Timer(new TimerCallback(this.RefreshTmrTick), null, 0, 1000);

      //disable the OK button until we get a selected item.
      btnOk.IsEnabled = false;
    }

    private void OnListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Any selection change enables OK; the header cannot be clicked, so in practice a selection
      // is a process row.
      btnOk.IsEnabled = true;
    }

    private void btnOK_Click(object sender, RoutedEventArgs e)
    {
      // Setting DialogResult gives the value that ShowDialog returns to the caller.
      DialogResult = true;
      Close();
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
      Close();
    }

    public String SelectedProcess
    {
      get
      {
        // With rows for "notepad" and "calc" below the header, index 2 returns processNames[1],
        // "calc"; index 0 or -1 (nothing selected) returns "".
        int selectedIndex = listBoxApplications.SelectedIndex;

        if (selectedIndex > 0 && processNames.Count > 0)
          return processNames[selectedIndex - 1];
        else
          return "";
      }
    }

    /// <summary>
    /// A tick that comes while the last scan still runs is skipped, so only one scan at a time reads
    /// processNames and the finder's buffers.
    /// </summary>
    public void RefreshTmrTick(Object state)
    {
      if (!Monitor.TryEnter(visibleWindowFinder))
        return;

      try
      {
        visibleWindowFinder.FindVisibleWindows(visibleWindowFoundDelegate);
      }
      finally
      {
        Monitor.Exit(visibleWindowFinder);
      }
    }

    public void OnVisibleWindowFound(string processName, string windowName, int hwnd)
    {
      // Invoke blocks until AddProcess has run, and scans never overlap, so a second window of the
      // same process in the same scan already finds the name here. Each process therefore appears
      // once, with the title of its first window found.
      if (!processNames.Contains(processName))
      {
        // Runs AddProcess on the UI thread; the timer thread waits here until it finishes.
        Dispatcher.Invoke(DispatcherPriority.Normal, updateUIDelegate, processName, windowName);
      }
    }

    public delegate void UpdateUIDelegate(string processName, string windowName);

    public void AddProcess(string processName, string windowName)
    {
      StackPanel stackPanel = null;
      ListBoxItem listBoxItem = null;
      TextBlock processNameTBlock = null;
      TextBlock windowNameTBlock = null;

      // processNames and the list box grow together one-for-one, which keeps the index-minus-one
      // mapping in SelectedProcess correct.
      processNames.Add(processName);

      processNameTBlock = new TextBlock();
      processNameTBlock.Text = processName;
      // Fixed cell widths keep each row's two columns under the header titles.
      processNameTBlock.Width = 160;

      windowNameTBlock = new TextBlock();
      windowNameTBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
      windowNameTBlock.Text = windowName;
      windowNameTBlock.Width = 290;

      stackPanel = new StackPanel();
      stackPanel.Orientation = Orientation.Horizontal;
      stackPanel.VerticalAlignment = VerticalAlignment.Center;
      stackPanel.HorizontalAlignment = HorizontalAlignment.Left;

      stackPanel.Children.Add(processNameTBlock);
      stackPanel.Children.Add(windowNameTBlock);
      stackPanel.Margin = new System.Windows.Thickness(0);

      listBoxItem = new ListBoxItem();

      listBoxItem.Content = stackPanel;
      listBoxItem.Margin = new System.Windows.Thickness(0);
      listBoxItem.HorizontalAlignment = HorizontalAlignment.Stretch;
      listBoxItem.Padding = new System.Windows.Thickness(0);
      listBoxItem.Background = Brushes.Red;
      
      listBoxApplications.Items.Add(listBoxItem);
    }
  }
}
